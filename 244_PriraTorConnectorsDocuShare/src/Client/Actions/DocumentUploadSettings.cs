/*
 * Wraps a single ISetting, exposed as FormPosition, with no other behaviour.
 */
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.DocuShare.Client.Actions
{
    class DocumentUploadSettings
    {
        public ISetting FormPosition { get; set; }

    }
}
