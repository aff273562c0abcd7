/*
 * Answers narrator-chain queries over the sanad TBX file for display grids, starting from a
 * subsanad: a comma-separated list of rawy IDs. GetSubsanadOffsets first finds the records that
 * hold all of those rowah through the RawyID index. Each caller then searches every record's chain
 * text for the subsanad as one contiguous run. BLL_Shyookh and BLL_Talameeez add the rawy just
 * after or just before that run to a Rawy table, and BLL_SanadClusters and
 * BLL_SanadClusterMokararat list the matching hadiths per cluster or inside one cluster. The
 * statistics method narrows offsets by cluster, rawy, book and hokm and fills a Takhreeg table.
 */
using DALFS;
using System;
using System.Collections.Generic;
using System.Linq;
using DataAccessLayer;
using DataEntityLayer;
using System.Collections.Specialized;

namespace BussinessLogicForwardLayer
{
    public static partial class Sanad
    {
        #region Comments.
        /* Verbal Definitions:
         * > Rawy: narrator, hadith transmitter.  Equivalent of a one rawi.
         * > Sanad: combination of rowah who narrate same hadith.
         * > Rowah: Pul Sanad, set of narrators. Sanad is a set of rowah.
         * > Hadith: a complex structure, representing all info about a hadith.
         *           Components: HadithBiblio, [Cluster Name], Sanad, Matn.
         * > BHID = Book Hadith ID (as indexed in the existing DB).
         *      BHID is a key Hadith field of information.
         * The next 4 fieled always appear together. They hold info about the Sa7abi.
         * > Sa7aby: companion of the prophet.       
         * > RawyID: required info - a.k.a. Sa7abyID: ID of the Sa7aby narrator.
         * > Rotba: Sa7abyRotba: the Sa7aby's precedence.   
         * > Shohra: Sa7abyNameFromHadith: The Name of the Sa7aby narrator appearing
         *                                 in the hadith.
         * > Thabt:  to be determined by the process.
         */
        #endregion
        
        public static void BLL_Shyookh(string subSanad, DS_Main.RawyDataTable dtRawy)
        {
            // The index match only shows each rawy appears somewhere in the chain; the text search
            // in the callback checks they appear consecutively and in order.
            var offsets = GetSubsanadOffsets(subSanad);
            if (offsets == null || offsets.Count == 0) return;

            // Wrapping in commas makes the search match whole IDs: ",12," does not match inside
            // ",112,".
            subSanad = "," + subSanad + ",";

            var delNotify = new DelNotifyLine(line =>
            {
                // Field 2 of the tab-separated line is the comma-separated chain, wrapped in
                // commas below like subSanad; lines with a single field are skipped.
                string[] splittedLine = line.Split('\t');

                if (splittedLine.Length <= 1) return;

                splittedLine[2] += ",";
                splittedLine[2] = splittedLine[2].Insert(0, ",");

                int subsanadIdx = -1;

                // Only the first occurrence of the subsanad in the chain is used.
                if ((subsanadIdx = splittedLine[2].IndexOf(subSanad)) > -1)
                {
                    AddSheikhToDisplay(splittedLine[2], subsanadIdx, subSanad, dtRawy);
                }
            });

            DataFile.ReadTBXRecordsByOffsets(DataPath.SanadTBX, offsets.ToArray(), null, delNotify);
        }

        /// <summary>
        /// Mirrors BLL_Shyookh but adds the rawy just before the subsanad instead of just after it.
        /// </summary>
        public static void BLL_Talameeez(string subSanad, DS_Main.RawyDataTable dtRawy)
        {
            var offsets = GetSubsanadOffsets(subSanad);
            if (offsets == null || offsets.Count == 0) return;

            subSanad = "," + subSanad + ",";

            var delNotify = new DelNotifyLine(line =>
            {
                string[] splittedLine = line.Split('\t');

                if (splittedLine.Length <= 1) return;

                splittedLine[2] += ",";
                splittedLine[2] = splittedLine[2].Insert(0, ",");

                int subsanadIdx = -1;
                
                if ((subsanadIdx = splittedLine[2].IndexOf(subSanad)) > -1)
                {
                    AddTelmeezToDisplay(splittedLine[2], subsanadIdx, subSanad, dtRawy);
                }
            });

            DataFile.ReadTBXRecordsByOffsets(DataPath.SanadTBX, offsets.ToArray(), null, delNotify);
        }

        /// <summary>
        /// Intersects the RawyID index lookups of every ID in subSanad and returns offsets of
        /// records holding all of them, or null once the set is empty. Example: "12,34" with
        /// lookups {1,2,3} and {2,3,9} returns {2,3}.
        /// </summary>
        public static HashSet<int> GetSubsanadOffsets(string subSanad)
        {
            List<int> hadithOffsets = null;
            var offsets = new HashSet<int>();
            string[] rowah = subSanad.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            foreach (var item in rowah)
            {
                hadithOffsets = Helper.OffsetsByIndexKey(DataPath.Sanad_RawyIDIndexFile, item,
                                                                FileLookupType.BinaryMain, IndexingLevel.FolderAvgLevel);

                // The first lookup seeds the set by union, because intersecting with the
                // still-empty set could never add anything.
                if (offsets.Count == 0)
                {
                    if (hadithOffsets != null && hadithOffsets.Count > 0) offsets.UnionWith(hadithOffsets);
                }
                else offsets.IntersectWith(hadithOffsets);

                // A first ID with no records also lands here, since the set was never seeded.
                if (offsets.Count == 0) return null;
            }

            // An empty subSanad has no IDs, so the loop is skipped and an empty set comes back.
            return offsets;
        }

        /// <summary>
        /// Finds the ID right after the subsanad; if it is not forbidden, not already in dtRawy and
        /// not part of the subsanad, reads its Rawy record and adds a row.
        /// </summary>
        private static void AddSheikhToDisplay(string sanad, int subsanadIdx, string subSanad, DS_Main.RawyDataTable dtRawy)
        {
            int nrowah = subSanad.Length;
            // subSanad still has its wrapping commas, so subsanadIdx + nrowah is where the next ID
            // starts. Example: chain ",1,2,3," with ",1,2," at 0 starts at 5 and reads "3" up to
            // the comma at 6; if the subsanad ends the chain, the start equals the length and
            // nothing is done.
            if (subsanadIdx + nrowah < sanad.Length)
            {
                string RowahOfSanad = "";
                int endIdx = sanad.IndexOf(',', subsanadIdx + nrowah);
                if (endIdx > -1) RowahOfSanad = sanad.Substring(subsanadIdx + nrowah, endIdx - (subsanadIdx + nrowah));
                else RowahOfSanad = sanad.Substring(subsanadIdx + nrowah);

                // IDs in ForbiddenRawyIDs are never added as sheikh.
                if (DataEntityLayer.Constants.ForbiddenRawyIDs.Contains(RowahOfSanad)) return;

                DS_Main.RawyRow currentRawyRow;
                List<string> rawyIds = new List<string>(subSanad.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                DelNotifyRawy delNotify = new DelNotifyRawy(rawy =>
                {
                    // Skips rowah already in the table or inside the subsanad, so a neighbor
                    // shared by many chains is added once.
                    if (dtRawy.ContainsID(rawy.ID) || rawyIds.Contains(rawy.ID.ToString())) return;
                    currentRawyRow = dtRawy.NewRawyRow();

                    Rawy.FillRawyRow(ref currentRawyRow, rawy);

                    if (currentRawyRow != null)
                    {
                        dtRawy.Rows.Add(currentRawyRow);
                    }
                });

                // Offset -1 means the ID is absent from the Rawy index, so no record is read.
                int offset = SingleIndexFile.OffsetOfKey(RowahOfSanad, DataPath.Rawy_IDIndexFile);
                
                if(offset != -1)
                    DataFile.ReadTBXRecordsByOffsets(DataPath.RawyTBX, new int[] { offset }, null, delNotify);
            }
        }

        /// <summary>
        /// subsanadIdx points at the subsanad's leading comma, and the comma before it bounds the
        /// preceding ID. Example: chain ",9,1,2," with ",1,2," at 2; LastIndexOf from 1 finds 0,
        /// giving "9".
        /// </summary>
        private static void AddTelmeezToDisplay(string sanad, int subsanadIdx, string subSanad, DS_Main.RawyDataTable dtRawy)
        {
            // Index 0 means the subsanad opens the chain, so there is no preceding rawy.
            if (subsanadIdx > 0)
            {
                int startIdx = sanad.LastIndexOf(',', subsanadIdx - 1);

                string rowahMadho = "";
                if (startIdx > -1) rowahMadho = sanad.Substring(startIdx + 1,
                    subsanadIdx - startIdx - 1);
                else rowahMadho = sanad.Substring(0, subsanadIdx);

                // From here the forbidden-ID, duplicate and index rules match AddSheikhToDisplay.
                if (DataEntityLayer.Constants.ForbiddenRawyIDs.Contains(rowahMadho)) return;

                DS_Main.RawyRow currentRawyRow;

                List<string> rawyIds = new List<string>(subSanad.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                DelNotifyRawy delNotify = new DelNotifyRawy(rawy =>
                {
                    if (dtRawy.ContainsID(rawy.ID) || rawyIds.Contains(rawy.ID.ToString())) return;
                    currentRawyRow = dtRawy.NewRawyRow();

                    Rawy.FillRawyRow(ref currentRawyRow, rawy);

                    if (currentRawyRow != null)
                    {
                        dtRawy.Rows.Add(currentRawyRow);
                    }
                });

                int offset = SingleIndexFile.OffsetOfKey(rowahMadho, DataPath.Rawy_IDIndexFile);

                if (offset != -1)
                    DataFile.ReadTBXRecordsByOffsets(DataPath.RawyTBX, new int[] { offset }, null, delNotify);
            }
        }

        #region BLL_SanadClusters

        /* This method gets hadithes that have same sanad and return 
         * hadith biblio infos and display them on grid */
        public static void BLL_SanadClusters(string subsanad, DS_Main.HadithDataTable dtHadith)
        {
            // Reads MatnID and BHID for each candidate record, keeps hadiths whose chain holds the
            // subsanad contiguously, groups their string forms by ClusterID, then adds one grid
            // row per cluster.
            var sanads = GetSubsanadOffsets(subsanad);

            int[] offsets = sanads?.ToArray();
            if (offsets == null || offsets.Length == 0) return;


            StringCollection strColTempBHIDs = null;
            Dictionary<string, StringCollection> dictClusterBHIDs = new Dictionary<string, StringCollection>();
            DataEntityLayer.Hadith currentHadith = null;

            SanadMixedAttributes attr =
                    SanadMixedAttributes.MatnID |
                    SanadMixedAttributes.BHID;

            DelNotifySanadMixed delNotify = new DelNotifySanadMixed(sanadMixed =>
            {
                currentHadith = sanadMixed.ToHadith();

                // Same comma-wrapped containment test as BLL_Shyookh, so the rowah must be
                // consecutive and in order.
                if (("," + currentHadith.Sanad + ",").Contains("," + subsanad + ","))
                {
                    // Each hadith string is stored once per cluster, so a collection's count is
                    // its number of distinct hadiths.
                    if (!dictClusterBHIDs.ContainsKey(currentHadith.ClusterID))
                    {
                        strColTempBHIDs = new StringCollection();
                        strColTempBHIDs.Add(currentHadith.ToString());
                        dictClusterBHIDs.Add(currentHadith.ClusterID, strColTempBHIDs);
                    }
                    else
                    {
                        strColTempBHIDs = dictClusterBHIDs[currentHadith.ClusterID];
                        if (!strColTempBHIDs.Contains(currentHadith.ToString()))
                            strColTempBHIDs.Add(currentHadith.ToString());
                        dictClusterBHIDs[currentHadith.ClusterID] = strColTempBHIDs;
                    }
                }
            });

            DataFile.ReadTBXRecordsByOffsets(DataPath.SanadTBX, offsets, attr, delNotify);

            foreach (var cluster in dictClusterBHIDs)
            {
                AddSanadClustersToDisplay(cluster, dtHadith);
            }
        }

        #endregion BLL_SanadClusters

        /// <summary>
        /// Returns null rather than an empty array when the cluster has no records, so callers test
        /// for null.
        /// </summary>
        public static int[] GetClusterOffsets(string clusterID)
        {
            List<int> hadithOffsets = Helper.OffsetsByIndexKey(DataPath.Sanad_ClusterIDIndexFile,
                                                            clusterID, FileLookupType.BinaryMain,
                                                            IndexingLevel.FolderAvgLevel);

            if (hadithOffsets == null || hadithOffsets.Count == 0) return null;
            
            return hadithOffsets.ToArray();
        }

        /// <summary>
        /// Same null convention as GetClusterOffsets, keyed by the hokm's string form.
        /// </summary>
        private static int[] GetHokmOffsets(HokmType hokmType)
        {
            string hokmStr = hokmType.ToHokmTypeString();
            List<int> hokmOffsets = Helper.OffsetsByIndexKey(DataPath.Sanad_HokmIndexFile, hokmStr,
                                                                                    FileLookupType.BinaryMain, IndexingLevel.FolderAvgLevel);

            if (hokmOffsets == null || hokmOffsets.Count == 0) return null;

            return hokmOffsets.ToArray();
        }

        /// <summary>
        /// MokararatCount is the number of distinct hadiths collected for the cluster, and the
        /// first one collected supplies the BHID used to fetch the Taraf.
        /// </summary>
        private static void AddSanadClustersToDisplay(KeyValuePair<string, StringCollection> cluster, DS_Main.HadithDataTable dtHadith)
        {
            DS_Main.HadithRow hadithRow = dtHadith.NewHadithRow();

            hadithRow.ClusterID = cluster.Key;

            hadithRow.MokararatCount = cluster.Value.Count;

            hadithRow.BHID = cluster.Value[0];

            hadithRow.Taraf = Helper.TarafHadithMarfo3ByBHID(hadithRow.BHID);

            dtHadith.Rows.Add(hadithRow);
        }

        #region BLL_SanadClusterMokararat

        /* This method finds the ahadith of the given cluster whose sanad contains the subsanad
         * and fills the grid with them.
         * If the subsanad is a single rawy, that rawy is shown for each hadith.
         */
        public static void BLL_SanadClusterMokararat(string subsanad, string ClusterID, DS_Main.TakhreegDataTable HadithTable)
        {
            // A subsanad without a comma is a single rawy, parsed so every row shows that rawy;
            // int.Parse throws on non-numeric text.
            int? rawyID = null;

            if (!subsanad.Contains(','))
            {
                rawyID = int.Parse(subsanad);
            }

            var sanads = GetSubsanadOffsets(subsanad);

            if (sanads == null || sanads.Count == 0) return;

            DataEntityLayer.Hadith currentHadith = null;

            int[] clusterOffsets = GetClusterOffsets(ClusterID);

            if (clusterOffsets == null || clusterOffsets.Length == 0) return;

            // Keeps only records that hold the subsanad's rowah and also belong to the cluster.
            sanads.IntersectWith(clusterOffsets);

            if (sanads == null || sanads.Count == 0) return;

            SanadMixedAttributes attr =
                SanadMixedAttributes.MatnID |
                SanadMixedAttributes.BHID;

            List<string> listUniqueBHIDs = new List<string>();

            DelNotifySanadMixed delNotify = new DelNotifySanadMixed(sanadMixed =>
            {
                currentHadith = sanadMixed.ToHadith();

                if (("," + currentHadith.Sanad + ",").Contains("," + subsanad + ","))
                {
                    // A hadith reached through several records yields one row, since its string
                    // form is recorded on first sight.
                    if (!listUniqueBHIDs.Contains(currentHadith.ToString()))
                    {
                        listUniqueBHIDs.Add(currentHadith.ToString());
                        AddSanadClusterAhadithToDisplay(currentHadith, rawyID, HadithTable);
                    }
                }
            });

            DataFile.ReadTBXRecordsByOffsets(DataPath.SanadTBX, sanads.ToArray(), attr, delNotify);
        }

        #endregion BLL_SanadClusterMokararat

        /// <summary>
        /// Copies the hadith's bibliographic fields into a Takhreeg row, parsing ClusterID to int;
        /// RawyID is the given rawyID, or else the first ID in Sa7abyID.
        /// </summary>
        public static void AddSanadClusterAhadithToDisplay(DataEntityLayer.Hadith hadith, int? rawyID, DS_Main.TakhreegDataTable HadithTable)
        {
            DS_Main.TakhreegRow dr = HadithTable.NewTakhreegRow();

            dr.BookID = hadith.BookID;
            dr.BookName = hadith.BookName;
            dr.Author = hadith.Author;
            dr.DeathDate = hadith.DeathDate;
            dr.HID = hadith.HadithID;
            dr.ClusterID = int.Parse(hadith.ClusterID);
            dr.E7ala = hadith.Ehala;
            dr.IsPrinted = hadith.PrintFormat;

            // Any exception while setting RawyID or the names is swallowed, and the row is still
            // added with the fields already set.
            try
            {
                if (rawyID.HasValue)
                    dr.RawyID = rawyID.Value;
                else
                    dr.RawyID = int.Parse(hadith.Sa7abyID.Split(',')[0]);

                Dictionary<string, string> RowahAndShohraDict = new Dictionary<string, string>();
                // BLL_RowahNames fills the dictionary with a name per ID, and the names are joined
                // with the Arabic comma.
                Rawy.BLL_RowahNames(hadith.Sa7abyID.Split(new char[] { ',' }), ref RowahAndShohraDict);

                dr.RawyShohra = "";
                foreach (string value in RowahAndShohraDict.Values)
                {
                    dr.RawyShohra += value + "،";
                }

                // Trims the trailing separator; with no names found, a fixed placeholder text is
                // stored instead.
                if (RowahAndShohraDict.Count > 0)
                {
                    dr.RawyShohra = dr.RawyShohra.Trim('،');
                }
                else
                {
                    dr.RawyShohra = "اسم مبهم";
                }
            }
            catch
            {
            }

            dr.Taraf = hadith.Taraf;

            HadithTable.Rows.Add(dr);
        }

        #region BLL_SanadHokm
        /// <summary>
        /// Passes the ID unchanged to Helper.HokmTextBySanadID.
        /// </summary>
        public static string BLL_SanadHokm(string sanadID)
        {
            return Helper.HokmTextBySanadID(sanadID);
        }
        #endregion BLL_SanadHokm

        #region BLL_SanadStatistics
        /// <summary>
        /// Narrows by cluster, rawy and book per SanadMode like FillSanadStatistics, but returns
        /// without output on an empty set and applies the hokm filter for every HokmMode,
        /// NotAssessed included.
        /// </summary>
        public static void BLL_SanadStatisticsClusters(HokmInfo inputHokm, DS_Main.TakhreegDataTable Table)
        {
            HashSet<int> sanadOffsets = new HashSet<int>();

            switch (inputHokm.SanadMode)
            {
                case Statistics.Mokarror:
                    sanadOffsets.UnionWith(
                        Helper.OffsetsByIndexKey(DataPath.Sanad_ClusterIDIndexFile, inputHokm.ClusterID.ToString(),
                        FileLookupType.BinaryMain, IndexingLevel.FolderAvgLevel));

                    if (sanadOffsets.Count == 0) return;

                    sanadOffsets.IntersectWith(
                        Helper.OffsetsByIndexKey(DataPath.Sanad_RawyIDIndexFile, inputHokm.Sa7abyId.ToString(),
                        FileLookupType.BinaryMain, IndexingLevel.FolderAvgLevel));

                    if (sanadOffsets.Count == 0) return;

                    sanadOffsets.IntersectWith(
                        Helper.OffsetsByIndexKey(DataPath.Sanad_BIDIndexFile, inputHokm.BookId.ToString(),
                        FileLookupType.BinaryMain, IndexingLevel.FolderAvgLevel));

                    if (sanadOffsets.Count == 0) return;
                    break;

                case Statistics.AllMokararat:
                    sanadOffsets.UnionWith(
                        Helper.OffsetsByIndexKey(DataPath.Sanad_ClusterIDIndexFile, inputHokm.ClusterID.ToString(),
                        FileLookupType.BinaryMain, IndexingLevel.FolderAvgLevel));

                    if (sanadOffsets.Count == 0) return;

                    sanadOffsets.IntersectWith(
                        Helper.OffsetsByIndexKey(DataPath.Sanad_RawyIDIndexFile, inputHokm.Sa7abyId.ToString(),
                        FileLookupType.BinaryMain, IndexingLevel.FolderAvgLevel));

                    if (sanadOffsets.Count == 0) return;
                    break;

                case Statistics.statistical:
                    sanadOffsets.UnionWith(
                        Helper.OffsetsByIndexKey(DataPath.Sanad_ClusterIDIndexFile, inputHokm.ClusterID.ToString(),
                        FileLookupType.BinaryMain, IndexingLevel.FolderAvgLevel));

                    if (sanadOffsets.Count == 0) return;

                    break;
            }

            int[] hokmOffsets = GetHokmOffsets(inputHokm.HokmMode);
            // No records for the hokm means nothing is added to the table.
            if (hokmOffsets == null) return;

            sanadOffsets.IntersectWith(hokmOffsets);

            DataEntityLayer.Hadith currentHadith = null;

            // Every row is credited to the Sa7aby in inputHokm, so Sa7abyId must parse as an int
            // even in statistical mode, where it plays no part in the filtering.
            int rawyID = int.Parse(inputHokm.Sa7abyId);

            SanadMixedAttributes attr =
                    SanadMixedAttributes.MatnID |
                    SanadMixedAttributes.BHID;

            List<string> listUniqueBHIDs = new List<string>();

            DelNotifySanadMixed delNotify = new DelNotifySanadMixed(sanadMixed =>
            {
                currentHadith = sanadMixed.ToHadith();
                listUniqueBHIDs.Add(currentHadith.ToString());
                AddSanadClusterAhadithToDisplay(currentHadith, rawyID, Table);
            });

            DataFile.ReadTBXRecordsByOffsets(DataPath.SanadTBX, sanadOffsets.ToArray(), attr, delNotify);
        }

        /// <summary>
        /// Reads the sanad record by its ID through the ID index, splits its BHID on underscores,
        /// and returns null when there are fewer than two parts.
        /// </summary>
        public static string[] BHIDBySanadID(string sanadID)
        {
            var mixedSanad = Helper.FindRecordByKey(DataPath.SanadTBX, sanadID, DataPath.Sanad_IDIndexFile)
                                .ToSanadMixed(attributes: SanadMixedAttributes.BHID);

            string[] bhids = mixedSanad.BHID.Split('_');

            if (bhids.Length < 2) return null;
            else return bhids;
        }
        #endregion BLL_SanadStatistics

    }

}
