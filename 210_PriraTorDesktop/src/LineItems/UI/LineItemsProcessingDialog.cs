/*
 * Shows the modal grid processing form for one page of a document and either keeps or rolls back
 * the grid table edits made in it. The grid tables are first moved to their first page and the
 * 1-based page number is turned into a page reference for the form. If the form closes with OK,
 * the grid info is applied to the field. Otherwise the caller's earlier table state is put back.
 * The form is disposed when the method returns.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.LineItems;
using PriraTor.Desktop.LineItems.UI.WinForms;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.LineItems.UI;

internal class LineItemsProcessingDialog : ILineItemsProcessingDialog
{
    private readonly AppContext _appContext;
    private readonly ILogger _logger;

    public LineItemsProcessingDialog(AppContext app_context, ILogger logger)
    {
        _appContext = app_context;
        _logger = logger;
    }

    public void ShowDialog(IWrappedWindowReference owner, int page_number, KfiContext kfi_context, KfiFieldContext field_context, IGridProfileManager profile_manager, GridResult output_result, GridDocument previous_tables)
    {
        output_result.GridTables.MoveToPage(output_result.GridTables.FirstPage);
        // page_number is 1-based, so page 1 reads the page at index 0.
        var page_ref = kfi_context.DocumentSummary.Pages.PageAtIndex(page_number - 1).PageReference;

        _logger.LogInformation("Showing Grid Processing Form");
        // 'using var' keeps the form alive until the method ends, so it is disposed only after its
        // result has been acted on.
        using var f = new GridProcessing_Form(_appContext, page_ref, output_result, kfi_context, field_context, profile_manager, _logger);

        if (f.ShowGridProcessingForm(owner.Value as System.Windows.Forms.IWin32Window) == System.Windows.Forms.DialogResult.OK)
        {
            // Carry out any post processing now the form has closed - as can't fire off the event handler 
            // while shown as modal
            output_result.GridTables.ApplyGridInfoToField();
        }
        else
        {
            // Cancelled - so revert back to previous state of tables
            output_result.GridTables = previous_tables;
        }

        _logger.LogInformation("Grid Processing Form Closed");
    }
}
