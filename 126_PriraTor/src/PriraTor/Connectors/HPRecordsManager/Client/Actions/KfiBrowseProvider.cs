/*
 * Base for the browse actions: ShowBrowseDialog calls the subclass's Browse inside WithClient.
 * WithClient takes a pooled connection, passes its client proxy to the action, turns exceptions
 * into Error, and releases the connection whatever the outcome. The values from Browse, with nulls
 * removed, replace the field's display values. No values gives Cancelled and leaves the field as
 * it was. By default a field needs no settings, returns no hidden data and is shown as a browse
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.HPRecordsManager.Library;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.HPRecordsManager.Client.Actions
{
    /// <summary>
    /// What the browse and lookup actions share: a pooled connection for the call, the value chosen (or found)
    /// put in the field, and the connector's own error when the connection or the call fails. Each action says
    /// what it lists.
    /// </summary>
    internal abstract class KfiBrowseProvider : IKfiBrowse
    {
        protected KfiBrowseProvider(Connector connector)
        {
            // A null connector is refused here, since every call relies on it for connections.
            Connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        protected Connector Connector { get; }

        /// <summary>
        /// By default a browse needs no field settings; subclasses override this to add theirs.
        /// </summary>
        public virtual bool SettingDefinitions(IContext context, ISettings kfi_field_settings) => true;

        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            // The browses return no hidden data, and hidden_values is never filled.
            returns_hidden_data = false;
            return ActionResult.Success;
        }

        public virtual ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            // Virtual, so a lookup can report a different field type.
            field_type = KfiFieldTypes.BrowseDialog;
            return ActionResult.Success;
        }

        public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
            => WithClient(context, connection_settings, client =>
            {
                // The field's first display value, or null when it has none, is passed on as the
                // current value. Nulls are dropped, so ["A", null] becomes ["A"].
                var values = Browse(context, kfi_field_settings, client, display_values.FirstOrDefault())?.Where(v => v != null).ToList();
                // Cancelled leaves display_values untouched, so the field keeps its old value.
                if (values == null || values.Count == 0)
                    return ActionResult.Cancelled;

                // The chosen values replace what the field held instead of being appended.
                display_values.Clear();
                display_values.AddRange(values);
                return ActionResult.Success;
            });

        /// <summary>Only the lookups give the field a list of values.</summary>
        public virtual ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
            => ActionResult.NotSupported;

        /// <summary>The values chosen for the field; null when the user chose nothing.</summary>
        protected abstract IEnumerable<string> Browse(IContext context, ISettings kfi_field_settings, IRecordsManagerClient client, string current_value);

        /// <summary>
        /// A null stays null instead of becoming an array holding one null, so "nothing chosen"
        /// reaches ShowBrowseDialog as Cancelled.
        /// </summary>
        protected static IEnumerable<string> One(string value) => value == null ? null : new[] { value };

        /// <summary>
        /// Reads a field setting with its placeholders replaced by the context.
        /// </summary>
        protected static string Setting(IContext context, ISettings settings, string id) => context.ReplacePlaceholders(settings[id].Value);

        protected ActionResult WithClient(IContext context, ISettings connection_settings, Func<IRecordsManagerClient, ActionResult> action)
        {
            // A failed connection returns before the try block, so only a connection that was
            // actually obtained is released.
            if (!Connector.GetConnection(context, connection_settings, out var connection, out var error_message))
            {
                context.LogUserErrorMessage($"Connect failed - {error_message}");
                return ActionResult.Error;
            }

            try
            {
                // The action's own result is passed through; exceptions thrown by Browse or by the
                // dialogs it opens are caught below.
                return action(connection.ClientProxy);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                // The user sees only the exception message, while the log gets the full exception.
                context.LogUserErrorMessage($"Browse failed - {ex.Message}");
                return ActionResult.Error;
            }
            finally
            {
                // Runs after success, Cancelled, Error and exceptions alike.
                Connector.ReleaseConnection(context, connection);
            }
        }
    }
}
