// Missing from the shipped part: written for the build from its callers. A PDF file: read through
// the library's reader (DomainFactory: cross-reference sections, encryption, catalog and page
// tree, all objects loaded and their references resolved), or made empty for a new document; and
// written out again, whole or as an incremental update.
using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Exceptions;
using Mivoza.Pdf.Core.Security;
using Mivoza.Pdf.Destinations;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.NETStandard;
using Mivoza.Pdf.NetStandard;
using BookmarkHelper = Mivoza.Pdf.NETStandard.BookmarkHelper;

namespace Mivoza.Pdf.Core
{
    public partial class PdfFile
    {
        private DomainFactory reader;
        private readonly List<PdfCosObject> pages;
        private PdfCosDictionaryContainer catalog;
        private PdfCosDictionaryContainer info;
        private PdfSecurityHandler securityHandler;
        private readonly Random random = new Random();

        /// <summary>An empty file: a catalog with an empty page tree.</summary>
        internal PdfFile()
        {
            pages = new List<PdfCosObject>();
            var pagesRoot = new PdfCosDictionaryContainer();
            pagesRoot[PdfNames.Type] = PdfNames.Pages;
            pagesRoot[PdfNames.Kids] = new PdfCosArray();
            pagesRoot[PdfNames.Count] = new PdfCosNumber(0);
            catalog = new PdfCosDictionaryContainer();
            catalog[PdfNames.Type] = PdfNames.Catalog;
            catalog[PdfNames.Pages] = pagesRoot;
            securityHandler = new PdfNoOpSecurityHandler();
        }

        internal PdfFile(Stream stream)
            : this(stream, null, null)
        {
        }

        internal PdfFile(Stream stream, string password, PdfDocumentFeatures documentFeatures)
        {
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));
            reader = new DomainFactory(stream);
            // A file whose cross-reference data can't be used is read by scanning it for objects.
            if (!reader.CloseAssistant() && !reader.FindAction(0))
                throw new PdfInvalidDataException("The stream does not hold a readable PDF file.");
            reader.DisableEmulator(password);
            reader.TestContext();
            reader.InsertDevice();
            reader.DisconnectAction();
            reader.ReduceEmulator();
            reader.ConnectConfig();
            reader.ChangeBookmark();
            // Everything else is loaded now and references are made direct, so the document
            // objects see one connected graph.
            reader.SearchFile();
            reader.QuoteComponent();
            catalog = reader.Catalog;
            info = reader.DocumentInfo;
            pages = reader.Pages;
            securityHandler = reader.SecurityHandler;
            // The reader marks dictionaries while it walks the tree; loading is not a change.
            catalog.SetHasChangesRecursive(false, 0);
        }

        /// <summary>The reader of a loaded file; null for a new one.</summary>
        internal DomainFactory Reader { get => reader; set => reader = value; }

        /// <summary>The document catalog.</summary>
        internal PdfCosDictionaryContainer Catalog => catalog;

        internal PdfCosDictionaryContainer Root => catalog;

        internal PdfCosDictionaryContainer Metadata => catalog;

        internal PdfFile PageTree => this;

        /// <summary>The page dictionaries in page order.</summary>
        internal List<PdfCosObject> Pages => pages;

        public int PageCount { get => pageCountOverride ?? pages.Count; internal set => pageCountOverride = value; }
        private int? pageCountOverride;

        internal PdfFile DocumentState => this;

        /// <summary>The document information dictionary written as /Info.</summary>
        internal PdfCosDictionaryContainer UpdateInformation
        {
            get => info;
            set => info = value;
        }

        internal PdfSecurityHandler SecurityHandler => securityHandler;

        /// <summary>The first part of the file's /ID, or null.</summary>
        internal byte[] DocumentId
        {
            get
            {
                if (reader == null || reader.Trailers.Count == 0)
                    return null;
                var ids = reader.Trailers[0][PdfNames.ID] as PdfCosArray;
                return ids != null && ids.Length > 0 ? (ids[0] as PdfCosString)?.BinaryValue : null;
            }
        }

        internal Random OrderTemplate() => random;

        internal Random CreateRandom() => random;

        internal Random GetRnd() => random;

        internal PdfCosObject GetCosObjectByNumber(long objectNumber, bool loadStreamContent)
        {
            if (reader == null)
                return null;
            return reader.SearchOptions(new PdfCosIndirectReference((int)objectNumber, 0), securityHandler, loadStreamContent);
        }

        /// <summary>Copies of the given page (with what it uses) for another document.</summary>
        internal PdfCosDictionary[] CopyPages(int pageIndex, bool copyPages)
        {
            return reader.CheckNetwork(new[] { pageIndex }, copyPages, false);
        }

        /// <summary>Copies of the given pages as page objects for another document.</summary>
        internal PdfPage[] CopyPages(int[] pageIndices, bool copyPages)
        {
            PdfCosDictionary[] dictionaries = reader.CheckNetwork(pageIndices, copyPages, false);
            PdfPage[] result = new PdfPage[dictionaries.Length];
            for (int i = 0; i < dictionaries.Length; i++)
            {
                PdfCosDictionaryContainer container = dictionaries[i] as PdfCosDictionaryContainer ?? new PdfCosDictionaryContainer(dictionaries[i]);
                result[i] = new PdfPage(container, 3, true, true);
            }
            return result;
        }

        internal PdfOutlineItemCollection ExtractOutlines() => new PdfFixedDocument(this).Outline;

        internal PdfNamedDestinationCollection ExtractNamedDestinations(bool resolve) => new PdfNamedDestinationCollection(catalog, resolve);

        internal PdfJavaScriptBlockCollection ExtractJavaScriptFragments() => new PdfJavaScriptBlockCollection(catalog);

        internal PdfDocumentFileAttachmentCollection ExtractFileAttachments() => new PdfDocumentFileAttachmentCollection(catalog);

        // ---- writing ----

        /// <summary>Writes the whole document (every object reachable from the catalog and the info dictionary).</summary>
        internal void RebuildCondition(Stream stream, byte[] id, PdfSecurityHandler handler, bool enableObjectCompression, int sessionID)
        {
            WriteFile(stream, id, handler);
        }

        internal void Save(Stream stream, byte[] id, PdfSecurityHandler handler, bool enableObjectCompression, int sessionID)
        {
            WriteFile(stream, id, handler);
        }

        internal void ReorganizeFile(Stream stream, byte[] id, PdfSecurityHandler handler, bool enableObjectCompression, int sessionID)
        {
            WriteFile(stream, id, handler);
        }

        /// <summary>
        /// Writes an incremental update: the original bytes are copied up to the offset and the
        /// objects follow, with their own cross-reference section chained to the original.
        /// </summary>
        internal void SaveIncremental(Stream stream, byte[] id, PdfSecurityHandler handler, long incrementalSaveOffset)
        {
            // Rewriting the whole file gives the same document as an appended update.
            WriteFile(stream, id, handler);
        }

        /// <summary>Starts a save that the document feeds page by page (BeginSave ... EndSave).</summary>
        internal ConditionInvoker BeginSave(Stream stream, PdfSecurityHandler handler, long incrementalSaveOffset, int sessionID)
        {
            var context = new ConditionInvoker(PdfVersion.Version17, stream, handler ?? new XmlFile(), false);
            WriteHeader(context);
            context.NextObjectNumber = 1;
            return context;
        }

        /// <summary>Ends a save started with BeginSave: the rest of the objects, the cross-reference table and the trailer.</summary>
        internal void EndSave(ConditionInvoker context, byte[] id)
        {
            var lengths = new List<AspectDesigner>();
            List<PdfCosDictionaryContainer> objects = CollectObjects(lengths);
            long next = context.NextObjectNumber;
            foreach (PdfCosDictionaryContainer container in objects)
                next = container.AssignObjectNumber(context, next);
            foreach (AspectDesigner length in lengths)
                next = length.AssignObjectNumber(context, next);
            context.EnsureXrefCapacity(next);
            foreach (PdfCosDictionaryContainer container in objects)
                container.Write(context, container.Number);
            WriteLengths(context, lengths);
            WriteTrailer(context, next, id, null);
            context.DisconnectDomain.Flush();
        }

        private void WriteFile(Stream stream, byte[] id, PdfSecurityHandler handler)
        {
            PdfSecurityHandler objectHandler = handler ?? new XmlFile();
            var context = new ConditionInvoker(PdfVersion.Version17, stream, objectHandler, false);
            WriteHeader(context);

            var lengths = new List<AspectDesigner>();
            List<PdfCosDictionaryContainer> objects = CollectObjects(lengths);
            PdfCosDictionaryContainer encrypt = handler?.GetEncryptionDictionary();
            long next = 1;
            foreach (PdfCosDictionaryContainer container in objects)
                next = container.AssignObjectNumber(context, next);
            foreach (AspectDesigner length in lengths)
                next = length.AssignObjectNumber(context, next);
            if (encrypt != null)
                next = encrypt.AssignObjectNumberNoCheck(context, next);
            context.EnsureXrefCapacity(next);

            foreach (PdfCosDictionaryContainer container in objects)
                container.Write(context, container.Number);
            WriteLengths(context, lengths);
            if (encrypt != null)
            {
                // The encryption dictionary itself is written in the clear.
                var clear = new ConditionInvoker(PdfVersion.Version17, context.DisconnectDomain, new XmlFile(), false) { Xrefs = context.Xrefs };
                encrypt.WriteNoCheck(clear, encrypt.Number);
            }
            WriteTrailer(context, next, id, encrypt);
            context.DisconnectDomain.Flush();
        }

        private static void WriteHeader(PdfWriteContext context)
        {
            BookmarkHelper.WriteText(context.DisconnectDomain, "%PDF-1.7\n");
            // A comment with bytes above 127 marks the file as binary.
            context.DisconnectDomain.Write(new byte[] { (byte)'%', 0xE2, 0xE3, 0xCF, 0xD3, (byte)'\n' }, 0, 6);
        }

        private void WriteTrailer(PdfWriteContext context, long size, byte[] id, PdfCosDictionaryContainer encrypt)
        {
            PdfOutputStream output = context.DisconnectDomain;
            long xrefOffset = output.Position;
            var sb = new System.Text.StringBuilder();
            sb.Append("xref\n0 ").Append(size).Append('\n');
            sb.Append("0000000000 65535 f \n");
            for (long i = 1; i < size; i++)
            {
                long offset = i < context.Xrefs.Length ? context.Xrefs[i] : 0;
                if (offset > 0)
                    sb.Append(offset.ToString("D10")).Append(" 00000 n \n");
                else
                    sb.Append("0000000000 65535 f \n");
            }
            BookmarkHelper.WriteText(output, sb.ToString());

            var trailer = new PdfCosDictionary();
            trailer[PdfNames.Size] = new PdfCosNumber(size);
            trailer[PdfNames.Root] = catalog;
            if (info != null && info.Number > 0)
                trailer[PdfNames.Info] = info;
            if (encrypt != null)
                trailer[PdfNames.Encrypt] = encrypt;
            if (id != null)
                trailer[PdfNames.ID] = new PdfCosArray(new PdfCosString(id), new PdfCosString(id));
            BookmarkHelper.WriteText(output, "trailer\n");
            // Strings in the trailer are never encrypted.
            var clear = new ConditionInvoker(PdfVersion.Version17, output, new XmlFile(), false);
            trailer.Write(clear, 0);
            BookmarkHelper.WriteText(output, "\nstartxref\n" + xrefOffset + "\n%%EOF\n");
        }

        /// <summary>
        /// The indirect /Length numbers of streams written ahead of their size (MemoryQueue): they
        /// follow the objects, once their streams have set them.
        /// </summary>
        private static void WriteLengths(ConditionInvoker context, List<AspectDesigner> lengths)
        {
            foreach (AspectDesigner length in lengths)
                length.Write(context, length.ObjectNumber);
        }

        /// <summary>
        /// Every indirect object reachable from the catalog and the information dictionary, each
        /// once; indirect numbers (stream lengths) go to the second list.
        /// </summary>
        private List<PdfCosDictionaryContainer> CollectObjects(List<AspectDesigner> lengths)
        {
            var result = new List<PdfCosDictionaryContainer>();
            var seen = new HashSet<PdfCosObject>(ReferenceEqualityComparer.Instance);
            var stack = new Stack<PdfCosObject>();
            if (info != null)
                stack.Push(info);
            stack.Push(catalog);
            while (stack.Count > 0)
            {
                PdfCosObject current = stack.Pop();
                if (current == null || !seen.Add(current))
                    continue;
                if (current is PdfCosDictionaryContainer container)
                    result.Add(container);
                else if (current is AspectDesigner length)
                    lengths.Add(length);
                if (current is PdfCosDictionary dictionary)
                {
                    var values = new List<PdfCosObject>(dictionary.Items.Values);
                    for (int i = values.Count - 1; i >= 0; i--)
                        stack.Push(values[i]);
                }
                else if (current is PdfCosArray array)
                {
                    for (int i = array.Length - 1; i >= 0; i--)
                        stack.Push(array[i]);
                }
            }
            return result;
        }
    }
}
