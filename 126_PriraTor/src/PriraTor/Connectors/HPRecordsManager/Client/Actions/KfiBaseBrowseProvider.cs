namespace PriraTor.Connectors.HPRecordsManager.Client.Actions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PriraTor.Connectors.Sdk.Client;
    using PriraTor.Connectors.Sdk.Client.Actions;
    using PriraTor.Connectors.Sdk.UI;
    using PriraTor.Connectors.HPRecordsManager.Common;
    using Microsoft.Extensions.Logging;

    /// <summary>
    /// Shared flow for browse and lookup providers: opens a connection, runs the subclass hook, and
    /// always releases the connection in a finally block. Subclasses override DoBrowse or DoLookup
    /// and SettingDefinitions.
    /// </summary>
    internal abstract class KfiBaseBrowseProvider : IKfiBrowse
    {
        internal readonly Connector _connector;

        public KfiBaseBrowseProvider(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            returns_hidden_data = false;
            return ActionResult.Success;
        }
        
        public abstract bool SettingDefinitions(IContext context, ISettings kfi_field_settings);

        /// <summary>
        /// Default lookup adds nothing and succeeds, so providers that only browse leave the lists
        /// unchanged.
        /// </summary>
        protected virtual ActionResult DoLookup(IContext context, ISettings kfi_field_settings, Connection connection, ref List<string> display_values, ref List<string> hidden_value)
        {
            return ActionResult.Success;
        }

        public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            // When the connection fails, nothing is released, because the try/finally that owns
            // the connection is entered only after a successful connect.
            var result = _connector.GetConnection(context, connection_settings, out Connection connection, out var error_message);
            if (!result)
            {
                context.LogUserErrorMessage($"Connect failed - {error_message}");
                return ActionResult.ExceptionOccurred;
            }

            try
            {
                // Any result other than Success from the hook is passed straight back to the
                // caller, and the caller's lists are not touched here.
                ActionResult lookup_result = DoLookup(context, kfi_field_settings, connection, ref display_values, ref hidden_values);
                if (lookup_result != ActionResult.Success)
                    return lookup_result;


                return ActionResult.Success;
            }
            catch (Exception ex)
            {
                // Exceptions become ExceptionOccurred rather than propagating, and the finally
                // block still releases the connection.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"Show browse dialog exception - {ex.Message}");
                return ActionResult.ExceptionOccurred;
            }
            finally
            {
                _connector.ReleaseConnection(context, connection);
            }
        }

        public virtual ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            field_type = KfiFieldTypes.String;

            return ActionResult.Success;
        }

        /// <summary>
        /// Default browse leaves return_value empty, so ShowBrowseDialog clears the field to an
        /// empty string.
        /// </summary>
        protected virtual ActionResult DoBrowse(IContext context, ISettings kfi_field_settings, Connection connection, string field_value, ref string return_value, ref bool allow_update_prompt, ref string update_prompt_message)
        {
            return ActionResult.Success;
        }

        public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            var result = _connector.GetConnection(context, connection_settings, out Connection connection, out var error_message);
            if (!result)
            {
                context.LogUserErrorMessage($"Connect failed - {error_message}");
                return ActionResult.ExceptionOccurred;
            }

            try
            {
                var allow_update_prompt = false;
                var update_prompt_message = "";
                string return_value = "";

                // Only the first display value counts as the current field value. An empty list
                // gives null, which skips the append or overwrite prompt.
                var field_value = display_values.ElementAtOrDefault(0);
                var browse_result = DoBrowse(context, kfi_field_settings, connection, field_value, ref return_value, ref allow_update_prompt, ref update_prompt_message);
                if (browse_result != ActionResult.Success)
                    return browse_result;

                // The prompt appears only when both the new and the existing values are non-empty
                // and the provider allowed it. In every other case the selection replaces the
                // field, including an empty selection.
                if (string.IsNullOrEmpty(return_value) || string.IsNullOrEmpty(field_value) || !allow_update_prompt)
                {
                    field_value = return_value;
                }
                else
                {
                    var formatted_buttons = new List<CustomMessageBoxButton>
                    {
                        new CustomMessageBoxButton("_Append To"),
                        new CustomMessageBoxButton("_Overwrite"),
                        new CustomMessageBoxButton("_Cancel")
                    };

                    var tools = context.GetService<PriraTor.Connectors.Sdk.UI.IFormTools>();
                    // The default button is Append (index 0) and the cancel button is the last
                    // one. Any result that is not 0 or 1 is treated as Cancel, so this mapping
                    // must stay in step with the button order.
                    switch (tools.ShowCustomMessageBox("", update_prompt_message, formatted_buttons, CustomMessageBoxIcons.QuestionIcon, 0, formatted_buttons.Count - 1, context.OwnerWindowHandle))
                    {
                        case 0: // '_Append To'
                            // Values are joined with "|||". For example, existing "A/1" plus new
                            // "B/2" gives "A/1|||B/2". Repeated appends keep extending the same
                            // string.
                            field_value = field_value + "|||" + return_value;
                            break;
                        case 1: // '_Overwrite'
                            field_value = return_value;
                            break;
                        default: // '_Cancel'
                            return ActionResult.Cancelled;
                    }
                }

                // The caller's list is changed in place and always ends up holding exactly one
                // value on success.
                display_values.Clear();
                display_values.Add(field_value);

                return ActionResult.Success;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"Show browse dialog exception - {ex.Message}");
                return ActionResult.ExceptionOccurred;
            }
            finally
            {
                _connector.ReleaseConnection(context, connection);
            }
        }

    }
}
