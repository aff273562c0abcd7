using System;
using DataEntityLayer;

namespace DataAccessLayer
{
    /// <summary>Narrator queries on the attached database (tables Rawy and Atraf).</summary>
    public static class Rawy
    {
        public static bool DAL_Get_Nasab(string nasab)
        {
            return Convert.ToInt64(DatabaseOps.Scalar("SELECT COUNT(*) FROM Rawy WHERE Nasab = @p0", nasab)) > 0;
        }

        public static bool DAL_Get_San3a(string san3a)
        {
            return Convert.ToInt64(DatabaseOps.Scalar("SELECT COUNT(*) FROM Rawy WHERE San3a = @p0", san3a)) > 0;
        }

        public static bool DAL_Get_Konya(string konya)
        {
            return Convert.ToInt64(DatabaseOps.Scalar("SELECT COUNT(*) FROM Rawy WHERE Konya = @p0", konya)) > 0;
        }

        /// <summary>The full name of the narrator known by this shohra, or "".</summary>
        public static string DAL_Get_RawyName(string shohra)
        {
            object name = DatabaseOps.Scalar("SELECT Name FROM Rawy WHERE Shohra = @p0 ORDER BY ID LIMIT 1", shohra);
            return name == null ? "" : (string)name;
        }

        /// <summary>The openings narrated by the companion in clusters of the given companion count.</summary>
        public static void DAL_StatisticsAtraf(int sa7abyID, int sa7abaCount, DS_Main.StatisticsAtrafDataTable table)
        {
            DatabaseOps.Fill(table, "SELECT ClusterID, Taraf, Sa7abaCount, MokararatCount FROM Atraf WHERE Sa7abyID = @p0 AND Sa7abaCount = @p1 ORDER BY ClusterID", sa7abyID, sa7abaCount);
        }

        /// <summary>The openings narrated by the companion in clusters of the given ruling.</summary>
        public static void DAL_StatisticsHokm(int sa7abyID, int hokmType, DS_Main.StatisticsHokmDataTable table)
        {
            DatabaseOps.Fill(table, "SELECT ClusterID, Taraf, HokmType, MokararatCount FROM Atraf WHERE Sa7abyID = @p0 AND HokmType = @p1 ORDER BY ClusterID", sa7abyID, hokmType);
        }
    }

    /// <summary>One narrator of a chain as the database lists it.</summary>
    public struct UngroupedSanad
    {
        public int RawyID;
        public short Rank;
        public int Rotba;
        public string Shohra;
    }
}
