// Missing from the shipped part: written for the build from its callers.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Destinations;

namespace Mivoza.Pdf
{
    /// <summary>A file embedded at document level (an /EmbeddedFiles name-tree entry).</summary>
    public class PdfDocumentFileAttachment
    {
        /// <summary>
        /// Leaves FileSpecification null; BuildNamesArray then writes a PDF null object as this
        /// entry's value, so every entry still yields a name and a value.
        /// </summary>
        public PdfDocumentFileAttachment() { EntryName = new PdfCosString(""); }
        internal PdfDocumentFileAttachment(string name, PdfCosDictionary fileSpecification)
        {
            // A null name is stored as an empty string, so EntryName is never null after either
            // constructor.
            EntryName = new PdfCosString(name ?? "");
            FileSpecification = fileSpecification;
        }
        /// <summary>The entry name.</summary>
        internal PdfCosString EntryName { get; set; }
        /// <summary>
        /// Each set makes a new PdfCosString instead of changing the old one, and a null value
        /// becomes an empty string.
        /// </summary>
        public string Name { get => EntryName.Value; set => EntryName = new PdfCosString(value ?? ""); }
        internal PdfCosDictionary FileSpecification { get; set; }
    }

    /// <summary>The document's embedded files.</summary>
    public partial class PdfDocumentFileAttachmentCollection : Collection<PdfDocumentFileAttachment>
    {
        /// <summary>
        /// Null until BuildNamesArray runs; after that it holds the last snapshot of the collection
        /// and is not refreshed when items are added or removed later.
        /// </summary>
        private PdfCosArray names;

        public PdfDocumentFileAttachmentCollection() { }

        internal PdfDocumentFileAttachmentCollection(PdfCosDictionaryContainer catalog)
        {
            // Entries are added in the order the name tree reader returns them; a value that is
            // not a dictionary gives an attachment whose FileSpecification is null.
            foreach (var kv in PdfNameTree.Read(PdfNameTree.Tree(catalog, "/EmbeddedFiles")))
                Add(new PdfDocumentFileAttachment(kv.Key, kv.Value as PdfCosDictionary));
        }

        public PdfDocumentFileAttachment this[string name]
        {
            // Linear search with ordinal string equality: the first match wins when names repeat,
            // and null is returned when no entry has the name.
            get { foreach (PdfDocumentFileAttachment a in this) if (a.EntryName?.Value == name) return a; return null; }
        }

        internal void BuildNamesArray()
        {
            // Rebuilt from scratch on each call as alternating name and value entries in
            // collection order: two attachments give four elements, name1, spec1, name2, spec2.
            names = new PdfCosArray();
            foreach (PdfDocumentFileAttachment a in this)
            {
                names.Add(new PdfCosString(a.EntryName?.Value ?? ""));
                names.Add((PdfCosObject)a.FileSpecification ?? new PdfCosNull());
            }
        }

        /// <summary>
        /// Gives the array from the last BuildNamesArray call, or null if it has never been called.
        /// </summary>
        internal PdfCosObject BatchBuildIcon => names;
    }
}
