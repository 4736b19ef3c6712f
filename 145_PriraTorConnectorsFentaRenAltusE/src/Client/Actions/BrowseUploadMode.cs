/*
 * Implements a browse field that adds no settings of its own and reports a single-line field with
 * no hidden data. Its dialog fills the display values with an upload mode name chosen through
 * UploadModeExtensions.PickUploadModeName.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.FentaRen.AltusEcm.Common;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Client.Actions
{
    internal class BrowseUploadMode : IKfiBrowse
    {
        public virtual bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            // No setting definitions are added; because the method is virtual, a derived class can
            // override this.
            return false;
        }

        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            returns_hidden_data = false;
            return ActionResult.Success;
        }

        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            field_type = KfiFieldTypes.SingleLine;
            return ActionResult.Success;
        }

        public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            try
            {
                var selected = UploadModeExtensions.PickUploadModeName(context);
                // A null pick is treated as cancel, and display_values is left unchanged.
                if (selected == null)
                {
                    return ActionResult.Cancel;
                }

                // Clearing first leaves exactly one value, the chosen name; hidden_values is never
                // filled, which agrees with FieldReturnsHiddenData.
                display_values.Clear();
                display_values.Add(selected);
                return ActionResult.Success;
            }
            catch (Exception ex)
            {
                // Any exception is logged in full for diagnostics and shown to the user by its
                // message only, and the dialog reports Failed.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("ShowBrowseDialog Ex: " + ex.Message);
                return ActionResult.Failed;
            }
        }
    }
}
