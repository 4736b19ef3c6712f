/*
 * Asks the user to pick an UploadMode from a list dialog and returns it, or null when the dialog
 * does not end with Ok. The list shows each mode's display description in enum value order, so the
 * chosen index maps straight back into all_modes. PickUploadModeName runs the same dialog and
 * returns the chosen mode's display name instead.
 */
using PriraTor.Connectors.Microsoft.OneDrive.Utils.Extensions;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.Microsoft.OneDrive.Common
{
    internal static class UploadModeExtensions
    {
        public static UploadMode? PickUploadMode(IContext context)
        {
            var all_modes = Enum.GetValues(typeof(UploadMode)).Cast<UploadMode>().ToList();
            var mode_names = all_modes.Select(x => x.GetDisplayName()).ToList();
            var mode_descriptions = all_modes.Select(x => x.GetDisplayDescription()).ToList();

            var dlg_result = context.GetService<IFormTools>().ShowChooseFromListForm("Choose Upload mode", "", mode_descriptions, null, false, out IEnumerable<int> chosen_mode_indexes, null, context.OwnerWindowHandle);
            if (dlg_result == ActionResult.Ok)
            {
                // Only the first chosen index is read.
                var mode = all_modes[chosen_mode_indexes.First()];

                return mode;
            }

            return null;
        }

        public static string? PickUploadModeName(IContext context)
        {
            var mode = PickUploadMode(context);
            if (!mode.HasValue)
                return null;

            return mode.Value.GetDisplayName();
        }
    }
}
