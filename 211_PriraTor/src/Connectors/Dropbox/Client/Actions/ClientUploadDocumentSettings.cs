/*
 * Declares immutable records for an upload action: a target folder and name as fields, and
 * optional browse window settings; each member may be null.
 */
using PriraTor.Connectors.Dropbox.Library;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Integrations.UI.BrowseWindow;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Dropbox.Client.Actions
{
    internal record ClientUploadDocumentFields
    {
        public string? Folder { get; init; }
        public string? Name { get; init; }
    }

    internal record ClientUploadDocumentSettings
    {
        public IBrowseWindowSettings? BrowseWindowSettings { get; init; }
    }
}
