/*
 * Adapts an IMetadataCollection to XmlSerializer by forwarding every collection member to a
 * wrapped collection. ReadXml and WriteXml route the XML through XmlMetadataReader by way of an
 * in-memory stream. Reading replaces the wrapped collection with a new one built from the element.
 * Writing renders the collection and copies only the inner nodes, because the serializer emits the
 * outer element itself.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Serialization.Readers;

namespace PriraTor.WebApps.Metadata.Serialization.Xml
{
    [XmlRoot ("Metadata")]
    public class XmlMetadataProxy : IMetadataCollection, IXmlSerializable
    {
        private IMetadataCollection _metadata;

        public XmlMetadataProxy() : this (null)
        { }

        /// <summary>
        /// A null argument gets an empty MetadataCollection, so _metadata is never null after
        /// construction.
        /// </summary>
        public XmlMetadataProxy (IMetadataCollection metadata = null) =>
            _metadata = metadata ?? new MetadataCollection();

        public IEnumerator<IMetaDataItem> GetEnumerator() => _metadata.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => _metadata.GetEnumerator();

        public int Count => _metadata.Count;

        public IReadOnlyCollection<IMetaDataItem> Values => new List<IMetaDataItem> (_metadata).AsReadOnly();

        public IMetaDataItem this[string id]
        {
            get => _metadata[id];
            set => _metadata[id] = value;
        }

        public void Add (IMetaDataItem metadata) => _metadata.Add (metadata);

        public void Remove (string id) => _metadata.Remove (id);

        public void Remove (IMetaDataItem item) => _metadata.Remove (item);

        public void RemoveAll() => _metadata.RemoveAll();

        private static readonly ITypeReader<IMetadataCollection> Reader = new XmlMetadataReader();

        public XmlSchema GetSchema() => null;

        public void ReadXml (XmlReader reader)
        {
            // XNode.ReadFrom consumes the whole current element, end tag included, and leaves the
            // reader past it as IXmlSerializable expects; the cast assumes the reader is
            // positioned on an element.
            var xml = (XElement) XNode.ReadFrom (reader);
            xml.Name = "Metadata";

            using (var stream = new MemoryStream())
            {
                using (var writer = XmlWriter.Create (stream))
                {
                    xml.WriteTo (writer);
                }

                // Rewinds after writing; otherwise Read would start at the end of the stream and
                // find no root element.
                stream.Position = 0;
                _metadata = Reader.Read (stream);
            }
        }

        public void WriteXml (XmlWriter writer)
        {
            using (var xmlStream = new MemoryStream())
            {
                Reader.Write (_metadata, xmlStream);

                xmlStream.Position = 0;
                var root = XElement.Load (xmlStream);

                // Only the children are copied and the <Metadata> root produced by Write is
                // dropped, because the serializer has already opened the element this object maps
                // to.
                foreach (XNode node in root.Nodes()) node.WriteTo (writer);
            }
        }
    }
}
