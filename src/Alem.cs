/*
 * Answers searches over scholar records and their sayings, which are stored in tab-separated
 * record files, and fills typed DataTables with the results. Each query follows the same path:
 * look up record offsets in one or more index files, combine those offsets as sets, and read the
 * records at those offsets. A callback delegate then turns each record line or parsed record into
 * a new table row. Some rows need a second keyed lookup into the scholar or narrator record file,
 * for example to show a name next to an ID.
 */
using DataEntityLayer;
using DALFS;
using System;
using System.Collections.Generic;
using System.Linq;
using static DataEntityLayer.DS_Main;


namespace BussinessLogicForwardLayer
{
    public static class Alem
    {
        /// <summary>
        /// Fills AqwalAlemTable with every saying stored for one scholar ID. An ID of zero or
        /// below, or an ID with no index entries, leaves the table unchanged.
        /// </summary>
        public static void BLL_AllAqwalByAlemId(int Alemid, AllAqwalByAlemIdDataTable AqwalAlemTable)
        {
            if (Alemid > 0)
            {
                List<int> indexiesalemqawl = DALFS.Helper.OffsetsByIndexKey(DataPath.AlemQawl_AlemIDIndexFile, Alemid.ToString(),
                    FileLookupType.EqualTO, IndexingLevel.AllIndexedItems);

                if (indexiesalemqawl != null && indexiesalemqawl.Count > 0)
                {
                    // Binds the target table into the per-line callback, so the reader can add
                    // rows without knowing the table type.
                    DALFS.DelNotifyLine d = (string line) => { AddAlemQawlToDisplay(line, AqwalAlemTable); };
                    int[] offsets = new int[indexiesalemqawl.Count];
                    indexiesalemqawl.CopyTo(offsets);
                    DALFS.DataFile.ReadTBXRecordsByOffsets(DataPath.AlemQawlTBX, offsets, null, d);
                }
            }

        }

        /// <summary>
        /// Expects a saying line with the narrator ID in column 1 and the text in column 2. It then
        /// reads the narrator record to take its column 2 as the displayed name.
        /// </summary>
        private static void AddAlemQawlToDisplay(string line, AllAqwalByAlemIdDataTable AqwalAlemTable)
        {
            string[] parts = line.Split('\t');
            AllAqwalByAlemIdRow newRow = AqwalAlemTable.NewAllAqwalByAlemIdRow();
            newRow.RawyID = int.Parse(parts[1]);
            newRow.RawyShohra = DALFS.Helper.FindRecordByKey(DataPath.RawyTBX, parts[1], DataPath.Rawy_IDIndexFile)
                .Split('\t')[2];
            newRow.Qawl = parts[2];
            AqwalAlemTable.Rows.Add(newRow);
        }

        /// <summary>
        /// Takes one of two paths: with no criteria at all it scans the whole scholar file,
        /// otherwise it reads only the offsets that match every given criterion.
        /// </summary>
        public static void BLL_AlemDetails(AlemSearchInput RequestedAlem, AlemDetailsDataTable AlemTable)
        {
            DALFS.DelNotifyLine d = (string line) => { AddAlemToResults(line, AlemTable); };
            if (All3olama2(RequestedAlem))
            {
                DALFS.DataFile.ReadAllTBXRecords(DataPath.AlemTBX, null, d);
            }
            else
            {
                HashSet<int> intersectedIndexies = IntersectOffsets(RequestedAlem);
                // No offset survived the filters, so the table stays empty rather than being
                // filled by a full scan.
                if (intersectedIndexies.Count == 0)
                    return;

                DALFS.DataFile.ReadTBXRecordsByOffsets(DataPath.AlemTBX, intersectedIndexies.ToArray(), null, d);
            }
        }

        /// <summary>
        /// Returns true only when every text criterion is null or empty and QawlCount is zero. A
        /// symbol given with a zero count still counts as a criterion, so the full scan is skipped.
        /// </summary>
        private static bool All3olama2(AlemSearchInput RequestedAlem)
        {
            if (string.IsNullOrEmpty(RequestedAlem.DeathDate) && string.IsNullOrEmpty(RequestedAlem.Name)
                && string.IsNullOrEmpty(RequestedAlem.QawlCountSymbol) && string.IsNullOrEmpty(RequestedAlem.Rotba)
                && string.IsNullOrEmpty(RequestedAlem.Tabaqa) && string.IsNullOrEmpty(RequestedAlem.Wasf)
                && RequestedAlem.QawlCount == 0)
                return true;
            return false;
        }

        /// <summary>
        /// Maps scholar record columns to row fields: 0 ID, 1 name, 2 shohra, 4 tabka, 5 wafah, 6
        /// narrator ID, 7 sayings count and 8 wasf/rotba.
        /// </summary>
        private static void AddAlemToResults(string line, AlemDetailsDataTable AlemTable)
        {
            string[] parts = line.Split('\t');
            AlemDetailsRow newRow = AlemTable.NewAlemDetailsRow();
            newRow.AlemID = parts[0];
            //now we need to check the shohra
            newRow.Name = parts[1] == "" ? parts[2] : parts[1];
            newRow.Shohra = parts[2];
            newRow.WasfRotba = parts[8];
            newRow.Tabka = parts[4];
            newRow.Wafah = parts[5];
            newRow.RawyId = parts[6];
            newRow.AqwalCount = int.Parse(parts[7]);
            AlemTable.Rows.Add(newRow);
        }

        /// <summary>
        /// Builds the offset set for scholars matching every given criterion. A criterion whose
        /// index lookup returns no offsets is skipped instead of emptying the result. flag records
        /// that an intersection has happened. Example: name gives {10,20,30}, rotba {20,40} leaves
        /// {20}, a death date of {50} leaves {}. A later tabaqa match then returns the empty set at
        /// once, because flag is set, instead of unioning its own offsets back in.
        /// </summary>
        private static HashSet<int> IntersectOffsets(AlemSearchInput RequestedAlem)
        {
            bool flag = false;
            List<int> indexies = null;
            HashSet<int> alemIndexies = new HashSet<int>();
            if (RequestedAlem.Name.Trim() != "")
            {
                // Overwrites the caller's Name with the hamza-stripped form, so the caller sees
                // the changed value after the call.
                RequestedAlem.Name = ArabicText.RemoveHamazaat(RequestedAlem.Name);
                var nameParts = RequestedAlem.Name.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                // A name of only spaces is skipped above, so nameParts holds at least one word.
                alemIndexies.UnionWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Alem_NameIndexFile, nameParts[0], FileLookupType.EqualTO));
                for (int i = 1; i < nameParts.Length; i++)
                    alemIndexies.IntersectWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Alem_NameIndexFile, nameParts[i], FileLookupType.EqualTO));


                // These are the same words as nameParts, because both come from the same stripped
                // Name.
                var shohraParts = RequestedAlem.Name.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                HashSet<int> tempIndexies = new HashSet<int>();

                tempIndexies.UnionWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Alem_ShohraaaaIndexFile, shohraParts[0], FileLookupType.EqualTO));
                for (int i = 1; i < shohraParts.Length; i++)
                    tempIndexies.IntersectWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Alem_ShohraaaaIndexFile, shohraParts[i], FileLookupType.EqualTO));

                alemIndexies.UnionWith(tempIndexies);
                // Cleared before each reuse, because UnionWith on a set still holding the previous
                // index's hits would mix two indexes into one match.
                tempIndexies.Clear();

                tempIndexies.UnionWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Alem_badeelIndexFile, shohraParts[0], FileLookupType.EqualTO));
                for (int i = 1; i < shohraParts.Length; i++)
                    tempIndexies.IntersectWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Alem_badeelIndexFile, shohraParts[i], FileLookupType.EqualTO));

                alemIndexies.UnionWith(tempIndexies);
                tempIndexies.Clear();

                tempIndexies.UnionWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Alem_RawyShohraIndexFile, shohraParts[0], FileLookupType.EqualTO));
                for (int i = 1; i < shohraParts.Length; i++)
                    tempIndexies.IntersectWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Alem_RawyShohraIndexFile, shohraParts[i], FileLookupType.EqualTO));

                alemIndexies.UnionWith(tempIndexies);
                tempIndexies.Clear();

                tempIndexies.UnionWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Alem_lakbIndexFile, shohraParts[0], FileLookupType.EqualTO));
                for (int i = 1; i < shohraParts.Length; i++)
                    tempIndexies.IntersectWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Alem_lakbIndexFile, shohraParts[i], FileLookupType.EqualTO));

                alemIndexies.UnionWith(tempIndexies);

            }

            // Rotba, death date and tabaqa each use a lookup that is not given a FileLookupType,
            // then apply the same narrowing rule. Non-empty set: intersect. Empty set after an
            // intersection: stop. Empty set before any intersection: adopt these offsets as the
            // starting set.
            if (RequestedAlem.Rotba != "")
            {
                indexies = DALFS.Helper.OffsetsByIndexKey(DataPath.Alem_RotbaIndexFile, RequestedAlem.Rotba);
                if (indexies != null && indexies.Count > 0)
                {
                    if (alemIndexies.Count > 0)
                    {
                        alemIndexies.IntersectWith(indexies);
                        flag = true;
                    }
                    else
                    {
                        if (flag) return alemIndexies;
                        alemIndexies.UnionWith(indexies);
                    }
                }
            }
            if (RequestedAlem.DeathDate != "")
            {

                indexies = DALFS.Helper.OffsetsByIndexKey(DataPath.Alem_DateOfDeathIndexFile, RequestedAlem.DeathDate);
                if (indexies != null && indexies.Count > 0)
                {

                    if (alemIndexies.Count > 0)
                    {
                        alemIndexies.IntersectWith(indexies);
                        flag = true;
                    }
                    else
                    {
                        if (flag) return alemIndexies;
                        alemIndexies.UnionWith(indexies);
                    }
                }
            }
            if (RequestedAlem.Tabaqa != "")
            {
                indexies = DALFS.Helper.OffsetsByIndexKey(DataPath.Alem_TabakaIndexFile, RequestedAlem.Tabaqa);
                if (indexies != null && indexies.Count > 0)
                {
                    if (alemIndexies.Count > 0)
                    {
                        alemIndexies.IntersectWith(indexies);
                        flag = true;
                    }
                    else
                    {
                        if (flag) return alemIndexies;
                        alemIndexies.UnionWith(indexies);
                    }
                }
            }
            // The count filter applies only for a positive count. '>' and '<' ask the index for a
            // strict range.
            if (RequestedAlem.QawlCount > 0)
            {
                switch (RequestedAlem.QawlCountSymbol)
                {
                    case ">":
                        indexies = DALFS.Helper.OffsetsByIndexKey(DataPath.Alem_QawlCountIndexFile, RequestedAlem.QawlCount.ToString(), FileLookupType.GreaterThan);
                        break;
                    case "<":
                        indexies = DALFS.Helper.OffsetsByIndexKey(DataPath.Alem_QawlCountIndexFile, RequestedAlem.QawlCount.ToString(), FileLookupType.LessThan);
                        break;
                    case "=":
                        // Equality is expressed as a Between lookup whose lower and upper bounds
                        // are the same value.
                        string qawlCountValue = RequestedAlem.QawlCount.ToString();
                        indexies = DALFS.Helper.OffsetsByIndexKeys(
                      DataPath.Alem_QawlCountIndexFile,
                       new List<string> { qawlCountValue, qawlCountValue },
                      FileLookupType.Between);
                        break;
                }

                if (indexies != null && indexies.Count > 0)
                {
                    if (alemIndexies.Count > 0)
                    {
                        alemIndexies.IntersectWith(indexies);
                        flag = true;
                    }
                    else
                    {
                        if (flag) return alemIndexies;
                        alemIndexies.UnionWith(indexies);
                    }
                }
            }

            return alemIndexies;
        }

        /// <summary>
        /// Finds sayings whose text holds every word of qawl, optionally limited to scholars
        /// matching Shohra. flagMotabeq switches the final test from substring to exact match.
        /// Nothing is added when qawl is empty, even if Shohra is given.
        /// </summary>
        public static void BLL_AqwalSearch(bool flagMotabeq, string qawl, string Shohra, AqwalSearchDataTable AqwalMatchesTable)
        {
            List<int> indexies = null;
            if (Shohra != "")
            {
                List<string> listAlemIDs = new List<string>();
                // Reuses the scholar name search, so Shohra matches any of the five name-like
                // indexes.
                HashSet<int> alemIndexies = IntersectOffsets(new AlemSearchInput { Name = Shohra });

                DALFS.DataFile.ReadTBXRecordsByOffsets(DataPath.AlemTBX, alemIndexies.ToArray(), AlemAttributes.AlemID, new DALFS.DelNotifyAlem(delegate (DataEntityLayer.Alem alem)
                {
                    // Collects distinct scholar IDs, since several matched offsets can carry the
                    // same ID.
                    if (!listAlemIDs.Contains(alem.ID)) listAlemIDs.Add(alem.ID);
                }));

                indexies = DALFS.Helper.OffsetsByIndexKeys(
                DataPath.AlemQawl_AlemIDIndexFile,
                 listAlemIDs,
                FileLookupType.EqualTO);


                // When the scholar filter finds no sayings, the search ends here before any word
                // lookups.
                if (indexies == null || indexies.Count == 0) return;
            }

            if (qawl != "")
            {
                string[] arr = qawl.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                List<int> qawlIndexies = null;
                HashSet<int> finalIndexies = new HashSet<int>();
                bool first = true;
                bool allWordsFound = true;
                // Intersects the offsets of each hamza-stripped word. The loop stops at the first
                // word with no hits or the first empty intersection, because no saying could then
                // contain all words. Example: {3,7,9} then {7,9,12} leaves {7,9}.
                foreach (string word in arr)
                {
                    qawlIndexies = DALFS.Helper.OffsetsByIndexKey(DataPath.AlemQawl_QawlIndexFile, ArabicText.RemoveHamazaat(word));

                    if (qawlIndexies != null && qawlIndexies.Count == 0)
                    {
                        allWordsFound = false;
                        break;
                    }
                    if (first)
                    {
                        foreach (var n in qawlIndexies)
                        {
                            finalIndexies.Add(n);
                        }
                    }
                    else finalIndexies.IntersectWith(qawlIndexies);
                    if (finalIndexies.Count == 0)
                    {
                        allWordsFound = false;
                        break;
                    }
                    first = false;
                }

                if (!allWordsFound)
                    return;

                // indexies is null when no Shohra was given, so only the word matches apply.
                if (indexies != null)
                    finalIndexies.IntersectWith(indexies);

                int[] qawlOffsets = new int[finalIndexies.Count];
                finalIndexies.CopyTo(qawlOffsets);
                DelNotifyAlemAqwal d;

                // The index lookups only find candidates. The record text is checked again, after
                // stripping hamzas on both sides, so word order and adjacency count.
                if (flagMotabeq)
                    d = (DataEntityLayer.AlemQawlDetails alemQawlDetails) => {
                        if (ArabicText.RemoveHamazaat(alemQawlDetails.Qawl) == ArabicText.RemoveHamazaat(qawl))
                            AddAlemAqwalToDisplay(alemQawlDetails, AqwalMatchesTable);
                    };
                else
                    d = (DataEntityLayer.AlemQawlDetails alemQawlDetails) => {
                        if (ArabicText.RemoveHamazaat(alemQawlDetails.Qawl).Contains(ArabicText.RemoveHamazaat(qawl)))
                            AddAlemAqwalToDisplay(alemQawlDetails, AqwalMatchesTable);
                    };

                DALFS.DataFile.ReadTBXRecordsByOffsets(DataPath.AlemQawlTBX, qawlOffsets, AlemQawlAttributes.ID, d);

            }
        }

        /// <summary>
        /// The narrator name is optional: a failed narrator lookup or split leaves RawyShohra unset
        /// and the row is still added. A failed scholar lookup is not caught, so it propagates to
        /// the caller.
        /// </summary>
        public static void AddAlemAqwalToDisplay(AlemQawlDetails alemQawlDetails, AqwalSearchDataTable AqwalMatchesTable)
        {
            AqwalSearchRow newRow = AqwalMatchesTable.NewAqwalSearchRow();
            newRow.AlemId = alemQawlDetails.AlemID;
            newRow.Rawyid = alemQawlDetails.RawyID;
            try
            {
                newRow.RawyShohra = DALFS.Helper.FindRecordByKey(DataPath.RawyTBX, alemQawlDetails.RawyID.ToString(), DataPath.Rawy_IDIndexFile)
                   .Split('\t')[2];
            }
            catch { }

            // Column 2 of the scholar record is the shohra column, stored here as AlemName.
            newRow.AlemName = DALFS.Helper.FindRecordByKey(DataPath.AlemTBX, alemQawlDetails.AlemID.ToString(), DataPath.Alem_IDIndexFile)
                .Split('\t')[2];
            newRow.Qawl = alemQawlDetails.Qawl;
            AqwalMatchesTable.Rows.Add(newRow);
        }

        /// <summary>
        /// Lists every saying linked to one narrator ID and joins each to its scholar's shohra,
        /// wafah and column 9 description.
        /// </summary>
        public static void BLL_Aqwal3olmaaByRawyid(string rawyID, Aqwal3olmaaByRawyidDataTable AqwalTable)
        {
            List<int> indexiesAqwal3lm = DALFS.Helper.OffsetsByIndexKey(DataPath.AlemQawl_RawyIDIndexFile, rawyID, FileLookupType.EqualTO);
            AlemQawlAttributes attribute = AlemQawlAttributes.ID;
            // Each callback creates a fresh row, so this shared variable only holds the row
            // currently being filled.
            Aqwal3olmaaByRawyidRow Aqwal3olmaaByRawyidRow = null;
            DALFS.DelNotifyAlemAqwal d = (AlemQawlDetails aqwal3lm) =>
            {
                Aqwal3olmaaByRawyidRow = AqwalTable.NewAqwal3olmaaByRawyidRow();
                Aqwal3olmaaByRawyidRow.Qawl = aqwal3lm.Qawl;
                // AlemID is narrowed to short here, so scholar IDs above 32767 do not keep their
                // value.
                Aqwal3olmaaByRawyidRow.AlemID = (short)aqwal3lm.AlemID;
                string[] AlemParts = DALFS.Helper.FindRecordByKey(DataPath.AlemTBX, aqwal3lm.AlemID.ToString(), DataPath.Alem_IDIndexFile).Split('\t');
                Aqwal3olmaaByRawyidRow.AlemName = AlemParts[2];
                Aqwal3olmaaByRawyidRow.AlemWafah = AlemParts[5];
                Aqwal3olmaaByRawyidRow.AlemWasf = AlemParts[9];

                AqwalTable.Rows.Add(Aqwal3olmaaByRawyidRow);
            };
            DALFS.DataFile.ReadTBXRecordsByOffsets(DataPath.AlemQawlTBX, indexiesAqwal3lm.ToArray(), attribute, d);
        }

        /// <summary>
        /// Produces one row per line of the tabaqa index, taking the key in its first tab-separated
        /// column as an integer. This gives the distinct values the index holds rather than a scan
        /// of scholar records.
        /// </summary>
        public static void BLL_AlemTabka(AlemTabkaDataTable AlemTabkaTable)
        {
            string[] lines = DALFS.IndexFile.GetAllLine(DataPath.Alem_TabakaIndexFile);
            AlemTabkaRow row = null;
            foreach (string line in lines)
            {
                row = AlemTabkaTable.NewAlemTabkaRow();
                row.Tabka = int.Parse(line.Split('\t')[0]);
                AlemTabkaTable.Rows.Add(row);
            }
        }

        /// <summary>
        /// Works like BLL_AlemTabka but reads the death-date index, so each index line's first
        /// column must parse as an integer.
        /// </summary>
        public static void BLL_AlemWafah(AlemWafahDataTable AlemWafahTable)
        {
            string[] lines = DALFS.IndexFile.GetAllLine(DataPath.Alem_DateOfDeathIndexFile);
            AlemWafahRow row = null;
            foreach (string line in lines)
            {
                row = AlemWafahTable.NewAlemWafahRow();
                row.Wafah = int.Parse(line.Split('\t')[0]);
                AlemWafahTable.Rows.Add(row);
            }
        }
    }
}
