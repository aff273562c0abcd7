/*
 * Defines the typed tables that hold query results for display. TypedTable builds its columns by
 * reflecting over the public properties declared on its row type, so each property's name and type
 * become a column's name and DataType. TypedRow's Get and Set then read and write that column
 * through the calling property's own name. Rows come from the table's NewRow, which constructs the
 * row class from the builder, and DatabaseOps.Fill fills them by matching each result column name
 * to a column and converting the value to that column's type. Renaming or retyping a property
 * therefore changes both the schema and the column names the filling queries must return.
 */
using System;
using System.Data;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace DataEntityLayer
{
    /// <summary>A typed row: each property reads and writes the column of its own name.</summary>
    public abstract class TypedRow : DataRow
    {
        protected TypedRow(DataRowBuilder builder) : base(builder) { }
        /// <summary>
        /// CallerMemberName supplies the property's name, which is also the column name. The value
        /// is unboxed straight to T, which matches because the column's DataType came from the same
        /// property's type. A cell holding DBNull cannot be cast and throws InvalidCastException,
        /// for string properties as well as value types. A cell holds DBNull when the row is new
        /// and unset, when it was set to null, or when a fill query left that column out.
        /// </summary>
        protected T Get<T>([CallerMemberName] string column = null) { return (T)this[column]; }
        /// <summary>
        /// A DataRow cell takes DBNull.Value rather than null, so null is stored that way. Only
        /// string properties can pass null here, because value-type properties always box a value.
        /// The column is named after the calling member, so a call from any member other than the
        /// property itself would address a different column.
        /// </summary>
        protected void Set(object value, [CallerMemberName] string column = null) { this[column] = value ?? DBNull.Value; }
    }

    /// <summary>A typed table whose columns are the public properties of its row type.</summary>
    public abstract class TypedTable<TRow> : TypedTableBase<TRow> where TRow : TypedRow
    {
        protected TypedTable(string name)
        {
            // The name each subclass passes is its class name without the DataTable suffix.
            TableName = name;
            // DeclaredOnly keeps only the properties written on the row class itself, leaving out
            // DataRow's own public properties such as Table or RowState. Reflection promises no
            // order for these properties, so columns should be found by name, as Fill does, and
            // not by position.
            foreach (PropertyInfo p in typeof(TRow).GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                Columns.Add(p.Name, p.PropertyType);
        }
        /// <summary>
        /// Names the row class the DataTable machinery should expect, the same class that
        /// NewRowFromBuilder constructs.
        /// </summary>
        protected override System.Type GetRowType() { return typeof(TRow); }
        /// <summary>
        /// NewRow calls this. It needs the row class to have a public constructor taking a
        /// DataRowBuilder, and every row class below has one. Without this override NewRow would
        /// return a plain DataRow, and the casts in the New…Row methods would throw.
        /// </summary>
        protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return (DataRow)Activator.CreateInstance(typeof(TRow), builder); }
        /// <summary>
        /// Runs when the table is cloned or copied. GetType() is the concrete subclass, so each
        /// table class needs a public parameterless constructor, and every one here has it.
        /// </summary>
        protected override DataTable CreateInstance() { return (DataTable)Activator.CreateInstance(GetType()); }
    }

    /// <summary>The typed DataSet of the program's display tables.</summary>
    public partial class DS_Main : DataSet
    {
        /// <summary>
        /// Every table class below has the same shape: a parameterless constructor that passes the
        /// table name, and a New…Row method that casts NewRow's result to the row class. The cast
        /// holds because NewRowFromBuilder builds that class.
        /// </summary>
        public class AllAqwalByAlemIdDataTable : TypedTable<AllAqwalByAlemIdRow>
        {
            public AllAqwalByAlemIdDataTable() : base("AllAqwalByAlemId") { }
            /// <summary>
            /// The returned row is detached. It follows the table's schema but is not in Rows until
            /// it is added, and its cells read as DBNull, so its getters throw, until they are set.
            /// </summary>
            public AllAqwalByAlemIdRow NewAllAqwalByAlemIdRow() { return (AllAqwalByAlemIdRow)NewRow(); }
        }
        public class AllAqwalByAlemIdRow : TypedRow
        {
            public AllAqwalByAlemIdRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// SQLite returns integers as 64-bit values, and Fill narrows them to this Int32 column
            /// with Convert.ChangeType. An id outside Int32's range therefore throws
            /// OverflowException during the fill.
            /// </summary>
            public int RawyID { get { return Get<int>(); } set { Set(value); } }
            public string RawyShohra { get { return Get<string>(); } set { Set(value); } }
            public string Qawl { get { return Get<string>(); } set { Set(value); } }
        }
        public class AlemDetailsDataTable : TypedTable<AlemDetailsRow>
        {
            public AlemDetailsDataTable() : base("AlemDetails") { }
            public AlemDetailsRow NewAlemDetailsRow() { return (AlemDetailsRow)NewRow(); }
        }
        public class AlemDetailsRow : TypedRow
        {
            public AlemDetailsRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// AlemID and RawyId are text columns here, while other tables keep ids as ints. Fill
            /// turns an integer 42 into "42", so comparisons with the int ids of other rows need an
            /// explicit conversion.
            /// </summary>
            public string AlemID { get { return Get<string>(); } set { Set(value); } }
            public string Name { get { return Get<string>(); } set { Set(value); } }
            public string Shohra { get { return Get<string>(); } set { Set(value); } }
            public string WasfRotba { get { return Get<string>(); } set { Set(value); } }
            public string Tabka { get { return Get<string>(); } set { Set(value); } }
            public string Wafah { get { return Get<string>(); } set { Set(value); } }
            public string RawyId { get { return Get<string>(); } set { Set(value); } }
            public int AqwalCount { get { return Get<int>(); } set { Set(value); } }
        }
        public class AqwalSearchDataTable : TypedTable<AqwalSearchRow>
        {
            public AqwalSearchDataTable() : base("AqwalSearch") { }
            public AqwalSearchRow NewAqwalSearchRow() { return (AqwalSearchRow)NewRow(); }
        }
        public class AqwalSearchRow : TypedRow
        {
            public AqwalSearchRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// AlemId and Rawyid differ in case from the AlemID and RawyID of other classes. Typed
            /// access in C# is case-sensitive, so code that works across these tables must use each
            /// class's own spelling.
            /// </summary>
            public int AlemId { get { return Get<int>(); } set { Set(value); } }
            public int Rawyid { get { return Get<int>(); } set { Set(value); } }
            public string RawyShohra { get { return Get<string>(); } set { Set(value); } }
            public string AlemName { get { return Get<string>(); } set { Set(value); } }
            public string Qawl { get { return Get<string>(); } set { Set(value); } }
        }
        public class Aqwal3olmaaByRawyidDataTable : TypedTable<Aqwal3olmaaByRawyidRow>
        {
            public Aqwal3olmaaByRawyidDataTable() : base("Aqwal3olmaaByRawyid") { }
            public Aqwal3olmaaByRawyidRow NewAqwal3olmaaByRawyidRow() { return (Aqwal3olmaaByRawyidRow)NewRow(); }
        }
        public class Aqwal3olmaaByRawyidRow : TypedRow
        {
            public Aqwal3olmaaByRawyidRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// AlemID is a short. Fill converts the query's 64-bit integer with Convert.ChangeType,
            /// so 120 becomes (short)120, but 40000 falls outside Int16's range of −32768 to 32767
            /// and throws OverflowException. The fill then stops part way, and the rows added
            /// before the failing one stay in the table.
            /// </summary>
            public short AlemID { get { return Get<short>(); } set { Set(value); } }
            public string Qawl { get { return Get<string>(); } set { Set(value); } }
            public string AlemName { get { return Get<string>(); } set { Set(value); } }
            public string AlemWafah { get { return Get<string>(); } set { Set(value); } }
            public string AlemWasf { get { return Get<string>(); } set { Set(value); } }
        }
        public class AlemTabkaDataTable : TypedTable<AlemTabkaRow>
        {
            public AlemTabkaDataTable() : base("AlemTabka") { }
            public AlemTabkaRow NewAlemTabkaRow() { return (AlemTabkaRow)NewRow(); }
        }
        public class AlemTabkaRow : TypedRow
        {
            public AlemTabkaRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// A single-column table in which each row holds one int Tabka value.
            /// </summary>
            public int Tabka { get { return Get<int>(); } set { Set(value); } }
        }
        public class AlemWafahDataTable : TypedTable<AlemWafahRow>
        {
            public AlemWafahDataTable() : base("AlemWafah") { }
            public AlemWafahRow NewAlemWafahRow() { return (AlemWafahRow)NewRow(); }
        }
        public class AlemWafahRow : TypedRow
        {
            public AlemWafahRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// A single-column table holding one int Wafah value per row. A NULL from the query
            /// cannot convert to Int32, so the rows filled here must carry a value.
            /// </summary>
            public int Wafah { get { return Get<int>(); } set { Set(value); } }
        }
        public class QuranAyaTakhreegDataTable : TypedTable<QuranAyaTakhreegRow>
        {
            public QuranAyaTakhreegDataTable() : base("QuranAyaTakhreeg") { }
            public QuranAyaTakhreegRow NewQuranAyaTakhreegRow() { return (QuranAyaTakhreegRow)NewRow(); }
        }
        /// <summary>
        /// AyaNo is stored as text, so sorting these rows by it puts "10" before "9".
        /// </summary>
        public class QuranAyaTakhreegRow : TypedRow
        {
            public QuranAyaTakhreegRow(DataRowBuilder builder) : base(builder) { }
            public string Sora { get { return Get<string>(); } set { Set(value); } }
            public string Aya { get { return Get<string>(); } set { Set(value); } }
            public string AyaNo { get { return Get<string>(); } set { Set(value); } }
        }
        public class TakhreegDataTable : TypedTable<TakhreegRow>
        {
            public TakhreegDataTable() : base("Takhreeg") { }
            public TakhreegRow NewTakhreegRow() { return (TakhreegRow)NewRow(); }
        }
        /// <summary>
        /// ID, ClusterID and RawyID are ints, while BookID and HID stay text. Fill converts each
        /// result column to whatever type its property declares.
        /// </summary>
        public class TakhreegRow : TypedRow
        {
            public TakhreegRow(DataRowBuilder builder) : base(builder) { }
            public int ID { get { return Get<int>(); } set { Set(value); } }
            public string BookID { get { return Get<string>(); } set { Set(value); } }
            public string HID { get { return Get<string>(); } set { Set(value); } }
            public string E7ala { get { return Get<string>(); } set { Set(value); } }
            public string Takhreeg { get { return Get<string>(); } set { Set(value); } }
            public string BookName { get { return Get<string>(); } set { Set(value); } }
            public string Author { get { return Get<string>(); } set { Set(value); } }
            public string Taraf { get { return Get<string>(); } set { Set(value); } }
            public string DeathDate { get { return Get<string>(); } set { Set(value); } }
            public string RawyShohra { get { return Get<string>(); } set { Set(value); } }
            public int ClusterID { get { return Get<int>(); } set { Set(value); } }
            public int RawyID { get { return Get<int>(); } set { Set(value); } }
            /// <summary>
            /// IsPrinted is text here but a bool in BookRow. An integer 1 from the database becomes
            /// "1" in this table and true in BookRow, so values from the two cannot be compared
            /// directly.
            /// </summary>
            public string IsPrinted { get { return Get<string>(); } set { Set(value); } }
        }
        /// <summary>
        /// This table and Marage3DetailsDataTable are the only ones here with an Add…Row helper. A
        /// row from any other New…Row is added through Rows.Add.
        /// </summary>
        public class RawyDataTable : TypedTable<RawyRow>
        {
            public RawyDataTable() : base("Rawy") { }
            public RawyRow NewRawyRow() { return (RawyRow)NewRow(); }
            /// <summary>
            /// Rows.Add attaches a detached row. It throws ArgumentException if the row already
            /// belongs to a table.
            /// </summary>
            public void AddRawyRow(RawyRow row) { Rows.Add(row); }
        }
        /// <summary>
        /// The widest row here. A fill query may return any subset of these columns, and those it
        /// leaves out stay DBNull and throw when read through their property.
        /// </summary>
        public class RawyRow : TypedRow
        {
            public RawyRow(DataRowBuilder builder) : base(builder) { }
            public int ID { get { return Get<int>(); } set { Set(value); } }
            public int NewID { get { return Get<int>(); } set { Set(value); } }
            public int Mosalsal { get { return Get<int>(); } set { Set(value); } }
            public string Name { get { return Get<string>(); } set { Set(value); } }
            public string Shohra { get { return Get<string>(); } set { Set(value); } }
            public string Badeel { get { return Get<string>(); } set { Set(value); } }
            public string RawyKonya { get { return Get<string>(); } set { Set(value); } }
            public string RawyLakab { get { return Get<string>(); } set { Set(value); } }
            public string RawySan3a { get { return Get<string>(); } set { Set(value); } }
            public string RawyNasab { get { return Get<string>(); } set { Set(value); } }
            public string RawyWasf { get { return Get<string>(); } set { Set(value); } }
            public string RawyMazhab { get { return Get<string>(); } set { Set(value); } }
            /// <summary>
            /// Rotba is a byte (0 to 255). HadithSanadWithBHIDRow and UngroupedSanad keep it as an
            /// int, and SanadListRow keeps it as text, so moving a value between them needs an
            /// explicit conversion. A filled value above 255 throws OverflowException.
            /// </summary>
            public byte Rotba { get { return Get<byte>(); } set { Set(value); } }
            public string RawyWasfRotba { get { return Get<string>(); } set { Set(value); } }
            public int Tabka { get { return Get<int>(); } set { Set(value); } }
            public string Bokhary { get { return Get<string>(); } set { Set(value); } }
            public string Moslem { get { return Get<string>(); } set { Set(value); } }
            public string DateOfDeath { get { return Get<string>(); } set { Set(value); } }
            public string DateOfBirth { get { return Get<string>(); } set { Set(value); } }
            public int Age { get { return Get<int>(); } set { Set(value); } }
            public string RawyBaladEkama { get { return Get<string>(); } set { Set(value); } }
            public string RawyBaladWafa { get { return Get<string>(); } set { Set(value); } }
            public string RawyMawaaly { get { return Get<string>(); } set { Set(value); } }
            public string RawyKaraba { get { return Get<string>(); } set { Set(value); } }
            public string Marweyaat { get { return Get<string>(); } set { Set(value); } }
            public string Tadleese { get { return Get<string>(); } set { Set(value); } }
            public string Ekhtelat { get { return Get<string>(); } set { Set(value); } }
        }
        public class BlockDataTable : TypedTable<BlockRow>
        {
            public BlockDataTable() : base("Block") { }
            public BlockRow NewBlockRow() { return (BlockRow)NewRow(); }
        }
        public class BlockRow : TypedRow
        {
            public BlockRow(DataRowBuilder builder) : base(builder) { }
            public int ID { get { return Get<int>(); } set { Set(value); } }
            public int BlockID { get { return Get<int>(); } set { Set(value); } }
            public string BookID { get { return Get<string>(); } set { Set(value); } }
            public string BookName { get { return Get<string>(); } set { Set(value); } }
            public string BookAuthor { get { return Get<string>(); } set { Set(value); } }
            public string BlockGenre { get { return Get<string>(); } set { Set(value); } }
            public string PageNumber { get { return Get<string>(); } set { Set(value); } }
            /// <summary>
            /// BlockType is a byte, so a filled value outside 0 to 255 throws OverflowException
            /// during Fill.
            /// </summary>
            public byte BlockType { get { return Get<byte>(); } set { Set(value); } }
            public string HadithTaraf { get { return Get<string>(); } set { Set(value); } }
            public string HadithEhala { get { return Get<string>(); } set { Set(value); } }
            public string HadithNumber { get { return Get<string>(); } set { Set(value); } }
            public string BlockText { get { return Get<string>(); } set { Set(value); } }
        }
        public class KeyValueDataTable : TypedTable<KeyValueRow>
        {
            public KeyValueDataTable() : base("KeyValue") { }
            public KeyValueRow NewKeyValueRow() { return (KeyValueRow)NewRow(); }
        }
        public class KeyValueRow : TypedRow
        {
            public KeyValueRow(DataRowBuilder builder) : base(builder) { }
            public string Value { get { return Get<string>(); } set { Set(value); } }
            public string Type { get { return Get<string>(); } set { Set(value); } }
        }
        public class BookCompareDataTable : TypedTable<BookCompareRow>
        {
            public BookCompareDataTable() : base("BookCompare") { }
            public BookCompareRow NewBookCompareRow() { return (BookCompareRow)NewRow(); }
        }
        public class BookCompareRow : TypedRow
        {
            public BookCompareRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// ClusterID is text here and in HadithRow, but an int in TakhreegRow and the
            /// statistics tables. Fill turns cluster 17 into "17" here and into 17 there.
            /// </summary>
            public string ClusterID { get { return Get<string>(); } set { Set(value); } }
            public string Taraf { get { return Get<string>(); } set { Set(value); } }
            public int MokararatCount { get { return Get<int>(); } set { Set(value); } }
            public string Sa7abyName { get { return Get<string>(); } set { Set(value); } }
        }
        public class ClusterByBookIDsDataTable : TypedTable<ClusterByBookIDsRow>
        {
            public ClusterByBookIDsDataTable() : base("ClusterByBookIDs") { }
            public ClusterByBookIDsRow NewClusterByBookIDsRow() { return (ClusterByBookIDsRow)NewRow(); }
        }
        public class ClusterByBookIDsRow : TypedRow
        {
            public ClusterByBookIDsRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// BookId and HID are ints here, while BookRow and TakhreegRow keep BookID and HID as
            /// text. BookId's case also differs from BookID, so typed access must use this
            /// spelling.
            /// </summary>
            public int BookId { get { return Get<int>(); } set { Set(value); } }
            public string BookName { get { return Get<string>(); } set { Set(value); } }
            public string Author { get { return Get<string>(); } set { Set(value); } }
            public string DeathDate { get { return Get<string>(); } set { Set(value); } }
            public int HID { get { return Get<int>(); } set { Set(value); } }
            public string E7ala { get { return Get<string>(); } set { Set(value); } }
            public string Sa7abyID { get { return Get<string>(); } set { Set(value); } }
            public string RawyShohra { get { return Get<string>(); } set { Set(value); } }
            public string Taraf { get { return Get<string>(); } set { Set(value); } }
        }
        public class MasdarDetailsDataTable : TypedTable<MasdarDetailsRow>
        {
            public MasdarDetailsDataTable() : base("MasdarDetails") { }
            public MasdarDetailsRow NewMasdarDetailsRow() { return (MasdarDetailsRow)NewRow(); }
        }
        public class MasdarDetailsRow : TypedRow
        {
            public MasdarDetailsRow(DataRowBuilder builder) : base(builder) { }
            public int Counter { get { return Get<int>(); } set { Set(value); } }
            public int ID { get { return Get<int>(); } set { Set(value); } }
            public string Marge3Name { get { return Get<string>(); } set { Set(value); } }
            public string BookShohra { get { return Get<string>(); } set { Set(value); } }
            public string Category { get { return Get<string>(); } set { Set(value); } }
        }
        public class BookDataTable : TypedTable<BookRow>
        {
            public BookDataTable() : base("Book") { }
            public BookRow NewBookRow() { return (BookRow)NewRow(); }
        }
        public class BookRow : TypedRow
        {
            public BookRow(DataRowBuilder builder) : base(builder) { }
            public string BookID { get { return Get<string>(); } set { Set(value); } }
            public string BookName { get { return Get<string>(); } set { Set(value); } }
            public string Author { get { return Get<string>(); } set { Set(value); } }
            public string DeathDate { get { return Get<string>(); } set { Set(value); } }
            public string CatID { get { return Get<string>(); } set { Set(value); } }
            public string CatName { get { return Get<string>(); } set { Set(value); } }
            public int AhadithCount { get { return Get<int>(); } set { Set(value); } }
            /// <summary>
            /// Fill converts with Convert.ChangeType: an integer 0 becomes false and any other
            /// integer true. Text converts only if it parses as a boolean such as "True", so "1"
            /// throws FormatException.
            /// </summary>
            public bool IsPrinted { get { return Get<bool>(); } set { Set(value); } }
        }
        public class HadithDataTable : TypedTable<HadithRow>
        {
            public HadithDataTable() : base("Hadith") { }
            public HadithRow NewHadithRow() { return (HadithRow)NewRow(); }
        }
        /// <summary>
        /// Uses the same Taraf, Sa7abaCount and MokararatCount columns as StatisticsAtrafRow, but
        /// ClusterID is text here and it adds BHID.
        /// </summary>
        public class HadithRow : TypedRow
        {
            public HadithRow(DataRowBuilder builder) : base(builder) { }
            public string ClusterID { get { return Get<string>(); } set { Set(value); } }
            public string BHID { get { return Get<string>(); } set { Set(value); } }
            public string Taraf { get { return Get<string>(); } set { Set(value); } }
            public int Sa7abaCount { get { return Get<int>(); } set { Set(value); } }
            public int MokararatCount { get { return Get<int>(); } set { Set(value); } }
        }
        public class ClusterAhadithDataTable : TypedTable<ClusterAhadithRow>
        {
            public ClusterAhadithDataTable() : base("ClusterAhadith") { }
            public ClusterAhadithRow NewClusterAhadithRow() { return (ClusterAhadithRow)NewRow(); }
        }
        public class ClusterAhadithRow : TypedRow
        {
            public ClusterAhadithRow(DataRowBuilder builder) : base(builder) { }
            public string Sa7abyID { get { return Get<string>(); } set { Set(value); } }
            public string Sa7abyName { get { return Get<string>(); } set { Set(value); } }
            public string Taraf { get { return Get<string>(); } set { Set(value); } }
            public int Ta5reeg { get { return Get<int>(); } set { Set(value); } }
        }
        public class MosanefDetailsDataTable : TypedTable<MosanefDetailsRow>
        {
            public MosanefDetailsDataTable() : base("MosanefDetails") { }
            public MosanefDetailsRow NewMosanefDetailsRow() { return (MosanefDetailsRow)NewRow(); }
        }
        public class MosanefDetailsRow : TypedRow
        {
            public MosanefDetailsRow(DataRowBuilder builder) : base(builder) { }
            public int ID { get { return Get<int>(); } set { Set(value); } }
            public string MosanefName { get { return Get<string>(); } set { Set(value); } }
            public string Shohra { get { return Get<string>(); } set { Set(value); } }
            public string Konya { get { return Get<string>(); } set { Set(value); } }
            public string DeathYear { get { return Get<string>(); } set { Set(value); } }
            public string Nasab { get { return Get<string>(); } set { Set(value); } }
            public string TextPart1 { get { return Get<string>(); } set { Set(value); } }
            public string TextPart2 { get { return Get<string>(); } set { Set(value); } }
            public string TextPart3 { get { return Get<string>(); } set { Set(value); } }
        }
        public class WordDataTable : TypedTable<WordRow>
        {
            public WordDataTable() : base("Word") { }
            public WordRow NewWordRow() { return (WordRow)NewRow(); }
        }
        public class WordRow : TypedRow
        {
            public WordRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// These property names are lowercase, so the column names are too, while every other
            /// class here starts its names with a capital letter. A query filling this table must
            /// return these names.
            /// </summary>
            public string word { get { return Get<string>(); } set { Set(value); } }
            public string root { get { return Get<string>(); } set { Set(value); } }
            public string sabeka { get { return Get<string>(); } set { Set(value); } }
            public string wazn { get { return Get<string>(); } set { Set(value); } }
            public string laheka { get { return Get<string>(); } set { Set(value); } }
            public string note { get { return Get<string>(); } set { Set(value); } }
        }
        public class Marage3DetailsDataTable : TypedTable<Marage3DetailsRow>
        {
            public Marage3DetailsDataTable() : base("Marage3Details") { }
            public Marage3DetailsRow NewMarage3DetailsRow() { return (Marage3DetailsRow)NewRow(); }
            /// <summary>
            /// Plain Rows.Add, with the same rules as AddRawyRow: the row must come from this
            /// table's NewRow and must not already be attached.
            /// </summary>
            public void AddMarage3DetailsRow(Marage3DetailsRow row) { Rows.Add(row); }
        }
        public class Marage3DetailsRow : TypedRow
        {
            public Marage3DetailsRow(DataRowBuilder builder) : base(builder) { }
            public int ID { get { return Get<int>(); } set { Set(value); } }
            public string Marge3Name { get { return Get<string>(); } set { Set(value); } }
            public string Author { get { return Get<string>(); } set { Set(value); } }
            public string DeathYear { get { return Get<string>(); } set { Set(value); } }
            public int VolumeCount { get { return Get<int>(); } set { Set(value); } }
            public string PublishPlace { get { return Get<string>(); } set { Set(value); } }
            public string PublishCity { get { return Get<string>(); } set { Set(value); } }
            public string PublishDate { get { return Get<string>(); } set { Set(value); } }
            public string PrintNo { get { return Get<string>(); } set { Set(value); } }
            public string Inspector { get { return Get<string>(); } set { Set(value); } }
        }
        public class RawyTargamaDataTable : TypedTable<RawyTargamaRow>
        {
            public RawyTargamaDataTable() : base("RawyTargama") { }
            public RawyTargamaRow NewRawyTargamaRow() { return (RawyTargamaRow)NewRow(); }
        }
        public class RawyTargamaRow : TypedRow
        {
            public RawyTargamaRow(DataRowBuilder builder) : base(builder) { }
            public string TazheebElKamal { get { return Get<string>(); } set { Set(value); } }
            public string Asaba { get { return Get<string>(); } set { Set(value); } }
            public string Asad { get { return Get<string>(); } set { Set(value); } }
            public string Aste3ab { get { return Get<string>(); } set { Set(value); } }
        }
        public class DistinctTabkaDataTable : TypedTable<DistinctTabkaRow>
        {
            public DistinctTabkaDataTable() : base("DistinctTabka") { }
            public DistinctTabkaRow NewDistinctTabkaRow() { return (DistinctTabkaRow)NewRow(); }
        }
        public class DistinctTabkaRow : TypedRow
        {
            public DistinctTabkaRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Tabka is a byte here but an int in AlemTabkaRow and RawyRow. Fill accepts only 0 to
            /// 255 for this column, so a value of 300 would throw OverflowException.
            /// </summary>
            public byte Tabka { get { return Get<byte>(); } set { Set(value); } }
        }
        public class SanadListDataTable : TypedTable<SanadListRow>
        {
            public SanadListDataTable() : base("SanadList") { }
            public SanadListRow NewSanadListRow() { return (SanadListRow)NewRow(); }
        }
        public class SanadListRow : TypedRow
        {
            public SanadListRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Every column here is text, RawyID, Rank and Rotba included. Fill turns rank 3 into
            /// "3", so sorting these rows by Rank puts "10" before "2".
            /// </summary>
            public string RawyID { get { return Get<string>(); } set { Set(value); } }
            public string Rank { get { return Get<string>(); } set { Set(value); } }
            public string Rotba { get { return Get<string>(); } set { Set(value); } }
            public string Shohra { get { return Get<string>(); } set { Set(value); } }
        }
        public class HadithSanadWithBHIDDataTable : TypedTable<HadithSanadWithBHIDRow>
        {
            public HadithSanadWithBHIDDataTable() : base("HadithSanadWithBHID") { }
            public HadithSanadWithBHIDRow NewHadithSanadWithBHIDRow() { return (HadithSanadWithBHIDRow)NewRow(); }
        }
        public class HadithSanadWithBHIDRow : TypedRow
        {
            public HadithSanadWithBHIDRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Holds the same chain fields as SanadListRow, but typed as ints, with SanadID added.
            /// Rank is an int here, while UngroupedSanad holds it as a short.
            /// </summary>
            public int SanadID { get { return Get<int>(); } set { Set(value); } }
            public int RawyID { get { return Get<int>(); } set { Set(value); } }
            public int Rank { get { return Get<int>(); } set { Set(value); } }
            public int Rotba { get { return Get<int>(); } set { Set(value); } }
            public string Shohra { get { return Get<string>(); } set { Set(value); } }
        }
        public class StatisticsAtrafDataTable : TypedTable<StatisticsAtrafRow>
        {
            public StatisticsAtrafDataTable() : base("StatisticsAtraf") { }
            public StatisticsAtrafRow NewStatisticsAtrafRow() { return (StatisticsAtrafRow)NewRow(); }
        }
        public class StatisticsAtrafRow : TypedRow
        {
            public StatisticsAtrafRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Filled by Rawy.DAL_StatisticsAtraf, whose SELECT names exactly these four
            /// properties. Fill looks up each result column by name and reads its DataType, so
            /// renaming a property without changing the query makes that lookup fail.
            /// </summary>
            public int ClusterID { get { return Get<int>(); } set { Set(value); } }
            public string Taraf { get { return Get<string>(); } set { Set(value); } }
            public int Sa7abaCount { get { return Get<int>(); } set { Set(value); } }
            public int MokararatCount { get { return Get<int>(); } set { Set(value); } }
        }
        public class StatisticsHokmDataTable : TypedTable<StatisticsHokmRow>
        {
            public StatisticsHokmDataTable() : base("StatisticsHokm") { }
            public StatisticsHokmRow NewStatisticsHokmRow() { return (StatisticsHokmRow)NewRow(); }
        }
        public class StatisticsHokmRow : TypedRow
        {
            public StatisticsHokmRow(DataRowBuilder builder) : base(builder) { }
            public int ClusterID { get { return Get<int>(); } set { Set(value); } }
            public string Taraf { get { return Get<string>(); } set { Set(value); } }
            /// <summary>
            /// Filled by Rawy.DAL_StatisticsHokm. HokmType takes the place of Sa7abaCount, and this
            /// column receives the same int value the query filters on, so every row in one fill
            /// shares it.
            /// </summary>
            public int HokmType { get { return Get<int>(); } set { Set(value); } }
            public int MokararatCount { get { return Get<int>(); } set { Set(value); } }
        }
    }
}
