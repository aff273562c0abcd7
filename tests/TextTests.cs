/*
 * Checks the business layer's extension helpers: Arabic text normalisation, extraction of taraf
 * and matn between /NN markers, DataTable and collection utilities, keyword line search, and
 * pruning of keyword matches by rank distance. Each expectation pins an exact output, so any
 * character or spacing change in a helper shows up here. The keyword tests build nested
 * KeywordMatches objects by hand through the Match helper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BussinessLogicForwardLayer;
using DataEntityLayer;
using Xunit;
using Extensions = BussinessLogicForwardLayer.Extensions;

public class TextTests
{
    [Fact]
    public void NormalisesArabicText()
    {
        // Diacritics, punctuation and digits are removed and the double space collapses, leaving
        // Arabic letters and single spaces.
        Assert.Equal("قال رسول الله", "قَالَ: 12  رَسُولُ اللَّهِ!".RemoveAll_ExceptArabicChars());
        Assert.Equal("إنما", "إِنَّمَا".RemoveTshkeel());
        // Each diacritic becomes the replacement, so shadda plus fatha on the noon gives two
        // underscores.
        Assert.Equal("إ_ن__م_ا", "إِنَّمَا".ReplaceTshkeel("_"));
        Assert.Equal("احمد بن ابي", "أحمد بن أبي".RemoveHamazaat());
        // A word-final yaa becomes alef maqsura; the inner yaa of عليه stays.
        Assert.Equal("على بن أبى طالب", "علي بن أبي طالب".Removeyaa2());
        Assert.Equal("على عليه وسلم", "علي عليه وسلم".Removeyaa2());
        // Drops the article from the first word and turns ابن into بن.
        Assert.Equal("حميدي بن الزبير", "الحميدي ابن الزبير".CleanRawyName());
        // True although the text opens with another phrase; إنما follows the Arabic comma.
        Assert.True("من كذب علي، إنما الأعمال".IsStartingWith("إنما"));
        Assert.False("من كذب علي".IsStartingWith("إنما"));
        // Strips the $5 and * markers but keeps the diacritics.
        Assert.Equal("قَالَ رَسُولُ اللَّهِ", "$5 قَالَ رَسُولُ اللَّهِ *".RemoveTarmeez_LeaveTashkeel());
        // In this sample, the taraf is the text between /20 and the first /27, and the matn is the
        // text between the two /27 markers.
        string hadith = "حدثنا مالك /20 إنما الأعمال بالنيات /27 وإنما لكل امرئ ما نوى /27";
        Assert.Equal("إنما الأعمال بالنيات", hadith.GetTaraf());
        Assert.Equal("وإنما لكل امرئ ما نوى", hadith.GetMatn());
        Assert.Equal("", "بلا علامات".GetTaraf());
    }

    [Fact]
    public void TableAndCollectionHelpers()
    {
        var ayat = new DS_Main.QuranAyaTakhreegDataTable();
        ayat.AddAya(new Aya { Sora = "الفاتحة", AyaText = "الحمد لله رب العالمين", AyaNo = 2 });
        Assert.Equal("2", ayat.Single().AyaNo);
        DS_Main.QuranAyaTakhreegRow found;
        // Matching ignores diacritics: the vowelled verse finds the plain stored row and returns
        // it through out.
        Assert.True(ayat.ToList().ContainsAya("الْحَمْدُ لِلَّهِ رَبِّ الْعَالَمِينَ", out found));
        Assert.Equal("الفاتحة", found.Sora);
        Assert.False(ayat.ToList().ContainsAya("مالك يوم الدين"));

        var takhreeg = new DS_Main.TakhreegDataTable();
        // Rows 0 and 2 share a reference; row 1 has none.
        foreach (string e7ala in new[] { "1:2", "", "1:2" })
        {
            var row = takhreeg.NewTakhreegRow();
            row.BookID = "1"; row.E7ala = e7ala;
            takhreeg.Rows.Add(row);
        }
        Assert.False(takhreeg.ContainsE7ala("1", "1:2", 0));      // only rows before RowIdx
        Assert.True(takhreeg.ContainsE7ala("1", "1:2", 2));
        // When no earlier row matches, an index past the last row throws instead of returning
        // false.
        Assert.Throws<IndexOutOfRangeException>(() => takhreeg.ContainsE7ala("1", "5:1", 4));
        Assert.True(takhreeg.HasEhala());

        var dict = new Dictionary<string, int> { { "1_1", 3 }, { "1_2", 5 } };
        // Access is by enumeration position; an index past the end gives an empty string or zero
        // rather than throwing.
        Assert.Equal("1_2", dict.GetKeyAt(1));
        Assert.Equal(5, dict.GetValueAt(1));
        Assert.Equal("", dict.GetKeyAt(2));
        Assert.Equal(0, dict.GetValueAt(2));

        var words = new[] { new Word { Value = "إنما", Frequency = 2 }, new Word { Value = "الأعمال", Frequency = 1 } };
        Assert.Same(words[1], words.GetWord("الأعمال"));
        Assert.Null(new Word[0].GetWord("إنما"));
        // Resets word frequencies in place; the array keeps its entries.
        words.Clear();
        Assert.Equal(0, words[0].Frequency);

        var csv = new System.Collections.Specialized.StringCollection { "1", "2," };
        // The result has no trailing comma, even though the last item ends with one.
        Assert.Equal("1,2", csv.Value());
        Assert.Equal("ab", new List<string> { "a", "b" }.ConstructPageFromBlocks());
        Assert.Equal("2", HokmType.Dha3eef.ToHokmTypeString());
        Assert.Equal("5", HokmType.Fard.ToHokmTypeString());
        // Called through the class name because these helpers share names with LINQ's Contains,
        // ToArray and ToList.
        Assert.True(Extensions.Contains(new[] { "1", "2" }, "2"));
        var set = new HashSet<int> { 4, 7 };
        Assert.Equal(new[] { 4, 7 }, Extensions.ToArray(set));
        Assert.Equal(new List<int> { 4, 7 }, Extensions.ToList(set));
    }

    [Fact]
    public void FindsKeywordLinesPerKey()
    {
        // Each comma-separated key yields one line. The found key gives tab-separated hit data,
        // and the other two, one of them empty, give empty lines.
        string[] lines = "كتاب,,قطرب".FindKeywordMatchingLines("1");
        Assert.StartsWith("كتاب\t0:1#-1*0", lines[0]);
        Assert.Equal(new[] { "", "" }, lines.Skip(1));
        Assert.Null("".FindKeywordMatchingLines("1"));
    }

    /// <summary>
    /// Builds a match holding one block type, page and hadith with the given keyword ranks.
    /// </summary>
    static KeywordMatches Match(BlockType type, string page, string hadith, params int[] ranks)
    {
        var match = new KeywordMatches();
        match.BlockTypes.Add(new KeywordBlockType { BlockType = type, PageBlocks = { new KeywordPageBlocks {
            PageNumber = page, BlockRanks = { new KeywordBlockRanks { HadithNumber = hadith, KeywordRanks = ranks.ToList() } } } } });
        return match;
    }

    [Fact]
    public void PrunesKeywordMatchesByThePreviousKeyword()
    {
        // The results fit a rule where a previous rank must lie before the current one with at
        // most delta ranks between them: 5 minus 4 leaves zero between.
        Assert.True(new List<int> { 4 }.CorrectDeltaExists(5, 0));
        Assert.False(new List<int> { 4 }.CorrectDeltaExists(6, 0));
        Assert.False(new List<int> { 5, 6 }.CorrectDeltaExists(5, 3));

        var exact = new HadithSearchInput { SearchMode = SearchMode.exactSearch, Delta = 0 };
        KeywordMatches current = Match(BlockType.Hadith, "1", "3", 5, 9);
        current.BlockTypes.Add(Match(BlockType.Mawquf, "2", "4", 1).BlockTypes[0]);
        // Comparing against the previous keyword's rank 4 keeps rank 5, drops 9, and drops the
        // Mawquf block that the previous match lacks.
        current.CompareTo(Match(BlockType.Hadith, "1", "3", 4), exact);
        Assert.Equal(BlockType.Hadith, current.BlockTypes.Single().BlockType);
        Assert.Equal(new[] { 5 }, current.BlockTypes[0].PageBlocks[0].BlockRanks[0].KeywordRanks);

        var all = new HadithSearchInput { SearchMode = SearchMode.AllMatches };
        // AllMatches accepts this header block on type and page, while exact search rejects the
        // same block.
        Assert.True(Match(BlockType.Header, "2", "-1", 0).MatchHadith(BlockType.Header, "2", "7", 3, all));
        Assert.False(Match(BlockType.Header, "2", "-1", 0).MatchHadith(BlockType.Header, "2", "7", 3, exact));
        // AllMatches also accepts rank 1 even though the previous rank is 8.
        Assert.True(Match(BlockType.Hadith, "1", "3", 8).MatchHadith(BlockType.Hadith, "1", "3", 1, all));
    }
}
