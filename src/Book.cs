/*
 * Provides the business logic over the flat data files that DALFS reads: it compares groups of
 * books by the clusters they share, lists a cluster's hadiths for chosen books, fetches book,
 * manuscript, page and passage records, and runs keyword searches over books. Readers in DALFS
 * stream each record to a delegate, and the lambdas here collect records into dictionaries, lists
 * or the DataTable the caller passes in. A search flows from EnumerateBookBlocks or
 * EnumerateBookAhadith through BLL_BooksByPriority and GetBookMatches, which parses each keyword's
 * match line into KeywordMatches objects that the caller's rows are built from. Both search entry
 * points overwrite objSearch.BookIDs with one book at a time, because GetBookMatches reads the
 * book ID from there.
 */
using System;
using System.Collections.Generic;
using DataEntityLayer;
using DALFS;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Data;
using System.Linq;

namespace BussinessLogicForwardLayer
{
    public static class Book
    {
       /// <summary>
       /// Builds the path of a "Data" folder beside the executing assembly, joined with a
       /// Windows-style backslash.
       /// </summary>
       private static string _path = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\Data";

        #region Cluster by Book
        /// <summary>
        /// Lists the clusters that every book in both groups shares. Each matching cluster becomes
        /// a row in CurrentTable. The return value is the number of distinct keys found across all
        /// the books, not the number of rows added.
        /// </summary>
        public static int Motafaq3aleh(string bookGroup1, string bookGroup2, DS_Main.BookCompareDataTable CurrentTable)
        {
             
            string fileBookIndex = DataPath.BookCluster_BookIDIndexFile;
            string fileData = DataPath.BookClusterTBX;
            // Both groups are merged into one list, so a key that occurs in every listed book is
            // what counts here, not which group a book belongs to.
            Dictionary<string,ClusterBooks> dictClusterCount = ProcessCommonBookGroup_withsa7aby(bookGroup1 + "," + bookGroup2, fileBookIndex, fileData);
            // For example, groups "1,2" and "7" give "1,2,7", which splits into 3 books.
            int books_count = (bookGroup1 + "," + bookGroup2).Split(',').Length;
            DS_Main.BookCompareRow AllHadithsRow = null;
            foreach(string key in dictClusterCount.Keys)
            {
                string ClusterID = key.Split('_')[0];
                ClusterBooks clusterInfo = dictClusterCount[key];
                // BookCount grows by one for each record read under a key. With 3 books, a key
                // whose records came from books 1, 2 and 7 reaches 3 and gets a row.
                if (clusterInfo.BookCount == books_count)
                {
                    AllHadithsRow = CurrentTable.NewBookCompareRow();
                    AllHadithsRow.ClusterID = ClusterID;
                    // clusterInfo.TarafID holds the BHID of the first record seen for this key, so
                    // the displayed taraf comes from that record.
                    AllHadithsRow.Taraf = DALFS.Helper.TarafHadithMarfo3ByBHID(clusterInfo.TarafID);
                    AllHadithsRow.MokararatCount = clusterInfo.MokararatCount;
                    AllHadithsRow.Sa7abyName = key;
                    CurrentTable.Rows.Add(AllHadithsRow);
                }
            }

            return dictClusterCount.Count;
        }

        /// <summary>
        /// Merges the tab-separated keyword match lines into one line. A single entry is returned
        /// as it is, tab prefix included. Otherwise the text after the first tab of each non-empty
        /// entry is added to a KeywordMatches, whose ToString gives the result.
        /// </summary>
        public static string UnifyList(string[] words)
        {
            if (words.Length == 1)
                return words[0];

            KeywordMatches keywordMatches1 = new KeywordMatches("");
            foreach (string block in words)
            {
                if (string.IsNullOrEmpty(block))
                    continue;

                // Each non-empty entry must contain a tab. Without one, blockParts[1] throws
                // IndexOutOfRangeException.
                string[] blockParts = block.Trim().Split('\t');
                keywordMatches1.AddBlocks(blockParts[1]);
            }
            return keywordMatches1.ToString();
        }
        /// <summary>
        /// Reads every cluster record of the listed books and groups them by cluster ID. Each entry
        /// keeps the BHID of the first record, the number of records seen, and the sum of their
        /// MokararatCount values.
        /// </summary>
        private static Dictionary<string,ClusterBooks> ProcessCommonBookGroup( string bookGroup, string indexFile, string dataFile)
        {
            Dictionary<string, ClusterBooks> dictClusterCount = new Dictionary<string, ClusterBooks>();
            // This delegate runs once for each record that ReadTBXRecordsByOffsets delivers, and
            // it updates the dictionary declared above through the closure.
            DelNotifyBookCluster AddDuplicateCluster = new DelNotifyBookCluster((bookCluster) =>
             {
                 if (!dictClusterCount.ContainsKey(bookCluster.ID)) {
                     dictClusterCount.Add(bookCluster.ID, new ClusterBooks() { TarafID=bookCluster.BHID, BookCount = 1, MokararatCount = bookCluster.MokararatCount });
                 }
                  else {
                     ClusterBooks tempClusterBooks = dictClusterCount[bookCluster.ID];
                     tempClusterBooks.MokararatCount += bookCluster.MokararatCount;
                     tempClusterBooks.BookCount += 1;
                     // The updated value is stored back under the same key, so the change holds
                     // whether ClusterBooks is a class or a struct.
                     dictClusterCount[bookCluster.ID] = tempClusterBooks;
                 }
             });
           
            string[] arrBooks = bookGroup.Split(',');
            // Looks up each book ID in the book-cluster index by binary search and collects the
            // file offsets of that book's cluster records. The data file is then read only at
            // those offsets.
            List<int> arrBooksOffsets = DALFS.Helper.OffsetsByIndexKeys(indexFile, arrBooks, FileLookupType.Binary, IndexingLevel.Series);
            DataFile.ReadTBXRecordsByOffsets(dataFile, arrBooksOffsets.ToArray(), ClusterAttributes.None, AddDuplicateCluster);

            return dictClusterCount;
        }
        /// <summary>
        /// Same as ProcessCommonBookGroup, except that records are grouped by TarafID instead of
        /// ID. Motafaq3aleh uses this form, and its keys are later split on '_' to get a cluster
        /// ID.
        /// </summary>
        private static Dictionary<string, ClusterBooks> ProcessCommonBookGroup_withsa7aby(string bookGroup, string indexFile, string dataFile)
        {
            Dictionary<string, ClusterBooks> dictClusterCount = new Dictionary<string, ClusterBooks>();
            DelNotifyBookCluster AddDuplicateCluster = new DelNotifyBookCluster((bookCluster) =>
            {
                    if (!dictClusterCount.ContainsKey(bookCluster.TarafID))
                    {
                        dictClusterCount.Add(bookCluster.TarafID, new ClusterBooks() { TarafID = bookCluster.BHID, BookCount = 1, MokararatCount = bookCluster.MokararatCount });
                    }
                    else
                    {
                        ClusterBooks tempClusterBooks = dictClusterCount[bookCluster.TarafID];
                        tempClusterBooks.MokararatCount += bookCluster.MokararatCount;
                        tempClusterBooks.BookCount += 1;
                        dictClusterCount[bookCluster.TarafID] = tempClusterBooks;
                    }
            });

            string[] arrBooks = bookGroup.Split(',');
            List<int> arrBooksOffsets = DALFS.Helper.OffsetsByIndexKeys(indexFile, arrBooks, FileLookupType.Binary, IndexingLevel.Series);
            DataFile.ReadTBXRecordsByOffsets(dataFile, arrBooksOffsets.ToArray(), ClusterAttributes.None, AddDuplicateCluster);

            return dictClusterCount;
        }
        /// <summary>
        /// Groups a book list's cluster records by cluster ID. It keeps only the first record's
        /// BHID (Key) and the summed MokararatCount (Value). Unlike the ClusterBooks form, it does
        /// not count books.
        /// </summary>
        private static Dictionary<string,KeyValue<string,int>> ProcessBookGroup( string bookGroup, string indexFile, string dataFile)
        {
            Dictionary<string, KeyValue<string, int>> dictClusterCount = new Dictionary<string, KeyValue<string, int>>();
            DelNotifyBookCluster AddDuplicateCluster = new DelNotifyBookCluster((bookCluster) =>
             {
                 if (!dictClusterCount.ContainsKey(bookCluster.ID)) {
                     dictClusterCount.Add(bookCluster.ID, new KeyValue<string, int>(bookCluster.BHID, bookCluster.MokararatCount));
                 }
                  else {
                     KeyValue<string,int> tempMokCount_BHID = dictClusterCount[bookCluster.ID];
                     tempMokCount_BHID.Value += bookCluster.MokararatCount;
                     dictClusterCount[bookCluster.ID] = tempMokCount_BHID;
                 }
             });

            string[] arrBooks = bookGroup.Split(',');
            List<int> arrBooksOffsets = DALFS.Helper.OffsetsByIndexKeys(indexFile, arrBooks, FileLookupType.Binary, IndexingLevel.Series);
            DataFile.ReadTBXRecordsByOffsets(dataFile, arrBooksOffsets.ToArray(), ClusterAttributes.None, AddDuplicateCluster);

            return dictClusterCount;
        }
        /// <summary>
        /// Adds a row for each key found in the books of bookGroup1 but in none of the books of
        /// bookGroup2. Each row carries the key, its cluster ID prefix, the summed MokararatCount,
        /// and the taraf of the first BHID seen. The return value is the number of distinct keys in
        /// bookGroup1, whether or not they were added.
        /// </summary>
        public static int AnfaradBeh(string bookGroup1, string bookGroup2, DS_Main.BookCompareDataTable CurrentTable)
        {
            
            string fileBookIndex = DataPath.BookCluster_BookIDIndexFile;
            string fileData = DataPath.BookClusterTBX;
            Dictionary<string, KeyValue<string, int>> dictClusterCount = ProcessBookGroup_withSa7aby(bookGroup1, fileBookIndex, fileData);
            Dictionary<string, KeyValue<string, int>> dictClusterCount2 = ProcessBookGroup_withSa7aby(bookGroup2, fileBookIndex, fileData);
            DS_Main.BookCompareRow AnfaradBe7ada = null;
            foreach (string key in dictClusterCount.Keys)
            {
                string ClusterID = key.Split('_')[0];
                // Membership is tested on the full TarafID key, so the same cluster ID with a
                // different suffix counts as a different entry.
                if (!dictClusterCount2.ContainsKey(key))
                {
                    AnfaradBe7ada = CurrentTable.NewBookCompareRow();
                    AnfaradBe7ada.ClusterID = ClusterID;
                    AnfaradBe7ada.Sa7abyName = key;
                    int MokarrarSum = dictClusterCount[key].Value;
                    AnfaradBe7ada.MokararatCount = MokarrarSum;
                    AnfaradBe7ada.Taraf =DALFS.Helper.TarafHadithMarfo3ByBHID(dictClusterCount[key].Key);
                    CurrentTable.Rows.Add(AnfaradBe7ada);
                }
            }

            return dictClusterCount.Count;
        }

        /// <summary>
        /// Groups a book list's cluster records by TarafID and keeps the first record's BHID and
        /// the summed MokararatCount. AnfaradBeh calls this once for each group.
        /// </summary>
        private static Dictionary<string,KeyValue<string,int>> ProcessBookGroup_withSa7aby(string bookGroup, string indexFile, string dataFile)
        {
            Dictionary<string, KeyValue<string, int>> dictClusterCount = new Dictionary<string, KeyValue<string, int>>();
            DelNotifyBookCluster AddDuplicateCluster = new DelNotifyBookCluster((bookCluster) =>
            {
                 if (!dictClusterCount.ContainsKey(bookCluster.TarafID)) {
                      dictClusterCount.Add(bookCluster.TarafID, new KeyValue<string, int>(bookCluster.BHID, bookCluster.MokararatCount));
                 }
                  else {
                     KeyValue<string, int> tempMokCount_BHID = dictClusterCount[bookCluster.TarafID];
                     tempMokCount_BHID.Value += bookCluster.MokararatCount;
                     dictClusterCount[bookCluster.TarafID] = tempMokCount_BHID;
                 }
             });

            string[] arrBooks = bookGroup.Split(',');
            List<int> arrBooksOffsets = DALFS.Helper.OffsetsByIndexKeys(indexFile, arrBooks, FileLookupType.Binary, IndexingLevel.Series);
            DataFile.ReadTBXRecordsByOffsets(dataFile, arrBooksOffsets.ToArray(), ClusterAttributes.None, AddDuplicateCluster);

            return dictClusterCount;
        }
        #endregion

        #region Ahadith of Cluster
        /// <summary>
        /// Expects clusterID_sa7abyID in the form "cluster_sa7aby", for example "15_230". A cluster
        /// part that is not numeric makes int.Parse throw, and a value without '_' makes the [1]
        /// index throw. Every hadith of the cluster is read, and rows are added only for hadiths
        /// that come from one of BookIds and whose Sa7abyID list contains the given ID.
        /// </summary>
        public static void ClusterByBookIDs(string clusterID_sa7abyID, string BookIds, DS_Main.ClusterByBookIDsDataTable Table)
        {
            int ClusterID = int.Parse(clusterID_sa7abyID.Split('_')[0]);
            string sa7abyID = clusterID_sa7abyID.Split('_')[1];
            string[] arrBooks = BookIds.Split(',');
            DelNotifyHadith addResultHadith = new DelNotifyHadith((currentHadith) =>
            {
                // Wrapping both sides in commas makes the test match whole IDs only. For example,
                // ID "23" matches ",5,23," but not ",123,".
                if (arrBooks.Contains(currentHadith.BookID) && ("," + currentHadith.Sa7abyID + ",").Contains("," + sa7abyID + ",")) //arrBooks should contain hadith bookid inorder to add it to the table
                {
                    AddBookClusterToDisplay(currentHadith, sa7abyID, Table);
                }
            });

            // Collects the offsets of all hadith records filed under this cluster number in the
            // cluster-number index. The delegate above then filters them.
            List<int> arrClusterHadithOffsets = DALFS.Helper.OffsetsByIndexKey(DataPath.Hadith_CNIndexFile, ClusterID.ToString(), FileLookupType.Binary, IndexingLevel.Series);
            DataFile.ReadTBXRecordsByOffsets(DataPath.HadithTBX, arrClusterHadithOffsets.ToArray(), null, addResultHadith);
        }
        /// <summary>
        /// Copies a hadith's display fields into a new row and lists the narrator names for the
        /// given sa7abyID, which may hold several comma-separated IDs.
        /// </summary>
        private static void AddBookClusterToDisplay(DataEntityLayer.Hadith hadith, string sa7abyID, DS_Main.ClusterByBookIDsDataTable Table)
        {
            DS_Main.ClusterByBookIDsRow objRow = Table.NewClusterByBookIDsRow();
            objRow.BookId = int.Parse(hadith.BookID);
            objRow.BookName = hadith.BookName;
            objRow.Author = hadith.Author;
            objRow.DeathDate = hadith.DeathDate;
            objRow.HID = int.Parse(hadith.HadithID);
            objRow.E7ala = hadith.Ehala;
            objRow.Sa7abyID = sa7abyID;
            // Any exception raised while the names are looked up is caught and discarded, so the
            // row is still added with the fields set so far.
            try
            {
                if (!string.IsNullOrEmpty(sa7abyID))
                {
                    Dictionary<string, string> RowahNames = new Dictionary<string, string>();
                    Rawy.BLL_RowahNames(sa7abyID.Split(','), ref RowahNames);
                    objRow.RawyShohra = "";
                    foreach (string name in RowahNames.Values)
                        objRow.RawyShohra += name + "،";
                    if (RowahNames.Count > 0)
                        objRow.RawyShohra = objRow.RawyShohra.Trim('،');
                    else
                        objRow.RawyShohra = "اسم مبهم";
                }
            }
            catch { };
            objRow.Taraf = hadith.Taraf;
            objRow.E7ala = hadith.Ehala;
            Table.Rows.Add(objRow);
        }
        /// <summary>
        /// Same as the overload above, but uses the hadith's own Sa7abyID list for both the stored
        /// ID and the name lookup.
        /// </summary>
        private static void AddBookClusterToDisplay(DataEntityLayer.Hadith hadith, DS_Main.ClusterByBookIDsDataTable Table)
        {
            DS_Main.ClusterByBookIDsRow objRow = Table.NewClusterByBookIDsRow();
            objRow.BookId = int.Parse(hadith.BookID);
            objRow.BookName = hadith.BookName;
            objRow.Author = hadith.Author;
            objRow.DeathDate = hadith.DeathDate;
            objRow.HID = int.Parse(hadith.HadithID);
            objRow.E7ala = hadith.Ehala;
            objRow.Sa7abyID = hadith.Sa7abyID;
            try
            {
                if (!string.IsNullOrEmpty(hadith.Sa7abyID))
                {
                    Dictionary<string, string> RowahNames = new Dictionary<string, string>();
                    Rawy.BLL_RowahNames(hadith.Sa7abyID.Split(','), ref RowahNames);
                    objRow.RawyShohra = "";
                    foreach (string name in RowahNames.Values)
                        objRow.RawyShohra += name + "،";
                    if (RowahNames.Count > 0)
                        objRow.RawyShohra = objRow.RawyShohra.Trim('،');
                    else
                        objRow.RawyShohra = "اسم مبهم";
                }
            }
            catch { };
                objRow.Taraf = hadith.Taraf;
            Table.Rows.Add(objRow);
        }
      #endregion
        
        #region Book Details
        /// <summary>
        /// Returns the book record whose ID matches through the single-level ID index, or null if
        /// none is found. If several records arrive, the callback keeps the last one.
        /// </summary>
        public static DataEntityLayer.Book BLL_BookDetails(string BookID)
        {
            DataEntityLayer.Book currentBook = null;
            DelNotifyBook getBook = new DelNotifyBook((myBook) =>
            {
                currentBook = myBook;
            });

            DALFS.Helper.FindTypedRecordsByKey(DataPath.BooksTBX, BookID, DataPath.Books_IDIndexFile, FileLookupType.Binary, IndexingLevel.Single, BookAttributes.None, getBook);

            return currentBook;
        }

        /// <summary>
        /// Returns the manuscript record for the ID, or null if none is found. As with
        /// BLL_BookDetails, the callback keeps the last record delivered.
        /// </summary>
        public static Ma5tot BLL_Ma5totDetails(string Ma5totID)
        {
            Ma5tot currentMa5tot = null;
            DelNotifyMa5tot objMa5tot = new DelNotifyMa5tot((myMa5tot) =>
            {
                currentMa5tot = myMa5tot;
            });

            DALFS.Helper.FindTypedRecordsByKey(DataPath.Ma5totTBX, Ma5totID, DataPath.Ma5tot_IDIndexFile, FileLookupType.Binary, IndexingLevel.Single, Ma5totAttributes.None, objMa5tot);

            return currentMa5tot;
        }
        #endregion

        #region GetBooksList
        /// <summary>
        /// Builds a three-column table of every book in file order: "nums" is a 1-based running
        /// counter, "id" is the first tab field and "BookName" is the second.
        /// </summary>
        public static DataTable BLL_Ta3reefatBooksByPriority()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add(new DataColumn() { DataType = System.Type.GetType("System.Int32"), ColumnName = "nums" });
            dt.Columns.Add(new DataColumn() { DataType = System.Type.GetType("System.String"), ColumnName = "BookName", Caption = "BookName" });
            dt.Columns.Add(new DataColumn() { DataType = System.Type.GetType("System.String"), ColumnName = "id" });
            int counter = 1;
            DataRow dr;
            DelNotifyLine getNextLine = new DelNotifyLine((line) =>
            {
                string[] lineParts = line.Split('\t');
                dr = dt.NewRow();
                dr["nums"] = counter;
                // DataTable looks up column names without regard to case when the name is not
                // ambiguous, so "Id" resolves to the "id" column. The parsed int is then converted
                // to that column's string type.
                dr["Id"] = int.Parse(lineParts[0]);
                dr["BookName"] = lineParts[1].Trim();
                dt.Rows.Add(dr);
                counter++;
            });

            DataFile.ReadAllTBXRecords(DataPath.BooksTBX, null, getNextLine);

            return dt;
        }
        /// <summary>
        /// Returns the books whose IDs appear in the comma-separated bookIDs, in the order of the
        /// books file and not the order given. An empty bookIDs returns every book.
        /// </summary>
        public static List<DataEntityLayer.Book> BLL_BooksByPriority(string bookIDs)
        {
            List<DataEntityLayer.Book> List_AllBooks = new List<DataEntityLayer.Book>();
            // Commas are added at both ends so each ID is matched whole. For example, "3,10"
            // becomes ",3,10,", which matches books 3 and 10 but not 1 or 30.
            bookIDs = "," + bookIDs + ",";
            DelNotifyLine getNextChild = new DelNotifyLine((line) =>
            {
                DataEntityLayer.Book currentBook = DALFS.Extensions.ToBook(line, '\t');
                if (bookIDs.Contains("," + currentBook.BookID + ","))
                {
                    List_AllBooks.Add(currentBook);
                }
                else
                {
                    // An empty input becomes ",,", which selects all books.
                    if(bookIDs==",,")
                        List_AllBooks.Add(currentBook);
                }
            });

            DataFile.ReadAllTBXRecords(DataPath.BooksTBX, null, getNextChild);

            return List_AllBooks;
        }
        /// <summary>
        /// Same selection rule as BLL_BooksByPriority, but returns only the book IDs.
        /// </summary>
        public static List<string> BLL_BooksIDByPriority(string bookIDs)
        {
            List<string> List_AllBooks = new List<string>();
            bookIDs = "," + bookIDs + ",";

            DelNotifyLine getNextChild = new DelNotifyLine((line) =>
            {
                DataEntityLayer.Book currentBook = DALFS.Extensions.ToBook(line, '\t');
                if (bookIDs.Contains("," + currentBook.BookID + ",") || bookIDs == ",,")
                {
                    List_AllBooks.Add(currentBook.BookID);
                }
            });

            DataFile.ReadAllTBXRecords(DataPath.BooksTBX, null, getNextChild);

            return List_AllBooks;
        }
        #endregion

        #region GetAthar
        /// <summary>
        /// Pulls the passage of HadithID, from the "$ID" marker to the next "*", out of the text
        /// HadithText takes from its page.
        /// </summary>
        public static string GetAtharString(string BookID, string HadithID)
        {
            string PageText = HadithText(BookID, HadithID);
            // Unlike in HadithText, this pattern has no Singleline option. That is why line breaks
            // are replaced with the markers "#n" and "#r" first, so that "." can cross them, and
            // restored after the match.
            Regex objPat = new Regex(@"\$" + HadithID + "[^0-9].*?" + @"\*");
            PageText = PageText.Replace("\n", "#n");
            PageText = PageText.Replace("\r", "#r");
            Match objMatch = objPat.Match(PageText);
            // If nothing matches, Value is empty, so the method returns "".
            string strAthar = objMatch.Value;
            
            strAthar = strAthar.Replace("#n", "\n");
            strAthar = strAthar.Replace("#r", "\r");

            return strAthar;
        }
        #endregion

        #region Sa7aba Part of Masdar
        /// <summary>
        /// Reads the source record whose key is MasdarId and returns its raw line. It returns ""
        /// when nothing is found, and if several lines arrive the callback keeps the last one.
        /// </summary>
        public static string MasdarInfo(int MasdarId)
        {
            string strLine = "";
            DelNotifyLine getNextLine = new DelNotifyLine((line) =>
            {
                strLine = line;
            });

            List<string> keys = new List<string>(1);
            keys.Add(MasdarId.ToString());
            DataFile.ReadTBXRecordsByKeys(DataPath.MasdarTBX, 0, keys, FileLookupType.Binary, null, true, getNextLine);
            return strLine;
        }


        #endregion

        #region Page Of Books
        /// <summary>
        /// Returns a page's text from the book's own binary file, looked up by page number in that
        /// book's page index.
        /// </summary>
        public static string GetPage(string BookID, string PageID)
        {
            return DALFS.Helper.FindRecordByKey(DataPath.Book_BinaryFile(BookID), PageID, DataPath.Book_PageNumberIndexFile(BookID));
        }

        #endregion

        #region Search in Books

        #region Commons
        /// <summary>
        /// Depth-first search for a chain of LevelCount words from the view, starting at CurrWord.
        /// A word can join the chain only if it is not yet visited and its rank distance from the
        /// current word passes the delta test. The method returns true as soon as a word is
        /// accepted at the last level.
        /// </summary>
        private static bool CheckPath(DataView dvTempTable, CurrentWord CurrWord, int LevelCount, int CurrLevel, int InputDelta, List<string> lstVisitedWords)
        {
            DataRowView dvRow = null;
            string NewWord = "";
            string LastWord = CurrWord.Value;
            int[] ArrWordDeltas = new int[dvTempTable.Count];
            InitDeltaArray(CurrWord.Rank, dvTempTable, ArrWordDeltas);
            for (int LevelWordsCount = 0; LevelWordsCount < ArrWordDeltas.Length; LevelWordsCount++)
            {
                dvRow = dvTempTable[LevelWordsCount];
                NewWord = dvRow[2].ToString();
                // InputDelta -1 means no distance limit. A delta of -1 means the row has the same
                // rank as the current word, and such rows are never taken. For example, with a
                // current rank of 5 and InputDelta 1, rank 7 (delta 1) passes, while rank 9 (delta
                // 3) fails.
                if ((InputDelta == -1 || ArrWordDeltas[LevelWordsCount] <= InputDelta) && ArrWordDeltas[LevelWordsCount] != -1 && !lstVisitedWords.Contains(NewWord))
                {
                    if (CurrLevel == LevelCount - 1)
                        return true;

                    // The visited list grows by the current word, LastWord. The test above checks
                    // NewWord against this list.
                    lstVisitedWords.Add(LastWord);
                    CurrWord = new CurrentWord(NewWord, (int)dvRow[3]);
                    // Every sibling in this loop is tried at the next level, and a branch that
                    // fails frees the word it marked.
                    if (CheckPath(dvTempTable, CurrWord, LevelCount, CurrLevel + 1, InputDelta, lstVisitedWords))
                        return true;
                    lstVisitedWords.Remove(LastWord);
                }
            }

            return false;
        }
        /// <summary>
        /// Fills one entry for each row of the view, in the same order in which CheckPath indexes
        /// dvTempTable. Each entry is the rank gap to the current word minus one.
        /// </summary>
        private static void InitDeltaArray(int CurrentWordRank, DataView dvTempTable, int[] ArrWordDeltas)
        {
            int LevelWordsCount = 0;
            int Delta=0;
            foreach (DataRowView dvSearchRow in dvTempTable)
            {
                Delta = Math.Abs((int)dvSearchRow.Row["WordRank"] - CurrentWordRank);
                // Pre-decrement: a gap of 1 (adjacent words) stores 0, and a gap of 0 stores -1,
                // which CheckPath rejects.
                ArrWordDeltas[LevelWordsCount] =--Delta;
                LevelWordsCount++;
            }
        }

        #endregion

        #region MasdarDetails
        /// <summary>
        /// Adds one row per record of the source file, in file order, with a 1-based counter. The
        /// first four tab fields are the ID, reference name, book name and category. A non-numeric
        /// first field makes int.Parse throw.
        /// </summary>
        public static void MasdarDetails(DS_Main.MasdarDetailsDataTable MasdardetailsTable)
        {
            int counter = 1;
            DelNotifyLine AddMasdarDet = new DelNotifyLine((line) =>
            {
                string[] LineParts = line.Split('\t');
                DS_Main.MasdarDetailsRow objRow = MasdardetailsTable.NewMasdarDetailsRow();
                objRow.Counter = counter;
                objRow.ID = int.Parse(LineParts[0]);
                objRow.Marge3Name = LineParts[1];
                objRow.BookShohra = LineParts[2];
                objRow.Category = LineParts[3];
                MasdardetailsTable.Rows.Add(objRow);
                counter++;
            });

            DataFile.ReadAllTBXRecords(DataPath.MasdarTBX, null, AddMasdarDet);
        }
        #endregion

        #region Book Categories
        /// <summary>
        /// An empty CatId lists every book. Any other value reads only the books filed under that
        /// category in the category index.
        /// </summary>
        public static void BLL_GeneralBookCategories(string CatId, DS_Main.BookDataTable Table)
        {
            DelNotifyLine AddBook = new DelNotifyLine((line) =>
            {
                InsertBookData(Table, line);
            });

            if (CatId == "")
                DataFile.ReadAllTBXRecords(DataPath.BooksTBX, null, AddBook);
            else
                DALFS.Helper.FindRecordsByKey(DataPath.BooksTBX, CatId, DataPath.Books_CategoryIDIndexFile, IndexingLevel.Single, AddBook);
        }
        /// <summary>
        /// Parses one tab-separated book line into a row. The category name comes from a separate
        /// lookup in the category file.
        /// </summary>
        private static void InsertBookData(DS_Main.BookDataTable Table, string line)
        {
            DataEntityLayer.Book objBook = DALFS.Extensions.ToBook(line, '\t');

            DS_Main.BookRow objRow = Table.NewBookRow();
            objRow.BookID = objBook.BookID;
            objRow.BookName = objBook.BookName;
            objRow.Author = objBook.Author;
            objRow.DeathDate = objBook.DeathDate;
            
            objRow.CatID = objBook.CategoryID;
            // Takes the second tab field of the category record. If the lookup returns a line with
            // no tab, the [1] index throws.
            objRow.CatName = DALFS.Helper.FindRecordByKey(DataPath.CategoryTBX, objBook.CategoryID, DataPath.Category_IDIndexFile).Split('\t')[1];

            objRow.AhadithCount = objBook.HadithCount;
            objRow.IsPrinted = objBook.IsPrinted;

            Table.Rows.Add(objRow);
        }
        #endregion

        #region Book centuries
        /// <summary>
        /// "-1" lists every book. Any other value is looked up in the centuries index.
        /// </summary>
        public static void BLL_BooksByCenturies(string Cen, DS_Main.BookDataTable Table)
        {
            DelNotifyLine AddBook = new DelNotifyLine((line) =>
            {
                InsertBookData(Table, line);
            });

            if (Cen == "-1")
                DataFile.ReadAllTBXRecords(DataPath.BooksTBX, null, AddBook);
            else
                DALFS.Helper.FindRecordsByKey(DataPath.BooksTBX, Cen, DataPath.Books_CenturiesIDIndexFile, IndexingLevel.Single, AddBook);
        }
        #endregion

        #region Page number

        /// <summary>
        /// Finds the hadith's page through the book's hadith-to-page index, then extracts the
        /// passage from "$" followed by the ID up to the next "*". It returns "" when the hadith
        /// has no page or the pattern does not match.
        /// </summary>
        public static string HadithText(string BookID, string hadithID)
        {
            // The index value is used as the page number itself, and -1 means the key is absent.
            string pageNumber = SingleIndexFile.OffsetOfKey(hadithID, DataPath.Book_HadithPageNumberFile(BookID)).ToString();
            if (pageNumber == "-1")
                return string.Empty;

            string PageText = GetPage(BookID, pageNumber);

            // "[^0-9]" after the ID stops "$12" from matching inside "$123", and Singleline lets
            // "." cross line breaks, as in GetAtharString.
            Regex objPat = new Regex(@"\$" + hadithID + "[^0-9].*?" + @"\*", RegexOptions.Singleline);
            Match objMatch = objPat.Match(PageText);

            return objMatch.Value;
        }
        #endregion

        #region SearchDisplayBlocks
        public static string BLL_BlockTextByBlockID(int BlockID)
        {
            return "";
        }
        #endregion

        #region search query
        /// <summary>
        /// Searches each selected book in priority order and appends one row to tblBlocks for each
        /// matched block. displayDel, if given, is called with the book and its index before that
        /// book is searched. It is called through DynamicInvoke, so its parameter types are only
        /// checked at run time.
        /// </summary>
        public static void EnumerateBookBlocks(HadithSearchInput objSearch, Delegate displayDel, DS_Main.BlockDataTable tblBlocks)
        {
            DelDisplayBookMatches displayBlocks = new DelDisplayBookMatches((bookMatches) =>
            {
                KeywordBlockType eachBlockType = null;
                KeywordPageBlocks eachPageBlocks = null;
                KeywordBlockRanks eachBlocks = null;
                DS_Main.BlockRow objRow = null;

                // Row IDs continue from the last row already in the table, so they stay sequential
                // across books and across repeated calls on the same table.
                int id = 0;
                string blockType = "";
                if (tblBlocks.Rows.Count > 0)
                    id = ((DS_Main.BlockRow)tblBlocks.Rows[tblBlocks.Rows.Count - 1]).ID;

                for (int iBlockType = 0; iBlockType < bookMatches.BlockTypes.Count; iBlockType++)
                {
                    eachBlockType = bookMatches.BlockTypes[iBlockType];
                    for (int iPageBlocks = 0; iPageBlocks < eachBlockType.PageBlocks.Count; iPageBlocks++)
                    {
                        eachPageBlocks = eachBlockType.PageBlocks[iPageBlocks];
                        for (int iBlocks = 0; iBlocks < eachPageBlocks.BlockRanks.Count; iBlocks++)
                        {
                            eachBlocks = eachPageBlocks.BlockRanks[iBlocks];
                            // A block with no hadith number arrives as "-1". It is blanked here
                            // and then stored as BlockID 0.
                            if (eachBlocks.HadithNumber == "-1")
                                eachBlocks.HadithNumber = "";

                            objRow = tblBlocks.NewBlockRow();
                            blockType = BlockTypeArabicText(eachBlockType.BlockType);

                            objRow.ID = ++id;
                            // The book record is read again for each block, so every row of a book
                            // shares its name and author.
                            DataEntityLayer.Book currentBook = BLL_BookDetails(bookMatches.BookID);
                            objRow.BookName = currentBook.BookName;
                            objRow.BookAuthor = currentBook.Author;
                            objRow.BookID = bookMatches.BookID;
                            objRow.BlockGenre = blockType;
                            objRow.PageNumber = eachPageBlocks.PageNumber;
                            objRow.BlockType = (byte)eachBlockType.BlockType;

                            if (eachBlocks.HadithNumber != string.Empty)
                                objRow.BlockID = int.Parse(eachBlocks.HadithNumber);
                            else
                                objRow.BlockID = 0;

                            switch (eachBlockType.BlockType)
                            {
                                case BlockType.Hadith:
                                    {
                                         // The hadith record is looked up by the key
                                         // "BookID_BlockID". If it is not found, the ehala comes
                                         // from Hadith.E7alaByBHID and the block number stands in
                                         // for the hadith number.
                                         DataEntityLayer.Hadith currentHadith = DALFS.Extensions.ToHadith(DALFS.Helper.FindRecordByKey(DataPath.HadithTBX, objRow.BookID + "_" + objRow.BlockID, DataPath.Hadith_BHIDIndexFile, 0), '\t',0);
                                         objRow.HadithTaraf = DALFS.Helper.TarafBookByBHID(objRow.BookID + "_" + objRow.BlockID, BlockType.Hadith);
                                        if (currentHadith != null)
                                        {
                                            objRow.HadithEhala = currentHadith.Ehala;
                                            objRow.HadithNumber = currentHadith.HadithID;
                                        }
                                        else
                                        {
                                            objRow.HadithEhala = Hadith.E7alaByBHID(objRow.BookID + "_" + objRow.BlockID);
                                            objRow.HadithNumber = objRow.BlockID.ToString();
                                        }
                                       
                                    }
                                    break;
                                case BlockType.Mawquf:
                                    objRow.HadithTaraf = DALFS.Helper.TarafBookByBHID(objRow.BookID + "_" + objRow.BlockID, BlockType.Mawquf);
                                    break;
                                case BlockType.Maqtu3:
                                    objRow.HadithTaraf = DALFS.Helper.TarafBookByBHID(objRow.BookID + "_" + objRow.BlockID, BlockType.Maqtu3);
                                    break;
                                case BlockType.OutHadith:
                                    // Blocks outside hadiths are keyed by page number instead of
                                    // block number.
                                    objRow.HadithTaraf =DALFS.Helper.TarafBookByBHID(objRow.BookID + "_" + objRow.PageNumber, BlockType.OutHadith);
                                    break;
                                case BlockType.Text:
                                    break;
                                default:
                                    break;
                            }

                            tblBlocks.Rows.Add(objRow);
                        }
                    }
                }
            });

            // The list is computed once from the caller's BookIDs, before the loop below
            // overwrites that field.
            List<DataEntityLayer.Book> allIncludedBooks = BLL_BooksByPriority(objSearch.BookIDs);
            for (int iBook = 0; iBook < allIncludedBooks.Count; iBook++)
            {
                DataEntityLayer.Book includedBook = allIncludedBooks[iBook];
                if (displayDel != null)
                    displayDel.DynamicInvoke(includedBook, iBook);

                // GetBookMatches reads the book to search from objSearch.BookIDs, so it is set to
                // a single book before each call. After the loop, the caller's object holds the
                // last book's ID and name.
                objSearch.BookIDs = includedBook.BookID.ToString();
                objSearch.BookNames = includedBook.BookName;

                GetBookMatches(objSearch, displayBlocks);
            }
        }

        /// <summary>
        /// Searches each selected book and appends a takhreeg row for each matched hadith. Blocks
        /// whose record is missing are dropped. With EhalaType.E7ala, hadiths that have no ehala
        /// are dropped as well.
        /// </summary>
        public static void EnumerateBookAhadith(HadithSearchInput objSearch, EhalaType ehalaType, DS_Main.TakhreegDataTable tblTakhreeg)
        {
            string currentBookName = "";
            string currentAuthor = "";
            string currentTakhreeg = "";
            // The callback reads currentBookName, currentAuthor and currentTakhreeg through the
            // closure. The loop below sets them before each GetBookMatches call, so every row gets
            // the current book's values.
            DelDisplayBookMatches displayBooks = new DelDisplayBookMatches((bookMatches) =>
            {
                KeywordBlockType eachBlockType = null;
                KeywordPageBlocks eachPageBlocks = null;
                KeywordBlockRanks eachBlocks = null;
                DS_Main.TakhreegRow objRow = null;

                // IDs continue from the last row in the table, as in EnumerateBookBlocks.
                int id = 0;
                if (tblTakhreeg.Rows.Count > 0)
                    id = ((DS_Main.TakhreegRow)tblTakhreeg.Rows[tblTakhreeg.Rows.Count - 1]).ID;

                for (int iBlockType = 0; iBlockType < bookMatches.BlockTypes.Count; iBlockType++)
                {
                    eachBlockType = bookMatches.BlockTypes[iBlockType];
                    for (int iPageBlocks = 0; iPageBlocks < eachBlockType.PageBlocks.Count; iPageBlocks++)
                    {
                        eachPageBlocks = eachBlockType.PageBlocks[iPageBlocks];
                        for (int iBlocks = 0; iBlocks < eachPageBlocks.BlockRanks.Count; iBlocks++)
                        {
                            eachBlocks = eachPageBlocks.BlockRanks[iBlocks];
                            if (eachBlocks.HadithNumber == "-1")
                                eachBlocks.HadithNumber = "";

                            objRow = tblTakhreeg.NewTakhreegRow();
                            objRow.BookID = bookMatches.BookID;
                            objRow.HID = eachBlocks.HadithNumber;
                            DataEntityLayer.Hadith currentHadith = DALFS.Extensions.ToHadith(DALFS.Helper.FindRecordByKey(DataPath.HadithTBX, objRow.BookID + "_" + objRow.HID, DataPath.Hadith_BHIDIndexFile, 0), '\t', 0);
                            // Blocks with no hadith record are dropped.
                            if (currentHadith == null)
                                continue;


                            if (ehalaType == EhalaType.E7ala && string.IsNullOrEmpty((currentHadith.Ehala)))
                            {
                                continue;
                            }

                            objRow.E7ala = currentHadith.Ehala;
                           
                            objRow.BookName = currentBookName;
                            objRow.Author = currentAuthor;
                            objRow.Takhreeg = currentTakhreeg;
                                objRow.Taraf = DALFS.Helper.TarafBookByBHID(objRow.BookID + "_" + objRow.HID, BlockType.Hadith);
                            objRow.ID = ++id;
                            tblTakhreeg.Rows.Add(objRow);
                        }
                    }
                }
            });

            List<DataEntityLayer.Book> allBooks = BLL_BooksByPriority(objSearch.BookIDs);
            foreach (DataEntityLayer.Book currentBook in allBooks)
            {
                // As in EnumerateBookBlocks, each book is searched by rewriting the caller's
                // objSearch.BookIDs.
                objSearch.BookIDs = currentBook.BookID.ToString();
                currentBookName = currentBook.BookName;
                currentAuthor = currentBook.Author;
                currentTakhreeg = currentBook.Takhreeg;

                GetBookMatches(objSearch, displayBooks);
            }
        }

        #region Display ahadith
        /// <summary>
        /// Searches one book, named by objSearch.BookIDs, and calls objDel at most once. It stops
        /// early if any keyword is missing from the book's word list or has no matching lines.
        /// </summary>
        private static void GetBookMatches(HadithSearchInput objSearch, DelDisplayBookMatches objDel)
        {
            string bookID = objSearch.BookIDs;  
            string[] arrKeywordContextBlocks;
            // The keywords present in the book, one slot per keyword
            string[] arrTargetWords;
            // Fails when the book has no lookup file, or when any keyword, or every alternative of
            // a comma-separated keyword, is missing from it.
            bool flagAllExist = CheckAllKewordsExist(bookID, objSearch.Keywords, out arrTargetWords);
            if (!flagAllExist)
            {
                return;
            }

            string currentKeywords = "";

            String[] arrPageMatches = new string[objSearch.Keywords.Length];
            // arrTargetWords.Length==objSearch.Keywords.Length
            for (int i = 0; i < arrTargetWords.Length; i++)
            {
                currentKeywords = arrTargetWords[i];

                // Each slot holds the words of one keyword that the book contains, with
                // alternatives comma-separated. Their match lines are merged by UnifyList into one
                // line for each keyword.
                arrKeywordContextBlocks = Extensions.FindKeywordMatchingLines(currentKeywords, bookID);
                arrPageMatches[i] = UnifyList(arrKeywordContextBlocks);
                if (arrPageMatches[i] == "")
                    return;
            }
            GetKeywordsMatches(arrPageMatches, objSearch, objDel);
        }
        #endregion 
        /// <summary>
        /// Each line must be "keyword&lt;TAB&gt;data". Each line is parsed with the previous line's
        /// result passed along, and only the result of the last line reaches objDel. The method
        /// returns without calling objDel if any line is malformed or leaves no block types.
        /// </summary>
        private static void GetKeywordsMatches(string[] arrMatchLines, HadithSearchInput objSearch, DelDisplayBookMatches objDel)
        {
            KeywordMatches bookMatches = null;
            string[] lineParts = null;
            
            foreach (string line in arrMatchLines)
            {
                lineParts = line.Split('\t');
                if (lineParts.Length != 2)
                { return; }

                    // The previous KeywordMatches is passed in so that InitLineMatch can run
                    // Extensions.CompareTo against it before returning.
                    bookMatches = InitLineMatch(lineParts, objSearch, bookMatches);
                    if (bookMatches == null || bookMatches.BlockTypes.Count == 0)
                        return;
            }
            objDel(bookMatches);
        }
        /// <summary>
        /// Parses a match line's data, which has the form "$code:page#hid*r1,r2|hid*r3^page#...".
        /// For example, "$2:15#7*3,4|8*9^16#-1*2" yields block type Hadith with page 15 (block 7
        /// with ranks 3 and 4, block 8 with rank 9) and page 16 (block -1 with rank 2).
        /// </summary>
        private static KeywordMatches InitLineMatch(string[] arrLineParts, HadithSearchInput objSearch, KeywordMatches latestMatch)
        {
            KeywordMatches bookMatches = new KeywordMatches()
            {
                Keyword = arrLineParts[0],
                BookID = objSearch.BookIDs
            };

            string lineBlockData = arrLineParts[1];
            // Splitting on '$' with RemoveEmptyEntries makes the leading '$' harmless. A line with
            // no block types returns null, and the caller then stops.
            string[] arrBlockTypes = lineBlockData.Split(new char[] { '$' }, StringSplitOptions.RemoveEmptyEntries);
            if (arrBlockTypes.Length == 0 || arrBlockTypes[0] == "")
            {
                return null;
            }

            string[] arrBlockTypeParts = null;
            // CountBlockType only sets the starting capacity of the list. Entries that are
            // malformed, filtered out or have no pages are skipped.
            List<KeywordBlockType> lstBlockTypeMatches = new List<KeywordBlockType>(objSearch.CountBlockType);
            KeywordBlockType currentBlockType = null;
            foreach (string blockType in arrBlockTypes)
            {
                arrBlockTypeParts = blockType.Split(':');
                if (arrBlockTypeParts.Length != 2)
                {
                    continue;
                }

                if (!BlockTypeExists(arrBlockTypeParts[0], objSearch))
                {
                    continue;
                }
                currentBlockType = InitBlockTypeMatches(arrBlockTypeParts);
                if (currentBlockType == null || currentBlockType.PageBlocks.Count == 0)
                    continue;

                lstBlockTypeMatches.Add(currentBlockType);
            }
            lstBlockTypeMatches.TrimExcess();
            
            bookMatches.BlockTypes = lstBlockTypeMatches;
          

            if (latestMatch != null)
            {
                Extensions.CompareTo(bookMatches, latestMatch, objSearch);
            }

            return bookMatches;
        }
        /// <summary>
        /// Maps a numeric block-type code to the search's BlockType flags. BlockType.None means no
        /// filter. Unknown codes are rejected, so InitBlockTypeMatches only ever parses the codes
        /// listed here. The cases must match DetectBlockTypeEnumeration.
        /// </summary>
        private static bool BlockTypeExists(string blockType, HadithSearchInput objSearch)
        {
            switch (blockType)
            {
                // For example, if objSearch.BlockType has Hadith and Mawquf set, codes 2, 3 and 5
                // pass, while codes 0 and 8 do not.
                case "0":
                    if (objSearch.BlockType == BlockType.None 
                        || (objSearch.BlockType & BlockType.OutHadith) == BlockType.OutHadith)
                        return true;

                    break;
                case "3":
                    if (objSearch.BlockType == BlockType.None 
                        || (objSearch.BlockType & BlockType.Mawquf) == BlockType.Mawquf)
                        return true;

                    break;
                case "8":
                    if (objSearch.BlockType == BlockType.None 
                        || (objSearch.BlockType & BlockType.Maqtu3) == BlockType.Maqtu3)
                        return true;

                    break;
                case "2":
                case "5":
                    if (objSearch.BlockType == BlockType.None 
                        || (objSearch.BlockType & BlockType.Hadith) == BlockType.Hadith)
                        return true;

                    break;
                default:
                    break;
            }

            return false;
        }
        /// <summary>
        /// Builds one block type's pages from "code:pages". It returns null when there are no
        /// pages. Pages without exactly one '#', or with no blocks, are left out.
        /// </summary>
        private static KeywordBlockType InitBlockTypeMatches(string[] arrBlockTypeParts)
        {
            // The code is numeric here, because BlockTypeExists accepts only 0, 2, 3, 5 and 8.
            int blockTypeCode = int.Parse(arrBlockTypeParts[0]);
            BlockType blockTypeEnumeration = DetectBlockTypeEnumeration(blockTypeCode);

            KeywordBlockType blockTypeMatches = new KeywordBlockType()
            {
                BlockType = blockTypeEnumeration,
            };

            string[] arrPageBlocksParts = null;
            string[] arrPageBlocks = arrBlockTypeParts[1].Split(new char[] { '^' }, StringSplitOptions.RemoveEmptyEntries);
            if (arrPageBlocks.Length == 0 || arrPageBlocks[0] == "")
                return null;
            List<KeywordPageBlocks> lstPageBlocks = new List<KeywordPageBlocks>(arrPageBlocks.Length);
            KeywordPageBlocks currentPageBlock = null;
            foreach (string PageBlock in arrPageBlocks)
            {
                arrPageBlocksParts = PageBlock.Split('#');
                if (arrPageBlocksParts.Length != 2)
                {
                    continue;
                }
                
                currentPageBlock = InitPageMatches(arrPageBlocksParts);
                if (currentPageBlock == null || currentPageBlock.BlockRanks.Count == 0)
                    continue;

                lstPageBlocks.Add(currentPageBlock);
            }
            lstPageBlocks.TrimExcess();

            blockTypeMatches.PageBlocks = lstPageBlocks;

            return blockTypeMatches;
        }
        /// <summary>
        /// Builds a page from "page#blocks". The page number stays a string, and blocks are
        /// separated by '|'. It returns null when there is no block text. Blocks without exactly
        /// one '*', or with no ranks, are left out.
        /// </summary>
        private static KeywordPageBlocks InitPageMatches(string[] arrPageBlocksParts)
        {
            KeywordPageBlocks pageBlocksMatches = new KeywordPageBlocks()
            {
                PageNumber = arrPageBlocksParts[0]
            };

            string[] arrBlocks = null;
            string[] arrBlocksMatches = arrPageBlocksParts[1].Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            if (arrBlocksMatches.Length == 0 || arrBlocksMatches[0] == "")
                return null;
            List<KeywordBlockRanks> lstBlocksMatches = new List<KeywordBlockRanks>(arrBlocksMatches.Length);
            KeywordBlockRanks currentKeywordBlockRanks = null;
            foreach (string blockMatches in arrBlocksMatches)
            {
                arrBlocks = blockMatches.Split('*');
                if (arrBlocks.Length != 2)
                {
                    continue;
                }

                currentKeywordBlockRanks = InitBlockMatches(arrBlocks);
                if (currentKeywordBlockRanks == null || currentKeywordBlockRanks.KeywordRanks.Count == 0)
                    continue;

                lstBlocksMatches.Add(currentKeywordBlockRanks);
            }

            pageBlocksMatches.BlockRanks = lstBlocksMatches;

            return pageBlocksMatches;
        }
        /// <summary>
        /// Builds a block from "hid*ranks", where ranks are comma-separated word positions. It
        /// returns null when there are none. A rank that is not an integer makes int.Parse throw.
        /// </summary>
        private static KeywordBlockRanks InitBlockMatches(string[] arrBlockRanksParts)
        {
            KeywordBlockRanks keywordBlockRanks = new KeywordBlockRanks()
            {
                HadithNumber = arrBlockRanksParts[0]
            };

            string[] arrBlockRanks = arrBlockRanksParts[1].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (arrBlockRanks.Length == 0 || arrBlockRanks[0] == "")
                return null;
            List<int> lstKeywordRanks = new List<int>(arrBlockRanks.Length);
            foreach (string keywordRank in arrBlockRanks)
            {
                lstKeywordRanks.Add(int.Parse(keywordRank));
            }

            keywordBlockRanks.KeywordRanks = lstKeywordRanks;

            return keywordBlockRanks;
        }
        /// <summary>
        /// Codes 2 and 5 both map to Hadith, and any code not listed maps to None.
        /// </summary>
        private static BlockType DetectBlockTypeEnumeration(int blockTypeValue)
        {
            switch (blockTypeValue)
            {
                case 0:
                    return BlockType.OutHadith;

                case 3:
                    return BlockType.Mawquf;

                case 8:
                    return BlockType.Maqtu3;

                case 2:
                case 5:
                    return BlockType.Hadith;

                default:
                    return BlockType.None;
            }
        }
        /// <summary>
        /// Reads the book's search lookup file as comma-separated words and checks every keyword
        /// against it. A keyword containing commas is a set of alternatives, and only the
        /// alternatives present are kept. For example, "a,b,c" in a book that has b and c gives
        /// "b,c". A missing file returns false and leaves arrTargetWords null.
        /// </summary>
        private static bool CheckAllKewordsExist(string bookID, string[] arrKeywords, out string[] arrTargetWords)
        {
            arrTargetWords = null;
            if (!File.Exists(DataPath.SearchLoopUpBookFile(bookID)))
                return false;

            using (StreamReader reader = new StreamReader(DataPath.SearchLoopUpBookFile(bookID), Encoding.UTF8))
            {
                arrTargetWords = new string[arrKeywords.Length];
                // Commas are added at both ends so that every word, including the first and last,
                // can be matched whole as ",word,".
                string bookContents = "," + reader.ReadToEnd() + ",";
                string[] arrKeywordWords = null;
                StringBuilder commaSeparatedKeywordWords = null;
                string keywordWord = "";
                for (int i = 0; i < arrKeywords.Length; i++)
                {
                    keywordWord = arrKeywords[i];
                    // If no alternative is found, the check fails at once, and the slots still
                    // unfilled stay null.
                    if (keywordWord.Contains(','))
                    {
                        commaSeparatedKeywordWords = new StringBuilder();
                        arrKeywordWords = keywordWord.Split(',');
                        foreach (string currentWord in arrKeywordWords)
                        {
                            if (bookContents.Contains("," + currentWord + ","))
                            {
                                commaSeparatedKeywordWords.Append("," + currentWord);
                            }
                        }
                        if (commaSeparatedKeywordWords.Length == 0)
                            return false;

                        arrTargetWords[i] = commaSeparatedKeywordWords.ToString().TrimStart(',');
                    }
                    else
                    {
                        if (!bookContents.Contains("," + keywordWord + ","))
                            return false;

                        arrTargetWords[i] = keywordWord;
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Gives the Arabic label shown in the BlockGenre column. Text, None and any other value
        /// get "".
        /// </summary>
        private static string BlockTypeArabicText(BlockType blockType)
        {
            switch (blockType)
            {
                case BlockType.Hadith:
                    return "مرفوع أو قدسي";

                case BlockType.Mawquf:
                    return "موقوف";

                case BlockType.Maqtu3:
                    return "مقطوع";

                case BlockType.OutHadith:
                    return "خارج الأحاديث";

                default:
                    return "";
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Selects the comparison: B1_B2 lists keys found only in G1, B2_B1 lists keys found only
        /// in G2, and Intersect lists keys shared by all books. Any other type returns 0 and leaves
        /// the table untouched.
        /// </summary>
        public static int Compare(string G1, string G2, Zwa2dType CurrentType, DS_Main.BookCompareDataTable currentTable)
        {
            switch (CurrentType)
            {
                case Zwa2dType.B1_B2:
                    return Book.AnfaradBeh(G1, G2, currentTable);

                case Zwa2dType.Intersect:
                    return Book.Motafaq3aleh(G1, G2, currentTable);

                case Zwa2dType.B2_B1:
                    return Book.AnfaradBeh(G2, G1, currentTable);

                default:
                    return 0;
            }
        }
        /// <summary>
        /// Uses the same dispatch as Compare. AnfaradBeh and Motafaq3aleh already group by TarafID.
        /// </summary>
        public static int Compare_withSa7aby(string G1, string G2, Zwa2dType CurrentType, DS_Main.BookCompareDataTable currentTable)
        {
            switch (CurrentType)
            {
                case Zwa2dType.B1_B2:
                    return Book.AnfaradBeh(G1, G2, currentTable);

                case Zwa2dType.Intersect:
                    return Book.Motafaq3aleh(G1, G2, currentTable);

                case Zwa2dType.B2_B1:
                    return Book.AnfaradBeh(G2, G1, currentTable);

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Returns the page number from the book's hadith-page index as a string, or "-1" if the
        /// hadith is not indexed. This is the same lookup as the first step of HadithText.
        /// </summary>
        public static string PageNumberByHadithID(string BookID, string hadithID)
        {
            return SingleIndexFile.OffsetOfKey(hadithID, DataPath.Book_HadithPageNumberFile(BookID)).ToString();
        }

        /// <summary>
        /// Delegates directly to DALFS.Helper.MosanefByBookID.
        /// </summary>
        public static string MosanefByBookID(string bookID)
        { 
           return   DALFS.Helper.MosanefByBookID(bookID);
        }
    }
}
