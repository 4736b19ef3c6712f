// Stand-in for Aspose.Words (paid, not served for use here): saving a document as PDF. The document's
// text is written as plain paragraphs and tables, laid out by MigraDocCore (see Document.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using HtmlAgilityPack;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.Rendering;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    internal static class PdfWriter
    {
        private static readonly HashSet<string> BlockElements = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "p", "div", "br", "li", "h1", "h2", "h3", "h4", "h5", "h6", "tr", "table", "pre", "blockquote", "hr", "ul", "ol"
        };

        /// <summary>
        /// Aspose.Words lays out fonts, styles, images, headers and footers when it saves to PDF.
        /// This writer keeps only the text, as 11-point Normal paragraphs and bordered tables. A
        /// load format not listed below throws instead of being converted.
        /// </summary>
        internal static void Write(Document document, byte[] content, LoadFormat format, Stream output)
        {
            var pdf = new MigraDocCore.DocumentObjectModel.Document();
            pdf.Styles["Normal"].Font.Size = 11;
            var section = pdf.AddSection();
            var setup = document.Sections.Cast<Section>().First().PageSetup;
            switch (format)
            {
                case LoadFormat.Docx:
                case LoadFormat.Docm:
                case LoadFormat.Dotx:
                case LoadFormat.Dotm:
                    WriteBody(content, section, setup);
                    break;
                case LoadFormat.Mhtml:
                    WriteHtml(MimeHtml(content), section);
                    break;
                case LoadFormat.Html:
                    WriteHtml(Encoding.UTF8.GetString(content), section);
                    break;
                case LoadFormat.Text:
                    foreach (var line in Encoding.UTF8.GetString(content).Replace("\r\n", "\n").Split('\n'))
                    {
                        section.AddParagraph(line);
                    }
                    break;
                default:
                    throw Document.NotRendered($"PDF (from {format})");
            }
            section.PageSetup.PageWidth = Unit.FromPoint(setup.PageWidth);
            section.PageSetup.PageHeight = Unit.FromPoint(setup.PageHeight);
            section.PageSetup.LeftMargin = Unit.FromPoint(setup.LeftMargin);
            section.PageSetup.RightMargin = Unit.FromPoint(setup.RightMargin);
            section.PageSetup.TopMargin = Unit.FromPoint(setup.TopMargin);
            section.PageSetup.BottomMargin = Unit.FromPoint(setup.BottomMargin);

            var renderer = new PdfDocumentRenderer(true) { Document = pdf };
            renderer.RenderDocument();
            renderer.PdfDocument.Save(output, false);
        }

        /// <summary>The body's paragraphs and tables, in order; the page size and margins of its last section.</summary>
        private static void WriteBody(byte[] content, MigraDocCore.DocumentObjectModel.Section section, PageSetup setup)
        {
            using var stream = new MemoryStream(content, false);
            using var package = WordprocessingDocument.Open(stream, false);
            var body = package.MainDocumentPart?.Document?.Body;
            if (body == null)
            {
                return;
            }
            // Only the body's last section properties are read, and their size and margins go to a
            // single PDF section, whereas Aspose.Words keeps the page setup of each section.
            var properties = body.Elements<W.SectionProperties>().LastOrDefault();
            if (properties?.GetFirstChild<W.PageSize>() is { } size && size.Width?.Value > 0 && size.Height?.Value > 0)
            {
                // Twentieths of a point.
                setup.PageWidth = size.Width.Value / 20.0;
                setup.PageHeight = size.Height.Value / 20.0;
            }
            if (properties?.GetFirstChild<W.PageMargin>() is { } margin)
            {
                setup.LeftMargin = (margin.Left?.Value ?? 1440) / 20.0;
                setup.RightMargin = (margin.Right?.Value ?? 1440) / 20.0;
                setup.TopMargin = (margin.Top?.Value ?? 1440) / 20.0;
                setup.BottomMargin = (margin.Bottom?.Value ?? 1440) / 20.0;
            }
            double width = setup.PageWidth - setup.LeftMargin - setup.RightMargin;
            foreach (var element in body.Elements())
            {
                switch (element)
                {
                    case W.Paragraph paragraph:
                        section.AddParagraph(ParagraphText(paragraph));
                        break;
                    case W.Table table:
                        var rows = table.Elements<W.TableRow>().Select(r => r.Elements<W.TableCell>()
                            .Select(c => string.Join("\n", c.Elements<W.Paragraph>().Select(ParagraphText))).ToList()).ToList();
                        AddTable(section, rows, width);
                        break;
                }
            }
        }

        private static string ParagraphText(W.Paragraph paragraph)
        {
            var text = new StringBuilder();
            foreach (var element in paragraph.Descendants())
            {
                switch (element)
                {
                    case W.Text t:
                        text.Append(t.Text);
                        break;
                    case W.TabChar:
                        text.Append('\t');
                        break;
                    case W.Break:
                    case W.CarriageReturn:
                        text.Append('\n');
                        break;
                }
            }
            return text.ToString();
        }

        private static void AddTable(MigraDocCore.DocumentObjectModel.Section section, List<List<string>> rows, double width)
        {
            int columns = rows.Count == 0 ? 0 : rows.Max(r => r.Count);
            if (columns == 0)
            {
                return;
            }
            var table = section.AddTable();
            table.Borders.Width = 0.5;
            for (int c = 0; c < columns; c++)
            {
                // Every column gets an equal share of the width and cells are filled left to
                // right, unlike Aspose.Words, which keeps the table's own column widths and merged
                // cells.
                table.AddColumn(Unit.FromPoint(width / columns));
            }
            foreach (var cells in rows)
            {
                var row = table.AddRow();
                for (int c = 0; c < cells.Count; c++)
                {
                    row.Cells[c].AddParagraph(cells[c]);
                }
            }
            section.AddParagraph();
        }

        /// <summary>The HTML part of an MHTML document (the first text/html part).</summary>
        private static string MimeHtml(byte[] content)
        {
            using var stream = new MemoryStream(content, false);
            var message = MimeKit.MimeMessage.Load(stream);
            return message.HtmlBody ?? System.Net.WebUtility.HtmlEncode(message.TextBody ?? string.Empty);
        }

        /// <summary>The HTML's text, one paragraph for each block element; its tables as tables.</summary>
        private static void WriteHtml(string html, MigraDocCore.DocumentObjectModel.Section section)
        {
            var document = new HtmlDocument();
            document.LoadHtml(html);
            var root = document.DocumentNode.SelectSingleNode("//body") ?? document.DocumentNode;
            var text = new StringBuilder();
            WriteNode(root, section, text);
            Flush(section, text);
        }

        private static void WriteNode(HtmlNode node, MigraDocCore.DocumentObjectModel.Section section, StringBuilder text)
        {
            foreach (var child in node.ChildNodes)
            {
                if (child.NodeType == HtmlNodeType.Text)
                {
                    text.Append(HtmlEntity.DeEntitize(child.InnerText));
                    continue;
                }
                if (child.NodeType != HtmlNodeType.Element || child.Name is "script" or "style" or "head" or "title")
                {
                    continue;
                }
                if (child.Name.Equals("table", StringComparison.OrdinalIgnoreCase))
                {
                    Flush(section, text);
                    var rows = child.Descendants("tr").Select(tr => tr.ChildNodes.Where(c => c.Name is "td" or "th")
                        .Select(c => HtmlEntity.DeEntitize(c.InnerText).Trim()).ToList()).ToList();
                    AddTable(section, rows, 450);
                    continue;
                }
                bool block = BlockElements.Contains(child.Name);
                if (block)
                {
                    Flush(section, text);
                }
                WriteNode(child, section, text);
                if (block)
                {
                    Flush(section, text);
                }
            }
        }

        private static void Flush(MigraDocCore.DocumentObjectModel.Section section, StringBuilder text)
        {
            var paragraph = string.Join(" ", text.ToString().Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
            text.Clear();
            if (paragraph.Length > 0)
            {
                section.AddParagraph(paragraph);
            }
        }
    }
}
