/*
 * xUnit tests of Book's static searches and lists, and of the two filtered views
 * BookDisplayHadithType and BookDisplayHokmType, against sample books 1 to 3. Blocks builds a
 * HadithSearchInput, runs EnumerateBookBlocks with no progress callback, and fills a fresh table.
 * Keys reduces rows to "book_block" strings, the same shape as Hadith.ToString. The J-numbered
 * tests group features: filtered views, passages, book lists, references, book comparison, then
 * keyword search and UnifyList. Expected values follow the sample data exactly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BussinessLogicForwardLayer;
using DataEntityLayer;
using Xunit;
using Book = BussinessLogicForwardLayer.Book;

public class BookTests
{
    /// <summary>
    /// Passing null as the progress action shows EnumerateBookBlocks accepts having no callback.
    /// </summary>
    static DS_Main.BlockDataTable Blocks(string books, SearchMode mode, int delta, BlockType type, params string[] keywords)
    {
        var table = new DS_Main.BlockDataTable();
        Book.EnumerateBookBlocks(new HadithSearchInput { BookIDs = books, Keywords = keywords, SearchMode = mode, Delta = delta, BlockType = type }, null, table);
        return table;
    }

    static string[] Keys(DS_Main.BlockDataTable t) { return t.Select(r => r.BookID + "_" + r.BlockID).ToArray(); }

    [Fact]
    public void J2_CategoryViewPagesThroughOnlyItsHadiths()
    {
        // IsObjectValid reports whether the book holds any block of the type, so callers can check
        // before the constructor throws.
        Assert.True(BookDisplayHadithType.IsObjectValid("2", BlockType.Hadith));
        Assert.False(BookDisplayHadithType.IsObjectValid("2", BlockType.Mawquf));
        var view = new BookDisplayHadithType("2", BlockType.Hadith);
        // Pages count only the view's hadiths: book 2's hadiths 1 and 2 share page 1 and hadith 3
        // is alone on page 2.
        Assert.Equal("2", view.MaxPageNumber);
        string page1 = view.PageByPageNumber("1");
        Assert.StartsWith("$1 حدثنا عبد الله بن مسلمة", page1);
        Assert.Contains("$2 حدثنا محمد بن عبيد", page1);
        Assert.DoesNotContain("$3", page1);
        // In this view PageByHadithID returns just that hadith's text plus a newline, and moves
        // the current page to 2.
        Assert.Equal(Book.HadithText("2", "3") + Environment.NewLine, view.PageByHadithID("3"));
        Assert.Equal("2", view.CurrentPageNumber);
        Assert.True(view.IsNewHadithNumberValid("3"));
        Assert.False(view.IsNewHadithNumberValid("4"));
        // Book 1's hadith 3 is mawquf: the marfu' view leaves it out, the mawquf view holds only it.
        Assert.DoesNotContain("$3", new BookDisplayHadithType("1", BlockType.Hadith).PageByPageNumber("1"));
        var mawquf = new BookDisplayHadithType("1", BlockType.Mawquf);
        Assert.StartsWith("$3 حدثنا مسدد", mawquf.PageByPageNumber("1"));
        // A hadith outside the view gives "" rather than an exception.
        Assert.Equal("", mawquf.PageByHadithID("1"));
    }

    [Fact]
    public void J2_RefusedTypesAndPagesOutsideTheView()
    {
        // An unsupported type fails at construction with this message.
        Assert.Equal("Hadth Type not supported", Assert.Throws<Exception>(() => new BookDisplayHadithType("1", BlockType.IntroBook)).Message);
        var view = new BookDisplayHadithType("2", BlockType.Hadith);
        view.PageByPageNumber("2");
        // The failed request leaves the view on page 2, the last one it reached.
        Assert.Equal("The new PageNumber Is not valid", Assert.Throws<Exception>(() => view.PageByPageNumber("3")).Message);
        Assert.Equal("2", view.CurrentPageNumber);
    }

    [Fact]
    public void J3_RulingViewHoldsOnlyThatRuling()
    {
        Assert.True(BookDisplayHokmType.IsObjectValid("1", HokmType.Sahih));
        Assert.False(BookDisplayHokmType.IsObjectValid("1", HokmType.Dha3eef));
        var sahih = new BookDisplayHokmType("1", HokmType.Sahih);
        Assert.Equal("1", sahih.MaxPageNumber);
        string page = sahih.PageByPageNumber("1");
        Assert.StartsWith("$1 حدثنا الحميدي", page);
        Assert.Contains("$2 حدثنا أبو معمر", page);
        Assert.DoesNotContain("$3", page);
        // Hadiths 1 and 2 share the single page, so asking by hadith 2 returns that whole page.
        Assert.Equal(page, sahih.PageByHadithID("2"));
        Assert.Equal("", sahih.PageByHadithID("3"));
        Assert.False(sahih.IsNewHadithNumberValid("3"));
        // Each hadith text ends with " *" (see HadithText below), and a page line ends with a
        // newline.
        Assert.EndsWith("إنما الأعمال بالنيات *" + Environment.NewLine, new BookDisplayHokmType("3", HokmType.Hasan).PageByPageNumber("1"));
    }

    [Fact]
    public void J4_HadithPassageFromItsPage()
    {
        // HadithText gives "$n ", then the text, then " *". GetAtharString returns the same
        // format, and an unknown hadith gives "".
        Assert.Equal("$3 حدثنا محمد بن عباد عن سفيان عن تميم الداري أن النبي صلى الله عليه وسلم قال الدين النصيحة *", Book.HadithText("2", "3"));
        Assert.Equal("$2 حدثنا محمد بن عبيد عن علي بن أبي طالب قال قال رسول الله صلى الله عليه وسلم من كذب علي متعمدا فليتبوأ مقعده من النار *", Book.GetAtharString("2", "2"));
        Assert.Equal("", Book.HadithText("2", "9"));
    }

    [Fact]
    public void J5_BookListsAndDetails()
    {
        var book = Book.BLL_BookDetails("3");
        Assert.Equal(("سنن أبي داود", "2", 2, false, "رواه أبو داود في سننه"), (book.BookName, book.CategoryID, book.HadithCount, book.IsPrinted, book.Takhreeg));
        // An unknown book id gives null, not an exception.
        Assert.Null(Book.BLL_BookDetails("9"));
        var ta3reefat = Book.BLL_Ta3reefatBooksByPriority();
        Assert.Equal(new object[] { 3, "سنن أبي داود", "3" }, ta3reefat.Rows[2].ItemArray);
        // The listed ids come back in priority order (1 before 3), not in the order given. An
        // empty list means every book.
        Assert.Equal(new[] { "1", "3" }, Book.BLL_BooksByPriority("3,1").Select(b => b.BookID));
        Assert.Equal(new[] { "1", "2", "3" }, Book.BLL_BooksIDByPriority(""));
        var all = new DS_Main.BookDataTable();
        Book.BLL_GeneralBookCategories("", all);
        // An empty category id means all books, each row carrying its category name.
        Assert.Equal(new[] { "الصحاح", "الصحاح", "السنن" }, all.Select(r => r.CatName));
        var sunan = new DS_Main.BookDataTable();
        Book.BLL_GeneralBookCategories("2", sunan);
        Assert.Equal("3", Assert.Single(sunan).BookID);
        var byCentury = new DS_Main.BookDataTable();
        Book.BLL_BooksByCenturies("4", byCentury);
        Book.BLL_BooksByCenturies("-1", byCentury);
        Book.BLL_BooksByCenturies("3", byCentury);
        // Each call appends without clearing the table, so the three calls together leave six
        // rows.
        Assert.Equal(6, byCentury.Rows.Count);
        Assert.Equal(new Dictionary<int, string> { { 1, "الصحاح" }, { 2, "السنن" } }, BookCategory.BLL_AllCategories());
        Assert.Equal("3", Book.MosanefByBookID("3"));
        var ma5tot = Book.BLL_Ma5totDetails("1");
        Assert.Equal(("1", "الجامع الصحيح", "محمد بن إسماعيل البخاري", "دار الكتب المصرية", "حديث 21"), (ma5tot.ID, ma5tot.Title, ma5tot.Author, ma5tot.Library, ma5tot.ShelfMark));
        Assert.Null(Book.BLL_Ma5totDetails("9"));
    }

    [Fact]
    public void J6_ReferenceLists()
    {
        var masdar = new DS_Main.MasdarDetailsDataTable();
        Book.MasdarDetails(masdar);
        Assert.Equal(new object[] { 2, 2, "أسد الغابة في معرفة الصحابة", "أسد الغابة", "تراجم الصحابة" }, masdar.Rows[1].ItemArray);
        Assert.Equal("3\tتهذيب الكمال في أسماء الرجال\tتهذيب الكمال\tتراجم الرواة", Book.MasdarInfo(3));
        // An unknown source id gives "".
        Assert.Equal("", Book.MasdarInfo(9));
        var marge3 = new DS_Main.Marage3DetailsDataTable();
        var marge3Bll = new DS_Main.Marage3DetailsDataTable();
        Marge3.bllMarge3Details(marge3);
        Marge3.BLL_Marge3Details(marge3Bll);
        Assert.Equal(("فتح الباري شرح صحيح البخاري", 13, "محمد فؤاد عبد الباقي"), (marge3.First().Marge3Name, marge3.First().VolumeCount, marge3.First().Inspector));
        // Both Marge3 entry points fill identical rows.
        Assert.Equal(marge3.Select(r => r.ItemArray), marge3Bll.Select(r => r.ItemArray));
        Assert.Equal(2, marge3Bll.Rows.Count);
        var mosanef = new DS_Main.MosanefDetailsDataTable();
        Mosanef.BLL_MosanefDetails(mosanef);
        // MosanefByBookID returns the compiler ID as text, which matches the int ID column only
        // after ToString.
        var compiler = mosanef.Single(r => r.ID.ToString() == Book.MosanefByBookID("1"));
        Assert.Equal(("البخاري", "أبو عبد الله", "256"), (compiler.Shohra, compiler.Konya, compiler.DeathYear));
    }

    [Fact]
    public void J7_ComparesTwoGroupsOfBooks()
    {
        var onlyFirst = new DS_Main.BookCompareDataTable();
        // The returned 3 is not the row count; the table gets two rows. Sa7abyName holds
        // "cluster_sa7aby" keys, the same shape as BookCluster.TarafID.
        Assert.Equal(3, Book.Compare("1", "2", Zwa2dType.B1_B2, onlyFirst));
        Assert.Equal(new[] { "2_2", "4_5" }, onlyFirst.Select(r => r.Sa7abyName));
        Assert.Equal(("2", "من كذب علي متعمدا", 1), (onlyFirst.First().ClusterID, onlyFirst.First().Taraf, onlyFirst.First().MokararatCount));
        var onlySecond = new DS_Main.BookCompareDataTable();
        Book.Compare_withSa7aby("1", "2", Zwa2dType.B2_B1, onlySecond);
        Assert.Equal(new[] { "2_3", "3_4" }, onlySecond.Select(r => r.Sa7abyName));
        var both = new DS_Main.BookCompareDataTable();
        // Groups can list several books: books 1 and 3 against book 2 give one shared row with
        // MokararatCount 3, and the method returns 6.
        Assert.Equal(6, Book.Compare_withSa7aby("1,3", "2", Zwa2dType.Intersect, both));
        Assert.Equal(("1", "إنما الأعمال بالنيات", 3), (both.First().ClusterID, both.First().Taraf, Assert.Single(both).MokararatCount));
        var unknown = new DS_Main.BookCompareDataTable();
        // An undefined Zwa2dType value returns 0 and adds no rows.
        Assert.Equal(0, Book.Compare("1", "2", (Zwa2dType)9, unknown));
        Assert.Empty(unknown);

        var hadiths = new DS_Main.ClusterByBookIDsDataTable();
        // A compare row's "cluster_sa7aby" key feeds ClusterByBookIDs, which lists that cluster's
        // hadiths in the given books.
        Book.ClusterByBookIDs(onlyFirst.First().Sa7abyName, "1,2", hadiths);
        var row = Assert.Single(hadiths);
        Assert.Equal((1, 2, "1:35", "أبو هريرة", "من كذب علي متعمدا"), (row.BookId, row.HID, row.E7ala, row.RawyShohra, row.Taraf));
        // A key without '_' throws IndexOutOfRangeException.
        Assert.Throws<IndexOutOfRangeException>(() => Book.ClusterByBookIDs("2", "1", hadiths));
    }

    [Fact]
    public void J8_KeywordSearchFindsTheBlockHoldingBothWords()
    {
        var progress = new List<string>();
        var table = new DS_Main.BlockDataTable();
        var input = new HadithSearchInput { BookIDs = "1,2", Keywords = new[] { "كذب", "النار" }, SearchMode = SearchMode.exactSearch, Delta = 5 };
        // The callback receives each searched book and its position in the list: book 1 at 0, book
        // 2 at 1.
        Book.EnumerateBookBlocks(input, new Action<DataEntityLayer.Book, int>((b, i) => progress.Add(b.BookID + "@" + i)), table);
        Assert.Equal(new[] { "1@0", "2@1" }, progress);
        Assert.Equal(new[] { "1_2", "2_2" }, Keys(table));
        Assert.Equal(("صحيح البخاري", "مرفوع أو قدسي", "2", "من كذب علي متعمدا", "1:35"), (table.First().BookName, table.First().BlockGenre, table.First().PageNumber, table.First().HadithTaraf, table.First().HadithEhala));

        var found = new DS_Main.TakhreegDataTable();
        // With BookIDs empty every book is searched, and hadiths are returned only where both
        // words occur.
        Book.EnumerateBookAhadith(new HadithSearchInput { Keywords = new[] { "الأعمال", "بالنيات" }, SearchMode = SearchMode.exactSearch }, EhalaType.HID, found);
        Assert.Equal(new[] { "1_1", "3_1" }, found.Select(r => r.BookID + "_" + r.HID));
        Assert.Equal(("2:262", "رواه أبو داود في سننه", "إنما الأعمال بالنيات"), (found.ElementAt(1).E7ala, found.ElementAt(1).Takhreeg, found.ElementAt(1).Taraf));
        var withE7ala = new DS_Main.TakhreegDataTable();
        Book.EnumerateBookAhadith(new HadithSearchInput { BookIDs = "1,2", Keywords = new[] { "حدثنا" } }, EhalaType.E7ala, withE7ala);
        // A word present in every hadith of books 1 and 2 gives one row per hadith, six in all.
        Assert.Equal(6, withE7ala.Rows.Count);
        // Row IDs count the rows added: "من" on page 2 outside the hadith gives no row.
        var one = new DS_Main.TakhreegDataTable();
        Book.EnumerateBookAhadith(new HadithSearchInput { BookIDs = "1", Keywords = new[] { "من" } }, EhalaType.HID, one);
        Assert.Equal(("2", 1), (one.Single().HID, one.Single().ID));
    }

    [Fact]
    public void J8_SearchModesDeltaAndBlockTypeFilter()
    {
        // AllMatches: both words in one block; page 2 of book 1 has "كذب" outside the hadith too.
        Assert.Equal(new[] { "1_2", "2_2" }, Keys(Blocks("", SearchMode.AllMatches, 0, BlockType.None, "النار", "كذب")));
        // exactSearch: the second word must follow the first with at most Delta words between.
        Assert.Empty(Blocks("", SearchMode.exactSearch, 4, BlockType.None, "كذب", "النار"));
        // Delta 5 is enough for كذب then النار (the first J8 test finds both blocks), but with the
        // words reversed nothing matches.
        Assert.Empty(Blocks("", SearchMode.exactSearch, 5, BlockType.None, "النار", "كذب"));
        // A keyword with commas is a set of alternatives; a keyword missing from a book skips it.
        Assert.Equal(new[] { "1_1", "2_1", "3_1" }, Keys(Blocks("", SearchMode.exactSearch, 0, BlockType.None, "الأعمال", "بالنيات,بالنية")));
        // Without the alternative spelling, book 2's hadith 1 drops out, leaving 1_1 and 3_1.
        Assert.Equal(new[] { "1_1", "3_1" }, Keys(Blocks("", SearchMode.AllMatches, 0, BlockType.None, "الأعمال", "بالنيات")));
        var outside = Blocks("", SearchMode.AllMatches, 0, BlockType.OutHadith, "باب");
        // Blocks outside hadiths carry BlockID 0, and their HadithTaraf holds the chapter heading
        // text.
        Assert.Equal(("1", "2", 0, "خارج الأحاديث"), (outside.First().BookID, outside.First().PageNumber, outside.First().BlockID, outside.First().BlockGenre));
        Assert.Equal("باب إثم من كذب على النبي|باب حجة الوداع|باب النصيحة|باب فيما عني به الطلاق والنيات|باب في الخشوع", string.Join("|", outside.Select(r => r.HadithTaraf)));
        Assert.Equal("أنا عند المنكسرة قلوبهم", Assert.Single(Blocks("3", SearchMode.AllMatches, 0, BlockType.Hadith, "المنكسرة")).HadithTaraf);
        var mawquf = Assert.Single(Blocks("", SearchMode.AllMatches, 0, BlockType.Mawquf, "حدثنا"));
        Assert.Equal(("1_3", "موقوف", "كنا نتحدث بحجة الوداع"), (mawquf.BookID + "_" + mawquf.BlockID, mawquf.BlockGenre, mawquf.HadithTaraf));
        // The flags combine: Hadith or Maqtu3 keeps two of book 1's three hadith blocks, while
        // None keeps all three, since hadith 3 is mawquf.
        Assert.Equal(2, Blocks("1", SearchMode.AllMatches, 0, BlockType.Hadith | BlockType.Maqtu3, "حدثنا").Rows.Count);
        Assert.Equal(3, Blocks("1", SearchMode.AllMatches, 0, BlockType.None, "حدثنا").Rows.Count);
        // Row IDs go on from the last row already in the table.
        var table = Blocks("", SearchMode.AllMatches, 0, BlockType.Mawquf, "حدثنا");
        Book.EnumerateBookBlocks(new HadithSearchInput { Keywords = new[] { "حدثنا" }, BlockType = BlockType.Mawquf }, null, table);
        // The second search found the same block again and numbered it 2, not 1.
        Assert.Equal(new[] { 1, 2 }, table.Select(r => r.ID));
    }

    [Fact]
    public void J8_UnifyListMergesKeywordLines()
    {
        // A single line comes back unchanged, keyword included.
        Assert.Equal("x\t2:1#1*0", Book.UnifyList(new[] { "x\t2:1#1*0" }));
        // Several lines merge into "\t" plus their blocks joined by '$': the keyword part is
        // dropped and the empty line is skipped.
        Assert.Equal("\t2:1#1*0$0:2#-1*3", Book.UnifyList(new[] { "a\t2:1#1*0", "", "b\t0:2#-1*3" }));
        // A non-empty line with no tab throws IndexOutOfRangeException.
        Assert.Throws<IndexOutOfRangeException>(() => Book.UnifyList(new[] { "a\t2:1#1*0", "b" }));
    }
}
