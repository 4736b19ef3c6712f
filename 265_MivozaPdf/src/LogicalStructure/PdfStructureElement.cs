// Missing from the shipped part: written for the build from its callers. A structure element of
// tagged PDF: its type (/S), parent (/P), children (/K: elements, marked-content ids, marked-content
// and object references), attributes (/A), alternate description (/Alt) and actual text.
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.LogicalStructure
{
    public partial class PdfStructureElement : IPdfStructureElement, IPdfStructureElementContent
    {
        /// <summary>
        /// Every property reads and writes this dictionary, so the children and attributes fields
        /// stay in step with /K and /A.
        /// </summary>
        private readonly PdfCosDictionaryContainer dictionary;
        /// <summary>
        /// Holds either a single content object or a PdfStructureElementContentCollection.
        /// </summary>
        private IPdfStructureElementContent children;
        private PdfStructureElementAttributeCollection attributes;

        public PdfStructureElement(string type)
        {
            dictionary = new PdfCosDictionaryContainer();
            dictionary[PdfNames.Type] = PdfNames.StructElem;
            // Leading slashes are trimmed and one is added back, so "P" and "/P" both become "/P";
            // a null type becomes "/Span".
            dictionary[PdfNames.S] = new PdfCosName("/" + (type ?? "Span").TrimStart('/'));
        }

        internal PdfStructureElement(PdfCosDictionary element, PdfFixedDocument document)
        {
            // The dictionary is reused when it is already a container and is wrapped otherwise.
            dictionary = element as PdfCosDictionaryContainer ?? new PdfCosDictionaryContainer(element);
            PdfCosObject k = element[PdfNames.K];
            // An array in /K becomes a collection, any other object goes through ReadContent, and
            // a missing /K leaves children null.
            if (k is PdfCosArray array)
                children = new PdfStructureElementContentCollection(this, array, document);
            else if (k != null)
                children = ReadContent(this, k, document);
            if (element[PdfNames.A] != null)
                attributes = new PdfStructureElementAttributeCollection(element[PdfNames.A]);
        }

        public PdfCosDictionary CosDictionary => dictionary;

        public PdfCosObject CosContent => dictionary;

        /// <summary>The structure type, as a name ("/P", "/Figure", ...).</summary>
        public string Type => dictionary.GetKeyValueAsString(PdfNames.S, "/Span");

        /// <summary>
        /// Only the in-memory link; /P is written through ParentDictionary. Children and
        /// AppendChild set both, but ReadContent sets only this one.
        /// </summary>
        public PdfStructureElement Parent { get; internal set; }

        /// <summary>The parent written as /P (the parent element or the structure tree root).</summary>
        internal PdfCosDictionary ParentDictionary
        {
            get => dictionary[PdfNames.P] as PdfCosDictionary;
            set => dictionary[PdfNames.P] = value;
        }

        public IPdfStructureElementContent Children
        {
            get => children;
            set
            {
                children = value;
                // Replaces /K with the Cos object of the new content; a null value writes null.
                dictionary[PdfNames.K] = value?.CosContent;
                // Parent links are set only when the value is a single element; the items of a
                // collection are not linked here.
                if (value is PdfStructureElement element)
                {
                    element.Parent = this;
                    element.ParentDictionary = dictionary;
                }
            }
        }

        /// <summary>Adds a child after the existing ones.</summary>
        public void AppendChild(IPdfStructureElementContent child)
        {
            if (child == null)
                throw new ArgumentNullException(nameof(child));
            // On the first append, an existing single child is moved into a new collection first,
            // so the order stays: old child, then new child.
            if (!(children is PdfStructureElementContentCollection collection))
            {
                collection = new PdfStructureElementContentCollection();
                // The owner is set before the collection is assigned through Children, which
                // writes its Cos content to /K.
                collection.ConnectProcess = this;
                if (children != null)
                    collection.Add(children);
                Children = collection;
            }
            // A null child has already thrown ArgumentNullException above, before anything
            // changed.
            collection.Add(child);
            if (child is PdfStructureElement element)
            {
                element.Parent = this;
                element.ParentDictionary = dictionary;
            }
        }

        public PdfStructureElementAttributeCollection Attributes
        {
            get => attributes;
            set
            {
                attributes = value;
                // /A is written from the collection's SortCommand; a null value writes null.
                dictionary[PdfNames.A] = value?.SortCommand;
            }
        }

        public string AlternateDescription
        {
            get => (dictionary[PdfNames.Alt] as PdfCosString)?.Value;
            // A null value writes null to /Alt; ActualText below works the same way.
            set => dictionary[PdfNames.Alt] = value == null ? null : new PdfCosString(value);
        }

        public string ActualText
        {
            get => (dictionary[PdfNames.ActualText] as PdfCosString)?.Value;
            set => dictionary[PdfNames.ActualText] = value == null ? null : new PdfCosString(value);
        }

        /// <summary>The content object for a /K entry read from a file.</summary>
        internal static IPdfStructureElementContent ReadContent(PdfStructureElement parent, PdfCosObject k, PdfFixedDocument document)
        {
            // A number is a marked-content id; the cast to int truncates any fraction.
            if (k is PdfCosNumber mcid)
                return new PdfMarkedContentSequenceIdentifier((int)mcid.Value);
            if (k is PdfCosDictionary d)
            {
                // Type names keep their slash; a dictionary without /Type gives "", which matches
                // neither case.
                string type = d.GetKeyValueAsString(PdfNames.Type, "");
                if (type == "/MCR")
                    return new PdfMarkedContentReference(d, document);
                if (type == "/OBJR")
                    return new PdfObjectReference(d);
                // Any other dictionary is read as a child element, with Parent set and /P left as
                // it is in the file.
                var element = new PdfStructureElement(d, document) { Parent = parent };
                return element;
            }
            // Objects of any other kind give null.
            return null;
        }
    }
}
