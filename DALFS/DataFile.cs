using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using DataEntityLayer;

namespace DALFS
{
    /// <summary>
    /// Reads the data files. A TBX file is UTF-8 text, one record a line, fields split by tabs; a
    /// record's offset is its 0-based line number. An index file is UTF-8 text with one key a line,
    /// "key&lt;TAB&gt;offset[,offset...]". Records reach a caller's delegate as a line or, for the
    /// typed delegates, as the entity parsed from it (see Extensions).
    /// </summary>
    public static class DataFile
    {
        /// <summary>
        /// All lines of a file. Callers may join paths with '\'; it is turned into this platform's
        /// separator here, where every data file is opened.
        /// </summary>
        internal static string[] ReadLines(string file)
        {
            return File.ReadAllLines(file.Replace('\\', Path.DirectorySeparatorChar), Encoding.UTF8);
        }

        /// <summary>Index lines as (key, offsets) pairs.</summary>
        internal static IEnumerable<KeyValuePair<string, List<int>>> ReadIndex(string indexFile)
        {
            foreach (string line in ReadLines(indexFile))
            {
                int tab = line.IndexOf('\t');
                if (tab < 0) continue;
                List<int> offsets = line.Substring(tab + 1).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(o => int.Parse(o.Trim(), CultureInfo.InvariantCulture)).ToList();
                yield return new KeyValuePair<string, List<int>>(line.Substring(0, tab), offsets);
            }
        }

        /// <summary>Compares numerically when both sides are numbers, else ordinally.</summary>
        internal static int CompareKeys(string a, string b)
        {
            double x, y;
            if (double.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                && double.TryParse(b, NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                return x.CompareTo(y);
            return string.CompareOrdinal(a, b);
        }

        internal static bool Matches(string indexKey, string key, FileLookupType lookupType)
        {
            switch (lookupType)
            {
                case FileLookupType.ContainsWordSearch:
                case FileLookupType.XPath:
                    return indexKey.Contains(key);
                case FileLookupType.GreaterThan:
                    return CompareKeys(indexKey, key) > 0;
                case FileLookupType.LessThan:
                    return CompareKeys(indexKey, key) < 0;
                default:
                    return indexKey == key;
            }
        }

        /// <summary>The offsets of every index key that matches key, in index order.</summary>
        public static List<int> OffsetsByIndexKey(string indexFile, string key, FileLookupType lookupType = FileLookupType.EqualTO, IndexingLevel level = 0)
        {
            List<int> result = new List<int>();
            foreach (KeyValuePair<string, List<int>> entry in ReadIndex(indexFile))
                if (Matches(entry.Key, key, lookupType)) result.AddRange(entry.Value);
            return result.Distinct().ToList();
        }

        /// <summary>
        /// Between and StartBlockSearch take keys as [low, high] and return the offsets of every key
        /// in that range, ends included; any other lookup joins the offsets of each key.
        /// </summary>
        public static List<int> OffsetsByIndexKeys(string indexFile, IList<string> keys, FileLookupType lookupType = FileLookupType.EqualTO, IndexingLevel level = 0)
        {
            List<int> result = new List<int>();
            if (lookupType == FileLookupType.Between || lookupType == FileLookupType.StartBlockSearch)
            {
                foreach (KeyValuePair<string, List<int>> entry in ReadIndex(indexFile))
                    if (CompareKeys(entry.Key, keys[0]) >= 0 && CompareKeys(entry.Key, keys[keys.Count - 1]) <= 0)
                        result.AddRange(entry.Value);
            }
            else
            {
                foreach (string key in keys)
                    result.AddRange(OffsetsByIndexKey(indexFile, key, lookupType, level));
            }
            return result.Distinct().ToList();
        }

        /// <summary>The record at the key's first offset, or "" when the key is not indexed.</summary>
        public static string FindRecordByKey(string dataFile, string key, string indexFile, FileLookupType? lookupType = null, IndexingLevel level = 0)
        {
            List<int> offsets = OffsetsByIndexKey(indexFile, key, lookupType ?? FileLookupType.EqualTO, level);
            return offsets.Count == 0 ? "" : FindRecordByOffset(dataFile, offsets[0]);
        }

        public static void FindRecordsByKey(string dataFile, string key, string indexFile, IndexingLevel level, DelNotifyLine notify)
        {
            ReadTBXRecordsByOffsets(dataFile, OffsetsByIndexKey(indexFile, key, FileLookupType.EqualTO, level).ToArray(), null, notify);
        }

        public static void FindTypedRecordsByKey(string dataFile, string key, string indexFile, FileLookupType lookupType, IndexingLevel level, object attributes, Delegate notify)
        {
            ReadTBXRecordsByOffsets(dataFile, OffsetsByIndexKey(indexFile, key, lookupType, level).ToArray(), attributes, notify);
        }

        /// <summary>The record at offset, or "" past the end of the file.</summary>
        public static string FindRecordByOffset(string file, int offset)
        {
            string[] lines = ReadLines(file);
            return offset >= 0 && offset < lines.Length ? lines[offset] : "";
        }

        public static void ReadAllTBXRecords(string file, object attributes, Delegate notify)
        {
            foreach (string line in ReadLines(file))
                if (line.Length > 0) Notify(notify, line, attributes);
        }

        /// <summary>Hands on the records at the given offsets in file order.</summary>
        public static void ReadTBXRecordsByOffsets(string file, int[] offsets, object attributes, Delegate notify)
        {
            string[] lines = ReadLines(file);
            foreach (int offset in offsets.OrderBy(o => o))
                if (offset >= 0 && offset < lines.Length) Notify(notify, lines[offset], attributes);
        }

        /// <summary>
        /// Scans the file for records whose field keyField matches one of keys; firstOnly stops at
        /// the first such record.
        /// </summary>
        public static void ReadTBXRecordsByKeys(string file, int keyField, IList<string> keys, FileLookupType lookupType, object attributes, bool firstOnly, Delegate notify)
        {
            foreach (string line in ReadLines(file))
            {
                string[] fields = line.Split('\t');
                if (keyField < fields.Length && keys.Any(k => Matches(fields[keyField], k, lookupType)))
                {
                    Notify(notify, line, attributes);
                    if (firstOnly) return;
                }
            }
        }

        /// <summary>Hands a record to the delegate, parsed into the entity that its type takes.</summary>
        private static void Notify(Delegate notify, string line, object attributes)
        {
            switch (notify)
            {
                case DelNotifyLine d: d(line); break;
                case DelNotifyHadith d: d(line.ToHadith()); break;
                case DelNotifyRawy d: d(line.ToRawy()); break;
                case DelNotifySanad d: d(line.ToSanad()); break;
                case DelNotifySanadMixed d: d(line.ToSanadMixed(SanadMixedAttributes.MatnID | SanadMixedAttributes.BHID)); break;
                case DelNotifyCluster d: d(line.ToCluster()); break;
                case DelNotifyBookCluster d: d(line.ToBookCluster()); break;
                case DelNotifyBook d: d(line.ToBook()); break;
                case DelNotifyMa5tot d: d(line.ToMa5tot()); break;
                case DelNotifyAlem d: d(line.ToAlem()); break;
                case DelNotifyAlemAqwal d: d(line.ToAlemQawl()); break;
                case DelNotifyMo3gamWord d: d(line.ToMo3gamWord()); break;
                case DelNotifyWordDetails d: d(line.ToWordDetails()); break;
                case DelNotifyAyaDetails d: d(line.ToAya((QuranAttributes)attributes)); break;
                case DelNotifyAyaID d: d(line.ToAya((QuranAttributes)attributes)); break;
                default: throw new ArgumentException("Unknown record delegate " + notify.GetType().Name);
            }
        }
    }

    public static class IndexFile
    {
        /// <summary>Every line of the index file.</summary>
        public static string[] GetAllLine(string indexFile)
        {
            return DataFile.ReadLines(indexFile).Where(l => l.Length > 0).ToArray();
        }

        /// <summary>The largest numeric key of the index (0 when it has none), also put in max.</summary>
        public static int ReadBinaryHeader(string indexFile, ref int max)
        {
            max = 0;
            foreach (KeyValuePair<string, List<int>> entry in DataFile.ReadIndex(indexFile))
            {
                int key;
                if (int.TryParse(entry.Key, out key) && key > max) max = key;
            }
            return max;
        }
    }

    public static class SingleIndexFile
    {
        /// <summary>The key's first value, or -1 when the key is not in the index.</summary>
        public static int OffsetOfKey(string key, string indexFile)
        {
            List<int> offsets = DataFile.OffsetsByIndexKey(indexFile, key);
            return offsets.Count == 0 ? -1 : offsets[0];
        }
    }
}
