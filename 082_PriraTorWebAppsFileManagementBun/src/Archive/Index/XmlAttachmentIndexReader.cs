/*
 * Converts an attachment index to and from XML: an Attachments root carrying a version attribute,
 * with one Attachment child per entry whose name attribute holds the entry's Name and whose text
 * holds its Id. Read parses the stream into AttachmentInfo entries and wraps them in an
 * AttachmentIndex, while Write emits entries in the index's enumeration order.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using PriraTor.WebApps.Bundle.Index;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Logging;
using PriraTor.WebApps.Serialization.Readers;

namespace PriraTor.WebApps.FileManagement.Bundle.Archive.Index
{
    internal class XmlAttachmentIndexReader : ITypeReader<IAttachmentIndex>
    {
        private readonly ILog _logger = LogProvider.For<XmlAttachmentIndexReader>();

        public IAttachmentIndex Read(Stream stream)
        {
            _logger.Debug("Started reading XML attachment index from stream");
            using (XmlReader reader = XmlReader.Create(stream))
            {
                reader.MoveToContent();
                // Taken before ReadStartElement consumes the root, since a self-closing root has
                // no end tag for ReadEndElement to read.
                var isEmpty = reader.IsEmptyElement;
                reader.ReadStartElement("Attachments");
                var attachments = new List<IAttachmentInfo>();
                // Reading each entry consumes its whole element, so the loop advances; it stops at
                // the first node that is not a non-empty Attachment start element.
                while (!reader.IsEmptyElement && reader.IsStartElement("Attachment"))
                {
                    attachments.Add(GetAttachment(reader));
                }

                if (!isEmpty)
                {
                    reader.ReadEndElement();
                }

                return new AttachmentIndex(attachments);
            }
        }

        private IAttachmentInfo GetAttachment(XmlReader reader)
        {
            // Name is assigned first, while the reader still sits on the start tag;
            // ReadElementContentAsString then moves past the element and its attributes.
            var index = new AttachmentInfo()
            {
                Name = reader.GetAttribute("name"),
                Id = reader.ReadElementContentAsString()
            };
            return index;
        }

        public void Write(IAttachmentIndex input, Stream stream)
        {
            _logger.Debug("Started writing attachment index to stream");
            using (XmlWriter writer = XmlWriter.Create(stream))
            {
                writer.WriteStartElement("Attachments");
                // Read never looks at this attribute.
                var version = typeof(XmlAttachmentIndexReader).Assembly.GetName().Version.ToString();
                _logger.Debug("Writer Version: {0}", version);
                writer.WriteAttributeString("version", version);
                foreach (var indexEntry in input)
                {
                    _logger.Trace("Writing attachment {0} ({1})", indexEntry.Id, indexEntry.Name);
                    WriteAttachment(writer, indexEntry);
                }
                writer.WriteEndElement();
            }
        }

        private void WriteAttachment(XmlWriter sr, IAttachmentInfo attachment)
        {
            sr.WriteStartElement("Attachment");
            sr.WriteAttributeString("name",attachment.Name);
            sr.WriteValue(attachment.Id);
            sr.WriteEndElement();
        }
    }
}
