/*
 * Serves narrator records to the layer above. It fetches a narrator by ID, searches narrators by
 * many criteria, checks whether typed name parts exist, reads statistics and biography records,
 * lists the hadith lines tied to a narrator, lists distinct index keys, and maps narrator IDs to
 * names. Most methods follow one path. Index files turn a word or key into a list of record
 * offsets. Those lists are joined with HashSet union and intersection. The data file is then read
 * at the surviving offsets, and a callback filters each record and fills DS_Main typed rows
 * through FillRawyRow. ID lookups first pass through Constants.ReplacedIDs.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Text;
using DataEntityLayer;
using DataAccessLayer;
using DALFS;
using Microsoft.Office.Interop.Word;

#endregion

namespace BussinessLogicForwardLayer
{
    /// <summary>
    /// Every method here is static, and none shares state with another. Each search builds its own
    /// offset sets, result lists and callback closures on every call.
    /// </summary>
    public class Rawy
    {
        #region Attributes
        public Rawy _rawy;
        #endregion

        #region Publics

        /// <summary>
        /// Copies one narrator struct into a typed RawyRow. The row is passed by ref so that a null
        /// input can null out the caller's variable. Callers test the row for null after this call
        /// and add it to their table only when it is still set.
        /// </summary>
        public static void FillRawyRow(ref DS_Main.RawyRow drRawy, DataEntityLayer.Rawy? objNullableRawy)
        {
            // A missing narrator, for example RawyDetailsInOBJECT returning null for an unknown
            // ID, leaves the caller holding null instead of a blank row.
            if (objNullableRawy == null)
            {
                drRawy = null;
                return;
            }
            DataEntityLayer.Rawy obRawy = (DataEntityLayer.Rawy)objNullableRawy;
            // ID and NewID both receive the stored ID, so a fresh row starts with the two columns
            // equal.
            drRawy.ID = drRawy.NewID = obRawy.ID;
            drRawy.Name = obRawy.Name;
            drRawy.Shohra = obRawy.Shohra;
            drRawy.Badeel = obRawy.Badeel;
            drRawy.RawyKonya = obRawy.Konya;
            drRawy.RawyLakab = obRawy.Lakab;
            drRawy.RawySan3a = obRawy.San3a;
            drRawy.RawyNasab = obRawy.Nasab;
            drRawy.RawyWasf = obRawy.Wasf;
            drRawy.RawyMazhab = obRawy.Mazhab;
            // Convert.ToByte throws when Rotba cannot be converted or falls outside 0–255, and the
            // row is then left partly filled.
            drRawy.Rotba = Convert.ToByte(obRawy.Rotba);
            drRawy.RawyWasfRotba = obRawy.WasfRotba;
            drRawy.Tabka = obRawy.Tabaka;
            drRawy.Bokhary = obRawy.Bokhary;
            drRawy.Moslem = obRawy.Moslem;
            drRawy.DateOfDeath = obRawy.DeathYear;
            drRawy.DateOfBirth = obRawy.DateOfBirth;
            drRawy.Age = obRawy.Age;
            drRawy.RawyBaladEkama = obRawy.BaladEkama;
            drRawy.RawyBaladWafa = obRawy.BaladWafa;
            drRawy.RawyMawaaly = obRawy.Mawaaly;
            drRawy.RawyKaraba = obRawy.Karaba;
            drRawy.Marweyaat = obRawy.Marweyaat;
            drRawy.Tadleese = obRawy.Tadleese;
            drRawy.Ekhtelat = obRawy.E5telat;
        }

        /// <summary>
        /// Returns the terms that still leave some Wasf-index offsets after being ANDed into a
        /// running offset set. Example: for ["a","b","c","d"] with a→{1,2}, b→{2,5}, c→{7}, d→{3},
        /// the set goes {1,2}, {2}, {}, {3}. So a, b and d are returned and c is dropped. An empty
        /// input list gives an empty result.
        /// </summary>
        public static List<string> BLL_CheckRawyWasf(List<string> rawyWasf)
        {
            var outList = new List<string>();
            var lstWasfOffsets = new HashSet<int>();
            for (int i = 0; i < rawyWasf.Count; i++)
            {
                // An empty set, at the start or after a term matched nothing, is seeded by union
                // rather than intersected. The chain therefore restarts at the next term instead
                // of staying empty for good.
                if (lstWasfOffsets.Count == 0)
                {
                    lstWasfOffsets.UnionWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_WasfIndexFile, rawyWasf[i], FileLookupType.SubString));
                }
                else
                {
                    lstWasfOffsets.IntersectWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_WasfIndexFile, rawyWasf[i], FileLookupType.SubString));
                }
                // A term is kept only when the running set is non-empty after that term has been
                // applied.
                if (lstWasfOffsets.Count!=0 && lstWasfOffsets.Count!=-1)
                {
                    if (i > rawyWasf.Count - 1) continue;
                    outList.Add(rawyWasf[i]);
                }
            }
            return outList;
        }

        /// <summary>
        /// Follows the same running union/intersect rule as BLL_CheckRawyWasf, with the Konya index
        /// file. A term that empties the set is dropped, and the next term seeds a fresh set.
        /// </summary>
        public static List<string> BLL_CheckRawyKonyia(List<string> rawyKonyia)
        {
            var outList = new List<string>();
            var lstKonyaOffsets = new HashSet<int>();
            for (int i = 0; i < rawyKonyia.Count; i++)
            {
                if (lstKonyaOffsets.Count == 0)
                {
                    lstKonyaOffsets.UnionWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_KonyaIndexFile, rawyKonyia[i], FileLookupType.SubString));
                }
                else
                {
                    lstKonyaOffsets.IntersectWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_KonyaIndexFile, rawyKonyia[i], FileLookupType.SubString));
                }
                if (lstKonyaOffsets.Count!=0 && lstKonyaOffsets.Count!=-1)
                {
                    if (i > rawyKonyia.Count - 1) continue;
                    outList.Add(rawyKonyia[i]);
                }
            }
            return outList;
        }

        /// <summary>
        /// Tells whether some stored narrator's Konya starts with the matching part of the input.
        /// The words are ANDed through the Konya index, the words that kept the set non-empty are
        /// joined, and the records at the surviving offsets are tested. Example: for "A B" with
        /// A→{1,4} and B→{4,8}, the set becomes {4}. Both words are kept, so the record at offset 4
        /// is tested for the prefix "A B".
        /// </summary>
        public static bool BLL_CheckRawyKonyia2(string rawyKonyia)
        {
            if (rawyKonyia.Trim() == "") return false;
            List<string> lstMatchedString = new List<string>();
            StringBuilder sb = new StringBuilder();
            HashSet<int> lstKonyaOffsets = new HashSet<int>();
            // Hamza and yaa normalisation is applied to the input here and to each record's Konya
            // in the callback. Without it on both sides, spelling variants would fail the
            // StartsWith test.
            string s = ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(rawyKonyia));
            // Input of spaces only has returned above, so at least one word remains here.
            string[] arrString = s.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // The first word always seeds the set by union, even when it matches nothing.
            lstKonyaOffsets.UnionWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_KonyaIndexFile, arrString[0], FileLookupType.SubString));
            if (lstKonyaOffsets.Count!=-1&&lstKonyaOffsets.Count!=0)
            {
                sb.Append(arrString[0] + " ");
            }
            // Unlike the list checkers, an empty set stays empty here, because IntersectWith on an
            // empty set keeps it empty. Every word after the first miss is left out of the built
            // prefix.
            for (int i = 1; i < arrString.Length; i++)
            {
                lstKonyaOffsets.IntersectWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_KonyaIndexFile, arrString[i], FileLookupType.SubString));
                if (lstKonyaOffsets.Count!=-1&&lstKonyaOffsets.Count!=0)
                {
                    sb.Append(arrString[i] + " ");
                }
            }
            string konya = sb.ToString().Trim();
            // Collects the Konya of each record read whose normalised value starts with the
            // normalised kept prefix. The list is only counted, never returned.
            DALFS.DelNotifyRawy delShouldRawyClick = (obj =>
            {
                if (ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(obj.Konya)).StartsWith(ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(konya))))
                {
                    lstMatchedString.Add(obj.Konya);
                }
            });
            DALFS.DataFile.ReadTBXRecordsByOffsets(DataPath.RawyTBX,lstKonyaOffsets.ToArray(), null, delShouldRawyClick);
            // True when at least one record passed the prefix test.
            if (lstMatchedString.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Follows the same running union/intersect rule as BLL_CheckRawyWasf, with the San3a index
        /// file. A term is returned when the set is still non-empty after it.
        /// </summary>
        public static List<string> BLL_CheckRawySan3a(List<string> rawySan3a)
        {
            var outList = new List<string>();
            var lstSan3aOffsets = new HashSet<int>();
            for (int i = 0; i < rawySan3a.Count; i++)
            {
                if (lstSan3aOffsets.Count == 0)
                {
                    lstSan3aOffsets.UnionWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_San3aIndexFile, rawySan3a[i], FileLookupType.SubString));
                }
                else
                {
                    lstSan3aOffsets.IntersectWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_San3aIndexFile, rawySan3a[i], FileLookupType.SubString));
                }
                if (lstSan3aOffsets.Count!=0 && lstSan3aOffsets.Count!=-1)
                {
                    if (i > rawySan3a.Count - 1) continue;
                    outList.Add(rawySan3a[i]);
                }
            }
            return outList;
        }

        /// <summary>
        /// Tells whether some narrator's Name starts with the matching part of the input. It
        /// follows the same word-by-word AND through the Name index and the same prefix test as
        /// BLL_CheckRawyKonyia2. The difference is that name-prefix handling and CleanRawyName run
        /// before the split.
        /// </summary>
        public static bool BLL_CheckRawyName(string rawyName)
        {
            // Whitespace-only input returns false, so arrName[0] below always exists.
            if (rawyName.Trim() == "") return false;
            List<string> lstMatchedString = new List<string>();
            StringBuilder sb = new StringBuilder();
            HashSet<int> lstNameOffsets = new HashSet<int>();
            string s = ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(rawyName));
            // Input beginning with the shorter literal prefix gets one letter inserted so that it
            // begins with the longer literal form instead. Input beginning with neither form goes
            // through CleanRawyName. Input already in the longer form is left as is.
            if (s.StartsWith("بن"))
            {
                s = s.Trim().Insert(0, "ا");
            }
            else if (!s.StartsWith("بن") && !s.StartsWith("ابن"))
            {
                s = ArabicText.CleanRawyName(s);
            }

            // Splitting with RemoveEmptyEntries drops repeated spaces, so "x  y" yields two words,
            // not three.
            string[] arrName = s.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            lstNameOffsets.UnionWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_NameIndexFile, arrName[0], FileLookupType.SubString));
            if (lstNameOffsets.Count!=-1 && lstNameOffsets.Count!=0)
            {
                sb.Append(arrName[0] + " ");
            }
            for (int i = 1; i < arrName.Length; i++)
            {
                lstNameOffsets.IntersectWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_NameIndexFile, arrName[i], FileLookupType.SubString));
                if (lstNameOffsets.Count!=-1 && lstNameOffsets.Count!=0)
                {
                    sb.Append(arrName[i] + " ");
                }
            }
            string Name = sb.ToString().Trim();
            // Each record read is tested on its normalised Name against the normalised kept
            // prefix. One hit is enough for a true result.
            DALFS.DelNotifyRawy delShouldRawyClick = (obj =>
            {
                if (ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(obj.Name)).StartsWith(ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(Name))))
                {
                    lstMatchedString.Add(obj.Name);
                }
            });
            DALFS.DataFile.ReadTBXRecordsByOffsets(DataPath.RawyTBX,lstNameOffsets.ToArray(), null, delShouldRawyClick);
            if (lstMatchedString.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Works the same way as BLL_CheckRawyName: the same prefix handling, the same AND over
        /// words and the same StartsWith test, but with the Badeel index file and the record's
        /// Badeel field.
        /// </summary>
        public static bool BLL_CheckRawyBadeel(string rawyBadeel)
        {
            if (rawyBadeel.Trim() == "") return false;
            List<string> lstMatchedString = new List<string>();
            StringBuilder sb = new StringBuilder();
            HashSet<int> lstBadeelOffsets = new HashSet<int>();
            string s = ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(rawyBadeel));
            if (s.StartsWith("بن"))
            {
                s = s.Trim().Insert(0, "ا");
            }
            else if (!s.StartsWith("بن") && !s.StartsWith("ابن"))
            {
                s = ArabicText.CleanRawyName(s);
            }

            string[] arrBadeel = s.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            lstBadeelOffsets.UnionWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_BadeelIndexFile, arrBadeel[0], FileLookupType.SubString));
            if (lstBadeelOffsets.Count!=-1&&lstBadeelOffsets.Count!=0)
            {
                sb.Append(arrBadeel[0] + " ");
            }
            for (int i = 1; i < arrBadeel.Length; i++)
            {
                lstBadeelOffsets.IntersectWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_BadeelIndexFile, arrBadeel[i], FileLookupType.SubString));
                if (lstBadeelOffsets.Count!=-1&&lstBadeelOffsets.Count!=0)
                {
                    sb.Append(arrBadeel[i] + " ");
                }
            }
            string Badeel = sb.ToString().Trim();
            DALFS.DelNotifyRawy delShouldRawyClick = (obj =>
            {
                // Only a record's Badeel counts here, so a narrator matching on Name alone does
                // not make this return true.
                if (ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(obj.Badeel)).StartsWith(ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(Badeel))))
                {
                    lstMatchedString.Add(obj.Badeel);
                }
            });
            DALFS.DataFile.ReadTBXRecordsByOffsets(DataPath.RawyTBX,lstBadeelOffsets.ToArray(), null, delShouldRawyClick);

            if (lstMatchedString.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Works the same way as BLL_CheckRawyName, but with the Shohra index file and the record's
        /// Shohra field.
        /// </summary>
        public static bool BLL_CheckRawyShohraa(string rawyShohraa)
        {
            if (rawyShohraa.Trim() == "") return false;
            List<string> lstMatchedString = new List<string>();
            StringBuilder sb = new StringBuilder();
            HashSet<int> lstShohraOffsets = new HashSet<int>();
            string s = ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(rawyShohraa));
            if (s.StartsWith("بن"))
            {
                s = s.Trim().Insert(0, "ا");
            }
            else if (!s.StartsWith("بن") && !s.StartsWith("ابن"))
            {
                s = ArabicText.CleanRawyName(s);
            }

            string[] arrShohra = s.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            lstShohraOffsets.UnionWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_ShohraIndexFile, arrShohra[0], FileLookupType.SubString));
            if (lstShohraOffsets.Count!=-1 && lstShohraOffsets.Count !=0)
            {
                sb.Append(arrShohra[0] + " ");
            }
            for (int i = 1; i < arrShohra.Length; i++)
            {
                lstShohraOffsets.IntersectWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_ShohraIndexFile, arrShohra[i], FileLookupType.SubString));
                if (lstShohraOffsets.Count!=-1 && lstShohraOffsets.Count!=0)
                {
                    sb.Append(arrShohra[i] + " ");
                }
            }
            string Shohraa = sb.ToString().Trim();
            DALFS.DelNotifyRawy delShouldRawyClick = (obj =>
            {
                if (ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(obj.Shohra)).StartsWith(ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(Shohraa))))
                {
                    lstMatchedString.Add(obj.Shohra);
                }
            });
            DALFS.DataFile.ReadTBXRecordsByOffsets(DataPath.RawyTBX,lstShohraOffsets.ToArray(), null, delShouldRawyClick);
            if (lstMatchedString.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Fills dtRawy with narrators matching objRawy. Index lookups first narrow down a set of
        /// candidate offsets. Then a callback checks each candidate record against all criteria and
        /// adds the matches as numbered rows. It returns 1 after an ID lookup and 0 after a
        /// criteria search. Text criteria in objRawy are normalised in place, and the callback
        /// compares those normalised values.
        /// </summary>
        public static int BLL_SearchRawy(DataEntityLayer.Rawy objRawy, DS_Main.RawyDataTable dtRawy)
        {
            var rawyOffset = new HashSet<int>();
            // A positive ID bypasses every other criterion. At most one row is added, and none
            // when the ID has no record.
            if (objRawy.ID > 0)
            {
                DS_Main.RawyRow drRawy = dtRawy.NewRawyRow();
                FillRawyRow(ref drRawy, RawyDetailsInOBJECT(objRawy.ID.ToString()));
                
                if (drRawy != null)
                {
                    dtRawy.Rows.Add(drRawy);
                }
                // Returns 1 whether or not a row was found, so the caller must check dtRawy to
                // learn the outcome.
                return 1;
            }

            // CommonName is searched across four indexes: Name, Shohra, Badeel and Lakab. Within
            // each index all words must match (intersection). The four results are then unioned,
            // so a hit in any one field qualifies.
            if (!string.IsNullOrWhiteSpace(objRawy.CommonName))
            {
                objRawy.CommonName = ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(objRawy.CommonName));
                if (objRawy.CommonName.StartsWith("بن"))
                {
                    objRawy.CommonName = objRawy.CommonName.Trim().Insert(0, "ا");
                }
                else if (!objRawy.CommonName.StartsWith("بن") && !objRawy.CommonName.StartsWith("ابن"))
                {
                    objRawy.CommonName = ArabicText.CleanRawyName(objRawy.CommonName);
                }
                string line = objRawy.CommonName;
                string[] arrString = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // rawyOffset is still empty here, so it works as the Name-index intersection chain
                // itself.
                rawyOffset.UnionWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_NameIndexFile, arrString[0], FileLookupType.SubString));
                
                for (int i = 1; i < arrString.Length; i++)
                    rawyOffset.IntersectWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_NameIndexFile, arrString[i], FileLookupType.SubString));
                


                // Each other field gets its own set. Intersecting rawyOffset directly would
                // wrongly intersect the Name hits with Shohra words.
                string[] arrParts = objRawy.CommonName.Split(new char[] { ' ' },StringSplitOptions.RemoveEmptyEntries);
                HashSet<int> shohraOffset = new HashSet<int>();
                shohraOffset.UnionWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_ShohraIndexFile, arrParts[0], FileLookupType.SubString));
                for (int i = 1; i < arrParts.Length; i++)
                    shohraOffset.IntersectWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_ShohraIndexFile, arrParts[i], FileLookupType.SubString));
                // Union with the Shohra hits: a narrator found only through Shohra is still a
                // candidate.
                rawyOffset.UnionWith(shohraOffset);
                shohraOffset.Clear();
                HashSet<int> badeelOffset = new HashSet<int>();
                badeelOffset.UnionWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_BadeelIndexFile, arrParts[0], FileLookupType.SubString));
                for (int i = 1; i < arrParts.Length; i++)
                    badeelOffset.IntersectWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_BadeelIndexFile, arrParts[i], FileLookupType.SubString));
                rawyOffset.UnionWith(badeelOffset);
                badeelOffset.Clear();
                HashSet<int> lakabOffset = new HashSet<int>();
                lakabOffset.UnionWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_LakabIndexFile, arrParts[0], FileLookupType.SubString));
                for (int i = 1; i < arrParts.Length; i++)
                    lakabOffset.IntersectWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_LakabIndexFile, arrParts[i], FileLookupType.SubString));

                rawyOffset.UnionWith(lakabOffset);
                lakabOffset.Clear();
            }

            // The Name criterion adds Name-index and Badeel-index candidates. This lets a narrator
            // be found by either spelling, which matches the Name-or-Badeel test in the callback.
            if (!string.IsNullOrWhiteSpace(objRawy.Name))
            {
                // CleanRawyName runs before normalisation and again in the else branch below. The
                // value kept in objRawy.Name is the prefix the callback tests.
                objRawy.Name = ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(ArabicText.CleanRawyName(objRawy.Name)));
                if (objRawy.Name.StartsWith("بن"))
                {
                    objRawy.Name = objRawy.Name.Trim().Insert(0, "ا");
                }
                else if (!objRawy.Name.StartsWith("بن") && !objRawy.Name.StartsWith("ابن"))
                {
                    objRawy.Name = ArabicText.CleanRawyName(objRawy.Name);
                }
                string line = objRawy.Name;
                string[] arrString = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // This chain runs on rawyOffset itself. Any offsets already gathered from
                // CommonName are therefore also cut down by the later Name words.
                rawyOffset.UnionWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_NameIndexFile, arrString[0], FileLookupType.SubString));
                for (int i = 1; i < arrString.Length; i++)
                    rawyOffset.IntersectWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_NameIndexFile, arrString[i], FileLookupType.SubString));



                // The Badeel hits are unioned in afterwards, so they are not cut down by the Name
                // intersection.
                string[] arrParts = objRawy.Name.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                HashSet<int> badeelOffset = new HashSet<int>();
                badeelOffset.UnionWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_BadeelIndexFile, arrParts[0], FileLookupType.SubString));
                for (int i = 1; i < arrParts.Length; i++)
                    badeelOffset.IntersectWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_BadeelIndexFile, arrParts[i], FileLookupType.SubString));
                rawyOffset.UnionWith(badeelOffset);
            }

            // From here on each criterion is an AND filter. If no candidates exist yet, the first
            // word seeds the set and the remaining words intersect it. Otherwise every word, the
            // first one included, intersects the existing set.
            if (!string.IsNullOrWhiteSpace(objRawy.Shohra))
            {
                objRawy.Shohra = ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(objRawy.Shohra));
                string line = objRawy.Shohra;
                string[] arrString = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                int offsetInArrString = 0;
                // offsetInArrString moves past the seeding word only when it was used for seeding.
                // Example: for "a b" on an empty set, a→{3,6} seeds and b→{6} leaves {6}. On a set
                // {6,9}, both a and b intersect it, which also leaves {6}.
                if (rawyOffset.Count == 0)
                    rawyOffset.UnionWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_ShohraIndexFile, arrString[offsetInArrString++], FileLookupType.SubString));
                for (int i = offsetInArrString; i < arrString.Length; i++)
                    rawyOffset.IntersectWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_ShohraIndexFile, arrString[i], FileLookupType.SubString));
            }
            if (!string.IsNullOrWhiteSpace(objRawy.Lakab))
            {
                objRawy.Lakab = ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(objRawy.Lakab));
                string line = objRawy.Lakab;
                string[] arrString = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                int offsetInArrString = 0;
                if (rawyOffset.Count == 0)
                    rawyOffset.UnionWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_LakabIndexFile, arrString[offsetInArrString++], FileLookupType.SubString));
                for (int i = offsetInArrString; i < arrString.Length; i++)
                    rawyOffset.IntersectWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_LakabIndexFile, arrString[i], FileLookupType.SubString));
            }
            if (!string.IsNullOrWhiteSpace(objRawy.San3a))
            {
                objRawy.San3a = ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(objRawy.San3a));
                string line = objRawy.San3a;
                string[] arrString = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                int offsetInArrString = 0;
                if (rawyOffset.Count == 0)
                    rawyOffset.UnionWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_San3aIndexFile, arrString[offsetInArrString++], FileLookupType.SubString));
                for (int i = offsetInArrString; i < arrString.Length; i++)
                    rawyOffset.IntersectWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_San3aIndexFile, arrString[i], FileLookupType.SubString));
            }
            if (!string.IsNullOrWhiteSpace(objRawy.Konya))
            {
                objRawy.Konya = ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(objRawy.Konya));
                string line = objRawy.Konya;
                string[] arrString = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                int offsetInArrString = 0;
                if (rawyOffset.Count == 0)
                    rawyOffset.UnionWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_KonyaIndexFile, arrString[offsetInArrString++], FileLookupType.SubString));
                for (int i = offsetInArrString; i < arrString.Length; i++)
                    rawyOffset.IntersectWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_KonyaIndexFile, arrString[i], FileLookupType.SubString));
            }
            if (!string.IsNullOrWhiteSpace(objRawy.Wasf))
            {
                objRawy.Wasf = ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(objRawy.Wasf));
                string line = objRawy.Wasf;
                string[] arrString = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                int offsetInArrString = 0;
                if (rawyOffset.Count == 0)
                    rawyOffset.UnionWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_WasfIndexFile, arrString[offsetInArrString++], FileLookupType.SubString));
                for (int i = offsetInArrString; i < arrString.Length; i++)
                    rawyOffset.IntersectWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_WasfIndexFile, arrString[i], FileLookupType.SubString));
            }
            if (!string.IsNullOrWhiteSpace(objRawy.Mazhab))
            {
                objRawy.Mazhab = ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(objRawy.Mazhab));
                string line = objRawy.Mazhab;
                string[] arrString = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                int offsetInArrString = 0;
                if (rawyOffset.Count == 0)
                    rawyOffset.UnionWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_MazhabIndexFile, arrString[offsetInArrString++], FileLookupType.SubString));
                for (int i = offsetInArrString; i < arrString.Length; i++)
                    rawyOffset.IntersectWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_MazhabIndexFile, arrString[i], FileLookupType.SubString));
            }
            if (!string.IsNullOrWhiteSpace(objRawy.Nasab))
            {
                objRawy.Nasab = ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(objRawy.Nasab));
                string line = objRawy.Nasab;
                string[] arrString = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                int offsetInArrString = 0;
                if (rawyOffset.Count == 0)
                    rawyOffset.UnionWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_NasabIndexFile, arrString[offsetInArrString++], FileLookupType.SubString));
                for (int i = offsetInArrString; i < arrString.Length; i++)
                    rawyOffset.IntersectWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_NasabIndexFile, arrString[i], FileLookupType.SubString));
            }
            // WasfRotba, Tabaka, DeathYear and Age are looked up as whole keys, not split into
            // words.
            if (!string.IsNullOrEmpty(objRawy.WasfRotba))
            {
                if (rawyOffset.Count == 0)
                    rawyOffset.UnionWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_WasfRotbaIndexFile, objRawy.WasfRotba, FileLookupType.SubString));
                else
                    rawyOffset.IntersectWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_WasfRotbaIndexFile, objRawy.WasfRotba, FileLookupType.SubString));
            }
            // Tabaka 0 means "not given". Any other value is looked up through its decimal string.
            if (objRawy.Tabaka != 0)
            {
                if (rawyOffset.Count == 0)
                    rawyOffset.UnionWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_TabakaIndexFile, objRawy.Tabaka.ToString(), FileLookupType.SubString));
                else
                    rawyOffset.IntersectWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_TabakaIndexFile, objRawy.Tabaka.ToString(), FileLookupType.SubString));
            }
            // DeathYear narrows the candidates here, but the callback does not compare it.
            if (!string.IsNullOrEmpty(objRawy.DeathYear))
            {
                if (rawyOffset.Count == 0)
                    rawyOffset.UnionWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_DateOfDeathIndexFile, objRawy.DeathYear, FileLookupType.SubString));
                else
                    rawyOffset.IntersectWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_DateOfDeathIndexFile, objRawy.DeathYear, FileLookupType.SubString));
            }
            // Age uses -1, not 0, as its "not given" value, so an age of 0 is a real criterion.
            if (objRawy.Age != -1)
            {
                if (rawyOffset.Count == 0)
                    rawyOffset.UnionWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_AgeIndexFile, objRawy.Age.ToString(), FileLookupType.SubString));
                else
                    rawyOffset.IntersectWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_AgeIndexFile, objRawy.Age.ToString(), FileLookupType.SubString));
            }
            // BaladEkama and BaladWafa are split without hamza or yaa normalisation. The callback
            // likewise compares them raw.
            if (!string.IsNullOrWhiteSpace(objRawy.BaladEkama))
            {
                string line = objRawy.BaladEkama;
                string[] arrString = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                int offsetInArrString = 0;
                if (rawyOffset.Count == 0)
                    rawyOffset.UnionWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_BaladEkamaIndexFile, arrString[offsetInArrString++], FileLookupType.SubString));
                for (int i = offsetInArrString; i < arrString.Length; i++)
                    rawyOffset.IntersectWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_BaladEkamaIndexFile, arrString[i], FileLookupType.SubString));
            }
            if (!string.IsNullOrWhiteSpace(objRawy.BaladWafa))
            {
                string line = objRawy.BaladWafa;
                string[] arrString = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                int offsetInArrString = 0;
                if (rawyOffset.Count == 0)
                    rawyOffset.UnionWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_BaladWafaIndexFile, arrString[offsetInArrString++], FileLookupType.SubString));
                for (int i = offsetInArrString; i < arrString.Length; i++)
                    rawyOffset.IntersectWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_BaladWafaIndexFile, arrString[i], FileLookupType.SubString));
            }
            if (!string.IsNullOrWhiteSpace(objRawy.Mawaaly))
            {
                objRawy.Mawaaly = ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(objRawy.Mawaaly));
                string line = objRawy.Mawaaly;
                string[] arrString = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                int offsetInArrString = 0;
                if (rawyOffset.Count == 0)
                    rawyOffset.UnionWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_MawaalyIndexFile, arrString[offsetInArrString++], FileLookupType.SubString));
                for (int i = offsetInArrString; i < arrString.Length; i++)
                    rawyOffset.IntersectWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_MawaalyIndexFile, arrString[i], FileLookupType.SubString));
            }
            if (!string.IsNullOrWhiteSpace(objRawy.Karaba))
            {
                objRawy.Karaba = ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(objRawy.Karaba));
                string line = objRawy.Karaba;
                string[] arrString = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                int offsetInArrString = 0;
                if (rawyOffset.Count == 0)
                    rawyOffset.UnionWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_KarabaIndexFile, arrString[offsetInArrString++], FileLookupType.SubString));
                for (int i = offsetInArrString; i < arrString.Length; i++)
                    rawyOffset.IntersectWith(DALFS.Helper.OffsetsByIndexKey(DataPath.Rawy_KarabaIndexFile, arrString[i], FileLookupType.SubString));
            }
            // Rawy is a struct, so tempObjectRawy is a copy: the assignments below leave objRawy's
            // blank criteria blank for the next record.
            DataEntityLayer.Rawy tempObjectRawy = objRawy;
            // Running serial number for the rows added. Only matches increment it, so Mosalsal
            // runs 1, 2, 3 without gaps.
            int counter = 0;
            DALFS.DelNotifyRawy delShouldRawyClick = (obj =>
            {
                // A row is created for every candidate but added to dtRawy only on a match. Rows
                // for rejected candidates are never attached to the table.
                DS_Main.RawyRow drRawy = dtRawy.NewRawyRow();
                // An empty CommonName selects per-field matching. A non-empty one selects the
                // looser any-field prefix match in the else branch.
                if (objRawy.CommonName == "")
                {
                    // Each criterion left empty is replaced by the record's own normalised value.
                    // StartsWith, Contains and equality then hold trivially, so only the criteria
                    // actually given can reject a record. For example, with only Konya given, Name
                    // becomes obj's own Name and the Name test always passes.
                    if (objRawy.Name == "") tempObjectRawy.Name = ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(obj.Name));
                    if (objRawy.Shohra == "") tempObjectRawy.Shohra = ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(obj.Shohra));
                    if (objRawy.Konya == "") tempObjectRawy.Konya = ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(obj.Konya));
                    if (objRawy.Lakab == "") tempObjectRawy.Lakab = ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(obj.Lakab));
                    if (objRawy.San3a == "") tempObjectRawy.San3a = ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(obj.San3a));
                    if (objRawy.Wasf == "") tempObjectRawy.Wasf = ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(obj.Wasf));
                    if (objRawy.Mazhab == "") tempObjectRawy.Mazhab = ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(obj.Mazhab));
                    if (objRawy.Nasab == "") tempObjectRawy.Nasab = ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(obj.Nasab));
                    if (objRawy.WasfRotba == "") tempObjectRawy.WasfRotba = obj.WasfRotba;
                    if (objRawy.Tabaka == 0) tempObjectRawy.Tabaka = obj.Tabaka;
                    // The searched DeathYear is copied onto a record that has none. obj is the
                    // callback's own struct copy, so this only affects the row filled below.
                    if (!string.IsNullOrEmpty(objRawy.DeathYear))
                    {
                        tempObjectRawy.DeathYear = objRawy.DeathYear;
                        if (string.IsNullOrEmpty(obj.DeathYear)) obj.DeathYear = objRawy.DeathYear;
                    }
                    if (objRawy.Age == -1) tempObjectRawy.Age = obj.Age;
                    if (objRawy.BaladEkama == "") tempObjectRawy.BaladEkama = obj.BaladEkama;
                    if (objRawy.BaladWafa == "") tempObjectRawy.BaladWafa = obj.BaladWafa;
                    if (objRawy.Mawaaly == "") tempObjectRawy.Mawaaly = ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(obj.Mawaaly));
                    if (objRawy.Karaba == "") tempObjectRawy.Karaba = ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(obj.Karaba));

                    // A record must pass every test. Name may match the record's Name or its
                    // Badeel as a prefix. Shohra and Konya are prefix tests. Lakab, San3a, Wasf,
                    // Mazhab, Nasab, the two places, Mawaaly and Karaba are substring tests.
                    // WasfRotba, Tabaka and Age must be equal.
                    if ((ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(obj.Name)).StartsWith(tempObjectRawy.Name) || ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(obj.Badeel)).StartsWith(tempObjectRawy.Name)) &&
                        (ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(obj.Shohra)).StartsWith(tempObjectRawy.Shohra)) &&
                        ArabicText.IsStartingWith(ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(obj.Konya)), tempObjectRawy.Konya) &&
                        (ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(obj.Lakab)).Contains(tempObjectRawy.Lakab)) &&
                        (ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(obj.San3a)).Contains(tempObjectRawy.San3a)) &&
                        (ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(obj.Wasf)).Contains(tempObjectRawy.Wasf)) &&
                        (ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(obj.Mazhab)).Contains(tempObjectRawy.Mazhab)) &&
                        (ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(obj.Nasab)).Contains(tempObjectRawy.Nasab)) &&
                        (obj.WasfRotba == tempObjectRawy.WasfRotba) &&
                        (obj.Tabaka == tempObjectRawy.Tabaka) &&
                       (obj.Age == tempObjectRawy.Age) &&
                        (obj.BaladEkama.Contains(tempObjectRawy.BaladEkama)) &&
                        (obj.BaladWafa.Contains(tempObjectRawy.BaladWafa)) &&
                        (ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(obj.Mawaaly)).Contains(tempObjectRawy.Mawaaly)) &&
                        (ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(obj.Karaba)).Contains(tempObjectRawy.Karaba))
                       )
                    {
                        // Mosalsal is set before FillRawyRow, which does not touch it, so the
                        // serial number survives the copy.
                        counter++;
                        drRawy.Mosalsal = counter;
                        FillRawyRow(ref drRawy, obj);
                        if (drRawy != null)
                        {
                            dtRawy.AddRawyRow(drRawy);
                        }

                    }
                }
                else
                {
                    // Only prefix tests on Name, Badeel, Shohra and Lakab are used here. Every
                    // other criterion in objRawy is ignored in this branch.
                    if (ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(obj.Name)).StartsWith(tempObjectRawy.CommonName) ||
                        ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(obj.Badeel)).StartsWith(tempObjectRawy.CommonName) ||
                        ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(obj.Shohra)).StartsWith(tempObjectRawy.CommonName) ||
                        ArabicText.Removeyaa2(ArabicText.RemoveHamazaat(obj.Lakab)).StartsWith(tempObjectRawy.CommonName)
                    )
                    {
                        counter++;
                        drRawy.Mosalsal = counter;
                        FillRawyRow(ref drRawy, obj);
                        if (drRawy != null)
                        {
                            dtRawy.AddRawyRow(drRawy);
                        }

                    }
                }
            });
            // Reads the candidate records and runs the callback for them. Without candidate
            // offsets, no record is tested and the table gains no rows.
            DALFS.DataFile.ReadTBXRecordsByOffsets(DataPath.RawyTBX, rawyOffset.ToArray(), null, delShouldRawyClick);
            return 0;
        }
        /// <summary>
        /// The dictionary is cleared first, so it ends up holding only the names for rawyIDs.
        /// </summary>
        public static void BLL_GetRowahNames(ref Dictionary<string, string> dictionary, string[] rawyIDs)
        {
                dictionary.Clear();
                BLL_RowahNames(rawyIDs, ref dictionary);
        }

        /// <summary>
        /// Returns a detached RawyRow for one narrator. The row belongs to a throwaway table and is
        /// not added to it. It is null when the parsed record comes back null.
        /// </summary>
        public static DS_Main.RawyRow BLL_RawyDetails(string rawyID)
        {
            // A replaced ID is swapped for its replacement before the lookup, so the old and new
            // IDs give the same record.
            if (Constants.ReplacedIDs.ContainsKey(rawyID)) rawyID = Constants.ReplacedIDs[rawyID];
            string Rawy_data = DALFS.Helper.FindRecordByKey(DataPath.RawyTBX, rawyID, DataPath.Rawy_IDIndexFile, null);

            DS_Main.RawyDataTable dt = new DS_Main.RawyDataTable();
            DS_Main.RawyRow dr = dt.NewRawyRow();
            FillRawyRow(ref dr, Rawy_data.ToRawy());
            return dr;
        }

        /// <summary>
        /// Works like BLL_RawyDetails but returns the struct itself. An empty or null record string
        /// gives null instead of parsing.
        /// </summary>
        public static DataEntityLayer.Rawy? RawyDetailsInOBJECT(string rawyID)
        {
            if (Constants.ReplacedIDs.ContainsKey(rawyID)) rawyID = Constants.ReplacedIDs[rawyID];
            string Rawy_data = DALFS.Helper.FindRecordByKey(DataPath.RawyTBX, rawyID, DataPath.Rawy_IDIndexFile, null);

            if (string.IsNullOrEmpty(Rawy_data)) return null;

            return Rawy_data.ToRawy();
        }

        /// <summary>
        /// The statistics record is the key, then tab-separated integer counts. The first field is
        /// dropped. Example: "12\t3\t0\t5" gives [3, 0, 5]. A narrator with no record gives an empty
        /// list. Any non-numeric count makes int.Parse throw.
        /// </summary>
        public static List<int> BLL_GetHokmCount(string rawyID)
        {
            string str = DALFS.Helper.FindRecordByKey(DataPath.RawyHokmStatTBX, rawyID, DataPath.RawyHokmStat_IDIndexFile, 0);
            if (str == "") return new List<int>();
            // The limit of 2 splits off only the key, leaving the counts joined in one piece. A
            // record holding only the key yields a single element, and reading element 1 then
            // throws.
            string[] arrCounts = str.Split(new char[] { '\t' }, 2);

            string CountPart = arrCounts[1];
            List<int> lstCounts = new List<int>();

            string[] counts = CountPart.Split(new char[] { '\t' });
            for (int index = 0; index < counts.Length; index++)
            {
                string s = counts[index];
                lstCounts.Add(int.Parse(s));
            }

            return lstCounts;
        }

        /// <summary>
        /// Uses the same record layout as BLL_GetHokmCount, read from the TorokRowaya statistics
        /// file. Example: "7\t1\t2" gives [1, 2], and a narrator with no record gives an empty
        /// list. A non-numeric count throws from int.Parse.
        /// </summary>
        public static List<int> BLL_GetAhadithBySa7abaCount(string rawyID)
        {
            string str = DALFS.Helper.FindRecordByKey(DataPath.RawyTorokRowayaStatTBX, rawyID, DataPath.RawyTorokRowayaStat_IDIndexFile, 0);
            if (str == "") return new List<int>();
            string[] arrCounts = str.Split(new char[] { '\t' }, 2);

            string CountPart = arrCounts[1];
            List<int> lstCounts = new List<int>();

            string[] counts = CountPart.Split(new char[] { '\t' });
            for (int index = 0; index < counts.Length; index++)
            {
                string s = counts[index];
                lstCounts.Add(int.Parse(s));
            }

            return lstCounts;
        }

        /// <summary>
        /// Passes straight through to the data access layer, which fills StatAtrafTable.
        /// </summary>
        public static void BLL_StatisticsAtraf(int Sa7abyID, int Sa7abaCount, DS_Main.StatisticsAtrafDataTable StatAtrafTable)
        {
            DataAccessLayer.Rawy.DAL_StatisticsAtraf(Sa7abyID, Sa7abaCount, StatAtrafTable);
        }

        /// <summary>
        /// Passes straight through to the data access layer, which fills StatHokmTable.
        /// </summary>
        public static void BLL_StatisticsHokm(int Sa7abyID, int HokmType, DS_Main.StatisticsHokmDataTable StatHokmTable)
        {
            DataAccessLayer.Rawy.DAL_StatisticsHokm(Sa7abyID,HokmType, StatHokmTable);
        }

        /// <summary>
        /// Returns the four biography fields of a narrator as a detached row. The row is never
        /// added to its table.
        /// </summary>
        public static DS_Main.RawyTargamaRow BLL_RawyTargama(string rawyID)
        {
            DS_Main.RawyTargamaDataTable dt = new DS_Main.RawyTargamaDataTable();
            string[] vals = DALFS.Helper.FindRecordByKey(DataPath.RawyTargamaTBX, rawyID, DataPath.RawyTargama_IDIndexFile, 0).Split('\t');
            // A record with no tab, which includes an empty record for an unknown ID, yields one
            // element and means "no biography". A record with between two and four fields would
            // throw on the indexing below.
            if (vals.Length == 1) return null;
            DS_Main.RawyTargamaRow dr = dt.NewRawyTargamaRow();
            // Field 0 is the key and is skipped. Fields 1 to 4 map to the four source columns in
            // order.
            dr.TazheebElKamal = vals[1];
            dr.Asaba = vals[2];
            dr.Asad = vals[3];
            dr.Aste3ab = vals[4];

            return dr;
        }

        /// <summary>
        /// Adds one hadith row for each line of the narrator-hadith file that carries this
        /// narrator's ID, with no group filter.
        /// </summary>
        public static void BLL_RawyClusters(string rawyID, DS_Main.HadithDataTable dtHadith)
        {
            List<int> offsetsList =  GetRawyClustersOffsets(rawyID);
            // GetRawyClustersOffsets never returns null, so the empty test is the one that stops
            // the call.
            if (offsetsList == null || offsetsList.Count == 0) return;
            DALFS.DelNotifyLine delRawyAhadith = line =>
            {
                string[] lineParts = line.Split('\t');
                // At least five tab fields are needed, because AddRawyAhadithToDisplay reads index
                // 4. Shorter lines are skipped silently.
                if (lineParts.Length > 4)
                {
                    AddRawyAhadithToDisplay(lineParts, dtHadith);
                }
            };
            DALFS.DataFile.ReadTBXRecordsByOffsets(DataPath.RawyAhadithTBX, offsetsList.ToArray(), null, delRawyAhadith);
        }

        /// <summary>
        /// Adds the narrator's hadith lines, limited to clusters whose TorokRowaya index key equals
        /// torokGroup. It reads the clusters of that group. For each one it looks up that cluster's
        /// narrator-hadith lines, keeps only the lines belonging to this narrator, and displays
        /// them.
        /// </summary>
        public static void BLL_RawyClustersByTotrokRowaya(string rawyID, string torokGroup, DS_Main.HadithDataTable dtHadith)
        {
            List<int> lstClusterOffsets = new List<int>();
            var rawyOffset =new HashSet<int>(GetRawyClustersOffsets(rawyID));
            if (rawyOffset == null || rawyOffset.Count == 0) return;
            HashSet<int> clusterOffset = new HashSet<int>();
            // The group value "10" is looked up under key "4". Every other value is used
            // unchanged.
            if (torokGroup == "10") torokGroup = "4";

            lstClusterOffsets = DALFS.Helper.OffsetsByIndexKey(DataPath.Cluster_TorokRowayaIndexFile, torokGroup, FileLookupType.SubString);
            DALFS.DelNotifyLine delDipslayCluster = line =>
            {
                string[] lineParts = line.Split('\t');
                if (lineParts.Length > 4)
            {
                AddRawyAhadithToDisplay(lineParts, dtHadith);
            }
            };
            // Runs for each cluster of the group. The intersection keeps only the lines that
            // belong to both this cluster and this narrator. For example, cluster lines {10,20,30}
            // and narrator lines {20,40} leave {20}, so one row is added.
            DALFS.DelNotifyCluster delShouldCluster = (cluster) =>
            {
                // A fresh set is built for every cluster, so offsets from one cluster never carry
                // over to the next.
                clusterOffset = new HashSet<int>(DALFS.Helper.OffsetsByIndexKey(DataPath.RawyAhadith_CNIndexFile, cluster.ID, FileLookupType.SubString));

                clusterOffset.IntersectWith(rawyOffset);
                if (clusterOffset.Count != 0)
                {
                    DALFS.DataFile.ReadTBXRecordsByOffsets(DataPath.RawyAhadithTBX, clusterOffset.ToArray(), null, delDipslayCluster);
                }
            };
            // The outer read fetches cluster records with CollectiveAttributes. The inner reads
            // run inside each callback and fetch the narrator-hadith lines.
            DALFS.DataFile.ReadTBXRecordsByOffsets(DataPath.ClusterTBX, lstClusterOffsets.ToArray(), ClusterAttributes.CollectiveAttributes, delShouldCluster);
        }

        /// <summary>
        /// Works like BLL_RawyClustersByTotrokRowaya, but clusters are chosen through the HokmType
        /// index, using the key produced by HokmTypeGroup.
        /// </summary>
        public static void BLL_RawyClustersByHokmType(string rawyID, HokmType hokmType, DS_Main.HadithDataTable dtHadith)
        {
            List<int> lstClusterOffsets = new List<int>();
            var rawyOffset = new HashSet<int>(GetRawyClustersOffsets(rawyID));
            if (rawyOffset == null || rawyOffset.Count == 0) return;
            HashSet<int> clusterOffset = new HashSet<int>();
            // An unmapped HokmType gives the key "", which is then passed to the index lookup
            // unchanged.
            string hokmGroup = HokmTypeGroup(hokmType);

            lstClusterOffsets = DALFS.Helper.OffsetsByIndexKey(DataPath.Cluster_HokmTypeIndexFile, hokmGroup, FileLookupType.SubString);
            DALFS.DelNotifyLine delDipslayCluster = line =>
            {
                string[] lineParts = line.Split('\t');
                if (lineParts.Length > 4)
                {
                    AddRawyAhadithToDisplay(lineParts, dtHadith);
                }
            };
            DALFS.DelNotifyCluster delShouldCluster = (cluster) =>
            {
                clusterOffset = new HashSet<int>(DALFS.Helper.OffsetsByIndexKey(DataPath.RawyAhadith_CNIndexFile, cluster.ID, FileLookupType.SubString));

                clusterOffset.IntersectWith(rawyOffset);
                if (clusterOffset.Count != 0)
                {
                    DALFS.DataFile.ReadTBXRecordsByOffsets(DataPath.RawyAhadithTBX, clusterOffset.ToArray(), null, delDipslayCluster);
                }
            };
            DALFS.DataFile.ReadTBXRecordsByOffsets(DataPath.ClusterTBX, lstClusterOffsets.ToArray(), ClusterAttributes.CollectiveAttributes, delShouldCluster);
        }

        #endregion

        #region Privates

        /// <summary>
        /// Maps one TorokRowaya value to its index key, from "1" to "4". The combined Faqat|Ajmaa
        /// case and any other value fall through to "".
        /// </summary>
        private static string TorokRowayaGroup(TorokRowaya torokRowaya)
        {
            switch (torokRowaya)
            {
                case TorokRowaya.Faqat:
                    return "1";
                case TorokRowaya.Ajmaa:
                    return "2";
                case TorokRowaya.Xtilaf:
                    return "3";
                case TorokRowaya.Tafarrud:
                    return "4";
                case TorokRowaya.Faqat | TorokRowaya.Ajmaa:
                    break;
                default:
                    break;
            }
            return "";
        }

        /// <summary>
        /// Maps each HokmType, from None to Matrok, to the keys "0" to "5" in that order. Any other
        /// value gives "".
        /// </summary>
        private static string HokmTypeGroup(HokmType hokmType)
        {
            switch (hokmType)
            {
                case HokmType.None:
                    return "0";
                case HokmType.Hasan:
                    return "1";
                case HokmType.Fard:
                    return "2";
                case HokmType.Qawi:
                    return "3";
                case HokmType.Daeef:
                    return "4";
                case HokmType.Matrok:
                    return "5";
                default:
                    break;
            }
            return "";
        }

        /// <summary>
        /// Offsets of the narrator-hadith lines for rawyID. Both a null and an empty lookup become
        /// a new empty list, so callers can build sets from the result without a null check.
        /// </summary>
        private static List<int> GetRawyClustersOffsets(string rawyID)
        {

            List<int> lstLinesOffsets = DALFS.Helper.OffsetsByIndexKey(DataPath.RawyAhadith_RawyIDIndexFile, rawyID, FileLookupType.SubString);
            if (lstLinesOffsets != null && lstLinesOffsets.Count > 0) return lstLinesOffsets;
            else return new List<int>();
        }


        /// <summary>
        /// Builds one hadith row from a split line. Field 0 is the cluster ID, field 3 the repeat
        /// count and field 4 the BHID. The Taraf text is then looked up by that BHID. A non-numeric
        /// field 3 makes int.Parse throw before the row is added.
        /// </summary>
        private static void AddRawyAhadithToDisplay(string[] arrLineParts, DS_Main.HadithDataTable dtHadith)
        {
            DS_Main.HadithRow row = dtHadith.NewHadithRow();
            row.ClusterID = arrLineParts[0];
            row.MokararatCount = int.Parse(arrLineParts[3]);
            row.BHID = arrLineParts[4];
            row.Taraf = DALFS.Helper.TarafHadithMarfo3ByBHID(row.BHID);
            dtHadith.Rows.Add(row);
        }

        #endregion

        #region Distinct

        /// <summary>
        /// Adds one row for each line of the Tabaka index whose first tab field parses as a byte.
        /// </summary>
        public static void BLL_DistinctTabka(DS_Main.DistinctTabkaDataTable Table)
        {
            string[] parts = DALFS.IndexFile.GetAllLine(DataPath.Rawy_TabakaIndexFile);
            for (int i = 0; i < parts.Length; i++)
            {
                DS_Main.DistinctTabkaRow dr = Table.NewDistinctTabkaRow();
                byte tabka = 0;
                // The first field is trimmed before parsing. Example: "3\t…" gives 3. Lines whose
                // key is non-numeric or outside 0–255 fail TryParse and are skipped.
                if (Byte.TryParse(parts[i].Split('\t')[0].Trim(), out tabka))
                {
                    dr.Tabka = tabka;
                    Table.Rows.Add(dr);
                }
            }
        }

        /// <summary>
        /// Returns the trimmed first tab field of every BaladEkama index line, in file order. The
        /// array has the same length as the line array, so a blank line gives "".
        /// </summary>
        public static string[] BLL_DistinctBaladEkama()
        {
            string[] parts = DALFS.IndexFile.GetAllLine(DataPath.Rawy_BaladEkamaIndexFile);
            string[] output = new string[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                output[i] = parts[i].Split('\t')[0].Trim();
            }
            return output;
        }

        /// <summary>
        /// Applies the same first-field extraction as BLL_DistinctBaladEkama to the WasfRotba
        /// index.
        /// </summary>
        public static string[] BLL_DistinctWasfRotba()
        {
            string[] parts = DALFS.IndexFile.GetAllLine(DataPath.Rawy_WasfRotbaIndexFile);
            string[] output = new string[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                output[i] = parts[i].Split('\t')[0].Trim();
            }
            return output;
        }

        /// <summary>
        /// Applies the same first-field extraction as BLL_DistinctBaladEkama to the BaladWafa
        /// index.
        /// </summary>
        public static string[] BLL_DistinctBaladWafaa()
        {
            string[] parts = DALFS.IndexFile.GetAllLine(DataPath.Rawy_BaladWafaIndexFile);
            string[] output = new string[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                output[i] = parts[i].Split('\t')[0].Trim();
            }
            return output;
        }
        #endregion

        #region Check

        /// <summary>
        /// These methods pass the search text straight to DataAccessLayer.Rawy without normalising
        /// it.
        /// </summary>
        public static bool BBL_Get_Nasab(string SearchCriteria)
        {
            return DataAccessLayer.Rawy.DAL_Get_Nasab(SearchCriteria);
        }
        public static bool BBL_Get_San3a(string SearchCriteria)
        {
            return DataAccessLayer.Rawy.DAL_Get_San3a(SearchCriteria);
        }
        public static bool BBL_Get_Konya(string SearchCriteria)
        {
            return DataAccessLayer.Rawy.DAL_Get_Konya(SearchCriteria);
        }
        public static string BBL_Get_RawyName(string SearchCritiria)
        {
            return DataAccessLayer.Rawy.DAL_Get_RawyName(SearchCritiria);
        }

        /// <summary>
        /// Returns the whole narrator record string, not just the name. Unlike the other ID
        /// lookups, it does not remap the ID through Constants.ReplacedIDs.
        /// </summary>
        public static string BBL_Get_RawyNameByRayID(string SearchCritiria)
        {
            return DALFS.Helper.FindRecordByKey(DataPath.RawyTBX, SearchCritiria, DataPath.Rawy_IDIndexFile, 0);
        }
        #endregion

        #region RowahNames

        /// <summary>
        /// Adds one entry to dictionary for each resolvable ID. The value is the name, or "" when
        /// the name field is empty.
        /// </summary>
        public static void BLL_RowahNames(string[] RowahIDs, ref Dictionary<string, string> dictionary)
        {
            for (int i = 0; i < RowahIDs.Length; i++)
            {
                // A failure for one ID is swallowed, and the loop goes on with the next ID. That
                // ID then has no entry. Failures include a duplicate ID, where Dictionary.Add
                // throws (so ["5","5"] yields one entry), a key already present, and a record with
                // fewer than three tab fields.
                try
                {
                    string id = RowahIDs[i];
                    // The replacement ID is used only for the lookup. The entry is still keyed by
                    // the caller's original ID, so callers find names under the IDs they passed.
                    if (Constants.ReplacedIDs.ContainsKey(id)) id = Constants.ReplacedIDs[id];
                    // The name is field 2 of the tab-separated narrator record.
                    string name = DALFS.Helper.FindRecordByKey(DataPath.RawyTBX, id, DataPath.Rawy_IDIndexFile, 0).Split('\t')[2];
                    if (name != "")
                    {
                        dictionary.Add(RowahIDs[i], name);
                    }
                    else
                    {
                        dictionary.Add(RowahIDs[i], "");
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion
    }

}
