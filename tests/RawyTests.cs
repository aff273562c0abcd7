/*
 * Checks narrator search, name checks, detail lookups, cluster listings and distinct-value lists
 * of the business-layer Rawy class against the test database. DataEntityLayer.Rawy holds the
 * search criteria and is aliased ERawy, while the business class is BRawy. Search fills a fresh
 * RawyDataTable and hands back the method's int result through out. Ids and Clusters flatten rows
 * into strings so each whole result is checked in one assert.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DataEntityLayer;
using Xunit;
using BRawy = BussinessLogicForwardLayer.Rawy;
using ERawy = DataEntityLayer.Rawy;

public class RawyTests
{
    /// <summary>
    /// BLL_SearchRawy's int comes back separately from the rows: it is 1 for an ID search, even an
    /// unknown ID, and 0 for a common-name search.
    /// </summary>
    private static DS_Main.RawyDataTable Search(ERawy criteria, out int result)
    {
        var table = new DS_Main.RawyDataTable();
        result = BRawy.BLL_SearchRawy(criteria, table);
        return table;
    }

    /// <summary>
    /// Joins the IDs of the matching rows with commas in result order; an empty string means no
    /// match.
    /// </summary>
    private static string Ids(ERawy criteria)
    {
        int result;
        return string.Join(",", Search(criteria, out result).Rows.Cast<DS_Main.RawyRow>().Select(r => r.ID));
    }

    /// <summary>
    /// Writes each row as ClusterID:BHID:MokararatCount:Taraf and joins rows with ";".
    /// </summary>
    private static string Clusters(DS_Main.HadithDataTable table)
    {
        return string.Join(";", table.Rows.Cast<DS_Main.HadithRow>().Select(r => r.ClusterID + ":" + r.BHID + ":" + r.MokararatCount + ":" + r.Taraf));
    }

    [Fact]
    public void SearchesNarratorsByIdCommonNameAndCriteria()
    {
        int result;
        var byId = Search(new ERawy { ID = 1 }, out result);
        Assert.Equal(1, result);
        var row = (DS_Main.RawyRow)byId.Rows[0];
        // An ID search fills every compared column, with Rotba read as a byte and Tabka and Age as
        // ints.
        Assert.Equal(new object[] { 1, 1, "عمر بن الخطاب بن نفيل", "عمر بن الخطاب", "أبو حفص", "الفاروق", (byte)1, 1, "23", 63, "المدينة", "537" },
            new object[] { row.ID, row.NewID, row.Name, row.Shohra, row.RawyKonya, row.RawyLakab, row.Rotba, row.Tabka, row.DateOfDeath, row.Age, row.RawyBaladWafa, row.Marweyaat });

        var byCommonName = Search(new ERawy { CommonName = "أبو هريرة" }, out result);
        Assert.Equal(0, result);
        Assert.Equal("2", string.Join(",", byCommonName.Rows.Cast<DS_Main.RawyRow>().Select(r => r.ID)));
        // Both words of a name must be present: not 2 (عبد الرحمن) nor 19 (عبد الوارث).
        var byName = Search(new ERawy { Name = "عبد الله" }, out result);
        Assert.Equal("5,11,12,15", string.Join(",", byName.Rows.Cast<DS_Main.RawyRow>().Select(r => r.ID)));
        // Mosalsal numbers the rows from 1 in result order, independently of their IDs.
        Assert.Equal("1,2,3,4", string.Join(",", byName.Rows.Cast<DS_Main.RawyRow>().Select(r => r.Mosalsal)));

        // Each case sets a single criterion; in every case the matches come back in ascending ID
        // order.
        var cases = new (ERawy criteria, string ids)[]
        {
            (new ERawy { Shohra = "محمد" }, "7,16,17,18"),
            (new ERawy { Konya = "أبو عبد الله" }, "7,9,14,17,18"),
            (new ERawy { Lakab = "الفاروق" }, "1"),
            (new ERawy { San3a = "قاضي" }, "8"),
            (new ERawy { Wasf = "أمير المؤمنين" }, "1,3"),
            (new ERawy { Mazhab = "مالكي" }, "9"),
            (new ERawy { Nasab = "القرشي" }, "1,3,5,7,11"),
            (new ERawy { WasfRotba = "ثقة" }, "7,16,18"),
            (new ERawy { Tabaka = 1 }, "1,2,3,4,5"),
            (new ERawy { DeathYear = "40" }, "3,4"),
            (new ERawy { Age = 63 }, "1,3"),
            (new ERawy { BaladEkama = "البصرة" }, "12,13,15,16,18,19"),
            (new ERawy { BaladWafa = "مكة" }, "5,10,11,15"),
            (new ERawy { Mawaaly = "مولى" }, "7,10,14,19"),
            (new ERawy { Karaba = "ابن عم" }, "3"),
        };
        foreach (var c in cases) Assert.Equal(c.ids, Ids(c.criteria));
    }

    [Fact]
    public void SearchRulesForIdsNameFormsAndCombinedCriteria()
    {
        int result;
        // A positive ID bypasses every other criterion; a replaced ID reads its replacement.
        Assert.Equal("1", Ids(new ERawy { ID = 1, Name = "زيد" }));
        Assert.Equal("5", Ids(new ERawy { ID = 9005 }));
        // An unknown ID: FillRawyRow nulls the row, nothing is added, the result is still 1.
        Assert.Equal(0, Search(new ERawy { ID = 777 }, out result).Rows.Count);
        Assert.Equal(1, result);
        // A common name starting with "بن" is read as "ابن": found through the badeel "ابن عمر".
        Assert.Equal("5", Ids(new ERawy { CommonName = "بن عمر" }));
        // Every given criterion must hold; a name that matches nothing still filters.
        Assert.Equal("1,3,5", Ids(new ERawy { Nasab = "القرشي", Tabaka = 1 }));
        Assert.Equal("", Ids(new ERawy { Name = "زيد", Tabaka = 1 }));
        // Whitespace-only values still count as given criteria and match nothing, so the result is
        // empty rather than every narrator.
        Assert.Equal("", Ids(new ERawy { Name = "  ", Konya = " " }));
    }

    [Fact]
    public void ChecksNarratorNames()
    {
        // Each check looks up one form of a name: full name, badeel, shohra or konya, returning
        // true only on a match.
        Assert.True(BRawy.BLL_CheckRawyName("عمر بن الخطاب"));
        Assert.False(BRawy.BLL_CheckRawyName("زيد بن ثابت"));
        Assert.True(BRawy.BLL_CheckRawyBadeel("عبد الرحمن بن صخر"));
        Assert.False(BRawy.BLL_CheckRawyBadeel("زيد بن ثابت"));
        Assert.True(BRawy.BLL_CheckRawyShohraa("أبو هريرة"));
        Assert.False(BRawy.BLL_CheckRawyShohraa("أبو زيد"));
        Assert.True(BRawy.BLL_CheckRawyKonyia2("أبو حفص"));
        Assert.False(BRawy.BLL_CheckRawyKonyia2("أبو زيد"));
        // The list checks return the terms that matched, in the spelling given.
        Assert.Equal(new[] { "ابو", "حفص" }, BRawy.BLL_CheckRawyKonyia(new List<string> { "ابو", "حفص" }));
        Assert.Equal(new[] { "امير", "المؤمنين" }, BRawy.BLL_CheckRawyWasf(new List<string> { "امير", "المؤمنين" }));
        Assert.Equal(new[] { "قاضى" }, BRawy.BLL_CheckRawySan3a(new List<string> { "قاضى" }));
        // A term that matches nothing gives an empty list.
        Assert.Empty(BRawy.BLL_CheckRawySan3a(new List<string> { "نجار" }));
    }

    [Fact]
    public void NameCheckRules()
    {
        // A blank or empty name is not reported as found by any of the four checks.
        Assert.False(BRawy.BLL_CheckRawyName(""));
        Assert.False(BRawy.BLL_CheckRawyName("  ") || BRawy.BLL_CheckRawyBadeel("  ") || BRawy.BLL_CheckRawyShohraa("  ") || BRawy.BLL_CheckRawyKonyia2("  "));
        // Hamza and final ya are normalised on both sides.
        Assert.True(BRawy.BLL_CheckRawyName("علي بن ابي طالب"));
        // "بن" at the start is read as "ابن".
        Assert.True(BRawy.BLL_CheckRawyBadeel("بن عمر"));
        // A word that empties the offsets leaves them empty for the words after it.
        Assert.False(BRawy.BLL_CheckRawyKonyia2("أبو زيد حفص"));
        // In the list checks a term that empties the set is dropped and the next term seeds it again.
        Assert.Equal(new[] { "ابو", "حفص", "بكر" }, BRawy.BLL_CheckRawyKonyia(new List<string> { "ابو", "حفص", "زيد", "بكر" }));
    }

    [Fact]
    public void ReadsNarratorDetailsNamesAndCounts()
    {
        var details = BRawy.BLL_RawyDetails("2");
        Assert.Equal(new object[] { 2, "عبد الرحمن بن صخر الدوسي", "أبو هريرة", "حافظ الصحابة", "العقيق" },
            new object[] { details.ID, details.Name, details.Shohra, details.RawyWasf, details.RawyBaladWafa });
        // RawyDetailsInOBJECT returns a nullable result, read through Value here and null for an
        // unknown ID below.
        Assert.Equal("مالك بن أنس", BRawy.RawyDetailsInOBJECT("9").Value.Shohra);
        var targama = BRawy.BLL_RawyTargama("1");
        // The four targama fields hold slash-separated numbers, one per source.
        Assert.Equal(new[] { "21/316", "4/484", "4/137", "3/1144" }, new[] { targama.TazheebElKamal, targama.Asaba, targama.Asad, targama.Aste3ab });
        var names = new Dictionary<string, string>();
        // BLL_RowahNames fills the dictionary with each narrator's shohra, in the order of the IDs
        // passed.
        BRawy.BLL_RowahNames(new[] { "1", "10" }, ref names);
        Assert.Equal("عمر بن الخطاب|سفيان بن عيينة", string.Join("|", names.Values));
        // BBL_Get_RawyNameByRayID returns a tab-separated record starting with the ID, the name
        // and the shohra.
        Assert.StartsWith("2\tعبد الرحمن بن صخر الدوسي\tأبو هريرة\t", BRawy.BBL_Get_RawyNameByRayID("2"));
        // Narrator 10 has six ruling counts and four companion counts.
        Assert.Equal(new[] { 1, 1, 0, 0, 1, 0 }, BRawy.BLL_GetHokmCount("10"));
        Assert.Equal(new[] { 1, 0, 0, 2 }, BRawy.BLL_GetAhadithBySa7abaCount("10"));
        // A narrator with no statistics record has no counts.
        Assert.Empty(BRawy.BLL_GetHokmCount("20"));
        Assert.Empty(BRawy.BLL_GetAhadithBySa7abaCount("20"));
    }

    [Fact]
    public void DetailRulesForReplacedUnknownAndRepeatedIds()
    {
        // The replaced ID 9005 resolves to narrator 5, and the returned details carry ID 5, not
        // the ID asked for.
        Assert.Equal("5:عبد الله بن عمر بن الخطاب", BRawy.BLL_RawyDetails("9005").ID + ":" + BRawy.BLL_RawyDetails("9005").Name);
        Assert.Equal(5, BRawy.RawyDetailsInOBJECT("9005").Value.ID);
        Assert.Null(BRawy.RawyDetailsInOBJECT("777"));
        // An unknown ID gives null from the targama lookup as well.
        Assert.Null(BRawy.BLL_RawyTargama("777"));
        // A source with no entry for narrator 9 comes back as an empty string, as Aste3ab does
        // here.
        Assert.Equal("27/91|", BRawy.BLL_RawyTargama("9").TazheebElKamal + "|" + BRawy.BLL_RawyTargama("9").Aste3ab);
        // Keys as passed; an unknown ID and a repeated one are left out; earlier entries are cleared.
        var names = new Dictionary<string, string> { { "old", "x" } };
        BRawy.BLL_GetRowahNames(ref names, new[] { "9005", "777", "2", "2" });
        // The key stays "9005" as passed, while the value is the shohra of its replacement,
        // narrator 5.
        Assert.Equal("9005=عبد الله بن عمر;2=أبو هريرة", string.Join(";", names.Select(n => n.Key + "=" + n.Value)));
    }

    [Fact]
    public void ListsNarratorClusters()
    {
        var all = new DS_Main.HadithDataTable();
        BRawy.BLL_RawyClusters("10", all);
        // Narrator 10 has three clusters, each shown with one BHID, its MokararatCount and its
        // opening.
        Assert.Equal("1:1_1:2:إنما الأعمال بالنيات;3:2_3:1:الدين النصيحة;5:3_2:1:أنا عند المنكسرة قلوبهم", Clusters(all));
        var byTorok = new DS_Main.HadithDataTable();
        BRawy.BLL_RawyClustersByTotrokRowaya("10", "1", byTorok);
        // Group "1" keeps only cluster 1 of narrator 10.
        Assert.Equal("1:1_1:2:إنما الأعمال بالنيات", Clusters(byTorok));
        var byHokm = new DS_Main.HadithDataTable();
        BRawy.BLL_RawyClustersByHokmType("10", HokmType.Hasan, byHokm);
        // HokmType.Hasan keeps only cluster 3.
        Assert.Equal("3:2_3:1:الدين النصيحة", Clusters(byHokm));
    }

    [Fact]
    public void ClusterRulesForIdsAndGroups()
    {
        // Narrator 1's lines only, not those of narrator 10.
        var own = new DS_Main.HadithDataTable();
        // The three calls append to the same table, and the unknown ID 777 adds nothing.
        BRawy.BLL_RawyClusters("1", own);
        BRawy.BLL_RawyClusters("2", own);
        BRawy.BLL_RawyClusters("777", own);
        Assert.Equal("1:1_1:3:إنما الأعمال بالنيات;2:1_2:1:من كذب علي متعمدا;5:3_2:1:أنا عند المنكسرة قلوبهم", Clusters(own));
        // Group "10" is read as group "4".
        var group10 = new DS_Main.HadithDataTable();
        BRawy.BLL_RawyClustersByTotrokRowaya("10", "10", group10);
        Assert.Equal("3:2_3:1:الدين النصيحة;5:3_2:1:أنا عند المنكسرة قلوبهم", Clusters(group10));
        // Cluster 4 is of group Fard, but narrator 10 has no line in it.
        var none = new DS_Main.HadithDataTable();
        BRawy.BLL_RawyClustersByHokmType("10", HokmType.Fard, none);
        Assert.Equal(0, none.Rows.Count);
    }

    [Fact]
    public void ListsDistinctNarratorValues()
    {
        var tabka = new DS_Main.DistinctTabkaDataTable();
        // Distinct Tabka values are returned in ascending order, each listed once.
        BRawy.BLL_DistinctTabka(tabka);
        Assert.Equal("0,1,2,3,4,5,7,8,9,10", string.Join(",", tabka.Rows.Cast<DS_Main.DistinctTabkaRow>().Select(r => r.Tabka)));
        // The three string lists are returned as sorted arrays with no repeated entries.
        Assert.Equal(new[] { "البصرة", "الشام", "الكوفة", "المدينة", "بغداد", "مكة" }, BRawy.BLL_DistinctBaladEkama());
        Assert.Equal(new[] { "البصرة", "العقيق", "الكوفة", "المدينة", "الهاشمية", "بغداد", "فلسطين", "مكة" }, BRawy.BLL_DistinctBaladWafaa());
        Assert.Equal(new[] { "إمام حجة", "ثقة", "ثقة ثبت", "ثقة حافظ", "ثقة عابد", "صحابي", "صدوق يهم" }, BRawy.BLL_DistinctWasfRotba());
    }
}
