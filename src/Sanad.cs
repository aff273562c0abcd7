/*
 * Builds Sanad and Rawy entity objects from two sources: typed DS_Main rows, and records read from
 * the sanad TBX file by offset. The offset-based methods narrow a set of record offsets by
 * intersecting lookups in per-field index files (cluster, rawy, book, hokm, BHID). They then pass
 * the offsets to DataFile.ReadTBXRecordsByOffsets, whose callback collects each parsed Sanad. The
 * table-based method sorts rows by SanadID and Rank and groups consecutive rows into one Sanad
 * each, using FillRawy for every row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DALFS;
using DataAccessLayer;
using DataEntityLayer;
using System.Runtime.CompilerServices;

namespace BussinessLogicForwardLayer
{
    public static partial class Sanad
    {
        /// <summary>
        /// Maps a SanadListRow, whose fields are strings, to a Rawy; RawyID and Rank go through
        /// Int32.Parse and Int16.Parse, so non-numeric text throws FormatException.
        /// </summary>
        public static DataEntityLayer.Rawy FillRawy(DS_Main.SanadListRow SLR)
        {
            DataEntityLayer.Rawy rawy = new DataEntityLayer.Rawy();
            rawy.ID = Int32.Parse(SLR.RawyID);
            rawy.Rank = Int16.Parse(SLR.Rank);

            // The five listed RawyIDs never have their Rotba parsed and get -1; every other ID
            // must carry a numeric Rotba string.
            if (SLR.RawyID == "30001" || SLR.RawyID == "30002" || SLR.RawyID == "30000" || SLR.RawyID == "999999" || SLR.RawyID == "1131")
            {
                rawy.Rotba = -1;
            }
            else
            {
                rawy.Rotba = Int16.Parse(SLR.Rotba);
            }

            rawy.Shohra = SLR.Shohra;

            return rawy;
        }

        #region FillRawy
        /// <summary>
        /// Same mapping for HadithSanadWithBHIDRow, whose fields are already numeric, so nothing is
        /// parsed and Rank is narrowed to short by cast.
        /// </summary>
        public static DataEntityLayer.Rawy FillRawy(DS_Main.HadithSanadWithBHIDRow SLR)
        {
            DataEntityLayer.Rawy rawy = new DataEntityLayer.Rawy();
            rawy.ID = SLR.RawyID;
            rawy.Rank = (short)SLR.Rank;

            // This list matches the string overload's; changing one without the other gives the
            // same rawy a different Rotba depending on the row type.
            if (SLR.RawyID == 30001 || SLR.RawyID == 30002 || SLR.RawyID == 30000 || SLR.RawyID == 999999 || SLR.RawyID == 1131)
            {
                rawy.Rotba = -1;
            }
            else
            {
                rawy.Rotba = SLR.Rotba;
            }

            rawy.Shohra = SLR.Shohra;

            return rawy;
        }
        #endregion

        #region FillSanadStatistics 25-11-2015
        /// <summary>
        /// Returns the sanads matching CurrentInfo's filters, or null as soon as a filter leaves no
        /// offsets; SanadMode chooses which index files take part.
        /// </summary>
        public static List<DataEntityLayer.Sanad> FillSanadStatistics(HokmInfo CurrentInfo)
        {

            HashSet<int> sanadOffsets = new HashSet<int>();

            switch (CurrentInfo.SanadMode)
            {
                case Statistics.Mokarror:
                    // Mokarror narrows by cluster, then the Sa7aby's RawyID, then book. Example:
                    // cluster {10,20,30} and rawy {20,30,40} leave {20,30}; book {30} leaves {30}.
                    sanadOffsets.UnionWith(
                        Helper.OffsetsByIndexKey(DataPath.Sanad_ClusterIDIndexFile, CurrentInfo.ClusterID.ToString(),
                        FileLookupType.BinaryMain, IndexingLevel.FolderAvgLevel));

                    if (sanadOffsets.Count == 0) return null;

                    sanadOffsets.IntersectWith(
                        Helper.OffsetsByIndexKey(DataPath.Sanad_RawyIDIndexFile, CurrentInfo.Sa7abyId.ToString(),
                        FileLookupType.BinaryMain, IndexingLevel.FolderAvgLevel));
                    if (sanadOffsets.Count == 0) return null;

                    sanadOffsets.IntersectWith(
                        Helper.OffsetsByIndexKey(DataPath.Sanad_BIDIndexFile, CurrentInfo.BookId.ToString(),
                        FileLookupType.BinaryMain, IndexingLevel.FolderAvgLevel));
                    if (sanadOffsets.Count == 0) return null;
                    break;

                case Statistics.AllMokararat:
                    // AllMokararat drops the book filter, so it spans every book in the cluster.
                    sanadOffsets.UnionWith(
                        Helper.OffsetsByIndexKey(DataPath.Sanad_ClusterIDIndexFile, CurrentInfo.ClusterID.ToString(),
                        FileLookupType.BinaryMain, IndexingLevel.FolderAvgLevel));

                    if (sanadOffsets.Count == 0) return null;

                    sanadOffsets.IntersectWith(
                        Helper.OffsetsByIndexKey(DataPath.Sanad_RawyIDIndexFile, CurrentInfo.Sa7abyId.ToString(),
                        FileLookupType.BinaryMain, IndexingLevel.FolderAvgLevel));
                    if (sanadOffsets.Count == 0) return null;
                    break;

                case Statistics.statistical:
                    // statistical filters by cluster only; any other SanadMode leaves the set
                    // empty, and the check after the hokm filter returns null.
                    sanadOffsets.UnionWith(
                        Helper.OffsetsByIndexKey(DataPath.Sanad_ClusterIDIndexFile, CurrentInfo.ClusterID.ToString(),
                        FileLookupType.BinaryMain, IndexingLevel.FolderAvgLevel));

                    if (sanadOffsets.Count == 0) return null;
                    break;
            }

            // NotAssessed skips the hokm filter, so sanads of any hokm stay.
            if (CurrentInfo.HokmMode != HokmType.NotAssessed)
                sanadOffsets.IntersectWith(Helper.OffsetsByIndexKey(DataPath.Sanad_HokmIndexFile, CurrentInfo.HokmMode.ToHokmTypeString(),
                    FileLookupType.BinaryMain, IndexingLevel.FolderAvgLevel));

            if (sanadOffsets.Count == 0) return null;

            List<DataEntityLayer.Sanad> sanads = new List<DataEntityLayer.Sanad>();
            // Runs once per record read and keeps a sanad only if it has more than one rawy or a
            // Hokm other than -1.
            DelNotifySanad delNotify = new DelNotifySanad((sanad) =>
            {
                if (sanad.Rowah.Count > 1 || sanad.Hokm != -1)
                    sanads.Add(sanad);
            });
            DataFile.ReadTBXRecordsByOffsets(DataPath.SanadTBX, sanadOffsets.ToArray(), null, delNotify);
            return sanads;
        }

        #endregion

        #region FindBHIDAsaneed

        /// <summary>
        /// Reads every sanad record indexed under BHID, with no filtering.
        /// </summary>
        public static List<DataEntityLayer.Sanad> FindBHIDAsaneed(string BHID)
        {
            List<int> hadithOffsets = Helper.OffsetsByIndexKey(DataPath.Sanad_BHIDIndexFile, BHID,
                                                                        FileLookupType.BinaryMain, IndexingLevel.FolderAvgLevel);
            List<DataEntityLayer.Sanad> sanads = new List<DataEntityLayer.Sanad>();
            DelNotifySanad delNotify = new DelNotifySanad((sanad) => sanads.Add(sanad));
            DataFile.ReadTBXRecordsByOffsets(DataPath.SanadTBX, hadithOffsets.ToArray(), null, delNotify);
            return sanads;
        }

        #endregion

        #region FillSanadStatistics
        /// <summary>
        /// Sorts by SanadID then Rank, turns each run of equal SanadID into one Sanad, and reverses
        /// its Rowah so the highest Rank comes first.
        /// </summary>
        public static List<DataEntityLayer.Sanad> FillSanadStatistics(DS_Main.HadithSanadWithBHIDDataTable sanadtbl)
        {
            DataView dvSanadList = sanadtbl.DefaultView;
            dvSanadList.Sort = "SanadID, Rank";

            string strSanadID = "";
            DS_Main.HadithSanadWithBHIDRow currentSLRow = default(DS_Main.HadithSanadWithBHIDRow);
            List<DataEntityLayer.Sanad> ListOfSanads = new List<DataEntityLayer.Sanad>();
            DataEntityLayer.Sanad currentSanad = new DataEntityLayer.Sanad();
            List<DataEntityLayer.Rawy> lstCurrentRowah = new List<DataEntityLayer.Rawy>();
            DataEntityLayer.Rawy currentRawy;
            foreach (DataRowView Dr in dvSanadList)
            {
                currentSLRow = (DS_Main.HadithSanadWithBHIDRow)Dr.Row;
                currentRawy = Sanad.FillRawy(currentSLRow);

                if (currentSLRow.SanadID.ToString() != strSanadID)
                {
                    // The empty start value keeps the first row from closing a sanad. Example:
                    // rows (5,1),(5,2),(7,1) as SanadID and Rank; reaching 7 closes sanad 5 with
                    // Rowah [rank 2, rank 1].
                    if (strSanadID != "")
                    {
                        currentSanad.SanadID = Int32.Parse(strSanadID);
                        // Reverse the list
                        lstCurrentRowah.Reverse();
                        currentSanad.Rowah = lstCurrentRowah;
                        // Create a new list to fill
                        lstCurrentRowah = new List<DataEntityLayer.Rawy>();
                        // Add the sanad to sanads' list
                        ListOfSanads.Add(currentSanad);
                        // Create new sanad
                        currentSanad = new DataEntityLayer.Sanad();
                    }
                    // Set new SanadID
                    strSanadID = currentSLRow.SanadID.ToString();
                }

                // Add rawy to current list
                lstCurrentRowah.Add(currentRawy);

                // The last group has no following row to close it, so it is closed on the view's
                // final row; an empty table returns an empty list.
                if ((dvSanadList[dvSanadList.Count - 1]) == (Dr))
                {
                    currentSanad.SanadID = Int32.Parse(strSanadID);
                    // Reverse the list
                    lstCurrentRowah.Reverse();
                    currentSanad.Rowah = lstCurrentRowah;
                    // Add the sanad to sanads' list
                    ListOfSanads.Add(currentSanad);
                }
            }

            return ListOfSanads;
        }
        #endregion
    }


}
