/*
 * xUnit tests run the Alem and WordBussinessLogic static methods against the fixed sample data and
 * compare the typed DS_Main rows they fill. The using alias makes Alem name the business class,
 * not DataEntityLayer.Alem, since both namespaces are imported. Ids runs a scholar search and
 * returns the AlemID column in row order. Search runs a statement search. Every expected value
 * depends on the sample rows' contents and order.
 */
using System;
using System.Linq;
using BussinessLogicForwardLayer;
using DataEntityLayer;
using Xunit;
using Alem = BussinessLogicForwardLayer.Alem;

public class AlemTests
{
    /// <summary>
    /// A fresh table on each call keeps results of earlier searches out. The asserted order is the
    /// table's row order.
    /// </summary>
    static string[] Ids(AlemSearchInput input)
    {
        var table = new DS_Main.AlemDetailsDataTable();
        Alem.BLL_AlemDetails(input, table);
        return table.Select(r => r.AlemID).ToArray();
    }

    /// <summary>
    /// The arguments are the exact flag, the statement text, then a shohra filter. A shohra of ""
    /// applies no filter, as the ثقة case with and without معين shows.
    /// </summary>
    static DS_Main.AqwalSearchDataTable Search(bool exact, string qawl, string shohra)
    {
        var table = new DS_Main.AqwalSearchDataTable();
        Alem.BLL_AqwalSearch(exact, qawl, shohra, table);
        return table;
    }

    [Fact]
    public void SearchesScholars()
    {
        var all = new DS_Main.AlemDetailsDataTable();
        Alem.BLL_AlemDetails(new AlemSearchInput(), all);
        // An empty input matches all five scholars. The fourth row's ItemArray fixes the column
        // order: seven string columns, then an int.
        Assert.Equal(5, all.Rows.Count);
        Assert.Equal(new object[] { "4", "يحيى بن معين بن عون المري", "ابن معين", "متشدد", "10", "233", "0", 3 }, all.Rows[3].ItemArray);
        Assert.Equal(new[] { "3", "4" }, Ids(new AlemSearchInput { Name = "يحيى" }));
        // Criteria combine as an intersection: the name alone gives 3 and 4, and the death year
        // narrows that to 4.
        Assert.Equal(new[] { "4" }, Ids(new AlemSearchInput { Name = "يحيى", DeathDate = "233" }));
        Assert.Equal(new[] { "4" }, Ids(new AlemSearchInput { Rotba = "1", Tabaqa = "10" }));
        Assert.Equal(new[] { "2", "3" }, Ids(new AlemSearchInput { DeathDate = "198" }));
        // QawlCount with a symbol compares each scholar's statement count: scholar 4 has more than
        // two, 1 to 3 fewer, and 5 exactly two.
        Assert.Equal(new[] { "4" }, Ids(new AlemSearchInput { QawlCount = 2, QawlCountSymbol = ">" }));
        Assert.Equal(new[] { "1", "2", "3" }, Ids(new AlemSearchInput { QawlCount = 2, QawlCountSymbol = "<" }));
        Assert.Equal(new[] { "5" }, Ids(new AlemSearchInput { QawlCount = 2, QawlCountSymbol = "=" }));
        var tabka = new DS_Main.AlemTabkaDataTable();
        Alem.BLL_AlemTabka(tabka);
        Assert.Equal(new[] { 7, 8, 9, 10 }, tabka.Select(r => r.Tabka));
        var wafah = new DS_Main.AlemWafahDataTable();
        Alem.BLL_AlemWafah(wafah);
        // Scholars 2 and 3 both died in 198, yet it appears once, so the list is distinct values
        // in ascending order.
        Assert.Equal(new[] { 179, 198, 233, 241 }, wafah.Select(r => r.Wafah));
    }

    [Fact]
    public void NameWordsMustAllMatchInOneOfTheFiveIndexes()
    {
        Assert.Equal(new[] { "3" }, Ids(new AlemSearchInput { Name = "الأحول" }));       // lakab
        Assert.Equal(new[] { "4" }, Ids(new AlemSearchInput { Name = "أبو زكريا" }));     // badeel
        Assert.Equal(new[] { "2", "4" }, Ids(new AlemSearchInput { Name = "ابن" }));      // shohra
        Assert.Equal(new[] { "1" }, Ids(new AlemSearchInput { Name = "مالك أنس" }));      // name, narrator shohra
        // The two words hit different indexes, so nothing matches: every word has to hit the same
        // index.
        Assert.Empty(Ids(new AlemSearchInput { Name = "سفيان الحرم" }));                  // name + lakab only
        var input = new AlemSearchInput { Name = "أحمد" };
        Assert.Equal(new[] { "5" }, Ids(input));
        // The search rewrites the caller's input object, so Name comes back normalised, not as
        // typed.
        Assert.Equal("احمد", input.Name);
        // A name of spaces only takes no part in the search.
        Assert.Empty(Ids(new AlemSearchInput { Name = "  " }));
    }

    [Fact]
    public void FiltersWithoutHitsAreSkippedButAnEmptiedSetStaysEmpty()
    {
        // No scholar died in 300, so that filter is skipped and the Rotba result stands.
        Assert.Equal(new[] { "1", "3", "4" }, Ids(new AlemSearchInput { Rotba = "1", DeathDate = "300" }));
        Assert.Equal(new[] { "2", "5" }, Ids(new AlemSearchInput { Name = "زيد", Rotba = "2" }));
        // Each filter hits someone, but together they empty the set, and a later filter cannot
        // refill it.
        Assert.Empty(Ids(new AlemSearchInput { Rotba = "1", DeathDate = "241", Tabaqa = "10" }));
    }

    [Fact]
    public void ListsScholarsStatements()
    {
        var byAlem = new DS_Main.AllAqwalByAlemIdDataTable();
        Alem.BLL_AllAqwalByAlemId(4, byAlem);
        Assert.Equal(new[] { "13 مسدد ثقة", "10 سفيان بن عيينة ثقة حافظ", "17 محمد بن عباد ليس به بأس" },
            byAlem.Select(r => r.RawyID + " " + r.RawyShohra + " " + r.Qawl));
        // Exact search needs the whole statement to equal the text, so only the bare ثقة row is
        // returned.
        Assert.Equal(new object[] { 4, 13, "مسدد", "ابن معين", "ثقة" }, Search(true, "ثقة", "").Single().ItemArray);
        // Non-exact search also returns statements that merely contain the word, even as the last
        // word.
        Assert.Equal(new[] { "ثقة", "ثقة حافظ", "ثقة ثبت", "كان نافع ثقة" }, Search(false, "ثقة", "").Select(r => r.Qawl));
        Assert.Equal(new[] { "ثقة", "ثقة حافظ" }, Search(false, "ثقة", "معين").Select(r => r.Qawl));
        var onRawy = new DS_Main.Aqwal3olmaaByRawyidDataTable();
        Alem.BLL_Aqwal3olmaaByRawyid("10", onRawy);
        Assert.Equal(new[] { "4 ابن معين 233 إمام الجرح والتعديل ثقة حافظ", "5 أحمد بن حنبل 241 إمام حافظ حجة ما رأيت أعلم بالسنن منه" },
            onRawy.Select(r => r.AlemID + " " + r.AlemName + " " + r.AlemWafah + " " + r.AlemWasf + " " + r.Qawl));
    }

    [Fact]
    public void StatementSearchRules()
    {
        var byAlem = new DS_Main.AllAqwalByAlemIdDataTable();
        // An id with no scholar leaves the table empty rather than failing.
        Alem.BLL_AllAqwalByAlemId(0, byAlem);
        Assert.Empty(byAlem);
        Assert.Empty(Search(false, "حافظ ثقة", ""));                 // every word indexed, not in that order
        Assert.Empty(Search(false, "ثقة", "عيينة"));                 // a scholar with no statements
        // An empty statement text returns nothing, even with a shohra filter.
        Assert.Empty(Search(false, "", "معين"));
        Assert.Empty(Search(false, "ثقة صدوق", ""));
        var hamza = Search(false, "أصح حديثا", "").Single();
        Assert.Equal("يحيى القطان مالك بن أنس", hamza.AlemName + " " + hamza.RawyShohra);
    }

    [Fact]
    public void LooksUpTheDictionaryAndWordsOfARoot()
    {
        Assert.Equal(new[] { "سنة سنن الطريقة والسيرة", "سنة سنو العام" },
            WordBussinessLogic.GetWordMo3gamDetails("سنة").Select(w => w.Word + " " + w.Root + " " + w.Note));
        var words = new DS_Main.WordDataTable();
        WordDetails target = WordBussinessLogic.BLL_GetWordsOfCommonRoot("علم", words);
        // The table receives every word sharing the root, duplicates included.
        Assert.Equal(new[] { "علم فعل", "علم فعل", "عالم فاعل", "العلماء فعلاء" }, words.Select(r => r.word + " " + r.wazn));
        Assert.Equal("ال", words.ElementAt(3).sabeka);
        // The returned WordDetails is separate from the table rows.
        Assert.Equal("فعل ماض", target.Note);                       // the last record of the word
    }

    [Fact]
    public void DictionaryKeepsTheInputAndFallsBackToNotes()
    {
        var entry = WordBussinessLogic.GetWordMo3gamDetails("عِلْمٌ").Single();
        Assert.Equal("عِلْمٌ علم مصدر بمعنى المعرفة", entry.Word + " " + entry.Root + " " + entry.Note);
        Assert.StartsWith("العلم نقيض الجهل", entry.Entry);
        var note = WordBussinessLogic.GetWordMo3gamDetails("إبراهيم").Single();
        Assert.Equal("إبراهيم اسم علم أعجمي", note.Word + " " + note.Note);
        // An entry found only through its note has a null Root.
        Assert.Null(note.Root);
        Assert.Empty(WordBussinessLogic.GetWordMo3gamDetails("زيد"));
        var words = new DS_Main.WordDataTable();
        Assert.Equal("إبراهيم", WordBussinessLogic.BLL_GetWordsOfCommonRoot("إبراهيم", words).Word);
        Assert.Equal(new[] { "إبراهيم", "إسماعيل" }, words.Select(r => r.word));
        words.Clear();
        // An unknown word returns null and leaves the table untouched.
        Assert.Null(WordBussinessLogic.BLL_GetWordsOfCommonRoot("زيد", words));
        Assert.Empty(words);
    }
}
