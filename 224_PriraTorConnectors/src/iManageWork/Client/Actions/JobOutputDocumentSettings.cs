/*
 * Carries the output action's settings. OptionFormPosition holds the setting object itself, and
 * all three properties are required at creation.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.iManageWork.Client.Actions
{
    record JobOutputDocumentSettings
    {
        public required ISetting OptionFormPosition { get; init; }
        public required IBrowseWindowSettings BrowseWindowSettings { get; init; }
        public required int MaxResults { get; init; }
    }
}
