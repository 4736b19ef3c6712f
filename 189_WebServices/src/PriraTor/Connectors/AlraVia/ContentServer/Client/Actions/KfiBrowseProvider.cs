using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.AlraVia.ContentServer.Library;
using PriraTor.Connectors.AlraVia.ContentServer.UI.WinForms;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;

namespace PriraTor.Connectors.AlraVia.ContentServer.Client.Actions
{
    /// <summary>
    /// What the browse actions Connector registers share: a client from the connection settings, the entries the
    /// action lists given to the field as a list (display value, and the hidden value the upload fields take), or
    /// one chosen in a dialog; the connector's own error when the connection or a call fails. Each action says what
    /// it lists.
    /// </summary>
    internal abstract class KfiBrowseProvider : IKfiBrowse
    {
        /// <summary>An entry of the list: shown by its display value.</summary>
        protected internal sealed record Entry(string Display, string Hidden)
        {
            public override string ToString() => Display;
        }

        protected KfiBrowseProvider(Connector connector, string title)
        {
            Connector = connector ?? throw new ArgumentNullException(nameof(connector));
            Title = title;
        }

        protected Connector Connector { get; }

        protected string Title { get; }

        /// <summary>Several entries may be chosen; the field then takes them joined by commas.</summary>
        protected virtual bool MultiSelect => false;

        public virtual bool SettingDefinitions(IContext context, ISettings kfi_field_settings) => true;

        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            returns_hidden_data = true;
            return ActionResult.Success;
        }

        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            field_type = KfiFieldTypes.SimpleListAndBrowseDialog;
            return ActionResult.Success;
        }

        public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
            => WithClient(context, connection_settings, client =>
            {
                var chosen = Browse(context, kfi_field_settings, client);
                if (chosen == null || chosen.Count == 0)
                    return ActionResult.Cancelled;

                display_values.Clear();
                hidden_values.Clear();
                if (MultiSelect)
                {
                    display_values.Add(string.Join(",", chosen.Select(entry => entry.Hidden)));
                    hidden_values.Add(string.Join(",", chosen.Select(entry => entry.Hidden)));
                }
                else
                {
                    display_values.Add(chosen[0].Display);
                    hidden_values.Add(chosen[0].Hidden);
                }
                return ActionResult.Success;
            });

        public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
            => WithClient(context, connection_settings, client =>
            {
                var entries = Run(() => ListAsync(context, kfi_field_settings, client));
                display_values.AddRange(entries.Select(entry => entry.Display));
                hidden_values.AddRange(entries.Select(entry => entry.Hidden));
                return ActionResult.Success;
            });

        /// <summary>The entries the action lists.</summary>
        protected abstract Task<IEnumerable<Entry>> ListAsync(IContext context, ISettings settings, IContentServerClient client);

        /// <summary>The entries chosen in the dialog, or null: by default one (or several) of the list.</summary>
        protected virtual IReadOnlyList<Entry> Browse(IContext context, ISettings settings, IContentServerClient client)
        {
            var entries = Run(() => ListAsync(context, settings, client));
            using var form = new ChooseFromList_Form(context, client);
            return form.Choose(Title, entries, MultiSelect, context.OwnerWindowHandle) == DialogResult.OK ? form.Selected.Cast<Entry>().ToList() : null;
        }

        protected static string Setting(IContext context, ISettings settings, string id) => context.ReplacePlaceholders(settings[id].Value);

        /// <summary>The value of a call that succeeded; a failed call throws with the server's message.</summary>
        protected static T Value<T>(ClientResult<T> result) => result.Success ? result.Value : throw new InvalidOperationException(result.ErrorMessage);

        protected static T Run<T>(Func<Task<T>> call) => Task.Run(call).GetAwaiter().GetResult();

        private ActionResult WithClient(IContext context, ISettings connection_settings, Func<IContentServerClient, ActionResult> action)
        {
            try
            {
                var client_result = Run(() => Connector.CreateClientAsync(context, connection_settings));
                if (client_result.Result != ActionResult.Success)
                    return client_result.Result;
                return action(client_result.Content);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"Browse failed - {ex.Message}");
                return ActionResult.Error;
            }
        }
    }
}
