// Stand-in for Microsoft Word, a host program that cannot run here and whose interop no package
// serves. It holds a document as plain text and does the text work the business layer asks of
// Word: sentences, ranges, finding and replacing one match inside a range, font colour and
// footnotes. Only the members the code calls, and those needed to open a file and read its text
// and footnotes back, are here.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Microsoft.Office.Interop.Word
{
    public enum WdReplace { wdReplaceNone, wdReplaceOne }
    public enum WdColor { wdColorAutomatic, wdColorBlue }

    public class Application
    {
        public Documents Documents = new Documents();
    }

    public class Documents
    {
        /// <summary>Opens a UTF-8 text file as a document.</summary>
        public Document Open(ref object FileName)
        {
            return new Document(File.ReadAllText((string)FileName, Encoding.UTF8));
        }
    }

    /// <summary>A document's text, a colour for each character, and its footnotes.</summary>
    public class Document
    {
        internal readonly StringBuilder Text;
        internal readonly List<WdColor> Colors;
        private readonly List<Range> _anchors = new List<Range>();

        public Document(string text)
        {
            Text = new StringBuilder(text);
            Colors = Enumerable.Repeat(WdColor.wdColorAutomatic, text.Length).ToList();
            Footnotes = new Footnotes(this);
        }

        public Footnotes Footnotes { get; private set; }
        public Sentences Sentences { get { return new Sentences(this); } }
        public Range Content { get { return new Range(this, 0, Text.Length); } }

        public Range Range(ref object Start, ref object End)
        {
            return new Range(this, (int)Start, (int)End);
        }

        /// <summary>Keeps a range on its text while earlier text changes (footnote anchors).</summary>
        internal Range Track(Range range)
        {
            Range tracked = new Range(this, range.Start, range.End);
            _anchors.Add(tracked);
            return tracked;
        }

        /// <summary>Replaces length characters at start; the new text takes the colour of the old one.</summary>
        internal void Replace(int start, int length, string newText)
        {
            WdColor color = length > 0 ? Colors[start] : WdColor.wdColorAutomatic;
            Text.Remove(start, length).Insert(start, newText);
            Colors.RemoveRange(start, length);
            Colors.InsertRange(start, Enumerable.Repeat(color, newText.Length));
            int delta = newText.Length - length;
            foreach (Range anchor in _anchors)
            {
                if (anchor.Start >= start + length) anchor.Start += delta;
                if (anchor.End >= start + length) anchor.End += delta;
            }
        }
    }

    /// <summary>
    /// The document's sentences, 1-based. A sentence ends after '.', '!', '?', '؟' or a line break,
    /// and takes the spaces that follow it.
    /// </summary>
    public class Sentences
    {
        private readonly List<Range> _items = new List<Range>();

        internal Sentences(Document document)
        {
            string text = document.Text.ToString();
            int start = 0, i = 0;
            while (i < text.Length)
            {
                if (".!?؟\r\n".IndexOf(text[i++]) < 0) continue;
                while (i < text.Length && (text[i] == ' ' || text[i] == '\r' || text[i] == '\n')) i++;
                _items.Add(new Range(document, start, i));
                start = i;
            }
            if (start < text.Length) _items.Add(new Range(document, start, text.Length));
        }

        public int Count { get { return _items.Count; } }
        public Range Item(int index) { return _items[index - 1]; }
    }

    public class Range
    {
        private readonly Document _document;

        internal Range(Document document, int start, int end)
        {
            _document = document;
            Start = start;
            End = end;
            Find = new Find(this);
        }

        public int Start { get; set; }
        public int End { get; set; }
        internal Document Document { get { return _document; } }

        public string Text
        {
            get
            {
                int end = System.Math.Min(End, _document.Text.Length);
                return end > Start ? _document.Text.ToString(Start, end - Start) : "";
            }
        }

        public Find Find { get; private set; }
        public Font Font { get { return new Font(this); } }

        /// <summary>Selecting changes nothing in the document.</summary>
        public void Select() { }
    }

    public class Replacement { public string Text = ""; }

    public class Find
    {
        private readonly Range _range;
        internal Find(Range range) { _range = range; }

        public string Text = "";
        public Replacement Replacement = new Replacement();

        public void ClearFormatting() { }

        /// <summary>
        /// Finds Text inside the range; with Replace (the 11th argument) wdReplaceOne the first match
        /// is replaced by Replacement.Text. The range then covers the found (or new) text.
        /// </summary>
        public bool Execute(ref object FindText, ref object MatchCase, ref object MatchWholeWord, ref object MatchWildcards,
            ref object MatchSoundsLike, ref object MatchAllWordForms, ref object Forward, ref object Wrap, ref object Format,
            ref object ReplaceWith, ref object Replace, ref object MatchKashida, ref object MatchDiacritics,
            ref object MatchAlefHamza, ref object MatchControl)
        {
            int index = _range.Text.IndexOf(Text, System.StringComparison.Ordinal);
            if (Text.Length == 0 || index < 0) return false;
            int start = _range.Start + index;
            int length = Text.Length;
            if (Replace is WdReplace && (WdReplace)Replace == WdReplace.wdReplaceOne)
            {
                _range.Document.Replace(start, length, Replacement.Text);
                length = Replacement.Text.Length;
            }
            _range.Start = start;
            _range.End = start + length;
            return true;
        }
    }

    public class Font
    {
        private readonly Range _range;
        public Font() { }
        internal Font(Range range) { _range = range; }

        /// <summary>The colour of the range's first character; setting it colours the whole range.</summary>
        public WdColor Color
        {
            get { return _range == null || _range.Start >= _range.Document.Colors.Count ? WdColor.wdColorAutomatic : _range.Document.Colors[_range.Start]; }
            set
            {
                if (_range == null) return;
                for (int i = _range.Start; i < _range.End && i < _range.Document.Colors.Count; i++)
                    _range.Document.Colors[i] = value;
            }
        }
    }

    public class Footnote
    {
        /// <summary>The text the footnote is anchored to.</summary>
        public Range Reference { get; internal set; }
        /// <summary>The footnote's own text.</summary>
        public Range Range { get; internal set; }
    }

    /// <summary>The document's footnotes, 1-based in the order of their anchors.</summary>
    public class Footnotes
    {
        private readonly Document _document;
        private readonly List<Footnote> _items = new List<Footnote>();
        internal Footnotes(Document document) { _document = document; }

        public Footnote Add(Range Range, ref object Reference, ref object Text)
        {
            Footnote footnote = new Footnote { Reference = _document.Track(Range), Range = new Document((string)Text).Content };
            _items.Add(footnote);
            return footnote;
        }

        public int Count { get { return _items.Count; } }
        public Footnote Item(int index) { return _items.OrderBy(f => f.Reference.Start).ElementAt(index - 1); }
    }
}
