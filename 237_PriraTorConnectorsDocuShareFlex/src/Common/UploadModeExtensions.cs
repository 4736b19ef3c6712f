/*
 * Lets the user pick an upload mode from a list form. Every UploadMode value is shown by its
 * display description, and the choice comes back as the enum value or as its display name.
 */
using System;
using System.Linq;

using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.DocuShare.Flex.Utils.Extensions;

namespace PriraTor.Connectors.DocuShare.Flex.Common;

static class UploadModeExtensions {
    public static UploadMode? PickUploadMode(IContext context) {
        var x = Enum.GetValues(typeof(UploadMode)).Cast<UploadMode>().ToList();

        var description = x.Select(x => x.GetDisplayDescription()).ToList();

        var sdk_result = context.GetService<IFormTools>()
            .ShowChooseFromListForm(
                "Choose Upload mode", "", description, selected_options: null,
                throw_if_cancel: false, out var selected_index,
                owner_window: context.OwnerWindowHandle);

        if (sdk_result == ActionResult.Success) {
            // The descriptions were built from x in the same order, so the first selected index
            // maps straight back to its enum value. Any result other than Success yields null.
            return x[selected_index.First()];
        }

        return default;
    }

    public static string? PickUploadModeName(this IContext context) {
        var mode = PickUploadMode(context);
        if (!mode.HasValue) {
            return default;
        }

        return mode.Value.GetDisplayName();
    }
}
