// Stand-in for Aspose.Words (paid, not served for use here), with only the members the callers use
// (Core's Word and email import renderers, its PDF-to-RTF converter, the web app's file conversion
// runners). Licences are refused, as for the other Aspose stand-ins. A Word-processing document is loaded
// and its tracked changes are read and rejected for real through DocumentFormat.OpenXml (the .docx family).
// Saving as PDF writes the document's text as plain paragraphs and tables (no fonts, styles, pictures or
// fields of its own), laid out by MigraDocCore: a .docx document's body (through DocumentFormat.OpenXml),
// an MHTML or HTML document's HTML text (MimeKit, HtmlAgilityPack), plain text. Laying out the older binary
// .doc and RTF, and saving as RTF, are the real library's rendering engine, which is not rebuilt: Save says so.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using Aspose.Words.Layout;
using Aspose.Words.Loading;
using Aspose.Words.Saving;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    public class License
    {
        public void SetLicense(string licenseName)
        {
            throw new InvalidOperationException($"Aspose.Words: the licence '{licenseName}' is not valid here.");
        }

        public void SetLicense(System.IO.Stream licenseStream)
        {
            throw new InvalidOperationException("Aspose.Words: the licence given as a stream is not valid here.");
        }
    }

    public enum LoadFormat
    {
        Auto,
        Doc,
        Docm,
        Docx,
        Dot,
        Dotm,
        Dotx,
        Html,
        Mhtml,
        Odt,
        Ott,
        Rtf,
        Text
    }

    public enum SaveFormat
    {
        Pdf,
        Rtf,
        Docx
    }

    public enum NodeType
    {
        Table,
        Shape
    }

    public static class ConvertUtil
    {
        public static double InchToPoint(double inches) => inches * 72.0;
    }

    public class Document
    {
        private byte[] _content;
        private readonly LoadFormat _format;

        public Document(string fileName) : this(fileName, new LoadOptions())
        {
        }

        public Document(string fileName, LoadOptions loadOptions) : this(File.ReadAllBytes(fileName), loadOptions, fileName)
        {
        }

        public Document(Stream stream) : this(stream, new LoadOptions())
        {
        }

        public Document(Stream stream, LoadOptions loadOptions) : this(ReadAll(stream), loadOptions, null)
        {
        }

        private Document(byte[] content, LoadOptions loadOptions, string? fileName)
        {
            _content = content;
            _format = loadOptions?.LoadFormat ?? LoadFormat.Auto;
            // With Auto, any content starting with the ZIP signature is taken as .docx, so an
            // OpenDocument file is opened as a Word package, and all other content stays Auto.
            // Aspose.Words detects the actual format from the content.
            if (_format == LoadFormat.Auto && IsZipPackage(content))
            {
                _format = LoadFormat.Docx;
            }
            Revisions = new RevisionCollection(this);
            Sections = new SectionCollection(new[] { new Section() });
            if (IsWordProcessingPackage)
            {
                // Opening checks that the package is a readable Word document.
                using var stream = new MemoryStream(_content, false);
                using var package = WordprocessingDocument.Open(stream, false);
                _ = package.MainDocumentPart ?? throw new InvalidDataException($"'{fileName}' holds no Word document.");
            }
        }

        public LayoutOptions LayoutOptions { get; } = new LayoutOptions();

        public RevisionCollection Revisions { get; }

        public SectionCollection Sections { get; }

        /// <summary>
        /// True when the document holds tracked insertions, deletions or format changes.
        /// </summary>
        public bool HasRevisions
        {
            get
            {
                if (!IsWordProcessingPackage)
                {
                    return false;
                }
                using var stream = new MemoryStream(_content, false);
                using var package = WordprocessingDocument.Open(stream, false);
                // Only the main body is searched, whereas Aspose.Words reports revisions anywhere
                // in the document, such as in headers, footers and notes.
                var body = package.MainDocumentPart?.Document?.Body;
                return body != null && (body.Descendants<W.InsertedRun>().Any() || body.Descendants<W.DeletedRun>().Any()
                    || body.Descendants<W.Inserted>().Any() || body.Descendants<W.Deleted>().Any()
                    || body.Descendants<W.RunPropertiesChange>().Any() || body.Descendants<W.ParagraphPropertiesChange>().Any());
            }
        }

        internal bool IsWordProcessingPackage => _format is LoadFormat.Docx or LoadFormat.Docm or LoadFormat.Dotx or LoadFormat.Dotm;

        /// <summary>
        /// Rewinds every tracked change: insertions are removed, deletions are restored, property
        /// changes go back to the old properties.
        /// </summary>
        internal void RejectAllRevisions()
        {
            if (!IsWordProcessingPackage)
            {
                return;
            }
            using var stream = new MemoryStream();
            stream.Write(_content, 0, _content.Length);
            using (var package = WordprocessingDocument.Open(stream, true))
            {
                // Only the body's inserted and deleted runs and its run and paragraph property
                // changes are handled. Tracked changes in headers, footers and notes, inserted or
                // deleted paragraph marks, moves and table changes are left as they are, whereas
                // Aspose.Words rejects every revision.
                var body = package.MainDocumentPart?.Document?.Body;
                if (body != null)
                {
                    foreach (var inserted in body.Descendants<W.InsertedRun>().ToList())
                    {
                        inserted.Remove();
                    }
                    foreach (var deleted in body.Descendants<W.DeletedRun>().ToList())
                    {
                        foreach (var deleted_text in deleted.Descendants<W.DeletedText>().ToList())
                        {
                            deleted_text.Parent!.ReplaceChild(new W.Text(deleted_text.Text) { Space = deleted_text.Space }, deleted_text);
                        }
                        foreach (var child in deleted.ChildElements.ToList())
                        {
                            child.Remove();
                            deleted.Parent!.InsertBefore(child, deleted);
                        }
                        deleted.Remove();
                    }
                    foreach (var change in body.Descendants<W.RunPropertiesChange>().ToList())
                    {
                        change.Remove();
                    }
                    foreach (var change in body.Descendants<W.ParagraphPropertiesChange>().ToList())
                    {
                        change.Remove();
                    }
                    package.MainDocumentPart!.Document!.Save();
                }
            }
            _content = stream.ToArray();
        }

        public void Save(string fileName, PdfSaveOptions saveOptions)
        {
            using var stream = File.Create(fileName);
            Save(stream, saveOptions);
        }

        /// <summary>
        /// The options are ignored here, so PreserveFormFields has no effect, whereas Aspose.Words
        /// writes form fields as PDF form fields when it is set.
        /// </summary>
        public void Save(Stream stream, PdfSaveOptions saveOptions) => Save(stream, SaveFormat.Pdf);

        public void Save(Stream stream, SaveFormat saveFormat)
        {
            // Docx is refused here too, though Aspose.Words saves it.
            if (saveFormat != SaveFormat.Pdf)
            {
                throw NotRendered(saveFormat.ToString());
            }
            PdfWriter.Write(this, _content, _format, stream);
        }

        internal static NotSupportedException NotRendered(string format) =>
            new NotSupportedException($"Aspose.Words: laying out and saving a document as {format} is the rendering engine of the real library, which is not available here.");

        private static bool IsZipPackage(byte[] content) => content.Length > 4 && content[0] == 0x50 && content[1] == 0x4B;

        private static byte[] ReadAll(Stream stream)
        {
            using var memory = new MemoryStream();
            stream.CopyTo(memory);
            return memory.ToArray();
        }
    }

    public class RevisionCollection
    {
        private readonly Document _document;

        internal RevisionCollection(Document document) => _document = document;

        public void RejectAll() => _document.RejectAllRevisions();
    }

    /// <summary>
    /// The stand-in has no layout model: a document is one section with the default page set-up
    /// and no table or shape nodes.
    /// </summary>
    public class SectionCollection : IEnumerable
    {
        private readonly IReadOnlyList<Section> _sections;

        internal SectionCollection(IReadOnlyList<Section> sections) => _sections = sections;

        public int Count => _sections.Count;

        public IEnumerator GetEnumerator() => _sections.GetEnumerator();
    }

    public abstract class CompositeNode
    {
        public NodeCollection GetChildNodes(NodeType nodeType, bool isDeep) => new NodeCollection();
    }

    public class NodeCollection : IEnumerable
    {
        public int Count => 0;

        public IEnumerator GetEnumerator() => Enumerable.Empty<object>().GetEnumerator();
    }

    public class Section : CompositeNode
    {
        public PageSetup PageSetup { get; } = new PageSetup();

        public Body Body { get; } = new Body();
    }

    public class Body : CompositeNode
    {
    }

    public class PageSetup
    {
        // A4 with one-inch margins until set.
        public double PageWidth { get; set; } = 595.3;
        public double PageHeight { get; set; } = 841.9;
        public double LeftMargin { get; set; } = 72;
        public double RightMargin { get; set; } = 72;
        public double TopMargin { get; set; } = 72;
        public double BottomMargin { get; set; } = 72;
    }
}

namespace Aspose.Words.Layout
{
    public enum CommentDisplayMode
    {
        Hide,
        ShowInBalloons,
        ShowInAnnotations
    }

    public class LayoutOptions
    {
        public CommentDisplayMode CommentDisplayMode { get; set; } = CommentDisplayMode.ShowInBalloons;
    }
}

namespace Aspose.Words.Saving
{
    public class PdfSaveOptions
    {
        public bool PreserveFormFields { get; set; }
    }
}

namespace Aspose.Words.Loading
{
    public class LoadOptions
    {
        public LoadFormat LoadFormat { get; set; }
    }
}

namespace Aspose.Words.Tables
{
    public enum PreferredWidthType
    {
        Auto,
        Percent,
        Points
    }

    public enum AutoFitBehavior
    {
        AutoFitToContents,
        AutoFitToWindow,
        FixedColumnWidths
    }

    public class PreferredWidth
    {
        public PreferredWidthType Type { get; init; }

        public double Value { get; init; }
    }

    public class Table : CompositeNode
    {
        public PreferredWidth PreferredWidth { get; set; } = new PreferredWidth();

        public double LeftIndent { get; set; }

        public bool AllowAutoFit { get; set; } = true;

        public void AutoFit(AutoFitBehavior behavior) => throw new NotSupportedException("Aspose.Words: table layout is the rendering engine of the real library, which is not available here.");
    }
}

namespace Aspose.Words.Drawing
{
    public enum ShapeType
    {
        Image,
        Rectangle,
        TextBox
    }

    public class Shape : CompositeNode
    {
        public ShapeType ShapeType { get; init; }
        public double Left { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double Right => Left + Width;
        public bool AspectRatioLocked { get; set; }
        public SizeF SizeInPoints => new SizeF((float)Width, (float)Height);
    }
}
