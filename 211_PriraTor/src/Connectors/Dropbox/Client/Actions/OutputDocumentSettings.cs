/*
 * Immutable output-action settings built by OutputDocumentSettingsManager.LoadSettings: browse
 * window options and the target folder.
 */
using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.Dropbox.Client.Actions
{
    internal record OutputDocumentSettings
    {
        public IBrowseWindowSettings BrowseWindowSettings { get; init; }
        public string OutputFolder { get; init; }
    }
}
