using System;

namespace DataEntityLayer
{
    /// <summary>
    /// Kinds of text block in a book. The four narration kinds are distinct bits so a search can
    /// filter on several at once; None means no filter.
    /// </summary>
    [Flags]
    public enum BlockType
    {
        None = 0, OutHadith = 1, Mawquf = 2, Maqtu3 = 4, Hadith = 8, Text = 16, Header = 32,
        Regular = 64, IntroBook = 128, NiceChapter = 256,
        Taraf = 250, TarafMarfo3 = 251, TarafMawdo3 = 252
    }

    /// <summary>
    /// Gradings. Sahih..Qudsi are the hadith gradings (ToHokmTypeString gives their codes "0"-"4"),
    /// Fard..Matrok the cluster ruling groups, NotAssessed means no grading filter.
    /// </summary>
    public enum HokmType { Sahih, Hasan, Dha3eef, None, Qudsi, Fard, Qawi, Daeef, Matrok, Nothing, NotAssessed }

    [Flags] public enum HokmTypes { khata = 1, Sa7eeh = 2, Da3eef = 4, Mawdo3 = 8 }
    [Flags] public enum CluHadithType { hadith = 1, qodsi = 2, Hasan = 4 }
    [Flags] public enum SonnaType { majmo3 = 1, sa7ab = 2, common = 4, mokhtalf = 8 }

    /// <summary>
    /// Chain-type groups (Faqat..Tafarrud, bit values) and companion-count filters (twoMalek2..).
    /// </summary>
    [Flags]
    public enum TorokRowaya
    {
        none = 0, Faqat = 1, Ajmaa = 2, Xtilaf = 4, Tafarrud = 8,
        twoMalek2 = 16, twoNoMalek = 32, threeOrMore = 64, exact = 128, under3 = 256, twoToTen = 512
    }

    public enum Statistics { Mokarror, AllMokararat, statistical }
    public enum Zwa2dType { B1_B2, Intersect, B2_B1 }
    public enum EhalaType { E7ala, HID }
    public enum SearchMode { AllMatches, exactSearch }
    public enum HadithSearchModule { Moltaka }
    /// <summary>The default (0) writes every hadith number; CountMawade3 limits them.</summary>
    public enum TakhreegHadith { CountMawade3 = 1 }
    public enum Shoroo7Book { auonUL_M3boud, fat7ALbaarey, nawawy, E7wazy }
}
