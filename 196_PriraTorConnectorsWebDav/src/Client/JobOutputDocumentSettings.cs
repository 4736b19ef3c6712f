/*
 * Holds what JobOutputDocument.LoadSettings reads: the dialog-position setting and the default
 * folder path.
 */
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.WebDav.Client
{
    internal record JobOutputDocumentSettings
    {
        public ISetting FormPosition { get; init; }
        public string DefaultPath { get; init; }
    }
}
