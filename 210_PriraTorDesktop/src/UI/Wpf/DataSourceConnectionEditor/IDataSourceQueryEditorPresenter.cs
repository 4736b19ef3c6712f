/*
 * Supplies an IntegrationContext for the data source query editor.
 */
using PriraTor.Core.Integrations;

namespace PriraTor.Desktop.UI.Wpf.DataSourceConnectionEditor
{
    internal interface IDataSourceQueryEditorPresenter
    {
        IntegrationContext CreateIntegrationContext();
    }
}
