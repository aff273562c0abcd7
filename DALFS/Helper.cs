using System;
using System.Collections.Generic;
using DataEntityLayer;

namespace DALFS
{
    /// <summary>
    /// The lookups that most of the business layer calls; the index lookups forward to DataFile,
    /// which holds them.
    /// </summary>
    public static class Helper
    {
        public static List<int> OffsetsByIndexKey(string indexFile, string key, FileLookupType lookupType = FileLookupType.EqualTO, IndexingLevel level = 0)
        {
            return DataFile.OffsetsByIndexKey(indexFile, key, lookupType, level);
        }

        public static List<int> OffsetsByIndexKeys(string indexFile, IList<string> keys, FileLookupType lookupType = FileLookupType.EqualTO, IndexingLevel level = 0)
        {
            return DataFile.OffsetsByIndexKeys(indexFile, keys, lookupType, level);
        }

        public static string FindRecordByKey(string dataFile, string key, string indexFile, FileLookupType? lookupType = null, IndexingLevel level = 0)
        {
            return DataFile.FindRecordByKey(dataFile, key, indexFile, lookupType, level);
        }

        public static void FindRecordsByKey(string dataFile, string key, string indexFile, IndexingLevel level, DelNotifyLine notify)
        {
            DataFile.FindRecordsByKey(dataFile, key, indexFile, level, notify);
        }

        public static void FindTypedRecordsByKey(string dataFile, string key, string indexFile, FileLookupType lookupType, IndexingLevel level, object attributes, Delegate notify)
        {
            DataFile.FindTypedRecordsByKey(dataFile, key, indexFile, lookupType, level, attributes, notify);
        }

        /// <summary>
        /// The opening text of the block keyed bhid ("book_hadith", or "book_page" for text outside
        /// the hadiths) of the given kind: field 1 of the Taraf record whose fields 0 and 2 are the
        /// key and the kind's name. "" when there is none.
        /// </summary>
        public static string TarafBookByBHID(string bhid, BlockType blockType)
        {
            string taraf = "";
            DataFile.ReadTBXRecordsByKeys(DataPath.TarafTBX, 0, new[] { bhid }, FileLookupType.EqualTO, null, false, new DelNotifyLine(line =>
            {
                string[] fields = line.Split('\t');
                if (taraf == "" && fields.Length > 2 && fields[2] == blockType.ToString()) taraf = fields[1];
            }));
            return taraf;
        }

        public static string TarafHadithMarfo3ByBHID(string bhid)
        {
            return TarafBookByBHID(bhid, BlockType.TarafMarfo3);
        }

        /// <summary>The ID of the book's compiler in Ta3refat/Mosanef.tbx (field 9 of the book record), or "".</summary>
        public static string MosanefByBookID(string bookID)
        {
            string[] fields = FindRecordByKey(DataPath.BooksTBX, bookID, DataPath.Books_IDIndexFile).Split('\t');
            return fields.Length > 9 ? fields[9] : "";
        }

        /// <summary>The grading text of a chain (field 6 of the Sanad record), or "".</summary>
        public static string HokmTextBySanadID(string sanadID)
        {
            string[] fields = FindRecordByKey(DataPath.SanadTBX, sanadID, DataPath.Sanad_IDIndexFile).Split('\t');
            return fields.Length > 6 ? fields[6] : "";
        }
    }
}
