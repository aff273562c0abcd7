using System;
using DataEntityLayer;

namespace DALFS
{
    /// <summary>
    /// How an index key is matched (DataFile.Matches): EqualTO and the other exact kinds by equality
    /// (SubString too: its indexes hold the words of a field, each looked up whole), ContainsWordSearch
    /// and XPath when the key holds the text looked for, GreaterThan and LessThan against it, Between
    /// and StartBlockSearch over a range of two keys.
    /// </summary>
    public enum FileLookupType
    {
        EqualTO, GreaterThan, LessThan, Between, RVALUE, Binary, BinaryMain, Exact, XPath, SubString,
        ExactBlockSearch, StartBlockSearch, ExactWordSearch, ContainsWordSearch
    }

    /// <summary>How deep an index is split on disk; every index here is a single file, so it plays no part.</summary>
    public enum IndexingLevel { AllIndexedItems, LAST_LETTER, FILE, Series, Single, level0, level1, FolderAvgLevel }

    public enum AlemAttributes { AlemID }
    public enum AlemQawlAttributes { ID }
    public enum BookAttributes { None }
    public enum Ma5totAttributes { None }
    public enum Mo3gamWordAttributes { None }
    /// <summary>Ayat: a record of Aya.tbx (verse ID, text); none: a record of SoraAya.tbx.</summary>
    public enum QuranAttributes { none, Ayat }
    public enum ClusterAttributes { None, fileLine, CollectiveAttributes }
    [Flags] public enum WordAttributes { Word = 1, Note = 2, Root = 4, Wazn = 8 }
    [Flags] public enum SanadMixedAttributes { MatnID = 1, BHID = 2 }

    public delegate void DelNotifyLine(string line);
    public delegate void DelNotifyAlem(Alem alem);
    public delegate void DelNotifyAlemAqwal(AlemQawlDetails qawl);
    public delegate void DelNotifyBookCluster(BookCluster bookCluster);
    public delegate void DelNotifyHadith(Hadith hadith);
    public delegate void DelNotifyCluster(Cluster cluster);
    public delegate void DelNotifyRawy(Rawy rawy);
    public delegate void DelNotifySanad(Sanad sanad);
    public delegate void DelNotifySanadMixed(SanadMixed sanad);
    public delegate void DelNotifyBook(Book book);
    public delegate void DelNotifyMa5tot(Ma5tot ma5tot);
    public delegate void DelNotifyMo3gamWord(Mo3gamWord word);
    public delegate void DelNotifyWordDetails(WordDetails word);
    public delegate void DelNotifyAyaDetails(Aya aya);
    public delegate void DelNotifyAyaID(Aya aya);
}
