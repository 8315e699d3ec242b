// Stand-in for the DocX library (namespace Novacode), which the package registry does not serve:
// only the members that Scenario's Word notes call, on DocumentFormat.OpenXml. It really edits
// the .docx: tables, rows, cells and paragraphs, text insertion and replacement, alignment, row
// insertion, removal and saving.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Novacode
{
    public enum Alignment { left, center, right, both }

    public enum BorderSize { none }

    public enum MatchFormattingOptions { ExactMatch, SubsetMatch }

    public class Formatting
    {
        public double? Size { get; set; }
        public bool? Bold { get; set; }
        public bool? Italic { get; set; }
    }

    public class Border
    {
        public BorderSize Size { get; set; }
        public System.Drawing.Color Color { get; set; }
    }

    public class DocX
    {
        private readonly WordprocessingDocument _package;
        private W.Body Body => _package.MainDocumentPart.Document.Body;

        private DocX(WordprocessingDocument package) { _package = package; }

        public static DocX Load(string filename) => new DocX(WordprocessingDocument.Open(filename, true));

        public List<Table> Tables => Body.Elements<W.Table>().Select(t => new Table(t)).ToList();

        /// <summary>Every paragraph of the document in order, those in tables included.</summary>
        public List<Paragraph> Paragraphs => Body.Descendants<W.Paragraph>().Select(p => new Paragraph(p)).ToList();

        public void ReplaceText(string searchValue, string newValue, bool trackChanges = false, RegexOptions options = RegexOptions.None,
            Formatting newFormatting = null, Formatting matchFormatting = null, MatchFormattingOptions fo = MatchFormattingOptions.SubsetMatch, bool escapeRegEx = true)
        {
            foreach (var p in Paragraphs) p.ReplaceText(searchValue, newValue, trackChanges, options, newFormatting, matchFormatting, fo, escapeRegEx);
        }

        /// <summary>Writes the document back to its file and closes it.</summary>
        public void Save()
        {
            // Unlike DocX, whose Save writes the file and leaves the document open for more edits
            // and saves, this stub also disposes the package here, so the object cannot be used
            // after Save.
            _package.MainDocumentPart.Document.Save();
            _package.Dispose();
        }
    }

    public class Table
    {
        private readonly W.Table _table;
        internal Table(W.Table table) { _table = table; }

        public List<Row> Rows => _table.Elements<W.TableRow>().Select(r => new Row(r)).ToList();

        /// <summary>Appends an empty copy of the last row.</summary>
        public Row InsertRow()
        {
            var row = (W.TableRow)_table.Elements<W.TableRow>().Last().CloneNode(true);
            foreach (var run in row.Descendants<W.Run>().ToList()) run.Remove();
            _table.AppendChild(row);
            return new Row(row);
        }

        public void Remove() => _table.Remove();
    }

    public class Row
    {
        private readonly W.TableRow _row;
        internal Row(W.TableRow row) { _row = row; }
        public List<Cell> Cells => _row.Elements<W.TableCell>().Select(c => new Cell(c)).ToList();
        public void Remove() => _row.Remove();
    }

    public class Cell
    {
        private readonly W.TableCell _cell;
        internal Cell(W.TableCell cell) { _cell = cell; }
        public List<Paragraph> Paragraphs => _cell.Elements<W.Paragraph>().Select(p => new Paragraph(p)).ToList();
    }

    public class Paragraph
    {
        private readonly W.Paragraph _p;
        internal Paragraph(W.Paragraph p) { _p = p; }

        public string Text => string.Concat(_p.Descendants<W.Text>().Select(t => t.Text));

        public Alignment Alignment
        {
            set
            {
                var props = _p.ParagraphProperties ?? _p.PrependChild(new W.ParagraphProperties());
                var justification = value == Alignment.left ? W.JustificationValues.Left
                    : value == Alignment.center ? W.JustificationValues.Center
                    : value == Alignment.right ? W.JustificationValues.Right : W.JustificationValues.Both;
                props.Justification = new W.Justification { Val = justification };
            }
        }

        /// <summary>
        /// trackChanges is ignored here; in DocX a true value records the inserted text as a
        /// tracked insertion.
        /// </summary>
        public void InsertText(string value, bool trackChanges = false, Formatting formatting = null)
        {
            var run = new W.Run();
            if (formatting != null)
            {
                var props = new W.RunProperties();
                if (formatting.Bold == true) props.Append(new W.Bold());
                if (formatting.Italic == true) props.Append(new W.Italic());
                if (formatting.Size.HasValue) props.Append(new W.FontSize { Val = ((int)(formatting.Size.Value * 2)).ToString() });
                run.Append(props);
            }
            run.Append(new W.Text(value ?? "") { Space = SpaceProcessingModeValues.Preserve });
            _p.Append(run);
        }

        /// <summary>
        /// Replaces the text wherever it stands, also across runs; the result takes the format of
        /// the paragraph's first text.
        /// </summary>
        public void ReplaceText(string searchValue, string newValue, bool trackChanges = false, RegexOptions options = RegexOptions.None,
            Formatting newFormatting = null, Formatting matchFormatting = null, MatchFormattingOptions fo = MatchFormattingOptions.SubsetMatch, bool escapeRegEx = true)
        {
            // trackChanges, newFormatting and matchFormatting are ignored in this stub; in DocX
            // newFormatting formats the inserted text and trackChanges records the replacement as
            // a tracked change.
            var pattern = new Regex(escapeRegEx ? Regex.Escape(searchValue) : searchValue, options);
            string text = Text;
            if (!pattern.IsMatch(text)) return;
            var texts = _p.Descendants<W.Text>().ToList();
            texts[0].Text = pattern.Replace(text, (newValue ?? "").Replace("$", "$$"));
            texts[0].Space = SpaceProcessingModeValues.Preserve;
            foreach (var t in texts.Skip(1)) t.Remove();
        }

        public void Remove(bool trackChanges) => _p.Remove();
    }
}
