/*
 * Builds the absolute path of every data file and reads nothing itself. All paths hang off one
 * root folder, fixed once per process, and are joined by the helper F. Each property builds a
 * fresh string on every read. The methods put a book ID or a commentary's enum name in as a
 * folder, and the block-type and grading methods also put an enum's name into the file name.
 * DataFile and Helper take these strings as the dataFile and indexFile arguments, so a path that
 * names no file only fails when DataFile reads it.
 */
using System.IO;
using DataEntityLayer;

namespace DALFS
{
    /// <summary>
    /// Paths of the data files, in the Data folder beside this assembly: Data/&lt;group&gt;/&lt;group&gt;.tbx
    /// holds the records, Data/&lt;group&gt;/&lt;key&gt;.idx the index by that key, Data/Books/&lt;id&gt; each book's files
    /// and Data/Shoroo7/&lt;commentary&gt; each commentary's.
    /// </summary>
    public static class DataPath
    {
        /// <summary>
        /// Set once, when the class is first used, from the folder of the loaded assembly. Moving
        /// the assembly without its Data folder makes every path below point to nothing.
        /// </summary>
        private static readonly string _root = Path.Combine(Path.GetDirectoryName(typeof(DataPath).Assembly.Location), "Data");
        /// <summary>
        /// Joins the parts and then puts the root in front, using this platform's separator.
        /// Example: F("Alem", "Name.idx") gives &lt;root&gt;/Alem/Name.idx. Path.Combine skips an
        /// empty part and starts over at any rooted part, so every part passed in here should be a
        /// plain folder or file name.
        /// </summary>
        private static string F(params string[] parts) { return Path.Combine(_root, Path.Combine(parts)); }

        /// <summary>
        /// The AlemQawl group has one records file and three indexes. A lookup pairs the .tbx with
        /// one of its .idx files, and the offsets from the index are 0-based line numbers in the
        /// .tbx.
        /// </summary>
        public static string AlemQawlTBX { get { return F("AlemQawl", "AlemQawl.tbx"); } }
        public static string AlemQawl_AlemIDIndexFile { get { return F("AlemQawl", "AlemID.idx"); } }
        public static string AlemQawl_QawlIndexFile { get { return F("AlemQawl", "Qawl.idx"); } }
        public static string AlemQawl_RawyIDIndexFile { get { return F("AlemQawl", "RawyID.idx"); } }
        /// <summary>
        /// The Alem indexes follow under the same folder. Their names, Shohraaaa and badeel
        /// included, are the file names on disk and must match them exactly.
        /// </summary>
        public static string AlemTBX { get { return F("Alem", "Alem.tbx"); } }
        public static string Alem_DateOfDeathIndexFile { get { return F("Alem", "DateOfDeath.idx"); } }
        public static string Alem_IDIndexFile { get { return F("Alem", "ID.idx"); } }
        public static string Alem_NameIndexFile { get { return F("Alem", "Name.idx"); } }
        public static string Alem_QawlCountIndexFile { get { return F("Alem", "QawlCount.idx"); } }
        public static string Alem_RawyShohraIndexFile { get { return F("Alem", "RawyShohra.idx"); } }
        public static string Alem_RotbaIndexFile { get { return F("Alem", "Rotba.idx"); } }
        public static string Alem_ShohraaaaIndexFile { get { return F("Alem", "Shohraaaa.idx"); } }
        public static string Alem_TabakaIndexFile { get { return F("Alem", "Tabaka.idx"); } }
        public static string Alem_badeelIndexFile { get { return F("Alem", "badeel.idx"); } }
        public static string Alem_lakbIndexFile { get { return F("Alem", "lakb.idx"); } }
        /// <summary>
        /// BookCluster has one index, keyed by book ID.
        /// </summary>
        public static string BookClusterTBX { get { return F("BookCluster", "BookCluster.tbx"); } }
        public static string BookCluster_BookIDIndexFile { get { return F("BookCluster", "BookID.idx"); } }
        /// <summary>
        /// Books.tbx sits in the same Books folder as the per-book subfolders built by the methods
        /// below. Helper.MosanefByBookID reads it through Books_IDIndexFile.
        /// </summary>
        public static string BooksTBX { get { return F("Books", "Books.tbx"); } }
        public static string Books_CategoryIDIndexFile { get { return F("Books", "CategoryID.idx"); } }
        public static string Books_CenturiesIDIndexFile { get { return F("Books", "CenturiesID.idx"); } }
        public static string Books_IDIndexFile { get { return F("Books", "ID.idx"); } }
        public static string CategoryTBX { get { return F("Category", "Category.tbx"); } }
        public static string Category_IDIndexFile { get { return F("Category", "ID.idx"); } }
        /// <summary>
        /// The Cluster indexes include Sa7abaCountIntSort. Any key that parses as a number is
        /// compared numerically by DataFile.CompareKeys, so range lookups on number keys do not
        /// depend on how the keys are written as text.
        /// </summary>
        public static string ClusterTBX { get { return F("Cluster", "Cluster.tbx"); } }
        public static string Cluster_HadithTypeIndexFile { get { return F("Cluster", "HadithType.idx"); } }
        public static string Cluster_HokmTypeIndexFile { get { return F("Cluster", "HokmType.idx"); } }
        public static string Cluster_IDIndexFile { get { return F("Cluster", "ID.idx"); } }
        public static string Cluster_Sa7abaCountIntSortIndexFile { get { return F("Cluster", "Sa7abaCountIntSort.idx"); } }
        public static string Cluster_SonaTypeIndexFile { get { return F("Cluster", "SonaType.idx"); } }
        public static string Cluster_TorokRowayaIndexFile { get { return F("Cluster", "TorokRowaya.idx"); } }
        /// <summary>
        /// Hadith_BHIDIndexFile is the index that Extensions.ToHadith(SanadMixed) pairs with
        /// HadithTBX to find a chain's hadith.
        /// </summary>
        public static string HadithTBX { get { return F("Hadith", "Hadith.tbx"); } }
        public static string Hadith_BHIDIndexFile { get { return F("Hadith", "BHID.idx"); } }
        public static string Hadith_BookIDIndexFile { get { return F("Hadith", "BookID.idx"); } }
        public static string Hadith_CNIndexFile { get { return F("Hadith", "CN.idx"); } }
        public static string Hadith_E7alaIndexFile { get { return F("Hadith", "E7ala.idx"); } }
        public static string Hadith_SIDIndexFile { get { return F("Hadith", "SID.idx"); } }
        /// <summary>
        /// Ma5tot has only an ID index.
        /// </summary>
        public static string Ma5totTBX { get { return F("Ma5tot", "Ma5tot.tbx"); } }
        public static string Ma5tot_IDIndexFile { get { return F("Ma5tot", "ID.idx"); } }
        /// <summary>
        /// Masdar has a records file but no index property here, so its records can be reached only
        /// by scanning the whole file.
        /// </summary>
        public static string MasdarTBX { get { return F("Masdar", "Masdar.tbx"); } }
        /// <summary>
        /// Mo3gam is indexed by root only.
        /// </summary>
        public static string Mo3gamTBX { get { return F("Mo3gam", "Mo3gam.tbx"); } }
        public static string Mo3gam_RootIndexFile { get { return F("Mo3gam", "Root.idx"); } }
        /// <summary>
        /// RawyAhadith has three indexes: CN, CNRotba and RawyID.
        /// </summary>
        public static string RawyAhadithTBX { get { return F("RawyAhadith", "RawyAhadith.tbx"); } }
        public static string RawyAhadith_CNIndexFile { get { return F("RawyAhadith", "CN.idx"); } }
        public static string RawyAhadith_CNRotbaIndexFile { get { return F("RawyAhadith", "CNRotba.idx"); } }
        public static string RawyAhadith_RawyIDIndexFile { get { return F("RawyAhadith", "RawyID.idx"); } }
        public static string RawyHokmStatTBX { get { return F("RawyHokmStat", "RawyHokmStat.tbx"); } }
        public static string RawyHokmStat_IDIndexFile { get { return F("RawyHokmStat", "ID.idx"); } }
        /// <summary>
        /// The properties run in alphabetical order by name, so Rawy.tbx is not next to its own
        /// indexes, which start at Rawy_AgeIndexFile.
        /// </summary>
        public static string RawyTBX { get { return F("Rawy", "Rawy.tbx"); } }
        public static string RawyTargamaTBX { get { return F("RawyTargama", "RawyTargama.tbx"); } }
        public static string RawyTargama_IDIndexFile { get { return F("RawyTargama", "ID.idx"); } }
        public static string RawyTorokRowayaStatTBX { get { return F("RawyTorokRowayaStat", "RawyTorokRowayaStat.tbx"); } }
        public static string RawyTorokRowayaStat_IDIndexFile { get { return F("RawyTorokRowayaStat", "ID.idx"); } }
        public static string Rawy_AgeIndexFile { get { return F("Rawy", "Age.idx"); } }
        public static string Rawy_BadeelIndexFile { get { return F("Rawy", "Badeel.idx"); } }
        public static string Rawy_BaladEkamaIndexFile { get { return F("Rawy", "BaladEkama.idx"); } }
        public static string Rawy_BaladWafaIndexFile { get { return F("Rawy", "BaladWafa.idx"); } }
        public static string Rawy_DateOfDeathIndexFile { get { return F("Rawy", "DateOfDeath.idx"); } }
        public static string Rawy_IDIndexFile { get { return F("Rawy", "ID.idx"); } }
        public static string Rawy_KarabaIndexFile { get { return F("Rawy", "Karaba.idx"); } }
        public static string Rawy_KonyaIndexFile { get { return F("Rawy", "Konya.idx"); } }
        public static string Rawy_LakabIndexFile { get { return F("Rawy", "Lakab.idx"); } }
        public static string Rawy_MawaalyIndexFile { get { return F("Rawy", "Mawaaly.idx"); } }
        public static string Rawy_MazhabIndexFile { get { return F("Rawy", "Mazhab.idx"); } }
        public static string Rawy_NameIndexFile { get { return F("Rawy", "Name.idx"); } }
        public static string Rawy_NasabIndexFile { get { return F("Rawy", "Nasab.idx"); } }
        public static string Rawy_San3aIndexFile { get { return F("Rawy", "San3a.idx"); } }
        public static string Rawy_ShohraIndexFile { get { return F("Rawy", "Shohra.idx"); } }
        public static string Rawy_TabakaIndexFile { get { return F("Rawy", "Tabaka.idx"); } }
        public static string Rawy_WasfIndexFile { get { return F("Rawy", "Wasf.idx"); } }
        public static string Rawy_WasfRotbaIndexFile { get { return F("Rawy", "WasfRotba.idx"); } }
        /// <summary>
        /// Helper.HokmTextBySanadID pairs SanadTBX with Sanad_IDIndexFile and reads field 6 of the
        /// record found.
        /// </summary>
        public static string SanadTBX { get { return F("Sanad", "Sanad.tbx"); } }
        public static string Sanad_BHIDIndexFile { get { return F("Sanad", "BHID.idx"); } }
        public static string Sanad_BIDIndexFile { get { return F("Sanad", "BID.idx"); } }
        public static string Sanad_ClusterIDIndexFile { get { return F("Sanad", "ClusterID.idx"); } }
        public static string Sanad_HokmIndexFile { get { return F("Sanad", "Hokm.idx"); } }
        public static string Sanad_IDIndexFile { get { return F("Sanad", "ID.idx"); } }
        public static string Sanad_RawyIDIndexFile { get { return F("Sanad", "RawyID.idx"); } }
        /// <summary>
        /// Statistics is indexed by a single Key index.
        /// </summary>
        public static string StatisticsTBX { get { return F("Statistics", "Statistics.tbx"); } }
        public static string Statistics_KeyIndexFile { get { return F("Statistics", "Key.idx"); } }
        /// <summary>
        /// Helper.TarafBookByBHID reads Taraf.tbx without any index. It scans every line and
        /// matches field 0 against the block key.
        /// </summary>
        public static string TarafTBX { get { return F("Taraf", "Taraf.tbx"); } }
        /// <summary>
        /// These five character-count indexes and the CN index share Taraf.tbx as their records
        /// file.
        /// </summary>
        public static string Taraf_10CharsIndexFile { get { return F("Taraf", "10Chars.idx"); } }
        public static string Taraf_15CharsIndexFile { get { return F("Taraf", "15Chars.idx"); } }
        public static string Taraf_20CharsIndexFile { get { return F("Taraf", "20Chars.idx"); } }
        public static string Taraf_25CharsIndexFile { get { return F("Taraf", "25Chars.idx"); } }
        public static string Taraf_5CharsIndexFile { get { return F("Taraf", "5Chars.idx"); } }
        public static string Taraf_CNIndexFile { get { return F("Taraf", "CN.idx"); } }
        /// <summary>
        /// Words has two indexes, Gazr and Word, over the same Words.tbx.
        /// </summary>
        public static string WordsTBX { get { return F("Words", "Words.tbx"); } }
        public static string Words_GazrIndexFile { get { return F("Words", "Gazr.idx"); } }
        public static string Words_WordIndexFile { get { return F("Words", "Word.idx"); } }

        /// <summary>
        /// Puts bookID in as a folder under Books. Example: "12" gives
        /// &lt;root&gt;/Books/12/Pages.tbx. An empty bookID is skipped by Path.Combine and gives
        /// &lt;root&gt;/Books/Pages.tbx, and a null bookID throws ArgumentNullException.
        /// </summary>
        public static string Book_BinaryFile(string bookID) { return F("Books", bookID, "Pages.tbx"); }
        public static string Book_PageNumberIndexFile(string bookID) { return F("Books", bookID, "PageNumber.idx"); }
        public static string Book_HadithPageNumberFile(string bookID) { return F("Books", bookID, "HadithPageNumber.idx"); }
        /// <summary>
        /// A book's E7ala.tbx has two indexes: E7ala.idx and E7ala_HID.idx.
        /// </summary>
        public static string Book_E7alaTBX(string bookID) { return F("Books", bookID, "E7ala.tbx"); }
        public static string Book_E7alaIndexFile(string bookID) { return F("Books", bookID, "E7ala.idx"); }
        public static string Book_E7alaHadithIndexFile(string bookID) { return F("Books", bookID, "E7ala_HID.idx"); }
        /// <summary>
        /// The search records and their index sit in the same book folder as its pages.
        /// </summary>
        public static string SearchBookTBX(string bookID) { return F("Books", bookID, "Search.tbx"); }
        public static string SearchBook_IndexFile(string bookID) { return F("Books", bookID, "Search.idx"); }
        /// <summary>
        /// This is the only book file here with a .txt extension, so it is outside the .tbx/.idx
        /// pairs that DataFile lookups expect.
        /// </summary>
        public static string SearchLoopUpBookFile(string bookID) { return F("Books", bookID, "SearchWords.txt"); }

        /// <summary>
        /// The file name comes from the enum's name. Example: BlockType.TarafMarfo3 gives
        /// Type_TarafMarfo3.tbx. A value with no name gives its number instead, such as Type_7.tbx.
        /// The two index methods below build their names the same way, so all three stay in step.
        /// </summary>
        public static string Book_HadithTypeTBX(string bookID, BlockType type) { return F("Books", bookID, "Type_" + type + ".tbx"); }
        public static string Book_HadithType_HIDIndexFile(string bookID, BlockType type) { return F("Books", bookID, "Type_" + type + "_HID.idx"); }
        public static string Book_HadithType_PageNumberIndexFile(string bookID, BlockType type) { return F("Books", bookID, "Type_" + type + "_PageNumber.idx"); }
        /// <summary>
        /// Grading files follow the same pattern with a Hokm_ prefix. Example: a HokmType value
        /// named X gives Hokm_X.tbx, Hokm_X_HID.idx and Hokm_X_PageNumber.idx.
        /// </summary>
        public static string Book_HokmTypeTBX(string bookID, HokmType hokm) { return F("Books", bookID, "Hokm_" + hokm + ".tbx"); }
        public static string Book_HokmType_HIDIndexFile(string bookID, HokmType hokm) { return F("Books", bookID, "Hokm_" + hokm + "_HID.idx"); }
        public static string Book_HokmType_PageNumberIndexFile(string bookID, HokmType hokm) { return F("Books", bookID, "Hokm_" + hokm + "_PageNumber.idx"); }

        /// <summary>
        /// The commentary's enum name becomes its folder under Shoroo7. Renaming an enum member
        /// changes the path and would need the folder on disk renamed to match.
        /// </summary>
        public static string Shoroo7_HadithShar7IndexFile(Shoroo7Book book) { return F("Shoroo7", book.ToString(), "HadithShar7.idx"); }
        public static string Shoroo7_HadithShar7TBX(Shoroo7Book book) { return F("Shoroo7", book.ToString(), "HadithShar7.tbx"); }
        /// <summary>
        /// Shoroo7_Shar7PageFIle and Shoroo7_PageOffsetFIle are both .idx files in that folder.
        /// Pages.tbx, below, holds the commentary's pages.
        /// </summary>
        public static string Shoroo7_Shar7PageFIle(Shoroo7Book book) { return F("Shoroo7", book.ToString(), "Shar7Page.idx"); }
        public static string Shoroo7_PageOffsetFIle(Shoroo7Book book) { return F("Shoroo7", book.ToString(), "PageOffset.idx"); }
        public static string Shoroo7_BinaryFile(Shoroo7Book book) { return F("Shoroo7", book.ToString(), "Pages.tbx"); }
    }
}
