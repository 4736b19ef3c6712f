/*
 * Supplies an ILineItemsProcessingDialog whose ShowDialog ignores all of its arguments and always
 * throws NotSupportedException, for contexts where the grid processing window cannot be shown, so
 * callers must expect that exception.
 */
using System;
using PriraTor.Core.Common;
using PriraTor.Core.Kfis.Contexts;

namespace PriraTor.Core.LineItems
{
    /// <summary>
    /// Implements a non-supported <see cref="ILineItemsProcessingDialog"/> stub
    /// </summary>
    class NotSupportedLineItemsProcessingDialog: ILineItemsProcessingDialog
    {
        public void ShowDialog(IWrappedWindowReference owner, int page_number, KfiContext kfi_context, KfiFieldContext field_context, IGridProfileManager profile_manager, GridResult output_result, GridDocument previous_tables)
        {
            throw new NotSupportedException("Showing the Grid Processing Window is not supported in the current context");
        }
    }
}
