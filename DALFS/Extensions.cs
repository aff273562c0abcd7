using System;
using System.Collections.Generic;
using DataEntityLayer;

namespace DALFS
{
    /// <summary>
    /// Turns records into entities. The field layout of each record kind is given in the README
    /// (section "Data format").
    /// </summary>
    public static class Extensions
    {
        private static string At(string[] fields, int i) { return i < fields.Length ? fields[i] : ""; }

        private static int Int(string value, int empty = 0)
        {
            int result;
            return int.TryParse(value, out result) ? result : empty;
        }

        /// <summary>Books.tbx: ID, name, author, death date, category, century, hadith count, printed (1/0), takhreeg, compiler ID.</summary>
        public static Book ToBook(this string line, char sep = '\t')
        {
            string[] f = line.Split(sep);
            return new Book
            {
                BookID = At(f, 0), BookName = At(f, 1), Author = At(f, 2), DeathDate = At(f, 3), CategoryID = At(f, 4),
                HadithCount = Int(At(f, 6)), IsPrinted = At(f, 7) == "1", Takhreeg = At(f, 8)
            };
        }

        /// <summary>
        /// Hadith.tbx from field firstField on: book ID, hadith ID, cluster ID, companion IDs, chain,
        /// book name, author, death date, reference (e7ala), opening, grading (-1 none), print format.
        /// Null for an empty line.
        /// </summary>
        public static Hadith ToHadith(this string line, char sep = '\t', int firstField = 0)
        {
            if (string.IsNullOrEmpty(line)) return null;
            string[] f = line.Split(sep);
            int i = firstField;
            return new Hadith
            {
                BookID = At(f, i), HadithID = At(f, i + 1), ClusterID = At(f, i + 2), Sa7abyID = At(f, i + 3), Sanad = At(f, i + 4),
                BookName = At(f, i + 5), Author = At(f, i + 6), DeathDate = At(f, i + 7), Ehala = At(f, i + 8), Taraf = At(f, i + 9),
                Hokm = Int(At(f, i + 10), -1), PrintFormat = At(f, i + 11)
            };
        }

        /// <summary>The hadith of a chain record, carrying that chain.</summary>
        public static Hadith ToHadith(this SanadMixed sanad)
        {
            string[] ids = sanad.BHID.Split('_');
            Hadith hadith = DataFile.FindRecordByKey(DataPath.HadithTBX, sanad.BHID, DataPath.Hadith_BHIDIndexFile).ToHadith()
                ?? new Hadith { BookID = ids[0], HadithID = At(ids, 1), ClusterID = sanad.ClusterID, Sa7abyID = "" };
            hadith.Sanad = sanad.Sanad;
            return hadith;
        }

        /// <summary>Cluster.tbx: ID, BHID, companion count, repeat count (then the indexed kinds).</summary>
        public static Cluster ToCluster(this string line)
        {
            string[] f = line.Split('\t');
            return new Cluster { ID = At(f, 0), BHID = At(f, 1), Sa7abaCount = Int(At(f, 2)), MokararatCount = Int(At(f, 3)) };
        }

        /// <summary>BookCluster.tbx: cluster ID, BHID, "cluster_sa7aby", repeat count, book ID.</summary>
        internal static BookCluster ToBookCluster(this string line)
        {
            string[] f = line.Split('\t');
            return new BookCluster { ID = At(f, 0), BHID = At(f, 1), TarafID = At(f, 2), MokararatCount = Int(At(f, 3)) };
        }

        /// <summary>
        /// Rawy.tbx: ID, name, shohra, badeel, konya, lakab, san3a, wasf, mazhab, nasab, rotba,
        /// wasf-rotba, tabaka, death year, age (-1 unknown), balad ekama, balad wafa, mawaaly, karaba,
        /// bokhary, moslem, birth date, marweyaat, tadleese, e5telat.
        /// </summary>
        public static Rawy ToRawy(this string line)
        {
            string[] f = line.Split('\t');
            return new Rawy
            {
                ID = Int(At(f, 0)), Name = At(f, 1), Shohra = At(f, 2), Badeel = At(f, 3), Konya = At(f, 4), Lakab = At(f, 5),
                San3a = At(f, 6), Wasf = At(f, 7), Mazhab = At(f, 8), Nasab = At(f, 9), Rotba = Int(At(f, 10)), WasfRotba = At(f, 11),
                Tabaka = Int(At(f, 12)), DeathYear = At(f, 13), Age = Int(At(f, 14), -1), BaladEkama = At(f, 15), BaladWafa = At(f, 16),
                Mawaaly = At(f, 17), Karaba = At(f, 18), Bokhary = At(f, 19), Moslem = At(f, 20), DateOfBirth = At(f, 21),
                Marweyaat = At(f, 22), Tadleese = At(f, 23), E5telat = At(f, 24)
            };
        }

        /// <summary>Sanad.tbx: ID, BHID, narrator IDs (comma list), cluster ID, book ID, grading code (-1 none), grading text.</summary>
        internal static Sanad ToSanad(this string line)
        {
            string[] f = line.Split('\t');
            Sanad sanad = new Sanad { SanadID = Int(At(f, 0)), Hokm = Int(At(f, 5), -1) };
            string[] ids = At(f, 2).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < ids.Length; i++)
                sanad.Rowah.Add(new Rawy { ID = Int(ids[i]), Rank = (short)i });
            return sanad;
        }

        public static SanadMixed ToSanadMixed(this string line, SanadMixedAttributes attributes)
        {
            string[] f = line.Split('\t');
            return new SanadMixed { SanadID = At(f, 0), BHID = At(f, 1), Sanad = At(f, 2), ClusterID = At(f, 3) };
        }

        /// <summary>Ma5tot.tbx: ID, title, author, library, shelf mark.</summary>
        internal static Ma5tot ToMa5tot(this string line)
        {
            string[] f = line.Split('\t');
            return new Ma5tot { ID = At(f, 0), Title = At(f, 1), Author = At(f, 2), Library = At(f, 3), ShelfMark = At(f, 4) };
        }

        /// <summary>Alem.tbx: ID, name, shohra, rotba, tabaqa, death year, narrator ID, statement count, wasf-rotba, wasf, badeel, lakab.</summary>
        internal static Alem ToAlem(this string line)
        {
            return new Alem { ID = line.Split('\t')[0] };
        }

        /// <summary>AlemQawl.tbx: scholar ID, narrator ID, statement.</summary>
        internal static AlemQawlDetails ToAlemQawl(this string line)
        {
            string[] f = line.Split('\t');
            return new AlemQawlDetails { AlemID = Int(At(f, 0)), RawyID = Int(At(f, 1)), Qawl = At(f, 2) };
        }

        /// <summary>Mo3gam.tbx: root, entry.</summary>
        internal static Mo3gamWord ToMo3gamWord(this string line)
        {
            string[] f = line.Split('\t');
            return new Mo3gamWord { Root = At(f, 0), Entry = At(f, 1) };
        }

        /// <summary>Words.tbx: word, root ("غير مشتق" when not derived), wazn, sabeka, laheka, note.</summary>
        internal static WordDetails ToWordDetails(this string line)
        {
            string[] f = line.Split('\t');
            return new WordDetails { Word = At(f, 0), Root = At(f, 1), Wazn = At(f, 2), Sabeka = At(f, 3), Laheka = At(f, 4), Note = At(f, 5) };
        }

        /// <summary>Aya.tbx (Ayat): verse ID, text. SoraAya.tbx (none): sura, verse ID, verse number, text.</summary>
        internal static Aya ToAya(this string line, QuranAttributes attributes)
        {
            string[] f = line.Split('\t');
            if (attributes == QuranAttributes.Ayat)
                return new Aya { AyaIdTabText = At(f, 0), AyaText = At(f, 1) };
            return new Aya { Sora = At(f, 0), AyaIdTabText = At(f, 1), AyaNo = Int(At(f, 2)), AyaText = At(f, 3) };
        }
    }
}
