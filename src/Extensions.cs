/*
 * Extension methods for the business layer that fill and search the typed DS_Main tables, give
 * positional access to string-keyed dictionaries, look up words and convert collections. The
 * keyword-match methods form a chain. CompareTo walks every rank of the current match tree and
 * asks MatchHadith whether the previous tree holds the same hadith. MatchHadith in turn may call
 * CorrectDeltaExists to test the distance between ranks. Ranks that fail are removed from the
 * current tree, and parents left empty are pruned upward.
 */
using System;
using System.Collections.Generic;
using DataEntityLayer;
using DALFS;
using static DataEntityLayer.DS_Main;

namespace BussinessLogicForwardLayer
{
    /// <summary>
    /// Summary description for Extensions.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// To create extension method to add Aya to Aya data table.
        /// </summary>
        /// <param name="tblAya"></param>
        /// <param name="aya"></param>
        public static void AddAya(this QuranAyaTakhreegDataTable tblAya, Aya aya)
        {
            // The row is created by the table's own factory so it has the table's columns, but it
            // only belongs to the table once Rows.Add runs.
            QuranAyaTakhreegRow row = tblAya.NewQuranAyaTakhreegRow();
            row.Sora = aya.Sora;
            row.Aya = aya.AyaText;
            // The aya number is stored as text, so aya 5 is kept as "5".
            row.AyaNo = aya.AyaNo.ToString();
            tblAya.Rows.Add(row);
        }

        /// <summary>
        /// To clear all frequencies stored in words.
        /// </summary>
        /// <param name="ArrWord"></param>
        public static void Clear(this Word[] ArrWord)
        {
            // Resets each word's frequency in place; the array itself is unchanged in length and
            // order.
            for (int i = 0; i < ArrWord.Length; i++)
                ArrWord[i].Frequency = 0;
        }

        /// <summary>
        /// To join different blocks of strings to form page.
        /// </summary>
        /// <param name="listBlocks"></param>
        /// <returns></returns>
        public static string ConstructPageFromBlocks(this List<string> listBlocks)
        {
            // Blocks are appended in list order with no separator, so an empty list gives "".
            var sbPage = new System.Text.StringBuilder("");
            foreach (string block in listBlocks)
                sbPage.Append(block);

            return sbPage.ToString();
        }

        /// <summary>
        /// To check whether document's given takhreeg list contains or not.
        /// </summary>
        /// <param name="lstTakhreeg"></param>
        /// <param name="AyaText"></param>
        /// <returns></returns>
        public static bool ContainsAya(this List<QuranAyaTakhreegRow> lstTakhreeg, string AyaText)
        {
            // Only the searched text has RemoveTshkeel applied; row.Aya is compared as stored, so
            // a row matches only if it already holds text equal to the stripped form.
            string strAyaText = ArabicText.RemoveTshkeel(AyaText);
            foreach (QuranAyaTakhreegRow row in lstTakhreeg)
            {
                if (row.Aya == strAyaText)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Same scan as the overload above, but also returns the first matching row through
        /// TempRow, which stays null when nothing matches.
        /// </summary>
        public static bool ContainsAya(this List<QuranAyaTakhreegRow> lstTakhreeg, string AyaText, out QuranAyaTakhreegRow TempRow)
        {
            TempRow = null;
            string strAyaText = ArabicText.RemoveTshkeel(AyaText);
            foreach (QuranAyaTakhreegRow row in lstTakhreeg)
            {
                if (row.Aya == strAyaText)
                {
                    TempRow = row;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only rows before RowIdx are checked, so a row can be tested against the rows that
        /// precede it; RowIdx 3 scans rows 0, 1 and 2, and RowIdx 0 returns false.
        /// </summary>
        public static bool ContainsE7ala(this TakhreegDataTable tbl, string BookID, string E7ala, int RowIdx)
        {
            TakhreegRow row = null;
            for (int i = 0; i < RowIdx; i++)
            {
                row = (TakhreegRow)tbl.Rows[i];
                if (row.BookID == BookID && row.E7ala == E7ala)
                    return true;
            }
            return false;
        }

        public static bool ContainsID(this RawyDataTable dtRawy,int rawyID)
        {
            foreach (RawyRow rawyRow in dtRawy)
            {
                if (rawyRow.ID == rawyID)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Each comma-separated key is looked up on its own in the book's search files, so the
        /// result has one entry per key in input order; "a,b" gives two lookups. Null or empty
        /// input returns null, not an empty array.
        /// </summary>
        public static string[] FindKeywordMatchingLines(this string word, string bookID)
        {
            if (String.IsNullOrEmpty(word))
                return null;

            string[] keys = word.Split(',');
            string[] retVal = new string[keys.Length];
            for (int i = 0; i < keys.Length; i++)
            {
                retVal[i] = Helper.FindRecordByKey(DataPath.SearchBookTBX(bookID), keys[i], DataPath.SearchBook_IndexFile(bookID));
            }

            return retVal;
        }

        /// <summary>
        /// Counts positions while walking the Keys enumerator, so the index follows the
        /// dictionary's enumeration order; a negative or too large index returns "" instead of
        /// throwing.
        /// </summary>
        public static string GetKeyAt<T>(
                                this Dictionary<string, T> DictTakhreeg, int Idx)
        {
            // First get the key at the given index

            int counter = 0;

            // first get the enumerator of the dictionary
            IEnumerator<string> enumer = DictTakhreeg.Keys.GetEnumerator();

            // walk through the keys of the dictionary
            while (enumer.MoveNext())
            {
                // if true , then the key is at the given index
                if (counter == Idx)
                {
                    // return the key
                    return enumer.Current;
                }
                counter++;
            }

            return "";
        }

        /// <summary>
        /// Same walk as GetKeyAt, followed by a lookup with the found key; an out-of-range index
        /// returns default(T), which is null for reference types such as the data tables.
        /// </summary>
        public static T GetValueAt<T>(this Dictionary<string, T> DictTakhreeg,
                                                                int Idx)
        {
            // First get the value at the given index

            int counter = 0;

            // first get the enumerator of the dictionary
            IEnumerator<string> enumer = DictTakhreeg.Keys.GetEnumerator();

            // walk through the keys of the dictionary
            while (enumer.MoveNext())
            {
                // if true , then get the value at the given index
                if (counter == Idx)
                {
                    // access the value and return
                    return DictTakhreeg[enumer.Current];
                }
                counter++;
            }

            return default(T);
        }

        /// <summary>
        /// Returns the first word whose Value equals the text exactly, or null when none does; the
        /// length check only shortcuts the empty array.
        /// </summary>
        public static Word GetWord(this Word[] ArrWord, string Word)
        {
            if (ArrWord.Length == 0)
                return null;

            foreach (Word wordItem in ArrWord)
            {
                if (wordItem.Value == Word)
                    return wordItem;
            }

            return null;
        }

        /// <summary>
        /// True as soon as any row has a non-empty E7ala; an empty table gives false.
        /// </summary>
        public static bool HasEhala(this TakhreegDataTable tblTakhreeg)
        {
            foreach (TakhreegRow row in tblTakhreeg)
            {
                if (!String.IsNullOrEmpty(row.E7ala))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Items are copied in the set's enumeration order into an array sized from Count.
        /// </summary>
        public static T[] ToArray<T>(this HashSet<T> set)
        {
            T[] array = new T[set.Count];
            int i = 0;
            foreach (T item in set)
            {
                array[i++] = item;
            }

            return array;
        }

        /// <summary>
        /// Gets a string corrensponding to the enum
        /// </summary>
        /// <param name="hokmType"></param>
        /// <returns></returns>
        public static string ToHokmTypeString(this HokmType hokmType)
        {
            // Each listed HokmType maps to a single digit code; any other value, including an
            // undefined cast, falls through to "5". For example, HokmType.None gives "3", not an
            // empty string.
            switch (hokmType)
            {
                case HokmType.Sahih:
                    return "0";
                case HokmType.Hasan:
                    return "1";
                case HokmType.Dha3eef:
                    return "2";
                case HokmType.None:
                    return "3";
                case HokmType.Qudsi:
                    return "4";
                default:
                    return "5";
            }
        }

        public static List<T> ToList<T>(this HashSet<T> set)
        {
            List<T> lstSoraAya = new List<T>(set.Count);
            foreach (T item in set)
            {
                lstSoraAya.Add(item);
            }

            return lstSoraAya;
        }

        /// <summary>
        /// Items are joined with commas and every trailing comma is then trimmed, so {"a","b"}
        /// gives "a,b" and {"a",""} gives "a"; an empty collection gives "".
        /// </summary>
        public static string Value(this System.Collections.Specialized.StringCollection strCol)
        {
            string csv = "";
            foreach (string item in strCol)
                csv += item + ",";

            return csv.TrimEnd(',');
        }

        /// <summary>
        /// Same earlier-rows check as the TakhreegDataTable overload, but it compares HadithEhala
        /// on block rows.
        /// </summary>
        public static bool ContainsE7ala(this BlockDataTable tbl, string BookID, string E7ala, int RowIdx)
        {
            BlockRow row = null;
            for (int i = 0; i < RowIdx; i++)
            {
                row = (BlockRow)tbl.Rows[i];
                if (row.BookID == BookID && row.HadithEhala == E7ala)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Filters matchCurrent in place and only reads matchPrevious. A keyword rank survives only
        /// when MatchHadith finds the same block type, page and hadith in the previous match.
        /// </summary>
        public static void CompareTo(this KeywordMatches matchCurrent, KeywordMatches matchPrevious, HadithSearchInput objSearch)
        {
            KeywordBlockType TypeCurrent = null;
            KeywordPageBlocks PageCurrent = null;
            KeywordBlockRanks HadithCurrent = null;

            int CurrentRank;
            for (int ctype = 0; ctype < matchCurrent.BlockTypes.Count; ctype++)
            {
                TypeCurrent = matchCurrent.BlockTypes[ctype];
                for (int cpage = 0; cpage < TypeCurrent.PageBlocks.Count; cpage++)
                {
                    PageCurrent = TypeCurrent.PageBlocks[cpage];
                    for (int chadith = 0; chadith < PageCurrent.BlockRanks.Count; chadith++)
                    {
                        HadithCurrent = PageCurrent.BlockRanks[chadith];
                        for (int crank = 0; crank < HadithCurrent.KeywordRanks.Count; crank++)
                        {
                            CurrentRank = HadithCurrent.KeywordRanks[crank];
                            if (!matchPrevious.MatchHadith(matchCurrent.BlockTypes[ctype].BlockType, PageCurrent.PageNumber, HadithCurrent.HadithNumber, CurrentRank, objSearch))
                            {
                                // RemoveAt shifts the next item into this index, so the counter
                                // steps back to avoid skipping it; each outer level repeats this
                                // pattern.
                                HadithCurrent.KeywordRanks.RemoveAt(crank);
                                crank--;
                            }
                        }
                        // Pruning runs bottom-up: removing the last rank empties the hadith, which
                        // can then empty its page and then its block type.
                        if (HadithCurrent.KeywordRanks.Count == 0)
                        {
                            PageCurrent.BlockRanks.RemoveAt(chadith);
                            chadith--;
                        }
                    }
                    if (PageCurrent.BlockRanks.Count == 0)
                    {
                        TypeCurrent.PageBlocks.RemoveAt(cpage);
                        cpage--;
                    }
                }
                if (TypeCurrent.PageBlocks.Count == 0)
                {
                    matchCurrent.BlockTypes.RemoveAt(ctype);
                    ctype--;
                }
            }
        }

        /// <summary>
        /// Looks up the block type and then the page number in the previous match. A hadith with
        /// the same number decides the result at once, so a later duplicate with that number is
        /// never checked.
        /// </summary>
        public static bool MatchHadith(this KeywordMatches keyMatchPrevious,
                                        BlockType blockTypeCurrent,
                                        string pageNumberCurrent,
                                        string hadithNumberCurrent,
                                        int keywordRankCurrent, HadithSearchInput objSearch)
        {
            IList<KeywordBlockType> blockTypes = keyMatchPrevious.BlockTypes;
            foreach (KeywordBlockType blockType in blockTypes)
            {
                if (blockType.BlockType == blockTypeCurrent)
                {
                    foreach (KeywordPageBlocks pageBlock in blockType.PageBlocks)
                    {
                        if (pageBlock.PageNumber == pageNumberCurrent)
                        {
                            // If the match is at header, it will still list all the
                            // entire page as a match, naturally the hadith numbers
                            // won't exist within the block. So, we'll not check them
                            // for the header matches. This is really important.
                            if(blockTypeCurrent == BlockType.Header && objSearch.SearchMode == SearchMode.AllMatches)
                                return true;
                            
                            // Outside the header case, the hadith number must match. In AllMatches
                            // mode that alone is enough; in other modes the ranks must also pass
                            // the delta test.
                            foreach (KeywordBlockRanks hadithRank in pageBlock.BlockRanks)
                            {
                                if (hadithRank.HadithNumber == hadithNumberCurrent)
                                {
                                    if (objSearch.SearchMode == SearchMode.AllMatches)
                                            return true;
                                    if (hadithRank.KeywordRanks.CorrectDeltaExists(
                                                        keywordRankCurrent, objSearch.Delta))
                                        return true;
                                    else
                                        return false;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True when some earlier rank lies before rankCurrent with at most delta ranks between
        /// them. With previous 4 and current 6: 6-4-1 is 1, so delta 1 passes and delta 0 fails.
        /// Delta 0 therefore requires adjacent ranks, and equal or later previous ranks never
        /// count.
        /// </summary>
        public static bool CorrectDeltaExists(this IList<int> arrRanksPrevious,
                                                int rankCurrent, int delta)
        {
            foreach (int previous in arrRanksPrevious)
            {
                if (rankCurrent > previous &&
                        (rankCurrent - previous - 1) <= delta)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true at the first element equal to token under string equality; an empty array
        /// gives false.
        /// </summary>
        public static bool Contains(this string[] array,string token)
        {
            foreach (string s in array)
            {
                if (s == token)
                    return true;
            }
            return false;
        }
    }
}
