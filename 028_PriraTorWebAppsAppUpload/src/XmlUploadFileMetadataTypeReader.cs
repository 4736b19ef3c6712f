/*
 * Serialises an UploadFileMetadata to XML; reading is not supported. The output has one root
 * element holding a FileInfo element and, after it, the root element produced by XmlMetadataReader
 * for the commit metadata.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using PriraTor.WebApps.Metadata.Serialization.Xml;
using PriraTor.WebApps.Serialization.Readers;

namespace PriraTor.WebApps.App.Upload
{
    internal class XmlUploadFileMetadataTypeReader : ITypeReader<UploadFileMetadata>
    {
        private readonly XmlMetadataReader _metadataReader = new XmlMetadataReader();
        public UploadFileMetadata Read(Stream stream)
        {
            throw new NotSupportedException();
        }

        public void Write(UploadFileMetadata input, Stream stream)
        {
            // Indentation is the only writer setting changed from the defaults.
            var writerSettings = new XmlWriterSettings
            {
                Indent = true,
            };
            
            using (var writer = XmlWriter.Create(new StreamWriter(stream), writerSettings))
            {
                var rootNode = new XElement("NORVETRA-Document");
                rootNode.Add(getFileInfoNode(input));

                // The metadata collection is serialized by its own writer into a buffer. It is
                // then parsed back so that its root element can be nested under NORVETRA-Document.
                using (var memory = new MemoryStream())
                {
                    _metadataReader.Write(input.Metadata, memory);
                    memory.Position = 0;
                    rootNode.Add(XDocument.Load(memory).Root);
                }
                
                rootNode.WriteTo(writer);
            }
        }

        private static XElement getFileInfoNode(UploadFileMetadata input)
        {
            var fileInfo = new XElement("FileInfo");
            fileInfo.Add(new XElement("FileName", input.Info.Name));
            // The DateTimeOffset is converted with XmlConvert, giving an ISO 8601 value with its
            // offset.
            fileInfo.Add(new XElement("DateTimeProcessed", input.Info.Created));
            fileInfo.Add(new XElement("Action", input.Info.Action));

            // ProcessedBy and ProcessedByEmail appear together, and only when an identity id is
            // present; an email without an identity id is not written.
            if (!string.IsNullOrEmpty(input.Info.ProcessedBy))
            {
                fileInfo.Add(new XElement("ProcessedBy", input.Info.ProcessedBy));
                fileInfo.Add(new XElement("ProcessedByEmail", input.Info.ProcessedByEmail));
            }

            return fileInfo;
        }
    }
}
