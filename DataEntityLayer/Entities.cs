/*
 * Plain data carriers for the data layer: books, hadiths, clusters, chains, narrators, scholars,
 * dictionary words and the inputs of the searches. Nearly every type is a bag of public fields
 * with no behaviour. The few members with logic are the ToString overrides of KeywordMatches and
 * Hadith and the Rawy constructor. Search inputs start their text fields at "" and their counts at
 * 0, so a criterion the caller never sets reads as empty. Hadith.ToString and BookCluster.TarafID
 * both build underscore-joined keys that link records across tables.
 */
using System.Collections.Generic;

namespace DataEntityLayer
{
    public class Alem { public string ID; }

    public class AlemQawlDetails { public int AlemID; public int RawyID; public string Qawl; }

    /// <summary>Scholar search criteria; an empty text or a zero count takes no part.</summary>
    public class AlemSearchInput
    {
        /// <summary>
        /// These start as "" rather than null, so an unset criterion can be tested as empty text.
        /// QawlCountSymbol holds the comparison applied to QawlCount, such as "&gt;", "&lt;" or
        /// "=".
        /// </summary>
        public string Name = "", DeathDate = "", Rotba = "", Tabaqa = "", Wasf = "", QawlCountSymbol = "";
        public int QawlCount;
    }

    public class Aya { public string Sora, AyaText, AyaIdTabText; public int AyaNo; }

    public class Word { public string Value; public int Frequency; public int IndexInSearch; }

    /// <summary>
    /// The matches of one keyword in one book. ToString gives the "keyword&lt;TAB&gt;blocks" line,
    /// the blocks added with AddBlocks joined by '$'.
    /// </summary>
    public class KeywordMatches
    {
        /// <summary>
        /// Only AddBlocks appends here, and ToString reads the list in insertion order. BlockTypes
        /// below is a separate structure that ToString never reads.
        /// </summary>
        private readonly List<string> _blocks = new List<string>();
        public string Keyword = "";
        public string BookID;
        /// <summary>
        /// A nested breakdown: block type, then pages, then hadith numbers with the ranks of the
        /// keyword inside each.
        /// </summary>
        public List<KeywordBlockType> BlockTypes = new List<KeywordBlockType>();

        public KeywordMatches() { }
        /// <summary>
        /// The parameterless constructor keeps Keyword as "". BookID stays null either way.
        /// </summary>
        public KeywordMatches(string keyword) { Keyword = keyword; }

        public void AddBlocks(string blocks) { _blocks.Add(blocks); }

        /// <summary>
        /// Example: Keyword "x" with blocks "2:1#1*0" and "0:2#-1*3" gives "x\t2:1#1*0$0:2#-1*3".
        /// With no blocks it gives "x\t", because string.Join on an empty list yields "".
        /// </summary>
        public override string ToString() { return Keyword + "\t" + string.Join("$", _blocks); }
    }

    public class KeywordBlockType { public BlockType BlockType; public List<KeywordPageBlocks> PageBlocks = new List<KeywordPageBlocks>(); }
    public class KeywordPageBlocks { public string PageNumber; public List<KeywordBlockRanks> BlockRanks = new List<KeywordBlockRanks>(); }
    public class KeywordBlockRanks { public string HadithNumber; public List<int> KeywordRanks = new List<int>(); }

    public class HadithSearchInput
    {
        public SearchMode SearchMode;
        public int Delta;
        public string BookIDs = "";
        public string BookNames = "";
        /// <summary>
        /// Keywords is the only field here with no initialiser, so it is null until the caller sets
        /// it.
        /// </summary>
        public string[] Keywords;
        public int CountBlockType;
        public BlockType BlockType;
        public HadithSearchModule HadithSearchModule;
    }

    public class TakhreegRasaelInput
    {
        public string SelectedBooks = "";
        public int CountBlockType;
        public BlockType BlockType;
        public EhalaType Ehala;
        /// <summary>
        /// Defaults to 0, for which TakhreegHadith has no named member. CountMawade3 (1) is the
        /// only named mode.
        /// </summary>
        public TakhreegHadith takhreegAhadithMode;
        public int CountHadithMawade3;
    }

    public class ClusterBooks { public string TarafID; public int BookCount; public int MokararatCount; }

    /// <summary>
    /// A mutable reference-type pair: unlike KeyValuePair, Key and Value can be reassigned after
    /// construction.
    /// </summary>
    public class KeyValue<TKey, TValue>
    {
        public TKey Key;
        public TValue Value;
        public KeyValue(TKey key, TValue value) { Key = key; Value = value; }
    }

    /// <summary>One cluster held by one book; TarafID is "cluster_sa7aby".</summary>
    public class BookCluster { public string ID, BHID, TarafID; public int MokararatCount; }

    public class Hadith
    {
        public string BookID, HadithID, ClusterID, Sa7abyID, Sanad, BookName, Author, DeathDate, Ehala, Taraf, PrintFormat;
        /// <summary>
        /// Starts at -1 rather than the int default 0, so an unread grading can be told apart from
        /// a stored 0.
        /// </summary>
        public int Hokm = -1;

        /// <summary>The BHID, "book_hadith".</summary>
        public override string ToString() { return BookID + "_" + HadithID; }
    }

    public class Cluster { public string ID, BHID; public int Sa7abaCount, MokararatCount; }

    public class Book
    {
        public string BookID, BookName, Author, DeathDate, CategoryID, Takhreeg;
        public int HadithCount;
        public bool IsPrinted;
    }

    public class Ma5tot { public string ID, Title, Author, Library, ShelfMark; }

    public class Mo3gamWord { public string Word, Note, Root, Entry; }

    public class WordDetails { public string Word, Root, Wazn, Note, Sabeka, Laheka; }

    public class MatnBar { public int HokmOnMatn, BookID, HadithID; public string BookName, Sa7abyName; }

    /// <summary>
    /// The flag fields default to 0, which sets no bit. StartPattern defaults to "".
    /// </summary>
    public class DisplayhadithCriteria
    {
        public CluHadithType HadithType;
        public HokmTypes HokmTypes;
        public SonnaType SonnaType;
        public TorokRowaya TorokRowaya;
        public int TorokRowayaValue;
        public string StartPattern = "";
    }

    public class CurrentWord
    {
        public string Value;
        public int Rank;
        public CurrentWord(string value, int rank) { Value = value; Rank = rank; }
    }

    /// <summary>
    /// A narrator record, also used as search criteria: an empty text, Tabaka 0 or Age -1 means
    /// "not given".
    /// </summary>
    public struct Rawy
    {
        public int ID, Rotba, Tabaka, Age;
        public short Rank;
        public string Name, CommonName, Shohra, Badeel, Konya, Lakab, San3a, Wasf, Mazhab, Nasab, Mawaaly, Karaba,
            BaladEkama, BaladWafa, WasfRotba, DeathYear, Bokhary, Moslem, DateOfBirth, Marweyaat, Tadleese, E5telat;

        /// <summary>
        /// This runs only for an explicit new Rawy(). default(Rawy) and new array elements skip it
        /// and are zero-filled, leaving Age 0 and every string null instead of -1 and "".
        /// </summary>
        public Rawy()
        {
            ID = Rotba = Tabaka = 0; Age = -1; Rank = 0;
            Name = CommonName = Shohra = Badeel = Konya = Lakab = San3a = Wasf = Mazhab = Nasab = Mawaaly = Karaba =
                BaladEkama = BaladWafa = WasfRotba = DeathYear = Bokhary = Moslem = DateOfBirth = Marweyaat = Tadleese = E5telat = "";
        }
    }

    /// <summary>
    /// Hokm starts at -1 for the same reason as Hadith.Hokm. Rowah is created empty, so callers can
    /// add narrators without a null check.
    /// </summary>
    public class Sanad { public int SanadID; public int Hokm = -1; public List<Rawy> Rowah = new List<Rawy>(); }

    /// <summary>A chain record read with the hadith it belongs to (see DALFS.Extensions.ToHadith).</summary>
    public class SanadMixed { public string SanadID, BHID, Sanad, ClusterID; }

    public class HokmInfo
    {
        public Statistics SanadMode;
        /// <summary>
        /// Starts at NotAssessed instead of the first member, Sahih, so an unset mode applies no
        /// grading filter. SanadMode takes its first member, Mokarror.
        /// </summary>
        public HokmType HokmMode = HokmType.NotAssessed;
        public string Sa7abyId, ClusterID, BookId;
    }
}
