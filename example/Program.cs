using System;
using BussinessLogicForwardLayer;

// Lists the sample books, then prints the first page of the first one.
Console.OutputEncoding = System.Text.Encoding.UTF8;
var books = Book.BLL_BooksByPriority("");
foreach (var book in books)
    Console.WriteLine(book.BookID + "\t" + book.BookName + "\t" + book.Author);

var display = new BookDisplay(books[0].BookID);
Console.WriteLine();
Console.WriteLine(books[0].BookName + ", page 1 of " + display.MaxPageNumber + ":");
Console.WriteLine(display.PageByPageNumber("1"));
