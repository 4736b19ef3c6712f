/*
 * Chooses how document metadata is read for one module. The module whose ID is ACR, ignoring case,
 * gets the XML query. Every other module gets the Uniface query, which goes through the Pathway
 * connection.
 */
using System;
using PriraTor.PluginUtils;
using PriraTor.PluginUtils.Common;
using CalneTix.Pathway.DocMetaData;
using CalneTix.Pathway.Schema;

namespace CalneTix.Pathway.Queries
{
    internal sealed class DocumentMetaDataFieldQueryFactory
    {
        private readonly PathwayConnector _pathway;
        private readonly Module _module;
        private readonly PluginLogger _logger;

        public DocumentMetaDataFieldQueryFactory(PathwayConnector pathway, Module module, PluginLogger logger)
        {
            _pathway = pathway;
            _module = module;
            _logger = logger;
        }

        public IDocumentMetaDataFieldQuery Create(string document_metadata)
        {
            // Both null and empty text throw ArgumentNullException, before any query object is
            // built.
            if (string.IsNullOrEmpty(document_metadata))
            {
                throw new ArgumentNullException(nameof(document_metadata));
            }

            // _module and its ID must not be null here, or this line throws.
            if (_module.ID.Equals("ACR", StringComparison.CurrentCultureIgnoreCase))
            {
                return new XmlDocumentMetaDataFieldQuery(document_metadata, _module, _logger);
            }
            
            return new UnifaceDocumentMetaDataFieldQuery(_pathway, document_metadata, _logger);
        }
    }
}
