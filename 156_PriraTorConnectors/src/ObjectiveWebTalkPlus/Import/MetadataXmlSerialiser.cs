/*
 * Writes a document's metadata as UTF-8 XML to a stream supplied by the caller. Serialise builds
 * the tree with BuildXmlDocument and saves it through a writer that leaves the stream open.
 * BuildXmlDocument and AppendCatalogue lay out the version details and every catalogue with its
 * fields.
 */
using PriraTor.Connectors.Shared.Core.Xml;
using PriraTor.ObjectiveEcmApi.Extensions;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using Microsoft.Extensions.Logging;
using System.Text;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Import
{
    // Outputs an XML file representing the metadata of the imported DMS document.
    public class MetadataXmlSerialiser
    {
        private readonly ILogger _logger;

        public MetadataXmlSerialiser(ILogger logger)
        {
            _logger = logger;
        }

        public void Serialise(ResponseEDocument metadata, Stream stream)
        {
            // leaveOpen keeps the stream alive after the writer is disposed, so the caller can
            // still mark it for deletion and dispose it itself.
            using (var writer = new StreamWriter(stream, Encoding.UTF8, 4096, leaveOpen: true))
            {

                _logger.LogDebug("Building XML document from document metadata");
                var xml_document = BuildXmlDocument(metadata);

                _logger.LogDebug("Writing XML document to stream");
                xml_document.Save(writer, true);
            }
        }

        private SimpleXmlDocument BuildXmlDocument(ResponseEDocument metadata)
        {
            var xml_document = new SimpleXmlDocument(_logger);
            SimpleXmlNode document_node = xml_document.CreateDefaultDocumentNode("document");
            document_node.AppendChildNodeWithText("id", metadata.Id);
            document_node.AppendChildNodeWithText("name", metadata.Name);
            // The version details below need LatestOpenableVersion to be a
            // ResponseDocumentVersion; otherwise the cast gives null and reading Revision throws.
            var latest_open_version = metadata.LatestOpenableVersion as ResponseDocumentVersion;
            document_node.AppendChildNodeWithText("version", latest_open_version.Revision.ToString());
            document_node.AppendChildNodeWithText("versionId", latest_open_version.Id);
            document_node.AppendChildNodeWithText("versionLabel", latest_open_version.VersionLabel);
            document_node.AppendChildNodeWithText("status", latest_open_version.State);
            document_node.AppendChildNodeWithText("fileType", latest_open_version.Extension);
            document_node.AppendChildNodeWithText("fileSize", latest_open_version.FileSize.ToString());
            // The catalogues element is always written and is left empty when Fields is null or
            // empty. The result has the shape document, catalogues, catalogue, fields, field, with
            // id, name and value children under each field.
            SimpleXmlNode catalogues_node = document_node.AppendChildNode("catalogues");
            if (metadata.Fields?.Any() == true)
            {
                foreach (var catalogue_value in metadata.Fields)
                {
                    AppendCatalogue(catalogue_value, catalogues_node);
                }
            }
            return xml_document;
        }

        private void AppendCatalogue(ResponseCatalogueValue catalogue_value, SimpleXmlNode parent_node)
        {
            SimpleXmlNode catalogue_node = parent_node.AppendChildNode("catalogue");
            catalogue_node.AppendChildNodeWithText("id", catalogue_value.Catalogue.Id);
            SimpleXmlNode fields_node = catalogue_node.AppendChildNode("fields");
            if (catalogue_value.FieldValues?.Any() == true)
            {
                foreach (ResponseFieldValue field_value in catalogue_value.FieldValues)
                {
                    SimpleXmlNode field_node = fields_node.AppendChildNode("field");
                    field_node.AppendChildNodeWithText("id", field_value.Field.Id);
                    field_node.AppendChildNodeWithText("name", field_value.Field.GetName());
                    // Only the first value of a field is written, and a field with no values has
                    // null passed as its text.
                    field_node.AppendChildNodeWithText("value", field_value.Values?.FirstOrDefault()?.Value);
                }
            }
        }
    }
}
