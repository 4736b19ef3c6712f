/*
 * Answers a field lookup by asking the Pathway application for a named item inside the stored
 * Uniface metadata text, and logs each request before the call.
 */
using PriraTor.PluginUtils;
using PriraTor.PluginUtils.Common;

namespace CalneTix.Pathway.DocMetaData
{
    internal sealed class UnifaceDocumentMetaDataFieldQuery : IDocumentMetaDataFieldQuery
    {
        private readonly PathwayConnector _pathway;
        private readonly string _unifaceDocumentMetaData;
        private readonly PluginLogger _logging;

        public UnifaceDocumentMetaDataFieldQuery(PathwayConnector pathway, string uniface_document_metadata, PluginLogger logging)
        {
            _pathway = pathway;
            _unifaceDocumentMetaData = uniface_document_metadata;
            _logging = logging;
        }
        
        public string QueryValue(string field_name)
        {
            _logging.LogInfoDetail($"Getting field '{field_name}' from uniface document metadata");
            // GetItemID fills field_value through its out parameter, and whatever it leaves there
            // is returned unchanged, with no check in this method.
            _pathway.Application.GetItemID(out string field_value, _unifaceDocumentMetaData, field_name);
            return field_value;
        }
    }
}
