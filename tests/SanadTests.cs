/*
 * Exercises the static Sanad business-logic class against a fixed set of narration chains. It
 * checks narrator neighbours, sub-chain offsets and clusters, chain statistics filtered by mode,
 * narrator, book and grading, and the conversion of table rows into narrator objects. Small
 * helpers flatten DataTable columns and chain lists into pipe-joined strings, so each expectation
 * is one string comparison. The assertions encode the fixture data; for example, chains 1, 4 and 7
 * fall in cluster 1, and chains 6 and 8 belong to hadith 2_3.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DataEntityLayer;
using Xunit;
using Sanad = BussinessLogicForwardLayer.Sanad;

public class SanadTests
{
    /// <summary>
    /// Joins one column over every row in table order, so each assertion also checks row order; an
    /// empty table gives an empty string.
    /// </summary>
    static string Col(DataTable t, string column) =>
        string.Join(" | ", t.Rows.Cast<DataRow>().Select(r => r[column].ToString()));

    /// <summary>
    /// Renders each chain as its SanadID, a colon and its narrator IDs in list order. A null list
    /// stays null, so tests can tell a null result from an empty one.
    /// </summary>
    static string Chains(List<DataEntityLayer.Sanad> sanads) =>
        sanads == null ? null : string.Join(" | ", sanads.Select(s => s.SanadID + ":" + string.Join(",", s.Rowah.Select(r => r.ID))));

    /// <summary>
    /// Grading defaults to NotAssessed, which the chain-list tests below show applies no grading
    /// filter.
    /// </summary>
    static HokmInfo Info(Statistics mode, string cluster, string rawy, string book, HokmType hokm = HokmType.NotAssessed) =>
        new HokmInfo { SanadMode = mode, ClusterID = cluster, Sa7abyId = rawy, BookId = book, HokmMode = hokm };

    /// <summary>
    /// Fill-style calls write into a caller-supplied table; this wrapper returns that table so its
    /// rows can be read directly.
    /// </summary>
    static DS_Main.RawyDataTable Shyookh(string subSanad)
    {
        var table = new DS_Main.RawyDataTable();
        Sanad.BLL_Shyookh(subSanad, table);
        return table;
    }

    static DS_Main.RawyDataTable Talameeez(string subSanad)
    {
        var table = new DS_Main.RawyDataTable();
        Sanad.BLL_Talameeez(subSanad, table);
        return table;
    }

    [Fact]
    public void ListsTheNarratorsNextToASubChain()
    {
        // Chains 11,10,8,.. 17,10,4 18,10,8,.. and 17,10,999999,4: the sheikhs of 10 are 8 (once) and 4.
        var sheikhs = Shyookh("10");
        // Narrator 8 follows 10 in two chains yet appears once.
        Assert.Equal("8 | 4", Col(sheikhs, "ID"));
        Assert.Equal("يحيى بن سعيد الأنصاري | تميم الداري", Col(sheikhs, "Shohra"));
        // A multi-narrator sub-chain matches as a contiguous run, and its students are the
        // narrators directly before the run: 10 (in chains 1 and 7, listed once) and 9.
        Assert.Equal("10 | 9", Col(Talameeez("8,7"), "ID"));
    }

    [Fact]
    public void NeighbourRulesSkipForbiddenAndNonAdjacentNarrators()
    {
        Assert.Equal("10", Col(Talameeez("4"), "ID"));     // 999999 before 4 is skipped
        Assert.Equal(0, Shyookh("10,7").Rows.Count);       // 10 and 7 not next to each other
        Assert.Equal(0, Talameeez("10,7").Rows.Count);
        Assert.Equal(0, Shyookh("1").Rows.Count);          // the companion ends every chain
        Assert.Equal(0, Talameeez("11,10").Rows.Count);    // 11 starts its chain
        Assert.Equal(0, Shyookh("999").Rows.Count);        // no chain holds it
    }

    [Fact]
    public void FindsTheChainsAndClustersOfASubChain()
    {
        // The order of the returned offsets isn't asserted, hence the sort. The expected values
        // equal SanadID minus one of the matching chains: 8,7 lies in chains 1, 4 and 7.
        Assert.Equal(new[] { 0, 3, 6 }, Sanad.GetSubsanadOffsets("8,7").OrderBy(o => o));
        // Cluster 3 holds chains 6 and 8, giving offsets 5 and 7.
        Assert.Equal(new[] { 5, 7 }, Sanad.GetClusterOffsets("3"));

        var clusters = new DS_Main.HadithDataTable();
        // Returns one row per cluster whose chains hold 10, with BHID formed as book and hadith
        // number joined by an underscore.
        Sanad.BLL_SanadClusters("10", clusters);
        Assert.Equal("1 | 3 | 5", Col(clusters, "ClusterID"));
        Assert.Equal("1_1 | 2_3 | 3_2", Col(clusters, "BHID"));
        Assert.Equal("2 | 1 | 1", Col(clusters, "MokararatCount"));   // 2_3 counts once for its two chains
        Assert.Equal("إنما الأعمال بالنيات | الدين النصيحة | أنا عند المنكسرة قلوبهم", Col(clusters, "Taraf"));

        var ahadith = new DS_Main.TakhreegDataTable();
        Sanad.BLL_SanadClusterMokararat("8,7", "1", ahadith);
        Assert.Equal("1 | 2 | 3", Col(ahadith, "BookID"));
        Assert.Equal("صحيح البخاري | صحيح مسلم | سنن أبي داود", Col(ahadith, "BookName"));
        Assert.Equal("1:2 | 3:1515 | 2:262", Col(ahadith, "E7ala"));
        Assert.Equal("1 | 1 | 1", Col(ahadith, "RawyID"));   // first companion of each hadith
        Assert.Equal("عمر بن الخطاب", ahadith.First().RawyShohra);
    }

    [Fact]
    public void SubChainRulesNeedContiguousNarratorsInTheCluster()
    {
        // The offsets only need every narrator somewhere in the chain; the clusters need them adjacent.
        Assert.Equal(new[] { 0, 6 }, Sanad.GetSubsanadOffsets("10,7").OrderBy(o => o));
        var clusters = new DS_Main.HadithDataTable();
        // Both calls share one table. 10,7 is in chains 1 and 7 but not adjacent, and 999 is in no
        // chain, so the table stays empty.
        Sanad.BLL_SanadClusters("10,7", clusters);
        Sanad.BLL_SanadClusters("999", clusters);
        Assert.Equal(0, clusters.Rows.Count);
        // An unknown narrator gives null, while a string with no IDs gives an empty result, so
        // callers must handle both.
        Assert.Null(Sanad.GetSubsanadOffsets("999,7"));
        Assert.Empty(Sanad.GetSubsanadOffsets(","));
        // A cluster with no chains gives null rather than an empty list.
        Assert.Null(Sanad.GetClusterOffsets("9"));

        // Two chains of 2_3 hold 10: one row, showing the single narrator searched.
        var ahadith = new DS_Main.TakhreegDataTable();
        Sanad.BLL_SanadClusterMokararat("10", "3", ahadith);
        // This call adds nothing because 8,7 isn't in cluster 3, so the single-row count covers
        // both calls.
        Sanad.BLL_SanadClusterMokararat("8,7", "3", ahadith);
        Assert.Equal("2_3", ahadith.First().BookID + "_" + ahadith.First().HID);
        Assert.Equal(1, ahadith.Rows.Count);
        Assert.Equal(10, ahadith.First().RawyID);
        Assert.Equal("تميم الداري", ahadith.First().RawyShohra);
    }

    [Fact]
    public void GivesChainStatisticsAndDetails()
    {
        // Cluster 1, companion 1 and book 1 give chains 1, 4 and 7, each listed from the first
        // narrator down to the companion.
        Assert.Equal("1:11,10,8,7,6,1 | 4:15,9,8,7,6,1 | 7:18,10,8,7,6,1",
            Chains(Sanad.FillSanadStatistics(Info(Statistics.statistical, "1", "1", "1"))));
        // Sahih drops chain 7, so grading filters the chain list here.
        Assert.Equal("1:11,10,8,7,6,1 | 4:15,9,8,7,6,1",
            Chains(Sanad.FillSanadStatistics(Info(Statistics.statistical, "1", "1", "1", HokmType.Sahih))));
        // With narrator 10, only chains containing 10 remain, matching it mid-chain rather than as
        // the companion.
        Assert.Equal("1:11,10,8,7,6,1 | 7:18,10,8,7,6,1",
            Chains(Sanad.FillSanadStatistics(Info(Statistics.AllMokararat, "1", "10", "1"))));
        Assert.Equal("4:15,9,8,7,6,1", Chains(Sanad.FillSanadStatistics(Info(Statistics.Mokarror, "1", "1", "2"))));

        var rows = new DS_Main.TakhreegDataTable();
        // Rows are appended to the caller's table; Dha3eef with narrator 4 and book 2 yields
        // hadith 2_3 of cluster 3.
        Sanad.BLL_SanadStatisticsClusters(Info(Statistics.Mokarror, "3", "4", "2", HokmType.Dha3eef), rows);
        Assert.Equal("2|3|4|الدين النصيحة", rows.First().BookID + "|" + rows.First().HID + "|" + rows.First().RawyID + "|" + rows.First().Taraf);
        Assert.Equal(1, rows.Rows.Count);

        var found = Sanad.FindBHIDAsaneed("2_3");
        // Each chain's Hokm is read as a number, 0 and 2 here.
        Assert.Equal("6:17,10,4 | 8:17,10,999999,4", Chains(found));
        Assert.Equal(new[] { 0, 2 }, found.Select(s => s.Hokm));

        // Chain 6 from its narrators' records, handed over out of order.
        var table = new DS_Main.HadithSanadWithBHIDDataTable();
        // Rows are added as 10, 4, 17; the result below is ordered by descending Rank (2, 1, 0).
        foreach (var (rawy, rank, rotba, shohra) in new[] { (10, 1, 3, "سفيان بن عيينة"), (4, 2, 1, "تميم الداري"), (17, 0, 4, "محمد بن عباد") })
        {
            var row = table.NewHadithSanadWithBHIDRow();
            row.SanadID = 6; row.RawyID = rawy; row.Rank = rank; row.Rotba = rotba; row.Shohra = shohra;
            table.Rows.Add(row);
        }
        // All rows share SanadID 6, so they form one chain.
        var sanad = Assert.Single(Sanad.FillSanadStatistics(table));
        Assert.Equal(6, sanad.SanadID);
        Assert.Equal("4/2/1 10/1/3 17/0/4", string.Join(" ", sanad.Rowah.Select(r => r.ID + "/" + r.Rank + "/" + r.Rotba)));

        var list = new DS_Main.SanadListDataTable().NewSanadListRow();
        list.RawyID = "10"; list.Rank = "1"; list.Rotba = "3"; list.Shohra = "سفيان بن عيينة";
        // The SanadList row holds every field as a string, and FillRawy parses them into numbers.
        var fromList = Sanad.FillRawy(list);
        Assert.Equal("10/1/3/سفيان بن عيينة", fromList.ID + "/" + fromList.Rank + "/" + fromList.Rotba + "/" + fromList.Shohra);
        // Row 1 is narrator 4, whose typed Rotba 1 is kept.
        Assert.Equal(1, Sanad.FillRawy(table.ElementAt(1)).Rotba);

        Assert.Equal("حسن", Sanad.BLL_SanadHokm("7"));
        // Chain 7's BHID is split into its book and hadith parts.
        Assert.Equal(new[] { "3", "1" }, Sanad.BHIDBySanadID("7"));
    }

    [Fact]
    public void StatisticsRulesReturnNullOrNothingWhenAFilterEmpties()
    {
        // Every filter here matches nothing, and each returns null rather than an empty list.
        Assert.Null(Sanad.FillSanadStatistics(Info(Statistics.statistical, "9", "1", "1")));
        Assert.Null(Sanad.FillSanadStatistics(Info(Statistics.AllMokararat, "1", "2", "1")));
        Assert.Null(Sanad.FillSanadStatistics(Info(Statistics.Mokarror, "1", "1", "9")));
        Assert.Null(Sanad.FillSanadStatistics(Info(Statistics.statistical, "4", "5", "1", HokmType.Sahih)));
        // Cluster 4 has 13,14,5 and the lone ungraded 5, which is dropped.
        Assert.Equal("3:13,14,5", Chains(Sanad.FillSanadStatistics(Info(Statistics.statistical, "4", "5", "1"))));

        // The clusters always filter by grading; NotAssessed has no indexed chains.
        var rows = new DS_Main.TakhreegDataTable();
        Sanad.BLL_SanadStatisticsClusters(Info(Statistics.statistical, "1", "1", "1"), rows);
        Assert.Equal(0, rows.Rows.Count);
        // The narrator ID is parsed as a number, so "x" throws FormatException.
        Assert.Throws<FormatException>(() => Sanad.BLL_SanadStatisticsClusters(Info(Statistics.statistical, "1", "x", "1", HokmType.Sahih), rows));

        // An empty row table gives an empty list, unlike the filter overload's null.
        Assert.Empty(Sanad.FillSanadStatistics(new DS_Main.HadithSanadWithBHIDDataTable()));
        // An ungraded chain gives an empty string; an unknown chain gives null.
        Assert.Equal("", Sanad.BLL_SanadHokm("3"));
        Assert.Null(Sanad.BHIDBySanadID("99"));
    }

    [Fact]
    public void FillRawyParsesStringsAndSkipsTheRotbaOfSpecialIDs()
    {
        var lists = new DS_Main.SanadListDataTable();
        // Builds string-typed rows with a fixed Shohra, since only parsing is under test.
        DS_Main.SanadListRow Row(string id, string rank, string rotba)
        {
            var row = lists.NewSanadListRow();
            row.RawyID = id; row.Rank = rank; row.Rotba = rotba; row.Shohra = "اسم مبهم";
            return row;
        }
        // ID 999999 gets Rotba -1 without its empty rotba string being parsed.
        Assert.Equal(-1, Sanad.FillRawy(Row("999999", "2", "")).Rotba);
        Assert.Throws<FormatException>(() => Sanad.FillRawy(Row("x", "2", "1")));
        // 40000 is out of the range Rank is parsed into and throws rather than being clamped.
        Assert.Throws<OverflowException>(() => Sanad.FillRawy(Row("10", "40000", "3")));

        var table = new DS_Main.HadithSanadWithBHIDDataTable();
        var special = table.NewHadithSanadWithBHIDRow();
        special.SanadID = 8; special.RawyID = 999999; special.Rank = 2; special.Rotba = 0; special.Shohra = "اسم مبهم";
        // The typed row's stored Rotba 0 is also replaced by -1 for ID 999999.
        Assert.Equal(-1, Sanad.FillRawy(special).Rotba);
    }
}
