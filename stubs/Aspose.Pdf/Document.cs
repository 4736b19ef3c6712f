// Stand-in for Aspose.PDF (paid, not served for use here): the document, its pages and saving.
// The work is handed on to PDFsharp (open, page list, insert, delete, rotate, save) and PdfPig
// (text and image placements). PDF/A validation, rendering and Office conversion are engines of
// the real library that are not rebuilt: those members say so.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace Aspose.Pdf
{
    public enum PdfFormat
    {
        v_1_0, v_1_1, v_1_2, v_1_3, v_1_4, v_1_5, v_1_6, v_1_7, v_2_0,
        PDF_A_1A, PDF_A_1B, PDF_A_2A, PDF_A_2B, PDF_A_2U, PDF_A_3A, PDF_A_3B, PDF_A_3U
    }

    public enum ConvertErrorAction
    {
        Delete,
        None
    }

    public enum Rotation
    {
        None,
        on90,
        on180,
        on270
    }

    public class Document : IDisposable
    {
        internal PdfDocument Inner { get; private set; }

        public Document()
        {
            Inner = new PdfDocument();
        }

        public Document(string path)
        {
            using (var stream = File.OpenRead(path))
                Inner = Open(stream);
        }

        public Document(Stream stream)
        {
            Inner = Open(stream);
            _source = stream;
        }

        private readonly Stream _source;

        /// <summary>Writes the document back over the stream it was read from.</summary>
        public async System.Threading.Tasks.Task SaveAsync(System.Threading.CancellationToken cancellationToken = default)
        {
            if (_source == null)
                throw new InvalidOperationException("The document was not read from a stream.");
            var bytes = ToBytes();
            _source.Position = 0;
            _source.SetLength(0);
            await _source.WriteAsync(bytes, 0, bytes.Length, cancellationToken);
            await _source.FlushAsync(cancellationToken);
        }

        /// <summary>Writes the document to the stream.</summary>
        public async System.Threading.Tasks.Task SaveAsync(Stream output, System.Threading.CancellationToken cancellationToken = default)
        {
            var bytes = ToBytes();
            await output.WriteAsync(bytes, 0, bytes.Length, cancellationToken);
            await output.FlushAsync(cancellationToken);
        }

        /// <summary>
        /// A document converted from another format (MHTML, HTML): that conversion is the real library's rendering
        /// engine, which is not rebuilt.
        /// </summary>
        public Document(Stream stream, LoadOptions options)
        {
            throw new NotSupportedException($"Converting from {options?.GetType().Name} is not part of this stand-in.");
        }

        /// <summary>The document is read from the stream at once, so the stand-in never keeps or closes it.</summary>
        public Document(Stream stream, bool isManagedStream) : this(stream)
        {
        }

        private static PdfDocument Open(Stream stream)
        {
            try
            {
                return PdfReader.Open(stream, PdfDocumentOpenMode.Modify);
            }
            catch (PdfReaderException ex) when (ex.Message.IndexOf("password", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                throw new InvalidPasswordException(ex.Message, ex);
            }
        }

        public PageCollection Pages => new PageCollection(this);

        public PdfFormat PdfFormat
        {
            get
            {
                int v = Inner.Version;
                return v >= 20 ? PdfFormat.v_2_0 : (PdfFormat)Math.Clamp(v - 10, 0, 7);
            }
        }

        public bool IsPdfaCompliant => throw new NotSupportedException("PDF/A validation is not part of this stand-in.");

        public bool Convert(Stream log, PdfFormat format, ConvertErrorAction action)
        {
            throw new NotSupportedException("PDF/A conversion is not part of this stand-in.");
        }

        public void Optimize()
        {
            Inner.Options.CompressContentStreams = true;
        }

        /// <summary>The document is written out and read back, so PDFsharp rebuilds its cross-reference table.</summary>
        public void Repair(Optimization.OptimizationOptions options)
        {
            ToBytes();
        }

        public void Repair()
        {
            Repair(new Optimization.OptimizationOptions());
        }

        public void OptimizeResources()
        {
            OptimizeResources(new Optimization.OptimizationOptions());
        }

        public void OptimizeResources(Optimization.OptimizationOptions options)
        {
            Inner.Options.CompressContentStreams = true;
            Inner.Options.NoCompression = false;
        }

        public void Save(string path)
        {
            File.WriteAllBytes(path, ToBytes());
        }

        public void Save(Stream stream)
        {
            var bytes = ToBytes();
            stream.Write(bytes, 0, bytes.Length);
        }

        public void Save(Stream stream, SaveFormat format)
        {
            if (format != SaveFormat.Pdf)
                throw new NotSupportedException($"Saving as {format} is not part of this stand-in.");
            Save(stream);
        }

        public void Save(Stream stream, SaveOptions options)
        {
            throw new NotSupportedException($"Saving as {options?.GetType().Name} is not part of this stand-in.");
        }

        /// <summary>
        /// The document as PDF bytes, for saving, page imports and the PdfPig readers. PDFsharp saves a document
        /// only once, so it is read back from the bytes and stays open for more changes and saves; the pages that
        /// callers hold are moved to the document read back (see Page.Inner).
        /// </summary>
        internal byte[] ToBytes()
        {
            byte[] bytes;
            using (var ms = new MemoryStream())
            {
                Inner.Save(ms, false);
                bytes = ms.ToArray();
            }

            var old = Inner.Pages.Cast<PdfPage>().ToArray();
            Inner = PdfReader.Open(new MemoryStream(bytes), PdfDocumentOpenMode.Modify);
            var moved = new Dictionary<PdfPage, PdfPage>(ReferenceEqualityComparer.Instance);
            for (int i = 0; i < old.Length; i++)
                moved[old[i]] = Inner.Pages[i];
            foreach (var earlier in _moved.Keys.ToArray())
                _moved[earlier] = _moved[earlier] is PdfPage was && moved.TryGetValue(was, out var now) ? now : null;
            foreach (var pair in moved)
                _moved[pair.Key] = pair.Value;
            return bytes;
        }

        private readonly Dictionary<PdfPage, PdfPage> _moved = new Dictionary<PdfPage, PdfPage>(ReferenceEqualityComparer.Instance);

        /// <summary>The page of the current document that stands for a page of a document read before.</summary>
        internal PdfPage Current(PdfPage page) =>
            page.Owner == Inner ? page : _moved.TryGetValue(page, out var now) && now != null ? now : page;

        public void Dispose()
        {
            Inner?.Dispose();
        }
    }

    public class PageCollection : IEnumerable<Page>
    {
        private readonly Document _document;

        internal PageCollection(Document document)
        {
            _document = document;
        }

        /// <summary>Pages are numbered from 1.</summary>
        public Page this[int number] => new Page(_document, _document.Inner.Pages[number - 1]);

        public int Count => _document.Inner.PageCount;

        public Page Add(Page page)
        {
            // PDFsharp imports pages only from a document opened for import, so the source is
            // saved and read again that way.
            using (var ms = new MemoryStream(page.Document.ToBytes()))
            using (var source = PdfReader.Open(ms, PdfDocumentOpenMode.Import))
            {
                var added = _document.Inner.AddPage(source.Pages[page.Number - 1]);
                return new Page(_document, added);
            }
        }

        /// <summary>Appends copies of all the pages of another document.</summary>
        public void Add(PageCollection pages)
        {
            foreach (var page in pages.ToList())
                Add(page);
        }

        /// <summary>Lets the absorber visit every page in turn.</summary>
        public void Accept(Text.TextFragmentAbsorber absorber)
        {
            foreach (var page in this.ToList())
                page.Accept(absorber);
        }

        /// <summary>Appends a new blank page.</summary>
        public Page Add()
        {
            return new Page(_document, _document.Inner.AddPage());
        }

        public Page Insert(int number)
        {
            var inserted = _document.Inner.Pages.Insert(number - 1, new PdfPage());
            return new Page(_document, inserted);
        }

        /// <summary>Inserts a copy of the page (of this or another document) so that it becomes page number.</summary>
        public Page Insert(int number, Page page)
        {
            using (var ms = new MemoryStream(page.Document.ToBytes()))
            using (var source = PdfReader.Open(ms, PdfDocumentOpenMode.Import))
            {
                var inserted = _document.Inner.Pages.Insert(number - 1, source.Pages[page.Number - 1]);
                return new Page(_document, inserted);
            }
        }

        public void Delete(int number)
        {
            _document.Inner.Pages.RemoveAt(number - 1);
        }

        public void Delete(int[] numbers)
        {
            foreach (int n in numbers.Distinct().OrderByDescending(n => n))
                Delete(n);
        }

        public IEnumerator<Page> GetEnumerator()
        {
            for (int i = 0; i < _document.Inner.PageCount; i++)
                yield return new Page(_document, _document.Inner.Pages[i]);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
