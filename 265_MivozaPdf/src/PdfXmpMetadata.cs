// Missing from the shipped part: written for the build from its callers.
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf
{
    /// <summary>
    /// The XMP metadata stream of a document or page. At save the document brings it in step with
    /// the information dictionary (WriteDocumentInformation), and a PDF/A save adds its identification.
    /// </summary>
    public partial class PdfXmpMetadata
    {
        /// <summary>
        /// Namespaces of the RDF syntax, Dublin Core, the PDF schema, XMP basic, PDF/A
        /// identification and the x:xmpmeta root that the properties are written in.
        /// </summary>
        private static readonly XNamespace Rdf = "http://www.w3.org/1999/02/22-rdf-syntax-ns#";
        private static readonly XNamespace Dc = "http://purl.org/dc/elements/1.1/";
        private static readonly XNamespace Pdf = "http://ns.adobe.com/pdf/1.3/";
        private static readonly XNamespace Xmp = "http://ns.adobe.com/xap/1.0/";
        private static readonly XNamespace PdfAId = "http://www.aiim.org/pdfa/ns/id/";
        private static readonly XNamespace XNs = "adobe:ns:meta/";

        /// <summary>
        /// The one stream both constructors set; Read and Write go through it, and MetadataStream
        /// hands it out.
        /// </summary>
        private readonly PdfCosStream stream;

        public PdfXmpMetadata()
        {
            // A new object gets /Type /Metadata and /Subtype /XML and an empty xmpmeta and RDF
            // skeleton written at once, so its stream always holds a packet.
            stream = new PdfCosStream();
            stream[PdfNames.Type] = new PdfCosName("/Metadata");
            stream[PdfNames.Subtype] = new PdfCosName("/XML");
            Write(new XDocument(new XElement(XNs + "xmpmeta", new XAttribute(XNamespace.Xmlns + "x", XNs),
                new XElement(Rdf + "RDF", new XAttribute(XNamespace.Xmlns + "rdf", Rdf)))));
        }

        internal PdfXmpMetadata(PdfCosStream stream)
        {
            // An existing stream is wrapped as it is; its XML is parsed only when
            // WriteDocumentInformation runs.
            this.stream = stream;
        }

        /// <summary>The metadata stream object.</summary>
        internal PdfCosObject MetadataStream => stream;

        /// <summary>Whether the PDF/A identification (part and conformance) is written.</summary>
        internal bool WritePdfAIdentification { get; set; }

        /// <summary>PDF/A part number ("1", "2", "3").</summary>
        internal string PdfAPart { get; set; }

        /// <summary>PDF/A conformance level ("A", "B", "U").</summary>
        internal string PdfAConformance { get; set; }

        /// <summary>Writes the information dictionary's entries (and the PDF/A identification) into the XMP.</summary>
        internal void WriteDocumentInformation(PdfDocumentInformation information)
        {
            // Read may give a document with no root; then no RDF element is found and the whole
            // document is replaced by a fresh skeleton, as it is also when a root exists without
            // RDF.
            XDocument xmp = Read();
            XElement rdf = xmp.Descendants(Rdf + "RDF").FirstOrDefault();
            if (rdf == null)
            {
                rdf = new XElement(Rdf + "RDF", new XAttribute(XNamespace.Xmlns + "rdf", Rdf));
                xmp = new XDocument(new XElement(XNs + "xmpmeta", new XAttribute(XNamespace.Xmlns + "x", XNs), rdf));
            }

            // A null information value removes the property, so the XMP never keeps a value the
            // information dictionary no longer has.
            SetAlternative(rdf, Dc + "title", information.Title);
            SetList(rdf, Dc + "creator", "Seq", information.Author);
            SetAlternative(rdf, Dc + "description", information.Subject);
            SetSimple(rdf, Pdf + "Keywords", information.Keywords);
            SetSimple(rdf, Pdf + "Producer", information.Producer);
            SetSimple(rdf, Xmp + "CreatorTool", information.Creator);
            // With the flag off, any PDF/A identification already in the packet is left untouched;
            // with it on, a null part or conformance removes that entry.
            if (WritePdfAIdentification)
            {
                SetSimple(rdf, PdfAId + "part", PdfAPart);
                SetSimple(rdf, PdfAId + "conformance", PdfAConformance);
            }
            Write(xmp);
        }

        private XDocument Read()
        {
            byte[] data = null;
            // The decoded stream is disposed once copied; a null decoded stream leaves data null
            // and gives an empty document.
            using (var decoded = stream.DecodedStream)
            {
                if (decoded != null)
                {
                    var copy = new MemoryStream();
                    decoded.CopyTo(copy);
                    data = copy.ToArray();
                }
            }
            if (data != null && data.Length > 0)
            {
                try
                {
                    // Byte order marks, NULs and whitespace are trimmed from both ends before
                    // parsing, since NUL padding around the packet would make Parse fail.
                    return XDocument.Parse(Encoding.UTF8.GetString(data).Trim('\uFEFF', '\0', ' ', '\r', '\n', '\t'), LoadOptions.PreserveWhitespace);
                }
                catch (System.Xml.XmlException)
                {
                    // Metadata that is not well-formed is replaced by a new packet.
                }
            }
            // Empty or malformed data gives a document with no root.
            return new XDocument();
        }

        private void Write(XDocument xmp)
        {
            var text = new StringBuilder();
            // Only the root element is written, so comments and processing instructions of the
            // read document are dropped and the packet wrapper is rebuilt each time.
            text.Append("<?xpacket begin=\"\uFEFF\" id=\"W5M0MpCehiHzreSzNTczkc9d\"?>\n");
            text.Append(xmp.Root.ToString(SaveOptions.DisableFormatting));
            text.Append("\n<?xpacket end=\"w\"?>");
            // The stored bytes are plain UTF-8, so the old filter entries are cleared; otherwise a
            // reader would try to decode them again.
            stream[PdfNames.Filter] = null;
            stream[PdfNames.DecodeParms] = null;
            stream.Stream = Encoding.UTF8.GetBytes(text.ToString());
        }

        // Each property lives in an rdf:Description of its own namespace (made on first use).
        private static XElement Description(XElement rdf, XNamespace ns)
        {
            // The first Description holding an element or attribute in the namespace is reused; a
            // new one with an empty rdf:about is added only when none has.
            XElement description = rdf.Elements(Rdf + "Description").FirstOrDefault(d => d.Elements().Any(e => e.Name.Namespace == ns) || d.Attributes().Any(a => a.Name.Namespace == ns));
            if (description == null)
            {
                description = new XElement(Rdf + "Description", new XAttribute(Rdf + "about", ""));
                rdf.Add(description);
            }
            return description;
        }

        private static void Remove(XElement rdf, XName name)
        {
            // Both element and attribute forms of the property are removed in every Description,
            // so no second copy remains after a Set.
            foreach (XElement description in rdf.Elements(Rdf + "Description"))
            {
                description.Elements(name).Remove();
                description.Attributes(name).Remove();
            }
        }

        private static void SetSimple(XElement rdf, XName name, string value)
        {
            Remove(rdf, name);
            // A simple property is a single element with text content.
            if (value != null)
                Description(rdf, name.Namespace).Add(new XElement(name, value));
        }

        private static void SetAlternative(XElement rdf, XName name, string value)
        {
            Remove(rdf, name);
            if (value != null)
                Description(rdf, name.Namespace).Add(new XElement(name, new XElement(Rdf + "Alt", new XElement(Rdf + "li", new XAttribute(XNamespace.Xml + "lang", "x-default"), value))));
        }

        private static void SetList(XElement rdf, XName name, string kind, string value)
        {
            Remove(rdf, name);
            if (value != null)
                Description(rdf, name.Namespace).Add(new XElement(name, new XElement(Rdf + kind, new XElement(Rdf + "li", value))));
        }
    }
}
