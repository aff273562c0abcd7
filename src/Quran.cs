using System;
using System.Collections.Generic;
using System.Linq;
using static DataEntityLayer.DS_Main;
using DataEntityLayer;
using DALFS;
using Microsoft.VisualBasic;
using System.Text.RegularExpressions;
using System.Text;
using System.Windows;
using Microsoft.Win32;
using System.Xml.Serialization;
using System.IO;
using Word = Microsoft.Office.Interop.Word;

namespace BussinessLogicForwardLayer
{
    /// <summary>
    /// Summary description for Quran.
    /// </summary>
    public static class Quran
    {
        /// <summary>
        /// Data files are resolved beside the executing assembly, so Data\Takhreeg must be deployed
        /// next to the binary.
        /// </summary>
        static string _path = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Data\\";

        /// <summary>
        /// Business layer function to takhreeg Quranic
        /// ayats into Quran. Can takhreeg multiple ayats
        /// separated by sign '،'.
        /// Returns a datatable containing Aya text, Sora and
        /// Aya number.
        /// </summary>
        /// <param name="WinWordObj"></param>
        /// <param name="tblMissing"></param>
        /// <param name="IsFirstOnly"></param>
        /// <returns></returns>
        public static Dictionary<string, QuranAyaTakhreegDataTable>
            BLL_TakreegRasaelAyat(WordLoader WinWordObj, KeyValueDataTable tblMissing, bool IsFirstOnly)
        {
            int sentenceCount = WinWordObj.my_doc.Sentences.Count;

            Dictionary<string, QuranAyaTakhreegDataTable> DictTakhreeg =
                                new Dictionary<string, QuranAyaTakhreegDataTable>();
            QuranAyaTakhreegDataTable tblAyaTakhreeg = null;
            // Sentences are walked from last to first, so the first quotation met in the document
            // is one near its end.
            for (int sentIdx = sentenceCount; sentIdx >= 1; sentIdx--)
            {
                object start = WinWordObj.my_doc.Sentences.Item(sentIdx).Start;
                object end = WinWordObj.my_doc.Sentences.Item(sentIdx).End;
                Word.Range curSentence = WinWordObj.my_doc.Range(ref start, ref end);
                StringBuilder sbSentence = new StringBuilder(curSentence.Text.Trim());

                // find text enclosed in /3 markers in sentence
                Regex matchRE = new Regex(@"/3.*?/3",
                                        RegexOptions.IgnorePatternWhitespace
                                        | RegexOptions.Multiline
                                        | RegexOptions.Compiled
                                        | RegexOptions.IgnoreCase);
                Match titleMatch = matchRE.Match(sbSentence.ToString());
                while (titleMatch.Success)
                {
                    // first remove end and beginning markers, and any '،' at either end, so a single
                    // verse followed by a comma is looked up as one verse
                    string RawAya = ArabicText.RemoveTshkeel(titleMatch.Value.Replace("/3", "").Trim().Trim('،', ' '));

                    // A verse already resolved is skipped, so each distinct quotation is looked up
                    // once and a repeated miss is not added to the missing list twice.
                    if(DictTakhreeg.ContainsKey(RawAya))
                    {
                        titleMatch = titleMatch.NextMatch();
                        continue;
                    }

                    // See if there are multiple ayats
                    if (RawAya.Contains('،'))
                    {
                        tblAyaTakhreeg = TakhreegRasaelMultipleAyat<QuranAyaTakhreegDataTable>(RawAya, IsFirstOnly);
                    }
                    else
                    {
                        // Local functions close over tblAyaTakhreeg, which is reassigned to a
                        // fresh table just below; they must run only after that assignment.
                        void AddAya(Aya aya)
                        {
                            tblAyaTakhreeg.AddAya(aya);
                        };

                        string soraAyaTbxFile = _path + @"Takhreeg\SoraAya.tbx";
                        tblAyaTakhreeg = new QuranAyaTakhreegDataTable();
                        var ayaAttrib = QuranAttributes.none;
                        var delAyaAttributes = new DelNotifyAyaDetails(AddAya);

                        void SearchAyaAttributes(Aya aya)
                        {
                            // The second lookup turns each verse id from Aya.tbx into sora and
                            // verse rows, each appended through AddAya.
                            DataFile.ReadTBXRecordsByKeys(soraAyaTbxFile, 1, new string[] { aya.AyaIdTabText },
                                FileLookupType.Exact, ayaAttrib, IsFirstOnly, delAyaAttributes);
                        };

                        // If none is found, get the Aya attributes from Aya.TBX
                        string TbxFileName = _path + @"Takhreeg\Aya.tbx";
                        QuranAttributes key = QuranAttributes.Ayat;
                        var delAya = new DelNotifyAyaID(SearchAyaAttributes);
                        // Verses are searched by text in Aya.tbx; every hit triggers
                        // SearchAyaAttributes, so one quotation can yield several rows unless
                        // IsFirstOnly limits it.
                        DataFile.ReadTBXRecordsByKeys(TbxFileName, 1, new string[] { RawAya },
                           FileLookupType.XPath, key, IsFirstOnly, delAya);
                    }

                    // save the datatable corrensponding to raw aya
                    if (tblAyaTakhreeg != null && tblAyaTakhreeg.Rows.Count > 0)
                    {
                        // Only quotations with at least one row are kept; BLL_WriteAyatTakhreeg
                        // relies on this and treats an empty table as absent.
                        DictTakhreeg.Add(RawAya, tblAyaTakhreeg);
                    }
                    else
                    {
                        KeyValueRow rIgnoredAya = tblMissing.NewKeyValueRow();
                        rIgnoredAya.Value = RawAya.Replace("/3", "");
                        rIgnoredAya.Type = "Aya";

                        tblMissing.Rows.Add(rIgnoredAya);
                    }

                    // get next match if any
                    titleMatch = titleMatch.NextMatch();
                }
            }

            return DictTakhreeg;
        }

        /// <summary>
        /// Business layer function to put takhreeg at
        /// end of ayat.
        /// -------------------
        /// Found bug:
        /// Does not work for Ayats which are not at
        /// end of any sentence.
        /// Not handled this time.
        /// </summary>
        /// <param name="dtFoundAyat"></param>
        public static void BLL_WriteAyatTakhreeg(WordLoader WinWordObj,
            QuranAyaTakhreegDataTable dtFoundAyat,
            Dictionary<string, QuranAyaTakhreegDataTable> DictTakhreeg)
        {
            // Nothing to write when no verse was found, which also avoids walking the sentences at
            // all.
            if (DictTakhreeg.Count == 0)
                return;

            int sentenceCount = WinWordObj.my_doc.Sentences.Count;

            object missing = System.Type.Missing;
            object start = null; // start
            object end = null; // end
            object c = null;
            string Replace = "";
            string Replacewith = "";
            string Original = "";
            QuranAyaTakhreegDataTable tbl = null;
            for (int sentIdx = sentenceCount; sentIdx >= 1; sentIdx--)
            {
                start = WinWordObj.my_doc.Sentences.Item(sentIdx).Start;
                end = WinWordObj.my_doc.Sentences.Item(sentIdx).End;
                Word.Range curSentence = WinWordObj.my_doc.Range(ref start, ref end);
                // take only the text in the sentences
                string strSentence = curSentence.Text;

                int Idx = -1;
                Regex matchRE = new Regex(@"/3.*?/3",
                                       RegexOptions.IgnorePatternWhitespace
                                       | RegexOptions.Multiline
                                       | RegexOptions.Compiled
                                       | RegexOptions.IgnoreCase);
                Match titleMatch = matchRE.Match(strSentence);

                while (titleMatch.Success)
                {
                    Original = titleMatch.Value;
                    Replace = ArabicText.RemoveTshkeel(
                            titleMatch.Value.Replace("/3", "").Trim().Trim('،', ' '));
                    // c is the document position of the match start: sentence start plus the
                    // offset in the sentence text.
                    c = (int)start + titleMatch.Index;
                    Idx = titleMatch.Index + titleMatch.Length;
                    if (DictTakhreeg.ContainsKey(Replace))
                    {
                        tbl = DictTakhreeg[Replace];
                        if (tbl.Rows.Count == 0)
                        {
                            // Searching from Idx resumes after the current match so the same one
                            // is not found again.
                            titleMatch = matchRE.Match(strSentence, Idx);
                            continue;
                        }

                        // Every resolved table is merged into dtFoundAyat before replacing, so it
                        // gains rows even if the Word replace below finds nothing.
                        dtFoundAyat.Merge(tbl);

                        object replace = Word.WdReplace.wdReplaceOne;
                        curSentence = WinWordObj.my_doc.Range(ref start, ref end);
                        curSentence.Find.ClearFormatting();

                        // We need to form sentence reverse as it is found in Aya.tbx
                        // Since the order of words should be very precisely maintained.

                        if (Original.Length > 250)
                        {
                            RemoveExceedingPartOfAya(WinWordObj.my_doc.Range(ref c, ref end), Original, 250);

                            // need to update curSentence, since its start and end
                            // may have changed after calling the above function
                            curSentence = WinWordObj.my_doc.Sentences.Item(sentIdx);
                            curSentence.Find.Text = Original.Substring(0, 250);
                        }
                        else
                            curSentence.Find.Text = Original;

                        // this is the actual aya stored in Aya.tbx
                        string mergedTxt = ((QuranAyaTakhreegRow)tbl.Rows[0]).Aya;

                        // map the iParded aya to the actual aya found in Tbx
                        // so that different spellings of the same aya can be replaced
                        // with actual one. Multiple ayat, separated by the sign ،,
                        // are not mapped here.
                        if (!Replace.Contains("،"))
                            MapGenuineAyaToWrittenOne(Replace, ref mergedTxt);

                        // prepare the string that is to be replaced
                        Replacewith = "";
                        foreach (QuranAyaTakhreegRow row in tbl)
                        {
                            // Each row adds " {verse} [sora:verse]", so a verse found twice reads
                            // as two bracketed entries.
                            Replacewith += " {" + mergedTxt + "} [" +
                                                row.Sora + ":" + row.AyaNo + "]";
                        }


                        // The replacement is also cut to 250 characters to stay under Word's
                        // limit. endPart starts at the first '}' so the brace and all number tags
                        // are kept; words before it are added while they fit in 250 minus that
                        // tail, and "... " marks the cut.
                        if (Replacewith.Length > 250)
                        {
                            int startPost = Replacewith.IndexOf('}');
                            string endPart = Replacewith.Substring(startPost, Replacewith.Length - startPost);
                            string[] words = Replacewith.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                            int Count1 = 0;
                            StringBuilder sbTemp = new StringBuilder("");
                            for (int i = 0; i < words.Length; i++)
                            {
                                if (!(Count1 + words[i].Length > (250 - endPart.Length)))
                                {
                                    sbTemp.Append(words[i]);
                                    sbTemp.Append(" ");
                                    Count1 = Count1 + words[i].Length + 1;
                                }
                                else
                                {
                                    sbTemp.Append("... ");
                                    sentenceCount++;
                                    break;
                                }
                            }
                            Replacewith = sbTemp.Append(endPart).ToString();
                        }

                        curSentence.Find.Replacement.Text = Replacewith;
                        if (curSentence.Find.Execute(ref missing, ref missing,
                            ref missing, ref missing, ref missing, ref missing,
                            ref missing, ref missing, ref missing, ref missing,
                            ref replace, ref missing, ref missing, ref missing,
                            ref missing))
                        {
                            // The local copy of the sentence is kept in step with the document so
                            // later matches use the shifted offsets.
                            strSentence = strSentence.Replace(Original, Replacewith);
                            // decrease the offset and increase the length of matched string
                            Idx -= Original.Length;
                            Idx += Replacewith.Length;
                            // The range end moves by the length difference, so the next Range call
                            // still covers the whole rewritten sentence.
                            end = (int)end - Original.Length + Replacewith.Length;

                            if ((int)c + 1 < strSentence.Length)
                            {
                                int position = strSentence.IndexOf("/3", (int)c + 1);
                                if (position != -1)
                                    c = (int)c + position;
                            }
                        }
                    }

                    // Find out the next match after the current one
                    titleMatch = matchRE.Match(strSentence, Idx);
                }
            }
        }

        /// <summary>
        /// This helper function is necessary to clear the extra
        /// characters after the first 250 characters of the aya.
        /// We allow only 250 chars (+10 to accomodate additional
        /// characters like extra word between matched pieces of aya.
        /// You must have noticed additional token , in aya.tbx. This
        /// is a part of d algorithm. It is an efficient but not a direct
        /// matching mechanism. That's y i've added additional words like
        /// Mohammad but chances are high that in case of matching other ayas,
        /// Mohammad may vary , so we need a word like that, which may exist
        /// in between the matched ayat.
        /// But we dont allow more than 250 chars. If more chars come from
        /// aya.tbx, we need to delete the residual. just think a 350 char
        /// aya comes. we'll write first 250 chars and this is a helper function
        /// to clear remaining chars. We never write more than 250 chars in length.
        /// </summary>
        /// <param name="rngSentence"></param>
        /// <param name="ExceedingAya"></param>
        /// <param name="startIdx"></param>
        private static void RemoveExceedingPartOfAya(Word.Range rngSentence, string ExceedingAya, int startIdx)
        {
            Hadith.RemoveExceedingPartOfHadith(rngSentence, ExceedingAya, startIdx);
        }

        /// <summary>
        /// According to Aya.tbx, considering iParded one might
        /// write aya in such a way that forget word akhir (فاصلة).
        /// Also aya.tbx contains some different spellings of aya.
        /// e.g. Quran 9:71.
        /// This function is out to solve this problem.
        /// It takes the two arguments.
        /// AyaToReplace - which is a string formed to write in the
        /// court document.
        /// GenuineAya - which is retrieved from Aya.tbx
        /// 
        /// Now, it'll consider the iParded aya as mapped with
        /// the genuine aya if, it contains any group from it.
        /// First it forms two arrays from AyaToReplace and GenuineAya.
        /// Now it'll scan GenuineAya word by word to find out whether
        /// any group of words corrensponds to the aya in the court document
        /// or not. When a match is found, the genuine aya will be updated
        /// respectively.
        /// </summary>
        /// <param name="AyaToReplace"></param>
        /// <param name="GenuineAya"></param>
        private static void MapGenuineAyaToWrittenOne(string AyaToReplace, ref string GenuineAya)
        {
            // Finds the first run of words in GenuineAya, compared without diacritics, equal word
            // for word to the written text and narrows GenuineAya to that run. For written "a b"
            // and genuine "x a b y" the result is "a b". With no match GenuineAya is left
            // unchanged.
            string[] arrAyaToMatch = AyaToReplace.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string[] arrGenuineAya = GenuineAya.Split(new char[] { ' ' });

            for (int i = 0; i < arrGenuineAya.Length; i++)
            // find a match from time to time
            {
                int matchCount = 0;
                // A start is tried only where the whole written text still fits, which keeps i + j
                // inside the array.
                if (i <= (arrGenuineAya.Length - arrAyaToMatch.Length))
                {
                    for (int j = 0; j < arrAyaToMatch.Length; j++)
                    {
                        if (ArabicText.RemoveTshkeel(arrGenuineAya[i + j]) == arrAyaToMatch[j])
                            matchCount++;
                        else
                            break;
                    }

                    if (matchCount == arrAyaToMatch.Length)
                    {
                        GenuineAya = String.Join(" ", arrGenuineAya, i, matchCount);
                        break;
                    }
                }
            }
        }

        private static T TakhreegRasaelMultipleAyat<T>(string MultipleAya, bool IsFirstOnly)
            where T : QuranAyaTakhreegDataTable, new()
        {
            // This dictionary will store all Ayat against their key ,
            // which will help to determine common sora in all ayat and
            // then subsequently common ayat numbers.
            Dictionary<string, T> DictAyat = new Dictionary<string, T>();

            T tblCurrentAya = null;
            void AddAya(Aya aya)
            {
                tblCurrentAya.AddAya(aya);
            };

            // Each part split on '،' is looked up on its own; empty parts are dropped, so a
            // trailing '،' adds no lookup.
            string[] arrAya = MultipleAya.Split(new char[] { '،' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < arrAya.Length; i++)
            {
                tblCurrentAya = new T();
                string soraAyaTbxFile = _path + @"Takhreeg\SoraAya.tbx";

                var ayaAttrib = QuranAttributes.none;
                var delAyaAttributes = new DelNotifyAyaDetails(AddAya);
                void SearchAyaAttributes(Aya aya)
                {
                    DataFile.ReadTBXRecordsByKeys(soraAyaTbxFile, 1, new string[] { aya.AyaIdTabText }, FileLookupType.Exact,
                       ayaAttrib, false, delAyaAttributes);
                };

                // find the aya in Aya.tbx
                string ayaTbxFile = _path + @"Takhreeg\Aya.tbx";
                QuranAttributes key = QuranAttributes.Ayat;
                var delAya = new DelNotifyAyaID(SearchAyaAttributes);
                DataFile.ReadTBXRecordsByKeys(ayaTbxFile, 1, new string[] { arrAya[i].Trim() }, FileLookupType.XPath,
                   key, false, delAya);

                // tblCurrentAya is always a new table here, so this never returns; a part with no
                // hits leaves an empty table, and the common sora set then comes out empty.
                if (tblCurrentAya == null)
                    return default(T);

                // A part written twice gets its own entry: the key is padded with one space per
                // position, which the word split in MapGenuineAyaToWrittenOne drops again.
                DictAyat.Add(arrAya[i].Trim() + new string(' ', i), tblCurrentAya);
            }

            HashSet<string> setSora = DetermineCommonSora(DictAyat);

            return GetTakhreegPositions(DictAyat, setSora, IsFirstOnly);
        }

        private static HashSet<string> DetermineCommonSora<T>(
                                        Dictionary<string, T> DictAyat)
            where T : QuranAyaTakhreegDataTable
        {
            // Starts with the soras of the first part and intersects with each later one, so only
            // soras containing every part survive.
            HashSet<string> setSora =
                    ExtractSoraFromAyaTakhreeg(DictAyat, 0);
            for (int i = 1; i < DictAyat.Keys.Count; i++)
                setSora.IntersectWith(ExtractSoraFromAyaTakhreeg(DictAyat, i));

            return setSora;
        }

        private static HashSet<string> ExtractSoraFromAyaTakhreeg<T>(
                                                    Dictionary<string, T> DictAyat, int Idx)
            where T : QuranAyaTakhreegDataTable
        {
            T tblAya = DictAyat.GetValueAt<T>(Idx);
            HashSet<string> setSora = new HashSet<string>();
            foreach (QuranAyaTakhreegRow row in tblAya)
            {
                if (!setSora.Contains(row.Sora))
                {
                    setSora.Add(row.Sora);
                }
            }

            return setSora;
        }

        private static T GetTakhreegPositions<T>(Dictionary<string, T> DictAyat,
                                        HashSet<string> setSora, bool IsFirstOnly)
            where T : QuranAyaTakhreegDataTable, new()
        {
            T tblAya = DictAyat.GetValueAt<T>(0);
            T tblResult = new T();
            string strAya = "";
            QuranAyaTakhreegRow rowPrevious = null;
            foreach (QuranAyaTakhreegRow rowCurrent in tblAya.Rows)
            // try to match every aya to all other ayat one by one.
            {
                // Candidates from the first part are skipped early unless their sora holds all
                // parts.
                if (setSora.Contains(rowCurrent.Sora))
                // there is a possibility that Sora in which
                // first aya is found, is not present in all
                // other ayats
                {
                    // create a second aya since the first one
                    // is already queued.
                    rowPrevious = tblResult.NewQuranAyaTakhreegRow();
                    strAya = rowCurrent.Aya;

                    MapGenuineAyaToWrittenOne(DictAyat.GetKeyAt(0), ref strAya);

                    // in order to get ayat combined together in providing
                    // meaning. Same way it has been stored in Aya.tbx 
                    // during comparison we don't need these. But after successfull
                    // comparison in order to get these ayats to be inserted
                    // conviniently at the end of all ayats we need to do so.
                    rowPrevious.Aya = strAya + "(" + rowCurrent.AyaNo + ") ";
                    rowPrevious.AyaNo = rowCurrent.AyaNo + "-";
                    rowPrevious.Sora = rowCurrent.Sora;

                    // CheckPath requires each next part to be the next verse in the same sora, so
                    // parts must appear in order.
                    if (CheckPath<T>(DictAyat, 1, setSora, rowCurrent, rowPrevious))
                    {
                        tblResult.Rows.Add(rowPrevious);
                        if (IsFirstOnly)
                            return tblResult;
                    }
                }
            }
            return tblResult;
        }

        private static bool CheckPath<T>(Dictionary<string, T> DictAyat,
                                        int Idx, HashSet<string> setSora,
                                        QuranAyaTakhreegRow rowPrevious,
                                        QuranAyaTakhreegRow rowResult)
            where T : QuranAyaTakhreegDataTable
        {
            T tblAya = DictAyat.GetValueAt<T>(Idx);
            string strAya = "";
            foreach (QuranAyaTakhreegRow rowCurrent in tblAya.Rows)
            {
                if (rowCurrent.Sora == rowPrevious.Sora)
                {
                    // AyaNo is text and is parsed here; a non-numeric value throws
                    // FormatException.
                    if (int.Parse(rowCurrent.AyaNo) ==
                        int.Parse(rowPrevious.AyaNo) + 1)
                    {
                        strAya = rowCurrent.Aya;

                        MapGenuineAyaToWrittenOne(DictAyat.GetKeyAt(Idx), ref strAya);

                        rowResult.Aya = rowResult.Aya + strAya + "(" + rowCurrent.AyaNo + ") ";

                        // The last part ends the chain: trailing space is trimmed and the last
                        // verse number closes the range.
                        if (Idx == DictAyat.Keys.Count - 1)
                        {
                            rowResult.Aya = rowResult.Aya.TrimEnd(' ');
                            rowResult.AyaNo = rowResult.AyaNo + rowCurrent.AyaNo;
                            return true;
                        }
                        else
                            return CheckPath(DictAyat, Idx + 1, setSora, rowCurrent, rowResult);
                    }
                }
            }

            return false;
        }
    }
}
