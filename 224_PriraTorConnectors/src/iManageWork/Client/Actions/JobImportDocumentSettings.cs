/*
 * Holds the import action's settings, and both required init properties must be set when it is
 * created.
 */
using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.iManageWork.Client.Actions
{
    record JobImportDocumentSettings
    {
        public required IBrowseWindowSettings BrowseWindowSettings { get; init; }
        public required int MaxResults { get; init; }
    }
}
