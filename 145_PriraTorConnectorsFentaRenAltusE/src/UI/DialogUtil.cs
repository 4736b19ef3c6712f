/*
 * Helpers for connector dialogs: opening the shared browse window and merging a picked value into
 * a field. ShowBrowseWindow gets the browse-window service from the context and shows it with the
 * given mediator. On success it returns the chosen viewer item's underlying model object, cast to
 * the requested type. AppendOrOverwriteFieldValue edits the display-value list in place and may
 * ask the user how to combine an existing value with the new one.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Integrations.UI.BrowseWindow;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read;

namespace PriraTor.Connectors.FentaRen.AltusEcm.UI
{
    internal static class DialogUtil
    {
        public static TReturnType ShowBrowseWindow<TReturnType>(
            IContext context,
            IBrowseWindowBaseMediator mediator,
            string current_value,
            IBrowseWindowSettings settings
        ) where TReturnType : class
        {
            var browse_result = context.GetService<IBrowseWindowService>()
                .ShowBrowseWindow(mediator, current_value, context.OwnerWindowHandle, settings);
            // Stays null when the window does not close with success or the chosen item is of
            // another type. A root item made without a folder, as the mediator creates it, also
            // yields null.
            TReturnType result = default;
            if (browse_result.Item1 == ActionResult.Success)
                switch (browse_result.Item2)
                {
                    case AltusEcmViewerItemRoot i:
                        // The explicit cast throws InvalidCastException if the model object is not
                        // a TReturnType, for example a Record when Folder is requested.
                        result = (TReturnType)i.BaseObject;
                        break;
                    case AltusEcmViewerItemFolder i:
                        result = (TReturnType)i.BaseObject;
                        break;
                    case AltusEcmViewerItemRecord i:
                        result = (TReturnType)i.BaseObject;
                        break;
                    case AltusEcmViewerItemAttachment i:
                        result = (TReturnType)i.BaseObject;
                        break;
                }

            return result;
        }

        /// <summary>
        /// The folder chosen in the browse window (the upload's folder field), or null.
        /// </summary>
        public static Folder ShowBrowseWindow(this IContext context, IBrowseWindowBaseMediator mediator, string current_value, IBrowseWindowSettings settings)
            => ShowBrowseWindow<Folder>(context, mediator, current_value, settings);

        /// <summary>
        /// Only the first entry of display_values is examined, and only it changes when appending
        /// or overwriting. Without multi-select, or when the first entry is missing or empty, the
        /// whole list is replaced by new_value without asking.
        /// </summary>
        public static ActionResult AppendOrOverwriteFieldValue(IContext context, List<string> display_values, string new_value, string delimiter, bool allow_multi_select)
        {
            if (allow_multi_select && display_values.Any() && !string.IsNullOrEmpty(display_values[0]))
            {
                var control_buttons = new List<CustomMessageBoxButton>
                {
                    new CustomMessageBoxButton("_Append To", "", true),
                    new CustomMessageBoxButton("_Overwrite", "", true),
                    new CustomMessageBoxButton("_Cancel", "", true)
                };
                var answer = context.GetService<IFormTools>()
                    .ShowCustomMessageBox("", "Existing value detected", control_buttons,
                        CustomMessageBoxIcons.QuestionIcon, 0, 2,
                        context.OwnerWindowHandle);

                // The answer is the index of the pressed button in control_buttons. Any value
                // other than Append or Overwrite, including Cancel, leaves the list untouched.
                switch (answer)
                {
                    case 0:
                        // Example: first value "A", delimiter ";" and new value "B" give "A;B".
                        display_values[0] += delimiter + new_value;
                        return ActionResult.Success;
                    case 1:
                        display_values[0] = new_value;
                        return ActionResult.Success;
                    default:
                        return ActionResult.Cancel;
                }
            }

            display_values.Clear();
            display_values.Add(new_value);
            return ActionResult.Success;
        }
    }
}
