/*
 * Answers hadith queries from indexed data files and runs a two-step citation workflow on a Word
 * document. Most methods turn a key into record offsets through DataFile index lookups. They then
 * combine the offset sets with HashSet union, intersection or difference, and stream the matching
 * records through DataFile readers into a delegate that fills a DataTable the caller passes in.
 * The document workflow needs its calls in order. BLL_TakreegRasaelAhadith gathers the passages
 * marked with "/4" and their search results, keyed by Arabic-only text, and
 * BLL_WriteAhadithTakhreeg then uses that dictionary to strip the markers, colour each passage and
 * attach a footnote. The class has no fields, so state is shared only through closures within a
 * single call.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Data;
using System.Text.RegularExpressions;

using DataEntityLayer;
using DALFS;
using Word = Microsoft.Office.Interop.Word;


namespace BussinessLogicForwardLayer
{
    public class Hadith
    {
        /// <summary>
        /// Maps each hadith ID in a comma-separated list to its opening text in bookID. It tries
        /// BlockType.Taraf, then TarafMarfo3, then TarafMawdo3, and keeps the first non-empty
        /// result. IDs with no text under any of the three types are left out. Empty entries from
        /// doubled commas are dropped by the split, and a repeated ID makes Dictionary.Add throw.
        /// Example: "12,,40" with text only for 40 gives { "40": text }.
        /// </summary>
        public static Dictionary<string, string> AtrafAhadith(string bookID, string HadithIDs)
        {
            Dictionary<string, string> dictTaraf = new Dictionary<string, string>();
            string[] Hids = HadithIDs.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < Hids.Length; i++)
            {
                // Each lookup key has the form "<bookID>_<hadithID>", e.g. "3_12"; the same key is
                // rebuilt for each fallback type.
                string Taraf = Helper.TarafBookByBHID(bookID + "_" + Hids[i], BlockType.Taraf);
                if (Taraf == "")
                    Taraf = Helper.TarafBookByBHID(bookID + "_" + Hids[i], BlockType.TarafMarfo3);

                if (Taraf == "")
                    Taraf = Helper.TarafBookByBHID(bookID + "_" + Hids[i], BlockType.TarafMawdo3);

                if (Taraf != "")
                {
                    dictTaraf.Add(Hids[i], Taraf);
                }
            }
            return dictTaraf;
        }

        /// <summary>
        /// Lists every hadith filed under the cluster, with no companion filter and no
        /// de-duplication. Each record read is handed to Sanad.AddSanadClusterAhadithToDisplay,
        /// which adds it to dthadeth.
        /// </summary>
        public static void bkpBLL_Shawaheed(string clusterID, DS_Main.TakhreegDataTable dthadeth)
        {
            // Loading the offsets into a HashSet drops repeated offsets, so no record is read
            // twice.
            HashSet<int> totalOFFSETS = new HashSet<int>(DataFile.OffsetsByIndexKey(
                                      DataPath.Hadith_CNIndexFile, clusterID, FileLookupType.ExactBlockSearch,
                                      IndexingLevel.level1));

            DelNotifyHadith delNotifyHadith = delegate(DataEntityLayer.Hadith currentHadith)
            {
                Sanad.AddSanadClusterAhadithToDisplay(currentHadith, null, dthadeth);
            };

            DataFile.ReadTBXRecordsByOffsets(DataPath.HadithTBX, totalOFFSETS.ToArray(), null, delNotifyHadith);
        }

        /// <summary>
        /// Lists the cluster's hadiths whose offsets are not filed under sa7abyID in the companion
        /// index, as computed by ShawaheedOffsets, and adds each one to dthadeth once.
        /// </summary>
        public static void BLL_Shawaheed(string clusterID, string sa7abyID, DS_Main.TakhreegDataTable dthadeth)
        {
            HashSet<int> totalOFFSETS = ShawaheedOffsets(clusterID, sa7abyID);
            List<string> listUniqueBHIDs = new List<string>();
            // Called once per record read. A record whose ToString value has already been seen is
            // skipped, so two offsets that yield the same hadith produce a single row.
            DelNotifyHadith delNotifyHadith = delegate(DataEntityLayer.Hadith currentHadith)
            {
                if (!listUniqueBHIDs.Contains(currentHadith.ToString()))
                {
                    listUniqueBHIDs.Add(currentHadith.ToString());
                    Sanad.AddSanadClusterAhadithToDisplay(currentHadith, null, dthadeth);
                }
            };
            DataFile.ReadTBXRecordsByOffsets(DataPath.HadithTBX, totalOFFSETS.ToArray(), null, delNotifyHadith);
        }
        /// <summary>
        /// Collects the commentary pages for hadithID from one of four commentary books and returns
        /// them as one marked-up string. Each branch runs the same three lookups against its own
        /// files. First, the hadith ID gives offsets into the hadith-to-commentary TBX. Next, the
        /// second tab field of each line read there is used as a key into the page index. Last,
        /// each page offset gives the page record in the book's binary file. A BID that matches no
        /// branch leaves RecList empty and returns an empty builder.
        /// </summary>
        public static StringBuilder BLL_Shroo7(string hadithID, Shoroo7Book BID)
        {
            DelNotifyLine delNotifyLine;
            // Display name of the chosen book, written before every record in the output.
            string shar7_name = "";
            List<string> RecList = new List<string>();

            if (BID == Shoroo7Book.auonUL_M3boud)
            {
                shar7_name = "كتاب عون المعبود ";
                HashSet<int> lineOffsets = new HashSet<int>(DataFile.OffsetsByIndexKey(
                                                DataPath.Shoroo7_HadithShar7IndexFile(Shoroo7Book.auonUL_M3boud), hadithID, FileLookupType.ExactBlockSearch,
                                                IndexingLevel.level1));

                delNotifyLine = delegate(string line)
                {
                    // line_Parts[1] is the page key. A line with no tab throws
                    // IndexOutOfRangeException here.
                    string[] line_Parts = line.Split('\t');//شرح حديث
                    HashSet<int> pageOffset = new HashSet<int>(DataFile.OffsetsByIndexKey(
                                                DataPath.Shoroo7_Shar7PageFIle(Shoroo7Book.auonUL_M3boud), line_Parts[1], FileLookupType.ExactBlockSearch,
                                                IndexingLevel.level0));

                    foreach (int Offset in pageOffset)
                    {
                        // The page offset is passed as a string key, looked up exactly in the
                        // book's page-offset index.
                        string record = DataFile.FindRecordByKey(DataPath.Shoroo7_BinaryFile(Shoroo7Book.auonUL_M3boud), Offset.ToString(),
                                 DataPath.Shoroo7_PageOffsetFIle(Shoroo7Book.auonUL_M3boud), null, IndexingLevel.level0);
                        RecList.Add(record);
                    }
                };

                DataFile.ReadTBXRecordsByOffsets(DataPath.Shoroo7_HadithShar7TBX(Shoroo7Book.auonUL_M3boud), lineOffsets.ToArray(),
                    null, delNotifyLine);
            }
            else if (BID == Shoroo7Book.fat7ALbaarey)
            {
                // Same three-step lookup as the branch above, against this book's files.
                shar7_name = "كتاب فتح الباري ";
                HashSet<int> lineOffsets = new HashSet<int>(DataFile.OffsetsByIndexKey(
                                            DataPath.Shoroo7_HadithShar7IndexFile(Shoroo7Book.fat7ALbaarey), hadithID, FileLookupType.ExactBlockSearch,
                                            IndexingLevel.level1));

                delNotifyLine = delegate(string line)
                {
                    string[] line_Parts = line.Split('\t');

                    HashSet<int> pageOffset = new HashSet<int>(DataFile.OffsetsByIndexKey(
                                                DataPath.Shoroo7_Shar7PageFIle(Shoroo7Book.fat7ALbaarey), line_Parts[1], FileLookupType.ExactBlockSearch,
                                                IndexingLevel.level0));
                    foreach (int Offset in pageOffset)
                    {
                        string record = DataFile.FindRecordByKey(DataPath.Shoroo7_BinaryFile(Shoroo7Book.fat7ALbaarey), Offset.ToString(),
                                 DataPath.Shoroo7_PageOffsetFIle(Shoroo7Book.fat7ALbaarey), null, IndexingLevel.level0);
                        RecList.Add(record);
                    }
                };

                DataFile.ReadTBXRecordsByOffsets(DataPath.Shoroo7_HadithShar7TBX(Shoroo7Book.fat7ALbaarey), lineOffsets.ToArray(),
                        null, delNotifyLine);
            }
            else if (BID == Shoroo7Book.nawawy)
            {
                // Same three-step lookup again, using this book's index, page and binary files.
                shar7_name = "كتاب النووي";
                HashSet<int> lineOffsets = new HashSet<int>(DataFile.OffsetsByIndexKey(
                                            DataPath.Shoroo7_HadithShar7IndexFile(Shoroo7Book.nawawy), hadithID, FileLookupType.ExactBlockSearch,
                                            IndexingLevel.level1));

                delNotifyLine = delegate(string line)
                {
                    string[] line_Parts = line.Split('\t');

                    HashSet<int> pageOffset = new HashSet<int>(DataFile.OffsetsByIndexKey(
                                                DataPath.Shoroo7_Shar7PageFIle(Shoroo7Book.nawawy), line_Parts[1], FileLookupType.ExactBlockSearch,
                                                IndexingLevel.level0));
                    foreach (int Offset in pageOffset)
                    {
                        string record = DataFile.FindRecordByKey(DataPath.Shoroo7_BinaryFile(Shoroo7Book.nawawy), Offset.ToString(),
                                 DataPath.Shoroo7_PageOffsetFIle(Shoroo7Book.nawawy), null, IndexingLevel.level0);
                        RecList.Add(record);
                    }
                };

                DataFile.ReadTBXRecordsByOffsets(DataPath.Shoroo7_HadithShar7TBX(Shoroo7Book.nawawy), lineOffsets.ToArray(),
                                        null, delNotifyLine);
            }
            else if (BID == Shoroo7Book.E7wazy)
            {
                // Same three-step lookup again, using this book's files.
                shar7_name = "كتاب تحفة الأحوازي";
                HashSet<int> lineOffsets = new HashSet<int>(DataFile.OffsetsByIndexKey(
                                            DataPath.Shoroo7_HadithShar7IndexFile(Shoroo7Book.E7wazy), hadithID, FileLookupType.ExactBlockSearch,
                                            IndexingLevel.level1));

                delNotifyLine = delegate(string line)
                {
                    string[] line_Parts = line.Split('\t');

                    HashSet<int> pageOffset = new HashSet<int>(DataFile.OffsetsByIndexKey(
                                                DataPath.Shoroo7_Shar7PageFIle(Shoroo7Book.E7wazy), line_Parts[1], FileLookupType.ExactBlockSearch,
                                                IndexingLevel.level0));
                    foreach (int Offset in pageOffset)
                    {
                        string record = DataFile.FindRecordByKey(DataPath.Shoroo7_BinaryFile(Shoroo7Book.E7wazy), Offset.ToString(),
                                 DataPath.Shoroo7_PageOffsetFIle(Shoroo7Book.E7wazy), null, IndexingLevel.level0);
                        RecList.Add(record);
                    }
                };

                DataFile.ReadTBXRecordsByOffsets(DataPath.Shoroo7_HadithShar7TBX(Shoroo7Book.E7wazy), lineOffsets.ToArray(),
                                        null, delNotifyLine);
            }


            // Record i is written as "/1<name>/1/1<Constants.Shroo7_Count[i]>/1<record>", and
            // records follow each other with no separator. Constants.Shroo7_Count must have at
            // least as many entries as there are records, or the indexing throws.
            StringBuilder shar7_list = new StringBuilder();
            for (int i = 0; i < RecList.Count; i++)
            {
                shar7_list.Append("/1" + shar7_name + "/1/1" + Constants.Shroo7_Count[i] + "/1" + RecList.ElementAt(i));
            }

            return shar7_list;
        }

        /// <summary>
        /// Fills dthadeth with the cluster's hadiths whose offsets are also filed under sa7abyID in
        /// the companion index, adding each hadith once. If either lookup returns nothing, the
        /// method returns without adding rows. The rows it adds match the number that TakhreegCount
        /// returns for the same arguments.
        /// </summary>
        public static void BLL_takhreeg(string clusterID, string sa7abyID, DS_Main.TakhreegDataTable dthadeth)
        {
            List<int> OffsetsForSanads = DataFile.OffsetsByIndexKey(
                                      DataPath.Hadith_SIDIndexFile, sa7abyID, FileLookupType.ExactBlockSearch,
                                      IndexingLevel.level1);
            // No offsets for the companion means the intersection would be empty, so the second
            // lookup is skipped.
            if (OffsetsForSanads == null || OffsetsForSanads.Count == 0)
                return;

            HashSet<int> offsets_ForClusterID = new HashSet<int>(DataFile.OffsetsByIndexKey(
                                      DataPath.Hadith_CNIndexFile, clusterID, FileLookupType.ExactBlockSearch,
                                      IndexingLevel.level1));

            if (offsets_ForClusterID == null || offsets_ForClusterID.Count == 0)
                return;

            // Example: cluster offsets {10,20,30} and companion offsets {20,30,40} leave {20,30},
            // the records that are read.
            offsets_ForClusterID.IntersectWith(OffsetsForSanads);
            List<string> listUniqueBHIDs = new List<string>();

            DelNotifyHadith delNotifyHadith = delegate(DataEntityLayer.Hadith currentHadith)
            {
                if (!listUniqueBHIDs.Contains(currentHadith.ToString()))
                {
                    listUniqueBHIDs.Add(currentHadith.ToString());
                    Sanad.AddSanadClusterAhadithToDisplay(currentHadith, null, dthadeth);
                }
            };

            DataFile.ReadTBXRecordsByOffsets(DataPath.HadithTBX, offsets_ForClusterID.ToArray(), null, delNotifyHadith);
        }
        /// <summary>
        /// First step of the document workflow. It walks every Word sentence, takes each passage
        /// wrapped in "/4" markers and searches the selected books for it exactly. Each passage
        /// found is stored once under its Arabic-only text, with its result rows. The same rows are
        /// also merged into dtFoundAhadith. A passage with no result is written to tblMissing
        /// instead. The returned dictionary is the input BLL_WriteAhadithTakhreeg expects.
        /// </summary>
        public static Dictionary<string, DS_Main.TakhreegDataTable> BLL_TakreegRasaelAhadith(WordLoader WinWordObj, TakhreegRasaelInput inputTakhreeg, DS_Main.TakhreegDataTable dtFoundAhadith, DS_Main.KeyValueDataTable tblMissing)
        {
            try
            {
                // Read once; this loop does not edit the document, so the count stays valid.
                int Sentence_Count = WinWordObj.my_doc.Sentences.Count;

                Dictionary<string, DS_Main.TakhreegDataTable> DictTakhreeg = new Dictionary<string, DS_Main.TakhreegDataTable>();

                HadithSearchInput search_Input = new HadithSearchInput();
                DS_Main.TakhreegDataTable Result;

                for (int i = 1; i <= Sentence_Count; i++) //1-based index
                {
                    // Word sentences are numbered from 1. The text is trimmed and its diacritics
                    // removed before matching, so the passages match the search input and the
                    // dictionary keys.
                    object rngStart = WinWordObj.my_doc.Sentences.Item(i).Start;
                    object rngEnd = WinWordObj.my_doc.Sentences.Item(i).End;
                    Word.Range rngSentence = WinWordObj.my_doc.Range(ref rngStart, ref rngEnd);
                    StringBuilder SentenceText = new StringBuilder(ArabicText.RemoveTshkeel(rngSentence.Text.Trim()));

                    // The lazy ".*?" keeps passages apart: "/4a/4 text /4b/4" gives two matches
                    // rather than one that spans both. Markers are matched within one sentence
                    // only, so a passage whose markers fall in different Word sentences is not
                    // picked up.
                    Regex r = new Regex("/4.*?/4",
                                RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled
                                | RegexOptions.IgnorePatternWhitespace);

                    for (Match m = r.Match(SentenceText.ToString()); m.Success; m = m.NextMatch())
                    {
                        //initialize for each occurrence
                        Result = new DS_Main.TakhreegDataTable();
                        // Markers removed and trimmed; this is the text that is searched.
                        string hadithText = m.Value.Replace("/4", "").Trim();

                        // A passage seen earlier is skipped. The check uses the same key that keeps
                        // only Arabic characters as the entries are stored under.
                        if (DictTakhreeg.ContainsKey(hadithText.RemoveAll_ExceptArabicChars()))
                        {
                            continue;
                        }

                        // Builds an exact search with delta 0 over the chosen books, using the
                        // passage's Arabic-only words as keywords.
                        search_Input = InitSearchInput(inputTakhreeg, hadithText);

                        // Fills Result with the rows found for this passage.
                        Book.EnumerateBookAhadith(search_Input, inputTakhreeg.Ehala, Result);

                        if (Result.Rows.Count > 0)
                        {
                            // Found passages go both into the shared result table and into the
                            // dictionary, under the same Arabic-only key the write step rebuilds.
                            dtFoundAhadith.Merge(Result);
                            DictTakhreeg.Add(hadithText.RemoveAll_ExceptArabicChars(), Result);
                        }
                        else
                        {
                            // The stored value has its markers stripped but is not trimmed. Only
                            // found passages enter the dictionary, so a missing passage that
                            // appears again adds another row each time.
                            DS_Main.KeyValueRow rowMissing = tblMissing.NewKeyValueRow();
                            rowMissing.Value = m.Value.Replace("/4", "");
                            rowMissing.Type = "Hadith";
                            tblMissing.Rows.Add(rowMissing);
                        }
                    }
                }

                return DictTakhreeg;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Second step of the document workflow. For every marked passage whose Arabic-only text is
        /// a key of DictTakhreeg, it groups that passage's result rows into citation lines and
        /// formats them as footnote text. It then uses Word Find to replace the marked text with
        /// the unmarked text, colours the passage blue and adds the footnote. It returns the number
        /// of passages replaced.
        /// </summary>
        public static int BLL_WriteAhadithTakhreeg(WordLoader WinWordObj, Dictionary<string, DS_Main.TakhreegDataTable> DictTakhreeg, 
                                            TakhreegRasaelInput objTakhreeg, DS_Main.KeyValueDataTable tblMissing)
        {
            #region var

            if (DictTakhreeg == null || DictTakhreeg.Count == 0)
                return 0;

            int numSections = WinWordObj.my_doc.Sentences.Count;
            object missing = Type.Missing;
            int foundMatches = 0;

            // Word's Range and Find APIs take ref object arguments, so positions are held as
            // object and cast to int for arithmetic.
            object start = null;
            object end = null;
            object startFootnote = null;
            object endFootnote = null;
            string takhreeg_Text = "";
            string takhreeg_Hadith = "";
            string takhreeg_Key = "";
            string takhreeg_Marked = "";

            DS_Main.TakhreegDataTable takhreege_Data = null;
            #endregion

            #region read sentences in reverse order to avoid problems with ranges
            // Replacing a passage and adding a footnote in sentence k shifts only the characters
            // after it. Sentences 1 to k-1 therefore keep the Start and End values read here.
            for (int sentIdx = numSections; sentIdx >= 1; sentIdx--) //1-based index
            {
                start = WinWordObj.my_doc.Sentences.Item(sentIdx).Start;
                end = WinWordObj.my_doc.Sentences.Item(sentIdx).End;
                Word.Range rngSentence = WinWordObj.my_doc.Range(ref start, ref end);
                String sentenceText = rngSentence.Text;
                // Search offset within sentenceText for the next passage; -1 is replaced by the
                // first match's end before it is used.
                int startIndex = -1;

                Regex r = new Regex("/4.*?/4",
                RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled
                | RegexOptions.IgnorePatternWhitespace);

                // Each next match is searched from startIndex, just past the previous passage,
                // rather than with NextMatch. sentenceText is rewritten inside the loop, and
                // startIndex is adjusted to suit it.
                for (Match m = r.Match(sentenceText); m.Success; m = r.Match(sentenceText, startIndex))
                {
                    takhreeg_Text = "";
                    takhreeg_Marked = m.Value;
                    takhreeg_Hadith = m.Value.Replace("/4", "").Trim();
                    // Absolute document position of the passage's opening marker: sentence start
                    // plus the match's index within the sentence.
                    startFootnote = (int)start + m.Index;
                    startIndex = m.Index + m.Length;

                    takhreeg_Key = takhreeg_Hadith.RemoveAll_ExceptArabicChars();

                    // Passages that are not in the dictionary, because nothing was found or the
                    // read step failed, are left in the document with their markers.
                    if (DictTakhreeg.ContainsKey(takhreeg_Key))
                    {
                        takhreege_Data = DictTakhreeg[takhreeg_Key];

                        Dictionary<string, string> resultTakhreeg = new Dictionary<string, string>();
                        int index = 0;
                        string writtenHID;
                        // Groups rows by citation text, using row.Takhreeg when it is non-empty
                        // and "أخرجه <Author> في <BookName> " otherwise. Each value is a
                        // comma-terminated ID list. Example: two rows from the same book with HIDs
                        // 5 and 9 give "5,9,".
                        foreach (DS_Main.TakhreegRow row in takhreege_Data)
                        {
                            if (row.Takhreeg != "")
                                takhreeg_Text = row.Takhreeg;

                            else
                                takhreeg_Text = "أخرجه " + row.Author + " في " + row.BookName + " ";

                            if (resultTakhreeg.ContainsKey(takhreeg_Text))
                            {
                                writtenHID = resultTakhreeg[takhreeg_Text];

                                // In HID mode every row's HID is appended. In the other mode a
                                // row's E7ala is appended only when ContainsE7ala returns false
                                // for its BookID, E7ala and position in the table.
                                if (objTakhreeg.Ehala == EhalaType.HID)
                                    writtenHID += row.HID + ",";
                                else
                                if (!takhreege_Data.ContainsE7ala(row.BookID, row.E7ala, index))
                                    writtenHID += row.E7ala + ",";

                                resultTakhreeg[takhreeg_Text] = writtenHID;
                            }
                            else
                            {
                                resultTakhreeg.Add(takhreeg_Text,
                                    (objTakhreeg.Ehala == EhalaType.HID ? row.HID : row.E7ala) + ",");
                            }
                            index++;
                        }

                        if (resultTakhreeg.Count == 0)
                            return 0;


                        int countMawade3;
                        // -1 means no limit. In CountMawade3 mode, each citation keeps only its
                        // first CountHadithMawade3 IDs (see GetTakhreegFirstIDs).
                        if (objTakhreeg.takhreegAhadithMode == TakhreegHadith.CountMawade3)
                            countMawade3 = objTakhreeg.CountHadithMawade3;
                        else
                            countMawade3 = -1;

                        // Builds the footnote text; passed as object because Footnotes.Add takes
                        // the text by ref.
                        object takhreegObj = FormatAhadithTakhreeg(resultTakhreeg, countMawade3);

                        // Rebuilt from start and end because an earlier replacement in the same
                        // sentence may have moved end.
                        rngSentence = WinWordObj.my_doc.Range(ref start, ref end);
                        rngSentence.Find.ClearFormatting();

                        // Word's Find text has a length limit, so passages longer than 250
                        // characters are trimmed in the document first, closing marker included.
                        // The search then uses only the first 250 characters.
                        if (takhreeg_Marked.Length > 250)
                        {
                            RemoveExceedingPartOfHadith(WinWordObj.my_doc.Range(ref startFootnote, ref end), takhreeg_Marked, 250);
                            rngSentence = WinWordObj.my_doc.Sentences.Item(sentIdx);
                            rngSentence.Find.Text = takhreeg_Marked.Substring(0, 250);
                        }
                        else
                            rngSentence.Find.Text = takhreeg_Marked;

                        // The replacement keeps the first 250 characters and adds "... ", so a
                        // 300-character passage becomes 254 characters.
                        if (takhreeg_Hadith.Length > 250)
                        {
                            takhreeg_Hadith = takhreeg_Hadith.Substring(0, 250) + "... ";
                        }

                        rngSentence.Find.Replacement.Text = takhreeg_Hadith;

                        // Replaces only the first occurrence inside the range.
                        object replaceType = Word.WdReplace.wdReplaceOne;

                        Word.Font f = new Word.Font();

                        // Every argument except Replace keeps Word's default. The call returns
                        // true only when the text was found and replaced; on false no footnote is
                        // added and foundMatches is not counted.
                        if (rngSentence.Find.Execute(ref missing, ref missing
                            , ref missing, ref missing, ref missing, ref missing
                            , ref missing, ref missing, ref missing, ref missing
                            , ref replaceType, ref missing, ref missing
                            , ref missing, ref missing))
                        {
                            // Applies Word's edit to the local copy too, so the next match and its
                            // offsets line up with the document. Example: "/4abc/4" (7 characters)
                            // becoming "abc" (3) moves startIndex back by 4.
                            sentenceText = sentenceText.Replace(takhreeg_Marked, takhreeg_Hadith);
                            startIndex = startIndex - takhreeg_Marked.Length + takhreeg_Hadith.Length;

                            // endFootnote spans the unmarked passage. end shrinks by the same
                            // length difference, so a rebuilt sentence range still ends at the
                            // sentence's end.
                            endFootnote = (int)startFootnote + takhreeg_Hadith.Length;
                            end = (int)end - takhreeg_Marked.Length + takhreeg_Hadith.Length;
                            Word.Range rngStrangers = WinWordObj.my_doc.Range(ref startFootnote, ref endFootnote);
                            rngStrangers.Select();
                            f = rngStrangers.Font;
                            f.Color = Word.WdColor.wdColorBlue;

                            foundMatches++;

                            // The footnote is anchored to the passage's range, and the formatted
                            // citations become its text.
                            WinWordObj.my_doc.Footnotes.Add(rngStrangers, ref missing, ref takhreegObj);

                            //define new search start index
                            if ((int)startFootnote + 1 < sentenceText.Length)
                            {
                                int startPos = sentenceText.IndexOf("/4", (int)startFootnote + 1);
                                if (startPos != -1)
                                {
                                    startFootnote = (int)startFootnote + startPos;
                                }
                            }
                        }

                    }
                }
            }
            #endregion
            return foundMatches;
        }


        /// <summary>
        /// Returns one MatnBar for each hadith in the cluster that carries a ruling (Hokm != -1),
        /// with its book, its IDs and the name of its first companion. Each companion's name is
        /// read from the third tab field of its RawyTBX record. It is looked up only once per ID
        /// and cached in sa7abyShohra.
        /// </summary>
        public static List<MatnBar> ClusterHokmMatn(string clusterNumber)
        {
            List<MatnBar> HokmOnMatn = new List<MatnBar>();
            Dictionary<string, string> sa7abyShohra = new Dictionary<string, string>();
            // The key "999999" starts with a fixed label, so that ID is never looked up in the
            // narrator file.
            sa7abyShohra.Add("999999", "اسم مبهم");
            DelNotifyHadith DelNotify = delegate(DataEntityLayer.Hadith currentHadith)
            {
                if(currentHadith.Hokm != -1)
                { 
                    MatnBar bar = new MatnBar();
                    bar.HokmOnMatn = currentHadith.Hokm;
                    bar.BookName = currentHadith.BookName;

                    // Sa7abyID may hold several comma-separated IDs; only the first is used, e.g.
                    // "17,40" gives "17".
                    string sa7abyID = currentHadith.Sa7abyID.Split(',')[0];
                    if (sa7abyShohra.ContainsKey(sa7abyID))
                        bar.Sa7abyName = sa7abyShohra[sa7abyID];
                    else
                    {
                        sa7abyShohra.Add(sa7abyID,
                        DataFile.FindRecordByKey(DataPath.RawyTBX,
                        currentHadith.Sa7abyID.Split(',')[0], DataPath.Rawy_IDIndexFile, 0, IndexingLevel.level0).Split('\t')[2]);

                        bar.Sa7abyName = sa7abyShohra[sa7abyID];
                    }

                    // int.Parse throws on a book ID or hadith ID that is not numeric.
                    bar.BookID = int.Parse(currentHadith.BookID);
                    bar.HadithID = int.Parse(currentHadith.HadithID);

                    HokmOnMatn.Add(bar);
                }
            };

            // Reads every hadith record filed under the cluster number and calls DelNotify for
            // each one.
            DataFile.FindTypedRecordsByKey( DataPath.HadithTBX, clusterNumber, DataPath.Hadith_CNIndexFile,
                                            FileLookupType.ExactBlockSearch, IndexingLevel.level1, null, DelNotify);
            HokmOnMatn.TrimExcess();

            return HokmOnMatn;
        }
        /// <summary>
        /// Adds one row to ClusterAhadith for each line filed under the key "&lt;ClusterID&gt;_1"
        /// in the cluster-rank index. AddRecord_Level2 parses each line and looks up the
        /// companion's name.
        /// </summary>
        public static void ClusterMokararatGroupedBySa7abyID(string ClusterID, DS_Main.ClusterAhadithDataTable ClusterAhadith)
        {
            string RID = ClusterID + "_1";
            DelNotifyLine delNotifyLine_Record = delegate(string line)
            {
                AddRecord_Level2(line, ClusterAhadith);
            };
            DataFile.FindRecordsByKey(DataPath.RawyAhadithTBX, RID, DataPath.RawyAhadith_CNRotbaIndexFile, 0, delNotifyLine_Record);
        }
        /// <summary>
        /// Filters clusters by hadith type, ruling and companion count, then lists them in
        /// hadithTable. When a start pattern is given, only clusters whose opening text matches it
        /// are listed. Each filter unions its index offsets into commonOFFSETS when the set is
        /// empty and intersects them otherwise. The surviving offsets are read from ClusterTBX and
        /// turned into rows by one of two delegates. An empty final set returns without any rows
        /// and without calling updateProg.
        /// </summary>
        public static void ClustersStartWith(DisplayhadithCriteria Criteria, DS_Main.HadithDataTable hadithTable, del_updateProgress updateProg)
        {
            int[] storedOFFSETS = null;
            HashSet<int> commonOFFSETS = new HashSet<int>();
            // The type flags are tested in this order, and only the first one that is set takes
            // effect.
            if ((Criteria.HadithType & CluHadithType.hadith) == CluHadithType.hadith)
            {
                commonOFFSETS.UnionWith(DataFile.OffsetsByIndexKey(DataPath.Cluster_HadithTypeIndexFile, "1"));
                HashSet<int> sonnaType = SonnaOffsetsBySonnaType(Criteria);
                // When sonna-type flags are set they narrow the type "1" clusters. When none is
                // set, type "2" clusters are added as well.
                if (sonnaType.Count != 0)
                   commonOFFSETS.IntersectWith(sonnaType);
                else
                {
                    commonOFFSETS.UnionWith(DataFile.OffsetsByIndexKey(DataPath.Cluster_HadithTypeIndexFile, "2"));
                }
            }
            else if ((Criteria.HadithType & CluHadithType.qodsi) == CluHadithType.qodsi)
            {
                commonOFFSETS.UnionWith(DataFile.OffsetsByIndexKey(DataPath.Cluster_HadithTypeIndexFile, "2"));
                HashSet<int> sonnaType = SonnaOffsetsBySonnaType(Criteria);
                if (sonnaType.Count != 0)
                    commonOFFSETS.IntersectWith(sonnaType);
            }
            else if ((Criteria.HadithType & CluHadithType.Hasan) == CluHadithType.Hasan)
                commonOFFSETS.UnionWith(DataFile.OffsetsByIndexKey(DataPath.Cluster_HadithTypeIndexFile, "1"));

            // The ruling filter applies unless the khata flag is set. Each of the three ruling
            // flags adds two keys of the ruling index.
            if ((Criteria.HokmTypes & HokmTypes.khata) != HokmTypes.khata)
            {
                HashSet<int> M3nawiHokmType = new HashSet<int>();
                if ((Criteria.HokmTypes & HokmTypes.Sa7eeh) == HokmTypes.Sa7eeh)
                {
                    M3nawiHokmType.UnionWith(DataFile.OffsetsByIndexKeys(DataPath.Cluster_HokmTypeIndexFile, new[] { "0", "1" }));
                }
                if ((Criteria.HokmTypes & HokmTypes.Da3eef) == HokmTypes.Da3eef)
                {
                    M3nawiHokmType.UnionWith(DataFile.OffsetsByIndexKeys(DataPath.Cluster_HokmTypeIndexFile, new[] { "2", "3" }));
                }
                if ((Criteria.HokmTypes & HokmTypes.Mawdo3) == HokmTypes.Mawdo3)
                {
                    M3nawiHokmType.UnionWith(DataFile.OffsetsByIndexKeys(DataPath.Cluster_HokmTypeIndexFile, new[] { "4", "5" }));
                }

                if (commonOFFSETS.Count != 0)
                { 
                    commonOFFSETS.IntersectWith(M3nawiHokmType);
                }
                else
                    commonOFFSETS.UnionWith(M3nawiHokmType);
            }

            // Companion-count filter, using the same seed-or-intersect rule as the ruling filter.
            if (Criteria.TorokRowaya != TorokRowaya.none)
            {
                if (commonOFFSETS.Count == 0)
                    commonOFFSETS.UnionWith(TorokRowayaOffsets(Criteria));
                else
                    commonOFFSETS.IntersectWith(TorokRowayaOffsets(Criteria));
            }

            if (commonOFFSETS.Count == 0)
            {
                return;
            }
            else
            {
                // Copied to an array because ReadTBXRecordsByOffsets takes int[].
                storedOFFSETS = new int[commonOFFSETS.Count];
                commonOFFSETS.CopyTo(storedOFFSETS);
            }

            // 'N' marks "no pattern". An empty StartPattern keeps it and lists every filtered
            // cluster. A pattern whose first non-space character is 'N' takes the same path.
            char firstChar = 'N';
            if (Criteria.StartPattern != string.Empty)
                firstChar = Criteria.StartPattern.Trim()[0];


            if (firstChar == 'N')
            {
                // Each row takes the cluster's Marfo3 opening text. updateProg receives the total
                // offset count on every call, not a running index.
                DelNotifyCluster delNotifyCluster = delegate(DataEntityLayer.Cluster currentCluster)
                {
                    DS_Main.HadithRow row = hadithTable.NewHadithRow();
                    row.ClusterID = currentCluster.ID;
                    row.Sa7abaCount = currentCluster.Sa7abaCount;
                    row.MokararatCount = currentCluster.MokararatCount;
                    row.Taraf = Helper.TarafHadithMarfo3ByBHID(currentCluster.BHID);
                    hadithTable.Rows.Add(row);
                    updateProg(commonOFFSETS.Count);
                };
                DataFile.ReadTBXRecordsByOffsets(DataPath.ClusterTBX, storedOFFSETS, ClusterAttributes.fileLine, delNotifyCluster);
            }
            else
            {
                List<string> clusterIDs = new List<string>();
                HashSet<int> startPartsHasedSet = new HashSet<int>();
                string pattern = Criteria.StartPattern;    //e.g. "محمد صلى الله عليه و سلم"
                // Patterns are capped at 25 characters, the length of the longest opening-text
                // index.
                if (pattern.Length > 25)
                    pattern = pattern.Substring(0, 25);

                // The index is chosen by length / 5: lengths 0-4 use the 5-character index, 5-9
                // the 10-character, 10-14 the 15-character, 15-19 the 20-character and 20-25 the
                // 25-character. Example: a 12-character pattern gives 12 / 5 = 2, so the
                // 15-character index is used.
                if (pattern.Length / 5 < 1)
                {
                    startPartsHasedSet.UnionWith(
                        DataFile.OffsetsByIndexKey(
                        DataPath.Taraf_5CharsIndexFile,
                        pattern,
                        FileLookupType.ContainsWordSearch,
                        IndexingLevel.level1));
                }
                else if (pattern.Length / 5 < 2)
                {
                    startPartsHasedSet.UnionWith(
                        DataFile.OffsetsByIndexKey(
                        DataPath.Taraf_10CharsIndexFile,
                        pattern,
                        FileLookupType.ContainsWordSearch,
                        IndexingLevel.level1));
                }
                else if (pattern.Length / 5 < 3)
                {
                    startPartsHasedSet.UnionWith(
                        DataFile.OffsetsByIndexKey(
                        DataPath.Taraf_15CharsIndexFile,
                        pattern,
                        FileLookupType.ContainsWordSearch,
                        IndexingLevel.level1));
                }
                else if (pattern.Length / 5 < 4)
                {
                    startPartsHasedSet.UnionWith(
                        DataFile.OffsetsByIndexKey(
                        DataPath.Taraf_20CharsIndexFile,
                        pattern,
                        FileLookupType.ContainsWordSearch,
                        IndexingLevel.level1));
                }
                else if (pattern.Length % 5 <= 5)
                {
                    startPartsHasedSet.UnionWith(
                        DataFile.OffsetsByIndexKey(
                        DataPath.Taraf_25CharsIndexFile,
                        pattern,
                        FileLookupType.ContainsWordSearch,
                        IndexingLevel.level1));
                }
                // For each cluster read, clusters already added are skipped. The offsets that
                // match the pattern are intersected with this cluster's opening-text offsets. Only
                // a cluster with a positive Sa7abaCount and at least one hit adds a row.
                // updateProg runs before the skip, so every cluster read is counted.
                DelNotifyCluster delNotifyCluster = delegate (DataEntityLayer.Cluster currentCluster)
                {
                    updateProg(commonOFFSETS.Count);

                    if (clusterIDs.Contains(currentCluster.ID))
                        return;
                    int[] matchings = startPartsHasedSet.Intersect(
                                            DataFile.OffsetsByIndexKey(
                                            DataPath.Taraf_CNIndexFile,
                                            currentCluster.ID,
                                            FileLookupType.ExactBlockSearch,
                                            IndexingLevel.level1
                                            )).ToArray();
                    if (currentCluster.Sa7abaCount > 0 && !clusterIDs.Contains(currentCluster.ID))
                    {
                        if(matchings != null && matchings.Length >0)
                        { 

                            // Enumerable.Intersect yields items in the order of
                            // startPartsHasedSet, a HashSet. Which of several hits is shown
                            // therefore does not follow file order. The opening text is the line's
                            // second tab field.
                            string line = DataFile.FindRecordByOffset(DataPath.TarafTBX, matchings[0]);
                            string Taraf = line.Split('\t')[1];
                            if (Taraf != "")
                            {
                                DS_Main.HadithRow row = hadithTable.NewHadithRow();
                                row.ClusterID = currentCluster.ID;
                                row.Sa7abaCount = currentCluster.Sa7abaCount;
                                row.MokararatCount = currentCluster.MokararatCount;
                                row.Taraf = Taraf;
                                hadithTable.Rows.Add(row);
                                clusterIDs.Add(currentCluster.ID);
                            }
                        }
                    }
                };
                DataFile.ReadTBXRecordsByOffsets(
                    DataPath.ClusterTBX, storedOFFSETS, 
                    ClusterAttributes.fileLine, delNotifyCluster);
            }
        }
        /// <summary>
        /// Returns a hadith's reference string for a "&lt;bookID&gt;_&lt;hadithID&gt;" key. It
        /// first reads the Ehala field of the hadith record. When that gives nothing usable, it
        /// reads the book's own reference table instead. An empty book part, as in "_12", returns
        /// "" at once.
        /// </summary>
        public static string E7alaByBHID(string BHID)
        {
            string[] IDs = BHID.Split('_');
            if (IDs[0] == "")
                return "";

            string Result = string.Empty;
            // Any failure to find or convert the record is swallowed and leaves Result empty,
            // which sends control to the book table below.
            try
            {
                Result = DataFile.FindRecordByKey(
                                DataPath.HadithTBX, BHID,
                                DataPath.Hadith_BHIDIndexFile,
                                null,
                                IndexingLevel.level0).ToHadith().Ehala;
            }
            catch
            {

            }

            // "-1" and "-2" are treated the same as empty. The book table is searched with the
            // hadith part of the key, so a BHID without '_' throws on IDs[1].
            if (String.IsNullOrEmpty(Result) || Result == "-1" || Result == "-2")
            {
                Result = DataFile.FindRecordByKey(
                                    DataPath.Book_E7alaTBX(IDs[0]), IDs[1],
                                    DataPath.Book_E7alaHadithIndexFile(IDs[0]), 0,
                                    IndexingLevel.level0);

                // A record that contains a tab returns its second field; otherwise the whole
                // record is returned, which may be empty.
                if (Result.Contains('\t'))
                    return Result.Split('\t')[1];
                else
                    return Result;
            }
            else
                return Result;
        }
        /// <summary>
        /// Adds one block row for the hadith in bookID that carries reference E7ala. The main
        /// hadith index is tried first, through the intersection of its reference and book offsets.
        /// When that is empty, the book's own reference table gives the hadith ID. No row is added
        /// when neither source yields a hadith.
        /// </summary>
        public static void FindhadithByE7ala(string E7ala, string bookID, DS_Main.BlockDataTable tblBlocks)
        {
            List<int> offsets_FE7ala = DataFile.OffsetsByIndexKey(
                           DataPath.Hadith_E7alaIndexFile,
                           E7ala, FileLookupType.ExactBlockSearch,
                           IndexingLevel.level1);
            HashSet<int> offsets_FBook = new HashSet<int>(DataFile.OffsetsByIndexKey(
                        DataPath.Hadith_BookIDIndexFile,
                        bookID, FileLookupType.ExactBlockSearch,
                        IndexingLevel.level1));

            // Example: reference offsets {4,9} and book offsets {9,15} leave {9}.
            offsets_FBook.IntersectWith(offsets_FE7ala);

            DataEntityLayer.Hadith Parent = null;
            if (offsets_FBook.Count == 0) //no hadeth for this book was found use book e7ala
            {
                List<int> Book_FE7ala = new List<int>(
                                        DataFile.OffsetsByIndexKey(
                                        DataPath.Book_E7alaIndexFile(bookID),
                                        E7ala, FileLookupType.ExactBlockSearch,
                                        IndexingLevel.level1));
                if (Book_FE7ala.Count == 0)
                    return;

                // The first tab field of the book-table record is the hadith ID, which is combined
                // with bookID into "<bookID>_<id>".
                string hadithID = DataFile.FindRecordByOffset(DataPath.Book_E7alaTBX(bookID), Book_FE7ala[0]);
                Parent = HadithDetails(bookID + "_" + hadithID.Split('\t')[0]);
            }
            else
                Parent = DataFile.FindRecordByOffset(DataPath.HadithTBX, offsets_FBook.ToArray()[0]).ToHadith();

            if (Parent == null) return;
            DS_Main.BlockRow row = tblBlocks.NewBlockRow();

            row.BlockID = int.Parse(Parent.HadithID);
            row.BlockText = Parent.Taraf;
            row.BookAuthor = Parent.Author;
            row.BookName = Parent.BookName;
            row.BookID = bookID;
            row.PageNumber = Book.PageNumberByHadithID(bookID, Parent.HadithID);
            row.HadithEhala = Parent.Ehala;
            row.HadithNumber = Parent.HadithID;
            row.HadithTaraf = Parent.Taraf;

            // Set to Taraf whichever of the two sources supplied the hadith.
            row.BlockType = (byte)BlockType.Taraf;

            tblBlocks.Rows.Add(row);
        }
        /// <summary>
        /// Adds one block row for bookID and hadithID, with the first non-empty opening text among
        /// Taraf, TarafMarfo3 and TarafMawdo3. BlockType is updated before each fallback, so it
        /// records the type that supplied the text. When all three are empty, the new row is never
        /// added to the table.
        /// </summary>
        public static void FindhadithByHadithID(string hadithID, string bookID, DS_Main.BlockDataTable tblBlocks)
        {
            DS_Main.BlockRow row = tblBlocks.NewBlockRow();
            string taraf = Helper.TarafBookByBHID(bookID + "_" + hadithID, BlockType.Taraf);
            row.BlockType = (byte)BlockType.Taraf;
            if (taraf == "")
            {
                taraf = Helper.TarafBookByBHID(bookID + "_" + hadithID, BlockType.TarafMarfo3);
                row.BlockType = (byte)BlockType.TarafMarfo3;
            }
            if (taraf == "")
            {
                taraf = Helper.TarafBookByBHID(bookID + "_" + hadithID, BlockType.TarafMawdo3);
                row.BlockType = (byte)BlockType.TarafMawdo3;
            }

            if (taraf == "") return;

            // The book record supplies the author and book name for the row.
            DataEntityLayer.Book book = DataFile.FindRecordByKey(DataPath.BooksTBX,
                        bookID, DataPath.Books_IDIndexFile, 0, IndexingLevel.level0).ToBook();

            row.BlockID = int.Parse(hadithID); 
            row.BlockText = taraf;
            row.BookAuthor = book.Author;
            row.BookName = book.BookName;
            row.BookID = bookID;
            row.PageNumber = Book.PageNumberByHadithID(bookID, hadithID);
            row.HadithNumber = hadithID;
            row.HadithTaraf = taraf;
            tblBlocks.Rows.Add(row);
        }
        /// <summary>
        /// Returns the statistics fields for a cluster, companion and book triple, whose key is
        /// "&lt;clusterID&gt;_&lt;sa7abyId&gt;_&lt;bookID&gt;".
        /// </summary>
        public static string[] GetStatisticsArr(string clusterID, string sa7abyId, string bookID)
        {
            #region Statistics
            string statisticsRecord = DataFile.FindRecordByKey(
                                            DataPath.StatisticsTBX,
                                            clusterID +"_"+ sa7abyId +"_"+ bookID,
                                            DataPath.Statistics_KeyIndexFile,
                                            0, IndexingLevel.level0);
            if (statisticsRecord.Length > 0)
                return statisticsRecord.Split(new char[] { '\t' }, 4)[3].Split('\t');
            else
                return (new string[18]);
            #endregion
        }
        /// <summary>
        /// Reads the hadith record for an exact "&lt;bookID&gt;_&lt;hadithID&gt;" key and converts
        /// it with ToHadith.
        /// </summary>
        public static DataEntityLayer.Hadith HadithDetails(string BHID)
        {
            return DataFile.FindRecordByKey(
                DataPath.HadithTBX, BHID,
                DataPath.Hadith_BHIDIndexFile,
                null,
                IndexingLevel.level0).ToHadith();
        }
        /// <summary>
        /// Deletes the part of an over-long passage after startIdx, closing marker included, working
        /// in 250-character steps.
        /// </summary>
        public static void RemoveExceedingPartOfHadith(Word.Range rngSentence, string ExceedingHadith, int startIdx)
        {

            object replaceType = Word.WdReplace.wdReplaceOne;

            object missing = Type.Missing;
            string newText = "";
            // Absolute document position where deletion begins. The write step passes a range that
            // starts at the opening marker, with startIdx 250.
            int rngStart = rngSentence.Start + startIdx;
            int rngEnd = rngSentence.End;

            string firstPart = ExceedingHadith.Substring(0, 250);

            for (int i = startIdx; i < ExceedingHadith.Length; i += 250)
            {
                // Each step searches from startIdx, where the text to delete begins, so Find
                // cannot match the same text earlier in the passage. Execute leaves the range on
                // the deleted text, so the range is set again, its end less what is deleted.
                rngSentence.Start = rngStart;
                rngSentence.End = rngEnd - (i - startIdx);
                // Example: a 600-character passage with startIdx 250. The step at i = 250 takes
                // 250 characters, and the step at i = 500 takes the remaining 100 (600 − 500); the
                // range end is 0 and then 250 characters shorter.
                if ((i + 250) <= ExceedingHadith.Length)
                    newText = rngSentence.Text.Substring(0, 250);
                else
                    newText = rngSentence.Text.Substring(0, ExceedingHadith.Length - i);

                rngSentence.Find.Text = newText;
                // An empty replacement deletes the found text; wdReplaceOne removes only its first
                // hit inside the range.
                rngSentence.Find.Replacement.Text = "";

                rngSentence.Find.Execute(ref missing, ref missing
                    , ref missing, ref missing, ref missing, ref missing
                    , ref missing, ref missing, ref missing, ref missing
                    , ref replaceType, ref missing, ref missing
                    , ref missing, ref missing);
            }

        }
        /// <summary>
        /// The cluster's MokararatCount minus the hadiths it shares with the companion. Example: 12
        /// in the cluster, 5 with the companion, gives 7.
        /// </summary>
        public static int ShawaheedCount(string clusterID, string sa7abyID)
        {
            int totalCount = DataFile.FindRecordByKey(DataPath.ClusterTBX, clusterID,
                                        DataPath.Cluster_IDIndexFile, 0, IndexingLevel.level0)
                                        .ToCluster().MokararatCount;
            int takhreegCount = TakhreegCount(clusterID, sa7abyID);
            return totalCount - takhreegCount;
        }
        /// <summary>
        /// Counts the offsets that are filed both under the cluster and under rawyID in the
        /// companion index. It returns 0 as soon as either list is empty.
        /// </summary>
        public static int TakhreegCount(string clusterID, string rawyID)
        {
            List<int> OffsetsForSanads = DataFile.OffsetsByIndexKey(
                                      DataPath.Hadith_SIDIndexFile, rawyID, FileLookupType.ExactBlockSearch,
                                      IndexingLevel.level1);
            if (OffsetsForSanads == null || OffsetsForSanads.Count == 0)
                return 0;
            HashSet<int> totalOFFSETS = new HashSet<int>(DataFile.OffsetsByIndexKey(
                                      DataPath.Hadith_CNIndexFile, clusterID, FileLookupType.ExactBlockSearch,
                                      IndexingLevel.level1));

            if (totalOFFSETS == null || totalOFFSETS.Count == 0)
                return 0;
            totalOFFSETS.IntersectWith(OffsetsForSanads);
            return totalOFFSETS.Count;
        }

        #region Privates
        /// <summary>
        /// Builds one row from a cluster-rank line. The fields used are 1, the companion ID; 3, the
        /// citation count; and 4, the BHID whose Marfo3 opening text is shown. The companion's
        /// Shohra is read from its narrator record.
        /// </summary>
        private static void AddRecord_Level2(string line, DS_Main.ClusterAhadithDataTable ClusterAhadith)
        {
            string[] lineParts = line.Split('\t');
            DS_Main.ClusterAhadithRow row = ClusterAhadith.NewClusterAhadithRow();
            row.Sa7abyID = lineParts[1];
            string record = DataFile.FindRecordByKey(DataPath.RawyTBX, row.Sa7abyID, DataPath.Rawy_IDIndexFile, null, IndexingLevel.level0);
            row.Sa7abyName = record.ToRawy().Shohra;
            row.Taraf = Helper.TarafHadithMarfo3ByBHID(lineParts[4]);
            row.Ta5reeg = int.Parse(lineParts[3]);
            ClusterAhadith.Rows.Add(row);
        }
        /// <summary>
        /// Builds a citation row from a tab-split line. Field 0 is the cluster ID and field 4 is a
        /// BHID such as "3_12", which gives HID "12" and book "3". The first four tab fields of the
        /// book record supply its ID, name, author and death date.
        /// </summary>
        private static void AddTakhreegToDisplay(string[] arrLineParts, DS_Main.TakhreegDataTable dtHadith)
        {
            DS_Main.TakhreegRow row = dtHadith.NewTakhreegRow();
            row.ClusterID = int.Parse(arrLineParts[0]);
            row.HID = arrLineParts[4].Split('_')[1];
            string bookID = arrLineParts[4].Split('_')[0];
            row.Taraf = Helper.TarafHadithMarfo3ByBHID(arrLineParts[4]);

            string recBook = DataFile.FindRecordByKey(DataPath.BooksTBX,
                                                        bookID, DataPath.Books_IDIndexFile, null, IndexingLevel.level0);
            row.BookID = recBook.Split('\t')[0];
            row.BookName = recBook.Split('\t')[1];
            row.Author = recBook.Split('\t')[2];
            row.DeathDate = recBook.Split('\t')[3];

            dtHadith.Rows.Add(row);
        }
        /// <summary>
        /// For each reference row, increments the Frequency of the first word whose IndexInSearch
        /// equals the row's WordIndex. A row that matches no word leaves every count unchanged.
        /// </summary>
        private static void AllocateWordFrequencies(DataEntityLayer.Word[] ArrWord, DataView dvReference)
        {
            foreach (DataRowView dr in dvReference)
            {
                for (int i = 0; i < ArrWord.Length; i++)
                {
                    if (int.Parse(dr["WordIndex"].ToString()) == ArrWord[i].IndexInSearch)
                    {
                        ArrWord[i].Frequency++;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Depth-first search over the rows of dvTempTable for a chain of words. Each step moves to
        /// a row within InputDelta of the current word's rank whose word has not been visited. It
        /// returns true once a step is accepted while the current level is LevelCount - 1.
        /// </summary>
        private static bool CheckPath(DataView dvTempTable, CurrentWord CurrWord, int LevelCount, int CurrLevel, int InputDelta, List<string> lstVisitedWords)
        {
            DataRowView dr = null;
            string value = "";

            string currWord = CurrWord.Value;
            int[] ArrWordDeltas = new int[dvTempTable.Count];
            // ArrWordDeltas is filled in row order, so element i belongs to dvTempTable[i].
            InitDeltaArray(CurrWord.Rank, dvTempTable, ArrWordDeltas);

            for (int rowIndex = 0; rowIndex < ArrWordDeltas.Length; rowIndex++)
            {
                dr = dvTempTable[rowIndex];
                value = dr[2].ToString();
                // InputDelta -1 means no distance limit. A delta of -1, which comes from the same
                // rank, is always rejected. Column 2 holds the word and column 3 its rank.
                if ((InputDelta == -1 || ArrWordDeltas[rowIndex] <= InputDelta)
                    && ArrWordDeltas[rowIndex] != -1 && !lstVisitedWords.Contains(value))
                {
                    //If this is the last level, then we have found the last word so we return true as result
                    if (CurrLevel == LevelCount - 1)
                        return true;

                    // The current word is marked visited before moving to the row's word, which
                    // becomes the next current word.
                    lstVisitedWords.Add(currWord);
                    CurrWord = new CurrentWord(value, (int)dr[3]);
                    if (CheckPath(dvTempTable, CurrWord, LevelCount, ++CurrLevel, InputDelta, lstVisitedWords))
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Joins the HadithIDs with commas and no trailing comma, e.g. "4,9,15".
        /// </summary>
        private static string ConcatIDs(List<DataEntityLayer.Hadith> lstMatches)
        {
            StringBuilder result = new StringBuilder();

            foreach (DataEntityLayer.Hadith match in lstMatches)
                result.Append(match.HadithID + ",");

            return result.ToString().TrimEnd(',');
        }
        /// <summary>
        /// Starts a CheckPath search from each listed rank of the least frequent word and returns
        /// true on the first path that reaches the last level.
        /// </summary>
        private static bool EvaluateResults(DataView dvTempTable, string LeastFrequentWord, int[] ArrLeastFrequentRanks, int ArrLength, int InputDelta, List<string> lstVisitedWords)
        {
            int currLevel = 0; //Accumulates the current matched words so far during a single iteration
            CurrentWord CurrWord = null;

            //Do several iterations to consider each possible path independently
            for (int i = 0; i < ArrLeastFrequentRanks.Length; i++)
            {
                //Init currWord as the minimum frequent word 
                #region Initializing CurrWord
                CurrWord = new CurrentWord(LeastFrequentWord, ArrLeastFrequentRanks[i]);
                #endregion

                if (CheckPath(dvTempTable, CurrWord, ArrLength, ++currLevel, InputDelta, lstVisitedWords))
                    return true;
            }

            return false;
        }
        /// <summary>
        /// Copies the ID, Rank, Rotba and Shohra of an ungrouped sanad entry into a new Rawy.
        /// </summary>
        private static DataEntityLayer.Rawy ExtractRawFromUngroupedSanad(DataAccessLayer.UngroupedSanad USanad)
        {
            DataEntityLayer.Rawy RawyObj = new DataEntityLayer.Rawy()
            {
                ID = USanad.RawyID,
                Rank = USanad.Rank,
                Rotba = USanad.Rotba,
                Shohra = USanad.Shohra
            };
            return RawyObj;
        }
        /// <summary>
        /// Formats a comma-separated list whose entries may be "part:page". Entries with a colon
        /// are rewritten and the list is joined with the Arabic comma "،". Example: "3:45,4:10"
        /// gives "(ج3:ص45)،(ج4:ص10)". A single entry is formatted directly.
        /// </summary>
        private static string FormatAhadithAsPartAndPage(string Hadith)
        {
            if (Hadith.Contains(','))
            {
                string[] Hadithlist = Hadith.Split(',');
                for (int i = 0; i < Hadithlist.Length; i++)
                {
                    if (Hadithlist[i].Contains(':'))
                        Hadithlist[i] = FormatHadithAsPartAndPage(Hadithlist[i]);
                }

                return String.Join("،", Hadithlist);
            }
            else
                return FormatHadithAsPartAndPage(Hadith);
        }
        /// <summary>
        /// Builds the footnote text from citation-to-IDs pairs, visited by position through
        /// GetKeyAt. Plain IDs are written as "&lt;citation&gt; حديث رقم &lt;ids&gt;", and
        /// part:page IDs as "&lt;citation&gt;(جN:صM)". Each entry ends with "، و"; the last three
        /// characters are cut and "." is added. Example: { "X": "12,15," } gives "X حديث رقم
        /// 12,15.".
        /// </summary>
        private static object FormatAhadithTakhreeg(Dictionary<string, string> DictTakhreeg, int CountMawade3)
        {
            string RetString = "";
            string takhreeg = "";
            string Hadith = "";

            for (int j = 0; j < DictTakhreeg.Keys.Count; j++)
            {
                takhreeg = DictTakhreeg.GetKeyAt(j);

                if (CountMawade3 != -1)
                    Hadith = GetTakhreegFirstIDs(DictTakhreeg[takhreeg].TrimEnd(','), CountMawade3);
                else
                    Hadith = DictTakhreeg[takhreeg].TrimEnd(',');

                // An entry whose ID list is empty after trimming is left out of the text.
                if (Hadith != "")
                {
                    if (!Hadith.Contains(':'))
                        RetString += takhreeg + " حديث رقم " + Hadith + "، و";
                    else
                        RetString += takhreeg + FormatAhadithAsPartAndPage(Hadith) + "، و";
                }
            }

            return RetString.Substring(0, RetString.Length - 3) + ".";
        }
        /// <summary>
        /// Needs a colon in the input: it splits at the first ':' and trims both sides, so "3 : 45"
        /// gives "(ج3:ص45)".
        /// </summary>
        private static string FormatHadithAsPartAndPage(string Hadith)
        {
            Hadith = Hadith.Trim(' ');
            int indexOfColon = Hadith.IndexOf(':');
            string Part = Hadith.Substring(0, indexOfColon).Trim();
            string Page = Hadith.Substring(indexOfColon + 1).Trim();
            return "(ج" + Part + ":ص" + Page + ")";
        }
        /// <summary>
        /// Joins the citations with "، و" and cuts the trailing three-character separator.
        /// </summary>
        private static object FormatHadithTakhreeg(List<string> lstTkhreeg)
        {
            string RetString = "";

            foreach (string takhreeg in lstTkhreeg)
            {
                RetString += takhreeg + "، و";
            }

            return RetString.Substring(0, RetString.Length - 3);
        }
        /// <summary>
        /// Keeps the first CountMawade3 IDs, capped at the number available. Example: "5,9,12" with
        /// 2 gives "5,9", and with 10 gives all three.
        /// </summary>
        private static string GetTakhreegFirstIDs(string AhadithIDs, int CountMawade3)
        {
            string RetString = "";
            string[] Hids = AhadithIDs.Split(',');
            if (CountMawade3 > Hids.Length)
                CountMawade3 = Hids.Length;

            for (int i = 0; i < CountMawade3; i++)
            {
                RetString += Hids[i] + ",";
            }
            return RetString.TrimEnd(',');
        }
        /// <summary>
        /// Each delta is the absolute rank difference minus one, i.e. how many words lie between
        /// the two. Example: ranks 5 and 7 give 1, neighbours give 0, and the same rank gives -1,
        /// which CheckPath rejects.
        /// </summary>
        private static void InitDeltaArray(int CurrentWordRank, DataView dvTempTable, int[] ArrWordDeltas)
        {
            //dvTempTable and ArrWordDeltas should be in parallel here, the first row of dvTempNext
            //should avail in the first element of ArrWordDeltas for the matched column in both....
            int i = 0;
            int LocalDelta;
            foreach (DataRowView drv in dvTempTable)
            {
                LocalDelta = Math.Abs((int)drv.Row["WordRank"] - CurrentWordRank);
                ArrWordDeltas[i] = --LocalDelta;
                i++;
            }
        }
        /// <summary>
        /// Exact search with delta 0 in the Moltaka module. The books and block settings come from
        /// the user's input, and the keywords come from the passage's Arabic-only words.
        /// </summary>
        private static HadithSearchInput InitSearchInput(TakhreegRasaelInput takhreegInput, string CurrentHadith)
        {
            
            return new HadithSearchInput()
            {
                SearchMode = SearchMode.exactSearch,
                BookIDs = takhreegInput.SelectedBooks,
                Keywords = PrepareHadithWords(CurrentHadith),
                CountBlockType = takhreegInput.CountBlockType,
                Delta = 0,
                HadithSearchModule = HadithSearchModule.Moltaka,
                BlockType = takhreegInput.BlockType
            };
        }
        /// <summary>
        /// Offsets filed under both the cluster number and the narrator ID in the narrator-hadith
        /// indexes.
        /// </summary>
        private static HashSet<int> IntersectCNwithRID(string CN, string RID)
        {
            HashSet<int> offsets_CN = new HashSet<int>();
            HashSet<int> offsets_Rawy = new HashSet<int>();
            offsets_CN.UnionWith(DataFile.OffsetsByIndexKey(DataPath.RawyAhadith_CNIndexFile, CN, FileLookupType.ExactBlockSearch, IndexingLevel.level1));
            offsets_Rawy.UnionWith(DataFile.OffsetsByIndexKey(DataPath.RawyAhadith_RawyIDIndexFile, RID, FileLookupType.ExactBlockSearch, IndexingLevel.level1));
            offsets_CN.IntersectWith(offsets_Rawy);
            return offsets_CN;
        }

        /// <summary>
        /// Keeps only Arabic characters, then splits on single spaces to get the search keywords.
        /// </summary>
        private static string[] PrepareHadithWords(string HadithText)
        {
            string HadithTextWithoutMarks = ArabicText.RemoveAll_ExceptArabicChars(HadithText);
            return HadithTextWithoutMarks.Split(' ');
        }
        /// <summary>
        /// Cluster offsets minus the companion's offsets. Example: cluster {10,20,30} minus
        /// companion {20,40} gives {10,30}. When the companion has no offsets at all, an empty set
        /// is returned instead of the whole cluster.
        /// </summary>
        private static HashSet<int> ShawaheedOffsets(string clusterID, string sa7abyID)
        {
            List<int> OffsetsForSanads = DataFile.OffsetsByIndexKey(
                                       DataPath.Hadith_SIDIndexFile, sa7abyID, FileLookupType.ExactBlockSearch,
                                       IndexingLevel.level1);
            if (OffsetsForSanads == null || OffsetsForSanads.Count == 0)
                return new HashSet<int>();

            HashSet<int> offsets_ForClusterID = new HashSet<int>(DataFile.OffsetsByIndexKey(
                                      DataPath.Hadith_CNIndexFile, clusterID, FileLookupType.ExactBlockSearch,
                                      IndexingLevel.level1));

            if (offsets_ForClusterID == null || offsets_ForClusterID.Count == 0)
                return new HashSet<int>();

            offsets_ForClusterID.ExceptWith(OffsetsForSanads);
            if (offsets_ForClusterID == null || offsets_ForClusterID.Count == 0)
                return new HashSet<int>();
            else return offsets_ForClusterID;
        }
        /// <summary>
        /// Same difference as ShawaheedOffsets, with both offset lists taken from the Sanad helpers
        /// instead of the hadith indexes.
        /// </summary>
        private static HashSet<int> ShawaheedOffsets_SANAD(string clusterID, string sa7abyID)
        {
            List<int> OffsetsForSanads = Sanad.GetSubsanadOffsets(sa7abyID).ToList();
            if (OffsetsForSanads == null || OffsetsForSanads.Count == 0)
                return new HashSet<int>();

            HashSet<int> offsets_ForClusterID = Sanad.GetClusterOffsets(clusterID).ToHashSet();

            if (offsets_ForClusterID == null || offsets_ForClusterID.Count == 0)
                return new HashSet<int>();

            offsets_ForClusterID.ExceptWith(OffsetsForSanads);
            if (offsets_ForClusterID == null || offsets_ForClusterID.Count == 0)
                return new HashSet<int>();
            else return offsets_ForClusterID;
        }
        /// <summary>
        /// Unions the offsets of the sonna-type index keys "0" to "3", one per flag set. It returns
        /// an empty set when no flag is set, which ClustersStartWith treats as "no sonna filter".
        /// </summary>
        private static HashSet<int> SonnaOffsetsBySonnaType(DisplayhadithCriteria Criteria)
        {
            HashSet<int> offsets = new HashSet<int>();
            if ((Criteria.SonnaType & SonnaType.majmo3) == SonnaType.majmo3)
                offsets.UnionWith(DataFile.OffsetsByIndexKey(DataPath.Cluster_SonaTypeIndexFile, "0"));
            if ((Criteria.SonnaType & SonnaType.sa7ab) == SonnaType.sa7ab)
                offsets.UnionWith(DataFile.OffsetsByIndexKey(DataPath.Cluster_SonaTypeIndexFile, "1"));
            if ((Criteria.SonnaType & SonnaType.common) == SonnaType.common)
                offsets.UnionWith(DataFile.OffsetsByIndexKey(DataPath.Cluster_SonaTypeIndexFile, "2"));
            if ((Criteria.SonnaType & SonnaType.mokhtalf) == SonnaType.mokhtalf)
                offsets.UnionWith(DataFile.OffsetsByIndexKey(DataPath.Cluster_SonaTypeIndexFile, "3"));
            return offsets;
        }
        /// <summary>
        /// Looks up clusters by companion count using the sorted count index. A value outside the
        /// cases below gives an empty set.
        /// </summary>
        private static HashSet<int> TorokRowayaOffsets(DisplayhadithCriteria Criteria)
        {
            HashSet<int> offsets = new HashSet<int>();

            // Most cases pass a pair of keys to OffsetsByIndexKeys with StartBlockSearch.
            // threeOrMore pairs TorokRowayaValue with "9". exact looks up TorokRowayaValue alone
            // with ExactWordSearch.
            switch (Criteria.TorokRowaya)
            {
                case TorokRowaya.twoMalek2:
                    offsets.UnionWith(DataFile.OffsetsByIndexKeys(DataPath.Cluster_Sa7abaCountIntSortIndexFile, new List<string> { "1", "1" }, FileLookupType.StartBlockSearch, IndexingLevel.level1));
                    break;
                case TorokRowaya.twoNoMalek:
                    offsets.UnionWith(DataFile.OffsetsByIndexKeys(DataPath.Cluster_Sa7abaCountIntSortIndexFile, new List<string> { "2", "2" }, FileLookupType.StartBlockSearch, IndexingLevel.level1));
                    break;
                case TorokRowaya.threeOrMore:
                    offsets.UnionWith(DataFile.OffsetsByIndexKeys(DataPath.Cluster_Sa7abaCountIntSortIndexFile, new List<string> { Criteria.TorokRowayaValue.ToString(), "9" }, FileLookupType.StartBlockSearch, IndexingLevel.level1));
                    break;
                case TorokRowaya.exact:
                    offsets.UnionWith(DataFile.OffsetsByIndexKey(DataPath.Cluster_Sa7abaCountIntSortIndexFile, Criteria.TorokRowayaValue.ToString(), FileLookupType.ExactWordSearch, IndexingLevel.level1));
                    break;
                case TorokRowaya.under3:
                    offsets.UnionWith(DataFile.OffsetsByIndexKeys(DataPath.Cluster_Sa7abaCountIntSortIndexFile, new List<string> { "1", "2" }, FileLookupType.StartBlockSearch, IndexingLevel.level1));
                    break;
                case TorokRowaya.twoToTen:
                    offsets.UnionWith(DataFile.OffsetsByIndexKeys(DataPath.Cluster_Sa7abaCountIntSortIndexFile, new List<string> { "2", "10" }, FileLookupType.StartBlockSearch, IndexingLevel.level1));
                    break;
            }
            return offsets;
        }
        #endregion

    }
}
