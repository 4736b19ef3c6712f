/*
 * Supplies an IntegrationContext for the route editor.
 */
using PriraTor.Core.Integrations;

namespace PriraTor.Desktop.Routing.UI.Wpf.RouteEditor
{
    internal interface IRouteEditorPresenter
    {
        IntegrationContext CreateIntegrationContext();
    }
}
