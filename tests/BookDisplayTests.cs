/*
 * xUnit tests of BookDisplay paging over sample books: a display keeps a current page, and page
 * requests move it. An out-of-range page throws a plain Exception and leaves the current page as
 * it was. Page text marks each hadith with "$n ".
 */
using System;
using BussinessLogicForwardLayer;
using Xunit;

public class BookDisplayTests
{
    [Fact]
    public void ReadsABookPageByPage()
    {
        var display = new BookDisplay("1");
        Assert.Equal("3", display.MaxPageNumber);
        Assert.StartsWith("كتاب بدء الوحي $1 ", display.PageByPageNumber("1"));
        Assert.Contains("$2 ", display.NextPage());
        Assert.Equal("2", display.CurrentPageNumber);
        Assert.Contains("$3 ", display.PageByHadithID("3"));
        // The display and the static Book.GetPage return the same text for a page.
        Assert.Equal(Book.GetPage("1", "3"), display.LastPage());
        Assert.Equal("3", Book.PageNumberByHadithID("1", "3"));
    }

    [Fact]
    public void PageOutsideTheBookThrowsAndKeepsThePage()
    {
        var display = new BookDisplay("2", "1");
        Assert.Equal("The new PageNumber Is not valid", Assert.Throws<Exception>(() => display.PageByPageNumber("0")).Message);
        Assert.Throws<Exception>(() => display.PrevPage());
        Assert.Throws<Exception>(() => display.PageByPageNumber("3"));
        Assert.Equal("1", display.CurrentPageNumber);
        // An unknown hadith number returns "" rather than throwing.
        Assert.Equal("", display.PageByHadithID("99"));
        // A number is valid from 1 to the maximum.
        Assert.Equal("3", display.MaxHadithNumber);
        Assert.True(display.IsNewPageNumberValid("1") && display.IsNewHadithNumberValid("3"));
        Assert.False(display.IsNewPageNumberValid("0") || display.IsNewHadithNumberValid("0") || display.IsNewPageNumberValid("3") || display.IsNewHadithNumberValid("4") || display.IsNewPageNumberValid("x"));
    }
}
