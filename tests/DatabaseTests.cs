using System;
using System.IO;
using BussinessLogicForwardLayer;
using DataEntityLayer;
using Xunit;
using Rawy = BussinessLogicForwardLayer.Rawy;

// The attached database is process-wide, so every database test stays in this one class.
public class DatabaseTests
{
    private static readonly string DatabaseDirectory = Path.Combine(AppContext.BaseDirectory, "Data", "Database");

    [Fact]
    public void AttachesTheDatabaseAndQueriesIt()
    {
        Deployment.AttachDB("Hadith", DatabaseDirectory);
        Assert.True(Rawy.BBL_Get_Nasab("الدوسي"));
        Assert.False(Rawy.BBL_Get_Nasab("البغدادي"));
        Assert.True(Rawy.BBL_Get_San3a("قاضي"));
        Assert.False(Rawy.BBL_Get_San3a("خياط"));
        Assert.True(Rawy.BBL_Get_Konya("أبو حفص"));
        Assert.False(Rawy.BBL_Get_Konya("أبو ذر"));
        Assert.Equal("عبد الرحمن بن صخر الدوسي", Rawy.BBL_Get_RawyName("أبو هريرة"));

        var atraf = new DS_Main.StatisticsAtrafDataTable();
        Rawy.BLL_StatisticsAtraf(2, 2, atraf);
        DS_Main.StatisticsAtrafRow taraf = Assert.Single(atraf);
        Assert.Equal((2, "من كذب علي متعمدا", 2, 1), (taraf.ClusterID, taraf.Taraf, taraf.Sa7abaCount, taraf.MokararatCount));
        Rawy.BLL_StatisticsAtraf(6, 1, atraf); // a follower: no openings of his own
        Assert.Single(atraf);

        var hokm = new DS_Main.StatisticsHokmDataTable();
        Rawy.BLL_StatisticsHokm(1, 0, hokm);
        DS_Main.StatisticsHokmRow row = Assert.Single(hokm);
        Assert.Equal((1, "إنما الأعمال بالنيات", 0, 3), (row.ClusterID, row.Taraf, row.HokmType, row.MokararatCount));
        Rawy.BLL_StatisticsHokm(6, 0, hokm);
        Assert.Single(hokm);
    }

    [Fact]
    public void ReattachingReloadsAndFiltersKeepToTheirCriteria()
    {
        // Attaching again drops the earlier copy, so the script's tables are created anew, not twice.
        Deployment.AttachDB("Hadith", DatabaseDirectory);
        Deployment.AttachDB("Hadith", DatabaseDirectory);
        // A missing script fails before the attached database is dropped.
        Assert.Throws<FileNotFoundException>(() => Deployment.AttachDB("Missing", DatabaseDirectory));
        Assert.Equal("", Rawy.BBL_Get_RawyName("أبو ذر"));

        // Only clusters of the given companion count, or of the given ruling.
        var atraf = new DS_Main.StatisticsAtrafDataTable();
        Rawy.BLL_StatisticsAtraf(2, 1, atraf);
        Assert.Equal(5, Assert.Single(atraf).ClusterID);
        var hokm = new DS_Main.StatisticsHokmDataTable();
        Rawy.BLL_StatisticsHokm(4, 0, hokm);
        Assert.Empty(hokm);
        Rawy.BLL_StatisticsHokm(5, 2, hokm);
        Assert.Equal("كنا نتحدث بحجة الوداع", Assert.Single(hokm).Taraf);
    }
}
