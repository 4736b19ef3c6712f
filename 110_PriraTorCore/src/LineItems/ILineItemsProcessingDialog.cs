// Interface the code implements and calls; written from its implementors (NotSupportedLineItemsProcessingDialog.cs).
using PriraTor.Core.Common;
using PriraTor.Core.Kfis.Contexts;
using System;

namespace PriraTor.Core.LineItems;

public interface ILineItemsProcessingDialog
{
    void ShowDialog(IWrappedWindowReference owner, int page_number, KfiContext kfi_context, KfiFieldContext field_context, IGridProfileManager profile_manager, GridResult output_result, GridDocument previous_tables);
}
