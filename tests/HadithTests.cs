/*
 * Checks the Hadith business-layer queries against the test database. The areas covered are
 * single-hadith details and lookups by ID or E7ala, cluster citations and shawaheed, cluster
 * listing by criteria, and commentary text. Small helpers wrap each call that fills a DS_Main
 * table and flatten its rows into joined strings, so a single assert compares a whole result
 * together with its order.
 */
using System;
using System.Linq;
using DataEntityLayer;
using Xunit;
using Hadith = BussinessLogicForwardLayer.Hadith;

public class HadithTests
{
    /// <summary>
    /// Fills a fresh block table from a hadith ID within one book; an unknown ID leaves the table
    /// empty.
    /// </summary>
    static DS_Main.BlockDataTable ByID(string hid, string book) { var t = new DS_Main.BlockDataTable(); Hadith.FindhadithByHadithID(hid, book, t); return t; }
    /// <summary>
    /// Same as ByID, but looks the hadith up by an E7ala string such as "1:9" or "4:313".
    /// </summary>
    static DS_Main.BlockDataTable ByE7ala(string e7ala, string book) { var t = new DS_Main.BlockDataTable(); Hadith.FindhadithByE7ala(e7ala, book, t); return t; }

    /// <summary>
    /// Runs ClustersStartWith with a callback that only counts its calls and returns that count
    /// through calls. Each cluster ID is listed, with ":" and its Taraf appended only when taraf is
    /// set and the Taraf is not empty.
    /// </summary>
    static string Clusters(DisplayhadithCriteria c, out int calls, bool taraf = false)
    {
        var t = new DS_Main.HadithDataTable();
        int n = 0;
        Hadith.ClustersStartWith(c, t, max => n++);
        calls = n;
        return string.Join(",", t.Select(r => r.ClusterID + (taraf && r.Taraf != "" ? ":" + r.Taraf : "")));
    }
    /// <summary>
    /// Shorthand for the filter tests. It defaults to HokmTypes.khata, no sonna or torok filter and
    /// value 0, and it discards the call count.
    /// </summary>
    static string Clusters(CluHadithType type, HokmTypes hokm = HokmTypes.khata, SonnaType sonna = 0, TorokRowaya torok = TorokRowaya.none, int value = 0)
    {
        int calls;
        return Clusters(new DisplayhadithCriteria { HadithType = type, HokmTypes = hokm, SonnaType = sonna, TorokRowaya = torok, TorokRowayaValue = value }, out calls);
    }

    [Fact]
    public void HadithDetails()
    {
        var h = Hadith.HadithDetails("1_2");
        Assert.Equal(("2", "2", "1:35", "من كذب علي متعمدا"), (h.ClusterID, h.Sa7abyID, h.Ehala, h.Taraf));
        // A BHID joins book and hadith with "_": "2_1" is book 2, hadith 1, whose E7ala 3:1515
        // reappears in ClusterCitations.
        Assert.Equal("3:1515", Hadith.E7alaByBHID("2_1"));
        // AtrafAhadith takes a book and a comma list of hadith IDs and keys the openings by hadith
        // ID; book 1's hadith 2 is the opening of HadithDetails("1_2").
        Assert.Equal("من كذب علي متعمدا", Hadith.AtrafAhadith("1", "1,2")["2"]);
        var row = ByID("3", "1").Single();
        Assert.Equal(("كنا نتحدث بحجة الوداع", "صحيح البخاري", "3"), (row.BlockText, row.BookName, row.PageNumber));
        row = ByE7ala("1:9", "2").Single();
        Assert.Equal(("2", "من كذب علي متعمدا", "مسلم بن الحجاج", "2"), (row.HadithNumber, row.HadithTaraf, row.BookAuthor, row.PageNumber));
        // GetStatisticsArr returns 18 values for the given IDs.
        Assert.Equal("2,2,2,1,3,1,0,2,0,0,0,1,0,2,0,0,0,0", string.Join(",", Hadith.GetStatisticsArr("2", "2", "1")));
    }

    [Fact]
    public void ReferencesFallBackToTheBookFile()
    {
        Assert.Equal("4:313", Hadith.E7alaByBHID("3_2"));
        // Book 3's hadith 2 is reached both by its BHID and by its E7ala, and both routes give
        // hadith number 2.
        var row = ByE7ala("4:313", "3").Single();
        Assert.Equal(("2", "أنا عند المنكسرة قلوبهم", "4:313", "2"), (row.HadithNumber, row.BlockText, row.HadithEhala, row.PageNumber));
        // A BHID with no book part, or naming an unknown hadith, yields an empty string rather
        // than an exception.
        Assert.Equal("", Hadith.E7alaByBHID("_1"));
        Assert.Equal("", Hadith.E7alaByBHID("3_9"));
        Assert.Empty(ByE7ala("9:9", "3"));
        // An E7ala with no part:page pair, such as "-1", finds nothing.
        Assert.Empty(ByE7ala("-1", "3"));
        // Unknown IDs still give an array of 18 elements, every one of them null.
        Assert.Equal(new string[18], Hadith.GetStatisticsArr("9", "9", "9"));
    }

    [Fact]
    public void OpeningsTryTheThreeTypesInTurn()
    {
        // Empty entries and the unknown ID 9 are skipped, and the result keeps the order of the
        // list.
        var atraf = Hadith.AtrafAhadith("3", "1,,2,9,");
        Assert.Equal("1:إنما الأعمال بالنيات|2:أنا عند المنكسرة قلوبهم", string.Join("|", atraf.Select(kv => kv.Key + ":" + kv.Value)));
        // A repeated ID makes the call throw ArgumentException.
        Assert.Throws<ArgumentException>(() => Hadith.AtrafAhadith("1", "1,1"));
        // The block type depends on the book: hadith ID 1 is Taraf in book 3 but TarafMarfo3 in
        // book 1.
        Assert.Equal((byte)BlockType.Taraf, ByID("1", "3").Single().BlockType);
        Assert.Equal((byte)BlockType.TarafMarfo3, ByID("1", "1").Single().BlockType);
        Assert.Empty(ByID("9", "1"));
    }

    [Fact]
    public void ClusterCitations()
    {
        var t = new DS_Main.TakhreegDataTable();
        Hadith.BLL_takhreeg("1", "1", t);
        // Each row carries BookID, HID and E7ala; here the rows come in BookID order, each with
        // the narrator's Shohra.
        Assert.Equal("1:1:1:2,2:1:3:1515,3:1:2:262", string.Join(",", t.Select(r => r.BookID + ":" + r.HID + ":" + r.E7ala)));
        Assert.Equal("عمر بن الخطاب", t.First().RawyShohra);
        t = new DS_Main.TakhreegDataTable();
        // BLL_Shawaheed for ("2", "2") returns only hadith 2_2, narrated by علي بن أبي طالب, while
        // bkpBLL_Shawaheed with the single argument returns both 1_2 and 2_2.
        Hadith.BLL_Shawaheed("2", "2", t);
        Assert.Equal("2_2:علي بن أبي طالب", string.Join(",", t.Select(r => r.BookID + "_" + r.HID + ":" + r.RawyShohra)));
        t = new DS_Main.TakhreegDataTable();
        Hadith.bkpBLL_Shawaheed("2", t);
        Assert.Equal("1_2,2_2", string.Join(",", t.Select(r => r.BookID + "_" + r.HID)));
        Assert.Equal((1, 1), (Hadith.TakhreegCount("2", "2"), Hadith.ShawaheedCount("2", "2")));
        // ClusterHokmMatn gives one entry per book hadith of the cluster, carrying its HokmOnMatn;
        // here book 3's hadith differs with 1.
        Assert.Equal("0:1_1:عمر بن الخطاب,0:2_1:عمر بن الخطاب,1:3_1:عمر بن الخطاب",
            string.Join(",", Hadith.ClusterHokmMatn("1").Select(b => b.HokmOnMatn + ":" + b.BookID + "_" + b.HadithID + ":" + b.Sa7abyName)));
        var c = new DS_Main.ClusterAhadithDataTable();
        // Cluster 2 is grouped into one row per companion, each with its Taraf and a Ta5reeg count
        // of 1.
        Hadith.ClusterMokararatGroupedBySa7abyID("2", c);
        Assert.Equal("2:أبو هريرة:من كذب علي متعمدا:1,3:علي بن أبي طالب:من كذب علي متعمدا:1", string.Join(",", c.Select(r => r.Sa7abyID + ":" + r.Sa7abyName + ":" + r.Taraf + ":" + r.Ta5reeg)));
    }

    [Fact]
    public void CitationsNeedBothIndexesAndShawaheedLeaveTheChain()
    {
        var t = new DS_Main.TakhreegDataTable();
        Hadith.BLL_takhreeg("1", "99", t);
        Hadith.BLL_takhreeg("99", "1", t);
        // An unknown value in either argument, or this pair, adds no rows to the shared table and
        // throws nothing.
        Hadith.BLL_Shawaheed("1", "1", t);
        Assert.Empty(t);
        Assert.Equal((3, 0), (Hadith.ShawaheedCount("1", "99"), Hadith.ShawaheedCount("1", "1")));
        // ClusterHokmMatn returns an empty sequence for cluster 4.
        Assert.Empty(Hadith.ClusterHokmMatn("4"));
    }

    [Fact]
    public void ClustersStartWith()
    {
        int calls;
        var c = new DisplayhadithCriteria { HadithType = CluHadithType.hadith, HokmTypes = HokmTypes.khata };
        Assert.Equal("1:إنما الأعمال بالنيات,2:من كذب علي متعمدا,3:الدين النصيحة,4:كنا نتحدث بحجة الوداع,5:أنا عند المنكسرة قلوبهم", Clusters(c, out calls, true));
        // With no StartPattern, all five clusters are listed with their openings.
        Assert.Equal(5, calls);
        c.StartPattern = "إنما الأعمال";
        Assert.Equal("1:إنما الأعمال بالنيات", Clusters(c, out calls, true));
        // The callback still runs 5 times when only one cluster matches, so its count does not
        // follow the StartPattern filter.
        Assert.Equal(5, calls);
    }

    [Fact]
    public void ClusterFiltersCombine()
    {
        Assert.Equal("5", Clusters(CluHadithType.qodsi));
        Assert.Equal("1,2,3,4", Clusters(CluHadithType.Hasan));
        Assert.Equal("3", Clusters(CluHadithType.hadith, sonna: SonnaType.sa7ab));
        Assert.Equal("", Clusters(CluHadithType.qodsi, sonna: SonnaType.majmo3));
        // Each case combines a type with one extra filter, and the expected IDs show which of the
        // five test clusters pass it.
        Assert.Equal("5", Clusters(CluHadithType.hadith, HokmTypes.Mawdo3));
        // With no type selected the grading sets are the whole result.
        Assert.Equal("4,5", Clusters(0, HokmTypes.Da3eef | HokmTypes.Mawdo3));
        Assert.Equal("2", Clusters(0, torok: TorokRowaya.exact, value: 2));
        Assert.Equal("5", Clusters(CluHadithType.qodsi, torok: TorokRowaya.twoMalek2));
        Assert.Equal("2", Clusters(CluHadithType.hadith, torok: TorokRowaya.threeOrMore, value: 2));
        Assert.Equal("5", Clusters(CluHadithType.qodsi, torok: TorokRowaya.under3));
        Assert.Equal("2", Clusters(0, torok: TorokRowaya.twoToTen));
        int calls;
        // With type 0 and only the khata grading, nothing is listed and the callback is never
        // called.
        Assert.Equal("", Clusters(new DisplayhadithCriteria { HokmTypes = HokmTypes.khata }, out calls));
        Assert.Equal(0, calls);
    }

    [Fact]
    public void OpeningPatternPicksTheIndexByLength()
    {
        int calls;
        var c = new DisplayhadithCriteria { HadithType = CluHadithType.hadith, HokmTypes = HokmTypes.khata };
        // A pattern matches the start of an opening, at any length up to the whole opening. Text
        // found inside an opening but not at its start, like "كذب علي متعمدا", matches nothing.
        foreach (var p in new[] { ("إنما", "1"), ("من كذب", "2"), ("من كذب علي متعمدا", "2"), ("أنا عند المنكسرة قلوبهم", "5"), ("كذب علي متعمدا", "") })
        {
            c.StartPattern = p.Item1;
            Assert.Equal(p.Item2, Clusters(c, out calls));
        }
        c.StartPattern = "N";
        // The pattern "N", which no opening starts with, still lists all five clusters.
        Assert.Equal(5, Clusters(c, out calls).Split(',').Length);
    }

    [Fact]
    public void Commentaries()
    {
        // Each commentary entry is the book name between "/1" markers, then the ordinal between
        // "/1" markers, then its text, with entries joined without a separator.
        Assert.Equal("/1كتاب فتح الباري /1/1الأول/1قوله إنما الأعمال بالنيات كذا أورده من رواية سفيان بن عيينة بلفظ النيات بصيغة الجمع"
            + "/1كتاب فتح الباري /1/1الثاني/1والتقدير إنما الأعمال بحسب النيات ومعناه أن صحة الأعمال معتبرة بالنية",
            Hadith.BLL_Shroo7("1", Shoroo7Book.fat7ALbaarey).ToString());
        Assert.StartsWith("/1كتاب عون المعبود /1/1الأول/1قوله إنما الأعمال بالنيات أي", Hadith.BLL_Shroo7("1", Shoroo7Book.auonUL_M3boud).ToString());
        Assert.StartsWith("/1كتاب النووي/1/1الأول/1قوله صلى الله عليه وسلم إنما الأعمال بالنية", Hadith.BLL_Shroo7("1", Shoroo7Book.nawawy).ToString());
        Assert.Equal("/1كتاب تحفة الأحوازي/1/1الأول/1قوله لا تقبل صلاة بغير طهور أي بغير وضوء أو غسل", Hadith.BLL_Shroo7("1", Shoroo7Book.E7wazy).ToString());
        // A hadith with no entry in the chosen book, or a Shoroo7Book value outside the enum,
        // yields an empty string.
        Assert.Equal("", Hadith.BLL_Shroo7("2", Shoroo7Book.nawawy).ToString());
        Assert.Equal("", Hadith.BLL_Shroo7("1", (Shoroo7Book)9).ToString());
    }
}
