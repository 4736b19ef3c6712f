/*
 * Supplies an IntegrationContext for the grid columns editor.
 */
using PriraTor.Core.Integrations;

namespace PriraTor.Desktop.LineItems.UI.WinForms.GridSettingsEditor
{
    internal interface IGridColumnsEditorPresenter
    {
        IntegrationContext CreateIntegrationContext();
    }
}
