/*
 * Runs the marker-based citation flow end to end. A WordLoader opens a text fixture, and the
 * Hadith or Quran lookup step scans it for passages between /4 (hadith) or /3 (verse) markers. The
 * lookup returns a dictionary of found passages keyed by their text and records every unmatched
 * passage in a missing table. The matching write step then edits that same loader's my_doc,
 * replacing each found passage and adding a footnote or a bracketed verse reference. The write
 * step therefore needs the dictionary built from the same loaded document, and a fresh loader is
 * needed whenever a test starts over.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using BussinessLogicForwardLayer;
using DataEntityLayer;
using Hadith = BussinessLogicForwardLayer.Hadith;
using Word = Microsoft.Office.Interop.Word;
using Xunit;

public class CitingTests
{
    /// <summary>
    /// Resolves a fixture in the Documents folder beside the test assembly, so the tests do not
    /// depend on the working directory.
    /// </summary>
    private static string Doc(string name) { return Path.Combine(AppContext.BaseDirectory, "Documents", name); }
    /// <summary>
    /// Splits the document's current text on line feeds, so asserts can pick a fixture line by
    /// index after the write step has changed it.
    /// </summary>
    private static string[] Lines(WordLoader w) { return w.my_doc.Content.Text.Split('\n'); }

    /// <summary>
    /// Builds the options shared by the hadith tests: books 1, 2 and 3, block type None with a
    /// CountBlockType of 4, and the given Ehala. A countMawade3 of -1 leaves takhreegAhadithMode at
    /// 0. Any other value selects TakhreegHadith.CountMawade3 with that count, as the E7ala case
    /// does with 1.
    /// </summary>
    private static TakhreegRasaelInput Input(EhalaType ehala = EhalaType.HID, int countMawade3 = -1)
    {
        return new TakhreegRasaelInput
        {
            SelectedBooks = "1,2,3", CountBlockType = 4, BlockType = BlockType.None, Ehala = ehala,
            takhreegAhadithMode = countMawade3 == -1 ? 0 : TakhreegHadith.CountMawade3, CountHadithMawade3 = countMawade3
        };
    }

    [Fact]
    public void CitesTheHadithsMarkedInADocument()
    {
        var w = new WordLoader(Doc("Sample.txt"));
        var found = new DS_Main.TakhreegDataTable();
        var missing = new DS_Main.KeyValueDataTable();
        // Besides the returned dictionary, the lookup fills found with one row per book and hadith
        // number and adds each passage with no match to missing.
        var dict = Hadith.BLL_TakreegRasaelAhadith(w, Input(), found, missing);

        Assert.Equal(new[] { "إنما الأعمال بالنيات" }, dict.Keys);
        // The one found passage matches hadith 1 in book 1 and hadith 1 in book 3, and the
        // footnote below cites exactly these two.
        Assert.Equal(new[] { "1/1", "3/1" }, Array.ConvertAll(found.Select(), r => r["BookID"] + "/" + r["HID"]));
        var miss = Assert.Single(missing);
        Assert.Equal("طلب العلم فريضة على كل مسلم", miss.Value);
        Assert.Equal("Hadith", miss.Type);

        // Returns the number of footnotes added. The found passage loses its /4 markers and
        // becomes a blue footnote reference, while the missing one keeps its markers in place.
        Assert.Equal(1, Hadith.BLL_WriteAhadithTakhreeg(w, dict, Input(), missing));
        Assert.Equal("قال رسول الله صلى الله عليه وسلم إنما الأعمال بالنيات وقال /4طلب العلم فريضة على كل مسلم/4.", Lines(w)[0]);
        Word.Footnote note = w.my_doc.Footnotes.Item(1);
        Assert.Equal(1, w.my_doc.Footnotes.Count);
        Assert.Equal("إنما الأعمال بالنيات", note.Reference.Text);
        Assert.Equal(Word.WdColor.wdColorBlue, note.Reference.Font.Color);
        Assert.Equal("أخرجه محمد بن إسماعيل البخاري في صحيح البخاري  حديث رقم 1، ورواه أبو داود في سننه حديث رقم 1.", note.Range.Text);
    }

    [Fact]
    public void RepeatedLongAndLimitedHadithCitations()
    {
        // The same passage twice, the second time in quotes: one search, two footnotes.
        var w = new WordLoader(Doc("Ahadith.txt"));
        var missing = new DS_Main.KeyValueDataTable();
        var dict = Hadith.BLL_TakreegRasaelAhadith(w, Input(), new DS_Main.TakhreegDataTable(), missing);
        Assert.Equal(2, dict.Count);
        Assert.Empty(missing);
        // Reads the long passage from the fixture's second line, between its first pair of /4
        // markers, so the expected cut is computed from the same characters the write step sees.
        string passage = Regex.Match(File.ReadAllLines(Doc("Ahadith.txt"))[1], "/4(.*?)/4").Groups[1].Value.Trim();

        // Three footnotes come from two dictionary keys: each marked occurrence gets its own
        // footnote.
        Assert.Equal(3, Hadith.BLL_WriteAhadithTakhreeg(w, dict, Input(), missing));
        // The quoted occurrence keeps its « » marks both in the text and in its footnote
        // reference, as Item(2) shows below.
        Assert.Equal("قال رسول الله صلى الله عليه وسلم وقال «رسول الله صلى الله عليه وسلم».", Lines(w)[0]);
        // A passage over 250 characters (here with its diacritics) is cut to 250 and "... ".
        Assert.Equal("وروى البخاري في أول صحيحه " + passage.Substring(0, 250) + "...  فتأمله.", Lines(w)[1]);
        Assert.Equal(3, w.my_doc.Footnotes.Count);
        Assert.Equal("رسول الله صلى الله عليه وسلم", w.my_doc.Footnotes.Item(1).Reference.Text);
        Assert.Equal("«رسول الله صلى الله عليه وسلم»", w.my_doc.Footnotes.Item(2).Reference.Text);
        // Two hadith numbers from one book are joined with a comma, "1,2", before the next book
        // follows after "، ".
        Assert.StartsWith("أخرجه محمد بن إسماعيل البخاري في صحيح البخاري  حديث رقم 1,2، وأخرجه مسلم", w.my_doc.Footnotes.Item(1).Range.Text);
        Assert.Equal(passage.Substring(0, 250) + "... ", w.my_doc.Footnotes.Item(3).Reference.Text);
        Assert.Equal(Word.WdColor.wdColorBlue, w.my_doc.Footnotes.Item(3).Reference.Font.Color);
        Assert.Equal("أخرجه محمد بن إسماعيل البخاري في صحيح البخاري  حديث رقم 1.", w.my_doc.Footnotes.Item(3).Range.Text);

        // References as part:page, only the first one of each book.
        w = new WordLoader(Doc("Ahadith.txt"));
        var input = Input(EhalaType.E7ala, 1);
        dict = Hadith.BLL_TakreegRasaelAhadith(w, input, new DS_Main.TakhreegDataTable(), missing);
        Assert.Equal(3, Hadith.BLL_WriteAhadithTakhreeg(w, dict, input, missing));
        Assert.Equal("أخرجه محمد بن إسماعيل البخاري في صحيح البخاري (ج1:ص2)، وأخرجه مسلم بن الحجاج في صحيح مسلم (ج3:ص1515)، ورواه أبو داود في سننه(ج2:ص262).",
            w.my_doc.Footnotes.Item(1).Range.Text);

        // A null or empty dictionary adds no footnotes and returns 0.
        Assert.Equal(0, Hadith.BLL_WriteAhadithTakhreeg(w, null, input, missing));
        Assert.Equal(0, Hadith.BLL_WriteAhadithTakhreeg(w, new Dictionary<string, DS_Main.TakhreegDataTable>(), input, missing));
    }

    [Fact]
    public void CitesLongPassagesWithOrWithoutSpacesInsideTheirMarkers()
    {
        // Marks on every letter make the passages 294 to 560 characters long; the lookups ignore them.
        string V(string text, int marks) { return Regex.Replace(text, @"\S", "$0" + new string('\u064E', marks)); }
        // V puts the given number of U+064E marks after every non-space character, so the same
        // words differ only in their marks: 15 per letter in the first passage, 28 in h, 45 in the
        // verse a and 40 in the unmatched one.
        string h = V("إنما الأعمال بالنيات", 28), a = V("قل هو الله أحد", 45), file = Path.GetTempFileName();
        // The second and third hadith passages are both h, the third with spaces just inside its
        // /4 markers. The verse appears twice on the second line, once with inner spaces.
        File.WriteAllText(file, "قال /4" + V("إنما الأعمال بالنيات", 15) + "/4. وقال /4" + h + "/4. وقال /4 " + h + " /4. وقال /4" + V("طلب العلم فريضة", 40)
            + "/4.\nقال /3" + a + "/3. وقال /3 " + a + " /3.");
        var w = new WordLoader(file);
        // The file is deleted right after loading; the rest of the test reads only w.
        File.Delete(file);

        var missing = new DS_Main.KeyValueDataTable();
        var dict = Hadith.BLL_TakreegRasaelAhadith(w, Input(), new DS_Main.TakhreegDataTable(), missing);
        Assert.Equal("طلب العلم فريضة", Assert.Single(missing).Value);
        // Three footnotes: all three marked forms of the first saying match despite their marks,
        // and only the unmatched passage keeps its markers.
        Assert.Equal(3, Hadith.BLL_WriteAhadithTakhreeg(w, dict, Input(), missing));
        // Each replaced passage is cut to its first 250 characters, marks included, followed by
        // "... ". The spaces inside the third passage's markers do not survive in the text.
        Assert.Equal("قال " + V("إنما الأعمال بالنيات", 15).Substring(0, 250) + "... . وقال " + h.Substring(0, 250) + "... . وقال " + h.Substring(0, 250)
            + "... . وقال /4" + V("طلب العلم فريضة", 40) + "/4.", Lines(w)[0]);
        Assert.Equal(3, w.my_doc.Footnotes.Count);
        // The third footnote's reference is the cut text of h, and it cites the same two books as
        // the unmarked passage in Sample.txt.
        Assert.Equal(h.Substring(0, 250) + "... ", w.my_doc.Footnotes.Item(3).Reference.Text);
        Assert.Equal("أخرجه محمد بن إسماعيل البخاري في صحيح البخاري  حديث رقم 1، ورواه أبو داود في سننه حديث رقم 1.", w.my_doc.Footnotes.Item(3).Range.Text);

        // The verse lookup and write run on the same loader after the hadith write. Both spacing
        // forms become the unmarked verse in braces followed by its sura:verse reference.
        Quran.BLL_WriteAyatTakhreeg(w, new DS_Main.QuranAyaTakhreegDataTable(), Quran.BLL_TakreegRasaelAyat(w, missing, false));
        Assert.Equal("قال  {قل هو الله أحد} [الإخلاص:1]. وقال  {قل هو الله أحد} [الإخلاص:1].", Lines(w)[1]);
    }

    [Fact]
    public void CitesTheVersesMarkedInADocument()
    {
        // Sample.txt also carries verse markers: one verse is found, and the other is recorded in
        // missing with Type "Aya".
        var w = new WordLoader(Doc("Sample.txt"));
        var missing = new DS_Main.KeyValueDataTable();
        var dict = Quran.BLL_TakreegRasaelAyat(w, missing, false);

        Assert.Equal(new[] { "قل هو الله أحد" }, dict.Keys);
        var miss = Assert.Single(missing);
        Assert.Equal("والعصر إن الإنسان لفي خسر", miss.Value);
        Assert.Equal("Aya", miss.Type);

        var found = new DS_Main.QuranAyaTakhreegDataTable();
        // Writing adds one row to found per cited verse, here a single row carrying its sura.
        Quran.BLL_WriteAyatTakhreeg(w, found, dict);
        Assert.Equal("قال الله تعالى  {قل هو الله أحد} [الإخلاص:1] وقال /3والعصر إن الإنسان لفي خسر/3.", Lines(w)[1]);
        Assert.Equal("الإخلاص", Assert.Single(found).Sora);
    }

    [Fact]
    public void VocalisedSeveralAndMissingVerses()
    {
        var w = new WordLoader(Doc("Ayat.txt"));
        var missing = new DS_Main.KeyValueDataTable();
        var dict = Quran.BLL_TakreegRasaelAyat(w, missing, false);
        // Parts that are not the next verses of one sura are missing.
        Assert.Equal(new[] { "قل هو الله أحد، ولم يكن له كفوا أحد", "مالك يوم الدين، الله الصمد" }, Array.ConvertAll(missing.Select(), r => (string)r["Value"]));
        // One key can hold several matches: this passage matches verses 1 and 3 of one sura, and
        // the write prints both, each with its own reference.
        Assert.Equal(2, dict["الرحمن الرحيم"].Rows.Count);

        var found = new DS_Main.QuranAyaTakhreegDataTable();
        Quran.BLL_WriteAyatTakhreeg(w, found, dict);
        string[] lines = Lines(w);
        Assert.Equal("قال تعالى  {قل هو الله أحد} [الإخلاص:1] وقال  {الرحمن الرحيم} [الفاتحة:1] {الرحمن الرحيم} [الفاتحة:3].", lines[0]);
        // Consecutive verses of one sura are joined in a single pair of braces, each followed by
        // its number, with a from-to reference such as [الإخلاص:1-2].
        Assert.Equal("وقال  {قل هو الله أحد(1) الله الصمد(2)} [الإخلاص:1-2] وقال /3قل هو الله أحد، ولم يكن له كفوا أحد/3 وقال /3مالك يوم الدين، الله الصمد/3.", lines[1]);
        // Over 250 characters with its diacritics: the whole quotation is still replaced.
        Assert.Equal("وفي الفاتحة  {بسم الله الرحمن الرحيم(1) الحمد لله رب العالمين(2) الرحمن الرحيم(3) مالك يوم الدين(4) إياك نعبد وإياك نستعين(5)"
            + " اهدنا الصراط المستقيم(6) صراط الذين أنعمت عليهم غير المغضوب عليهم ولا الضالين(7)} [الفاتحة:1-7] كلها.", lines[2]);
        // A trailing comma leaves one verse; a part written twice is still its own verse.
        Assert.Equal("وقال  {قل هو الله أحد} [الإخلاص:1] وقال  {الرحمن الرحيم(1) الحمد لله رب العالمين(2) الرحمن الرحيم(3)} [الفاتحة:1-3].", lines[3]);
        Assert.Equal(7, found.Rows.Count);

        w = new WordLoader(Doc("Ayat.txt"));
        // With the third argument true, the same fixture gives a different result: the repeated
        // passage on the first line keeps only verse 1.
        dict = Quran.BLL_TakreegRasaelAyat(w, new DS_Main.KeyValueDataTable(), true);
        Quran.BLL_WriteAyatTakhreeg(w, found, dict);
        Assert.EndsWith("وقال  {الرحمن الرحيم} [الفاتحة:1].", Lines(w)[0]);

        w = new WordLoader(Doc("Ayat.txt"));
        // An empty dictionary leaves the text unchanged, markers included, even though found
        // already holds rows.
        Quran.BLL_WriteAyatTakhreeg(w, found, new Dictionary<string, DS_Main.QuranAyaTakhreegDataTable>());
        Assert.Equal(File.ReadAllText(Doc("Ayat.txt")), w.my_doc.Content.Text);
    }
}
