// Written for the build: reads and writes a history as a "history" element holding one "event" element per
// event (timestamp, type and user attributes, the event's metadata inside in the XmlMetadataReader format).
// Callers: ArchiveHistory (082), DefaultFileImporter (049), XmlBundleMetadataStrategy (051, 056).
using System.IO;
using System.Linq;
using System.Xml.Linq;
using PriraTor.WebApps.Logging;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Serialization.Xml;
using PriraTor.WebApps.Serialization.Readers;
using NodaTime.Text;

namespace PriraTor.WebApps.FileManagement.Bundle
{
    public class XmlHistoryReader : ITypeReader<IHistory>
    {
        /// <summary>
        /// One static instance, shared by every XmlHistoryReader, reads each event's metadata in
        /// Read and writes it in Write.
        /// </summary>
        private static readonly XmlMetadataReader MetadataReader = new();
        private readonly ILog _logger;

        public XmlHistoryReader(ILog? logger = default)
        {
            _logger = logger ?? LogProvider.For<XmlHistoryReader>();
        }

        public IHistory Read(Stream stream)
        {
            _logger.Debug("Reading history from XML");
            var root = XElement.Load(stream);
            // Only direct "event" children of the root are read, in document order, and the root's
            // own name is not checked. A root with no "event" children gives an empty history.
            return new History(root.Elements("event").Select(ReadEvent).ToList());
        }

        private static IHistoryEvent ReadEvent(XElement element)
        {
            // When an event has no "Metadata" child, it gets an empty MetadataCollection instead
            // of null.
            var metadata = element.Element("Metadata");
            // A timestamp that does not parse as an extended ISO instant throws through
            // GetValueOrThrow instead of giving a default. Missing type or user attributes stay
            // null.
            return new HistoryEvent
            {
                Timestamp = InstantPattern.ExtendedIso.Parse(element.Attribute("timestamp")?.Value ?? "").GetValueOrThrow(),
                Type = element.Attribute("type")?.Value,
                User = element.Attribute("user")?.Value,
                Metadata = metadata is null ? new Metadata.Values.MetadataCollection() : ReadMetadata(metadata)
            };
        }

        private static IMetadataCollection ReadMetadata(XElement metadata)
        {
            // MetadataReader only reads streams, so the element is saved to memory first. The
            // position is reset to 0 so that Read starts at the beginning.
            using var ms = new MemoryStream();
            metadata.Save(ms);
            ms.Position = 0;
            return MetadataReader.Read(ms);
        }

        /// <summary>
        /// Write produces the layout Read expects. A null Type or User is written as an empty
        /// attribute, so reading it back gives an empty string, not null.
        /// </summary>
        public void Write(IHistory input, Stream stream)
        {
            _logger.Debug("Writing history to XML");
            var root = new XElement("history");
            foreach (var @event in input)
            {
                var element = new XElement("event",
                    new XAttribute("timestamp", InstantPattern.ExtendedIso.Format(@event.Timestamp)),
                    new XAttribute("type", @event.Type ?? string.Empty),
                    new XAttribute("user", @event.User ?? string.Empty));
                // The metadata is written to a temporary stream and loaded back as an element so
                // it can be nested inside the event element.
                using (var ms = new MemoryStream())
                {
                    MetadataReader.Write(@event.Metadata, ms);
                    ms.Position = 0;
                    element.Add(XElement.Load(ms));
                }
                root.Add(element);
            }
            root.Save(stream);
        }
    }
}
