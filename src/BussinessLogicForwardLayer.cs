/*
 * Serves the presentation layer with book pages, author details and word-dictionary lookups, read
 * from indexed text and binary data files. BookDisplay pages through a whole book: setting BookID
 * derives the data file paths, the maxima are read lazily from index headers, and page requests
 * validate and store the current page number. The hadith-type and hokm-type subclasses page
 * through one category of hadiths instead. They build each virtual page by collecting its hadith
 * IDs from a category file and cutting each hadith's text out of the whole-book pages. Mosanef
 * fills an author table, and WordBussinessLogic resolves a word to its roots, then reads
 * dictionary entries or related words indexed by those roots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DataAccessLayer;
using DataEntityLayer;
using System.IO;
using Word = Microsoft.Office.Interop.Word;
using DALFS;
using System.Reflection;
using System.Text.RegularExpressions;

namespace BussinessLogicForwardLayer
{
    public static class Deployment
    {
        /// <summary>
        /// Passes both arguments unchanged to the data access layer.
        /// </summary>
        public static void AttachDB(string databaseName, string databaseDirectory)
        {
            DatabaseOps.AttachDatabase(databaseName, databaseDirectory);
        }
    }
    /// <summary>
    /// Holds a reading position in one book and returns page text by page number or by hadith ID;
    /// every assignment to the current page is checked against 1 to the loaded maximum.
    /// </summary>
    public class BookDisplay
    {

        /// <summary>
        /// Leaves BookID at "0" without running its setter, so the file paths stay null until a
        /// subclass constructor assigns BookID.
        /// </summary>
        public BookDisplay()
        {

        }
        public BookDisplay(string bookID)
        {
            // BookID must be set first, since its setter builds the index paths that the two
            // maxima are read from.
            BookID = bookID;
            _ = MaxHadithNumber;
            // The values are discarded; only the lazy loading done by the getters matters here.
            _ = MaxPageNumber;

        }
        public BookDisplay(string bookID, string pageNumber)
        {
            BookID = bookID;
            _ = MaxHadithNumber;
            _ = MaxPageNumber;
            // Assigned after the maxima load because the setter checks against the loaded maximum;
            // an out-of-range page throws from the constructor.
            CurrentPageNumber = pageNumber; 
        }
        /// <summary>
        /// These three paths are derived only in the BookID setter and are read by the page and
        /// maxima lookups.
        /// </summary>
        protected string _pageNumberIndexFilePath;
        protected string _hadithNumberIndexFilePath;
        protected string _bookFile;
        string _bookID ="0";
        public virtual string  BookID
        {
            get
            { return _bookID; }
            // Subclass overrides call this setter first and then derive their own category paths.
            protected set
            {
                _bookID = value;
                _bookFile = DataPath.Book_BinaryFile(_bookID);
                _pageNumberIndexFilePath = DataPath.Book_PageNumberIndexFile(_bookID);
                _hadithNumberIndexFilePath = DataPath.Book_HadithPageNumberFile(_bookID);
            }
        }
        /// <summary>
        /// Zero until a page is first loaded, so NextPage on a fresh object requests page 1, while
        /// PrevPage requests page -1 and throws.
        /// </summary>
        int _pageNumber=0;
        public string CurrentPageNumber
        {
            get
            { return _pageNumber.ToString(); }
            protected set
            {
                // int.Parse throws FormatException on non-numeric text before the range check; for
                // a book with 300 pages, "300" is accepted while "301" or "0" throws.
                int intValue = int.Parse(value);
                if (intValue > _maxPageNumber || intValue<1)
                {
                    throw new Exception("The new PageNumber Is not valid");
                }
                _pageNumber = intValue;

            }
        }
        /// <summary>
        /// -1 marks the maximum as not yet read; the getter replaces it with the index header value
        /// on first access.
        /// </summary>
        int _maxPageNumber = -1;
        public string MaxPageNumber
        {
            get
            {
                if (_maxPageNumber == -1) _maxPageNumber = GetMaxPageNumber();
                return _maxPageNumber.ToString();
            }

        }
        int _maxHadithNumber = -1;
        public string MaxHadithNumber
        {
            get
            {
                if (_maxHadithNumber == -1) _maxHadithNumber = GetMaxHadithNumber();
                return _maxHadithNumber.ToString();
            }

        }

        /// <summary>
        /// On the last page this requests one past the maximum, which throws and leaves the page
        /// number unchanged.
        /// </summary>
        public string NextPage()
        {
            return PageByPageNumber((_pageNumber + 1).ToString());
        }
        public string PrevPage()
        {
            return PageByPageNumber((_pageNumber - 1).ToString());
        }
        /// <summary>
        /// Reads the cached field rather than the MaxPageNumber property, so it relies on the
        /// constructor having loaded it; while the field is still -1 the request throws.
        /// </summary>
        public string LastPage()
        {
            return PageByPageNumber(_maxPageNumber.ToString());

        }
               

        /// <summary>
        /// The hadith index lookup yields the number of the page holding the ID; -1 means the ID is
        /// absent and returns an empty string instead of throwing.
        /// </summary>
        public virtual string PageByHadithID(string hadithID)
        {
            string pageNumber = SingleIndexFile.OffsetOfKey(hadithID, _hadithNumberIndexFilePath).ToString();
            if (pageNumber == "-1") return string.Empty;
            else return PageByPageNumber(pageNumber);
        }
        /// <summary>
        /// Validates and stores the page before reading, so an invalid number throws before the
        /// book file is touched and the position stays as it was.
        /// </summary>
        public virtual string PageByPageNumber(string pageNumber)
        {
            CurrentPageNumber = pageNumber;
            return Helper.FindRecordByKey(_bookFile, pageNumber, _pageNumberIndexFilePath);
        }
        /// <summary>
        /// Only the return value of the header read is used; MaxIndex is needed only by the ref
        /// signature.
        /// </summary>
        protected virtual int GetMaxPageNumber()
        {
            int MaxIndex = 0;
            return IndexFile.ReadBinaryHeader(_pageNumberIndexFilePath, ref MaxIndex);
        }
        protected  virtual int GetMaxHadithNumber()
        {
            int MaxIndex = 0;
            return IndexFile.ReadBinaryHeader(_hadithNumberIndexFilePath, ref MaxIndex);
        }
        /// <summary>
        /// Reads the cached field directly, so before loading the maximum is -1 and every number
        /// fails.
        /// </summary>
        public virtual bool IsNewHadithNumberValid(string newHadithID)
        {
            int intHNumber = -1;
            if (int.TryParse(newHadithID, out intHNumber))
                return intHNumber <= _maxHadithNumber && intHNumber >= 1;
            else return false;
        }
        /// <summary>
        /// Same range test as the hadith check, made against the cached page maximum; while that is
        /// still -1, every number is rejected.
        /// </summary>
        public bool IsNewPageNumberValid(string newPageID)
        {
            int intHNumber = -1;
            if (int.TryParse(newPageID, out intHNumber))
                return intHNumber <= _maxPageNumber && intHNumber >= 1;
            else return false;
        }




    }
    /// <summary>
    /// Pages through the hadiths of one BlockType only: the virtual pages and hadith IDs come from
    /// category index and TBX files, while the hadith text is still cut from the whole-book pages.
    /// </summary>
    public class BookDisplayHadithType : BookDisplay
    {
        /// <summary>
        /// The type must be set before BookID, because the BookID setter builds the category paths
        /// from it.
        /// </summary>
        public BookDisplayHadithType(string bookID, BlockType hadithType)
        {
            CurrentHadithType=hadithType ;
            BookID = bookID;
        }
        BlockType _hadithType = BlockType.Regular;
        public BlockType CurrentHadithType
        {
            get
            { return _hadithType; }
            // Rejects IntroBook and NiceChapter. The paths are built only in the BookID setter, so
            // changing the type after construction leaves them pointing at the earlier type's
            // files.
            set 
            {
                if (value==BlockType.IntroBook || value==BlockType.NiceChapter)
                {
                    throw new Exception("Hadth Type not supported");
                }
                _hadithType= value; 
            }
        }

        string _virtualHadithIndexFilePath;
        string _virtualPageIndexFilePath;
        string _virtualPageTBXPath;
        public override string BookID
        {
            get 
            {
                return base.BookID;
            }
            protected set
            {
                base.BookID = value;
                // The category paths must be assigned before the maxima are touched below, since
                // the overridden Get methods read them.
                _virtualHadithIndexFilePath = DataPath.Book_HadithType_HIDIndexFile(BookID, _hadithType);
                _virtualPageIndexFilePath = DataPath.Book_HadithType_PageNumberIndexFile(BookID, _hadithType);
                _virtualPageTBXPath = DataPath.Book_HadithTypeTBX(BookID, _hadithType);
                // Forces both maxima to load from the category indexes.
                _ = MaxHadithNumber;
                _ = MaxPageNumber;
            }

        }       



        /// <summary>
        /// Builds a virtual page: it finds the category records indexed under this page number,
        /// maps each hadith ID to the whole-book page holding it, and cuts that hadith's text out
        /// of the page.
        /// </summary>
        public override string PageByPageNumber(string pageNumber)
        {

            // Offsets of the category TBX records whose indexed value matches the requested page
            // number.
            List<int> HadtihIDsOffsets = Helper.OffsetsByIndexKey(_virtualPageIndexFilePath, pageNumber
                , FileLookupType.RVALUE, IndexingLevel.LAST_LETTER);
            // Add throws ArgumentException if the same hadith ID appears twice among the records.
            Dictionary<string, int> hadithIDs = new Dictionary<string, int>(HadtihIDsOffsets.Count );
            DelNotifyLine notefyToGetHD = delegate(string line)
            {
                // The first tab-separated field of a category record is the hadith ID; the
                // whole-book hadith index turns it into the page that contains it.
                String hadithID = line.Split('\t')[0];
                hadithIDs.Add(hadithID, SingleIndexFile.OffsetOfKey(hadithID, _hadithNumberIndexFilePath));
            };
            DataFile.ReadTBXRecordsByOffsets(_virtualPageTBXPath, HadtihIDsOffsets.ToArray(), null, notefyToGetHD); 
            StringBuilder sb = new StringBuilder();
            // Caches the last page read, so consecutive hadiths on the same whole-book page cost
            // one read: hadiths on pages 5, 5, 6 load page 5 once and page 6 once.
            int lastOffset = -1;
            string lastText = "";
            foreach (string currentHID in hadithIDs.Keys)
            {
                if (lastOffset != hadithIDs[currentHID])
                {
                    lastOffset = hadithIDs[currentHID];
                    lastText = Helper.FindRecordByKey(_bookFile, hadithIDs[currentHID].ToString(), _pageNumberIndexFilePath);
                }
                // Takes the text from a $ followed by the hadith ID up to the first * after it,
                // across line breaks because of Singleline; a hadith that is not found adds an
                // empty line.
                sb.AppendLine(Regex.Match(lastText, @"\$" + currentHID + ".*?\\*", RegexOptions.Singleline).Value);
            }

            // Set after the text is built and checked against the category's page maximum, so an
            // out-of-range page throws only after the reads.
            CurrentPageNumber = pageNumber;
            return sb.ToString() ;
        }

        public override string PageByHadithID(string hadithID)
        {
            // Looks up the hadith's category record, whose second tab-separated field is the
            // virtual page number.
            string hadithIndex = Helper.FindRecordByKey(_virtualPageTBXPath, hadithID, _virtualHadithIndexFilePath);
            if (string.IsNullOrEmpty(hadithIndex)) return string.Empty;
            string pageNumber = hadithIndex.Split('\t')[1];
            if (pageNumber == "-1") return string.Empty;
            else return PageByPageNumber(pageNumber);
        }
        /// <summary>
        /// Both maxima come from the category index headers, so navigation and validation use the
        /// category's virtual numbering.
        /// </summary>
        protected override int GetMaxPageNumber()
        {
            int MaxIndex = 0;
            return IndexFile.ReadBinaryHeader(_virtualPageIndexFilePath, ref MaxIndex);
        }
        protected override int GetMaxHadithNumber()
        {
            int MaxIndex = 0;
            return IndexFile.ReadBinaryHeader(_virtualHadithIndexFilePath, ref MaxIndex);
        }
        /// <summary>
        /// True only when the category TBX exists and is non-empty.
        /// </summary>
        public static bool IsObjectValid(string bookID, BlockType hadithType)
        {
            string filePath = DataPath.Book_HadithTypeTBX(bookID, hadithType);
            if (File.Exists(filePath)) { FileInfo f = new FileInfo(filePath); return f.Length > 0; }
            else return false;


        }

        /// <summary>
        /// Accepts any ID that has a record in the category, instead of the numeric range test used
        /// by the base class.
        /// </summary>
        public override bool IsNewHadithNumberValid(string newHadithID)
        {
            string HadithIndex=Helper.FindRecordByKey (_virtualPageTBXPath, newHadithID, _virtualHadithIndexFilePath);
            if (string.IsNullOrEmpty(HadithIndex)) return false;
            else return true ;
        }


    }

    /// <summary>
    /// Same scheme as the hadith-type display, keyed by HokmType; every HokmType value is accepted.
    /// </summary>
    public class BookDisplayHokmType : BookDisplay
    {
        public BookDisplayHokmType(string bookID, HokmType hokmType)
        {
            // Must precede BookID, whose setter builds the hokm-type paths from this value.
            CurrentHokmType=hokmType ;
            BookID = bookID;
        }
        HokmType _hokmType = HokmType.Nothing;
        public HokmType CurrentHokmType
        {
            get
            { return _hokmType; }
            set
            { _hokmType = value; }
        }

        string _virtualHadithIndexFilePath;
        string _virtualPageIndexFilePath;
        string _virtualPageTBXPath;
        public override string BookID
        {
            get
            {
                return base.BookID;
            }
            protected set
            {
                base.BookID = value;
                // Built from _hokmType at the moment BookID is set; later changes to
                // CurrentHokmType do not rebuild them.
                _virtualHadithIndexFilePath = DataPath.Book_HokmType_HIDIndexFile(BookID, _hokmType);
                _virtualPageIndexFilePath = DataPath.Book_HokmType_PageNumberIndexFile(BookID, _hokmType);
                _virtualPageTBXPath = DataPath.Book_HokmTypeTBX(BookID, _hokmType);
                _ = MaxHadithNumber;
                _ = MaxPageNumber;
            }

        }  



        /// <summary>
        /// Same virtual-page construction as the hadith-type display, using the hokm-type index and
        /// TBX, with the same page caching and regex cut.
        /// </summary>
        public override string PageByPageNumber(string pageNumber)
        {
             

            List<int> HadtihIDsOffsets = Helper.OffsetsByIndexKey(_virtualPageIndexFilePath, pageNumber
                , FileLookupType.RVALUE, IndexingLevel.LAST_LETTER);
            Dictionary<string, int> hadithIDs = new Dictionary<string, int>(HadtihIDsOffsets.Count );
            DelNotifyLine notefyToGetHD = delegate(string line)
            {
                String hadithID = line.Split('\t')[0];
                // Duplicate hadith IDs among the records make Add throw.
                hadithIDs.Add(hadithID, SingleIndexFile.OffsetOfKey(hadithID, _hadithNumberIndexFilePath));
            };
            DataFile.ReadTBXRecordsByOffsets(_virtualPageTBXPath, HadtihIDsOffsets.ToArray(), null, notefyToGetHD); 
            StringBuilder sb = new StringBuilder();
            int lastOffset = -1;
            string lastText = "";
            foreach (string currentHID in hadithIDs.Keys)
            {
                if (lastOffset != hadithIDs[currentHID])
                {
                    lastOffset = hadithIDs[currentHID];
                    lastText = Helper.FindRecordByKey(_bookFile, hadithIDs[currentHID].ToString(), _pageNumberIndexFilePath);
                }
                sb.AppendLine(Regex.Match(lastText, @"\$" + currentHID + ".*?\\*", RegexOptions.Singleline).Value);
            }
            CurrentPageNumber = pageNumber;
            return sb.ToString();
        }

        public override string PageByHadithID(string hadithID)
        {
            // The category record's second tab field holds the virtual page; a missing record or
            // -1 there yields an empty string.
            string hadithIndex = Helper.FindRecordByKey(_virtualPageTBXPath, hadithID, _virtualHadithIndexFilePath);
            if (string.IsNullOrEmpty(hadithIndex)) return string.Empty; 
            string pageNumber = hadithIndex.Split('\t')[1];
            if (pageNumber == "-1") return string.Empty;
            else return PageByPageNumber(pageNumber);
        }
        protected override int GetMaxPageNumber()
        {
            int MaxIndex = 0;
            return IndexFile.ReadBinaryHeader(_virtualPageIndexFilePath, ref MaxIndex);
        }
        protected override int GetMaxHadithNumber()
        {
            int MaxIndex = 0;
            return IndexFile.ReadBinaryHeader(_virtualHadithIndexFilePath, ref MaxIndex);
        }
        /// <summary>
        /// Existence and a non-zero length of the hokm-type TBX decide validity.
        /// </summary>
        public static bool IsObjectValid(string bookID, HokmType hokmType)
        {
            string filePath = DataPath.Book_HokmTypeTBX(bookID, hokmType);
            if (File.Exists(filePath)) { FileInfo f = new FileInfo(filePath); return f.Length > 0; }
            else return false;


        }

        /// <summary>
        /// Membership in the hokm category, not a numeric range, decides validity.
        /// </summary>
        public override bool IsNewHadithNumberValid(string newHadithID)
        {
            string HadithIndex = Helper.FindRecordByKey(_virtualPageTBXPath, newHadithID, _virtualHadithIndexFilePath);
            if (string.IsNullOrEmpty(HadithIndex)) return false;
            else return true;
        }


    }


    public static class Mosanef
    {
       /// <summary>
       /// Resolved once from the executing assembly's folder, joined with backslash separators.
       /// </summary>
       static string _pathTa3refatModule = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\Data\Ta3refat";
        /// <summary>
        /// Appends one row to the given table for each record of the author file; each record needs
        /// at least nine tab-separated fields with an integer first, or the parse or indexing
        /// throws.
        /// </summary>
        public static void BLL_MosanefDetails(DS_Main.MosanefDetailsDataTable mosanefDetailsTable)
        {
            DelNotifyLine notefyLine = delegate(string line)
            {
                string[] lineElements = line.Split('\t');
                DS_Main.MosanefDetailsRow detailsRow = mosanefDetailsTable.NewMosanefDetailsRow();
                detailsRow.ID = int.Parse(lineElements[0]);
                detailsRow.MosanefName = lineElements[1];
                detailsRow.Shohra = lineElements[2];
                detailsRow.Konya = lineElements[3];
                detailsRow.DeathYear = lineElements[4];
                detailsRow.Nasab = lineElements[5];
                detailsRow.TextPart1 = lineElements[6];
                detailsRow.TextPart2 = lineElements[7];
                detailsRow.TextPart3 = lineElements[8];
                mosanefDetailsTable.Rows.Add(detailsRow);
           

            };
            DataFile.ReadAllTBXRecords(_pathTa3refatModule + @"\Mosanef.tbx", null, notefyLine);
        }
    }
    /// <summary>
    /// Resolves an Arabic word to its roots through the word index, then reads either dictionary
    /// entries or every word sharing those roots.
    /// </summary>
    public class WordBussinessLogic
    {
        /// <summary>
        /// Returns one entry per dictionary record of the word's roots, each carrying the caller's
        /// original word and its root's note; when no record exists, the notes alone are returned.
        /// </summary>
        public static List<Mo3gamWord> GetWordMo3gamDetails(string word)
        {
            // Only the lookups use the cleaned form; the returned entries keep the word as given.
            string cleanedWord = ArabicText.RemoveAll_ExceptArabicChars(word);
            Dictionary<string, string> dict_WordRoots_Notes = GetWordRootsAndNotes(cleanedWord);
            List<Mo3gamWord> listWords = new List<Mo3gamWord>();
            Mo3gamWordAttributes Wordattributes = Mo3gamWordAttributes.None;

            DelNotifyMo3gamWord notefyMo3gam = delegate(Mo3gamWord currentWord)
            {
                currentWord.Word = word;
                // The indexer throws KeyNotFoundException if a record's Root is not one of the
                // looked-up keys.
                currentWord.Note = dict_WordRoots_Notes[currentWord.Root];
                listWords.Add(currentWord);
            };
            List<int> offsetsOfRootIndex = Helper.OffsetsByIndexKeys(DataPath.Mo3gam_RootIndexFile
                , dict_WordRoots_Notes.Keys.ToList (), FileLookupType.RVALUE, IndexingLevel.FILE);
            DataFile.ReadTBXRecordsByOffsets(DataPath.Mo3gamTBX, offsetsOfRootIndex.ToArray(),
                Wordattributes, notefyMo3gam);
            // Fallback for roots that have no dictionary entry: each non-empty note becomes an
            // entry of its own with no root. An unknown word has no roots and returns an empty
            // list.
            if (listWords.Count == 0 && dict_WordRoots_Notes.Count > 0)
            {
                foreach (string Note in dict_WordRoots_Notes.Values)
                {
                    if (!string.IsNullOrEmpty(Note ))
                    {
                        listWords.Add(new Mo3gamWord()
                        {
                            Word = word,
                            Note = Note
                        });
                    }
                }

            }

            return listWords;

        }
        /// <summary>
        /// Adds every word sharing a root, or a pattern for underived words, to the table and
        /// returns the record equal to the given word. It returns null when none matches exactly;
        /// if several match, the last one read wins.
        /// </summary>
        public static WordDetails BLL_GetWordsOfCommonRoot(string Word, DS_Main.WordDataTable tblWords)
        {
            // Unlike the dictionary lookup, the word is not cleaned first, so it must match the
            // index exactly as given.
            List<string> listRootWordsAndWazns = GetWordRootsAndNotes(Word).Keys.ToList();

            WordDetails wordTarget = null;
            WordAttributes wordattributes = WordAttributes.Word;
            DelNotifyWordDetails notefyWordDetails = delegate(WordDetails currentWord)
            {
                if (currentWord.Word == Word) wordTarget = currentWord;
                AddWordToDisplay(currentWord, tblWords);
            };
            List<int> offsetsOfGazrIndex = Helper.OffsetsByIndexKeys(DataPath.Words_GazrIndexFile
                , listRootWordsAndWazns, FileLookupType.RVALUE, IndexingLevel.LAST_LETTER);

            DataFile.ReadTBXRecordsByOffsets(DataPath.WordsTBX, offsetsOfGazrIndex.ToArray(),
                wordattributes, notefyWordDetails);

            return wordTarget;

        }

        /// <summary>
        /// Maps each key of the word to the note of the first record that produced it; later
        /// records with the same key are ignored.
        /// </summary>
        private static Dictionary<string, string> GetWordRootsAndNotes(string Word)
        {
            Dictionary<string, string> dict_WordRoots_Notes = new Dictionary<string, string>();
            WordAttributes wordAttributes = WordAttributes.Note | WordAttributes.Root | WordAttributes.Wazn;
            string wordRoot = "";
            DelNotifyWordDetails notefyWordDetails = delegate(WordDetails currentWord)
            {
                // Records whose Root is the fixed underived marker are keyed by their Wazn
                // instead, so such words are still grouped by pattern.
                wordRoot = currentWord.Root == "غير مشتق" ? currentWord.Wazn : currentWord.Root ;
                if (!dict_WordRoots_Notes.ContainsKey(wordRoot))
                    dict_WordRoots_Notes.Add(wordRoot, currentWord.Note);
            };

            Helper.FindTypedRecordsByKey(DataPath.WordsTBX, Word
                , DataPath.Words_WordIndexFile, FileLookupType.RVALUE, IndexingLevel.LAST_LETTER
                , wordAttributes, notefyWordDetails);
            return dict_WordRoots_Notes;

        }

        /// <summary>
        /// Copies six fields into a new row and appends it, so each call grows the table by one
        /// row.
        /// </summary>
        private static void AddWordToDisplay(WordDetails wordObj, DS_Main.WordDataTable tempTable)
        {
            DS_Main.WordRow WordRow = tempTable.NewWordRow();
            WordRow.word = wordObj.Word;
            WordRow.root = wordObj.Root;
            WordRow.sabeka = wordObj.Sabeka;
            WordRow.wazn = wordObj.Wazn;
            WordRow.laheka = wordObj.Laheka;
            WordRow.note = wordObj.Note;
            tempTable.Rows.Add(WordRow);

        }


    }


}
