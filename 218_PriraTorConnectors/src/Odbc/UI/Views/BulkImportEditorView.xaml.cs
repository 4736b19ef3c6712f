/*
 * Code-behind for a view that only initializes its markup-defined components.
 */
namespace PriraTor.Connectors.Odbc.UI.Views;

internal partial class BulkImportEditorView
{
	public BulkImportEditorView()
	{
		InitializeComponent();
	}
}
