using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using PriraTor.Connectors.AlraVia.ContentServer.Library;
using PriraTor.Connectors.AlraVia.ContentServer.Library.Models;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.AlraVia.ContentServer.UI.WinForms
{
    /// <summary>
    /// The list the desktop upload's lookups and the browse actions choose from (not shipped in this part; written for
    /// the build from its callers): the users, a category attribute's values, or the current user's security levels or
    /// supplemental markings, read from the server before the dialog shows; OK takes the selected entries.
    /// </summary>
    internal class ChooseFromList_Form : Form
    {
        /// <summary>What the list holds (the upload's lookup fields, in the order it asks for them).</summary>
        public enum LookupType
        {
            SupplementalMarkings,
            SecurityLevels,
            AttributeValues,
            Users,
        }

        private readonly IContext _context;
        private readonly IContentServerClient _client;
        private readonly ListBox Items_ListBox = new() { Dock = DockStyle.Fill, IntegralHeight = false, FormattingEnabled = true };
        private readonly Button OK_Button = new() { Text = "OK", Dock = DockStyle.Right, DialogResult = DialogResult.OK };
        private readonly Button Cancel_Button = new() { Text = "Cancel", Dock = DockStyle.Right, DialogResult = DialogResult.Cancel };

        public ChooseFromList_Form(IContext context, IContentServerClient client)
        {
            _context = context ?? throw new ArgumentNullException(nameof(context));
            _client = client ?? throw new ArgumentNullException(nameof(client));

            Width = 420;
            Height = 480;
            StartPosition = FormStartPosition.CenterParent;
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 32 };
            buttons.Controls.Add(OK_Button);
            buttons.Controls.Add(Cancel_Button);
            Controls.Add(Items_ListBox);
            Controls.Add(buttons);
            AcceptButton = OK_Button;
            CancelButton = Cancel_Button;
            // Members are listed by their user name, the other entries by their own text.
            Items_ListBox.Format += (sender, e) => e.Value = e.ListItem is MemberInfo member ? member.UserName : e.ListItem?.ToString();
            Items_ListBox.DoubleClick += (sender, e) =>
            {
                if (Items_ListBox.SelectedItem != null)
                {
                    DialogResult = DialogResult.OK;
                }
            };
        }

        /// <summary>The attribute whose values an AttributeValues lookup lists, in the category below.</summary>
        public string AttributeName { get; set; }

        public long CategoryId { get; set; }

        public int CategoryVersion { get; set; }

        public MemberInfo SelectedUser => Selected.OfType<MemberInfo>().FirstOrDefault();

        public SecurityLevelInfo SelectedSecurityLevel => Selected.OfType<SecurityLevelInfo>().FirstOrDefault();

        public IEnumerable<SuppMarkingInfo> SelectedSuppMarkings => Selected.OfType<SuppMarkingInfo>().ToList();

        public string SelectedAttributeValue => Selected.FirstOrDefault()?.ToString();

        /// <summary>The entries chosen when the dialog closed with OK.</summary>
        public IReadOnlyList<object> Selected { get; private set; } = Array.Empty<object>();

        /// <summary>
        /// Reads the lookup's entries and shows them. Only the supplemental markings may be chosen several at once; the
        /// list holds only the server's values, so a value outside it can't be chosen (OnlyTableValues or not).
        /// </summary>
        public DialogResult ShowDialog(LookupType lookup_type, string title, bool OnlyTableValues = false)
        {
            List<object> items;
            try
            {
                items = Task.Run(() => ListAsync(_client, lookup_type, CategoryId, CategoryVersion, AttributeName)).GetAwaiter().GetResult();
            }
            catch (InvalidOperationException ex)
            {
                _context.LogUserErrorMessage(ex.Message);
                return DialogResult.Abort;
            }
            return Choose(title, items, lookup_type == LookupType.SupplementalMarkings, _context.OwnerWindowHandle);
        }

        /// <summary>Shows the given entries (each listed by its ToString) and keeps those chosen in Selected.</summary>
        public DialogResult Choose(string title, IEnumerable<object> items, bool multi_select, IntPtr owner_window_handle)
        {
            Text = title;
            Items_ListBox.SelectionMode = multi_select ? SelectionMode.MultiExtended : SelectionMode.One;
            Items_ListBox.Items.Clear();
            Items_ListBox.Items.AddRange(items.ToArray());
            var dialog_result = ShowDialog(new SimpleNativeWindow(owner_window_handle));
            Selected = dialog_result == DialogResult.OK ? Items_ListBox.SelectedItems.Cast<object>().ToList() : Array.Empty<object>();
            return Selected.Count > 0 ? dialog_result : DialogResult.Cancel;
        }

        /// <summary>
        /// The lookup's entries as the server gives them (MemberInfo, attribute values, SecurityLevelInfo,
        /// SuppMarkingInfo); a failed call throws InvalidOperationException with the server's message.
        /// </summary>
        internal static async Task<List<object>> ListAsync(IContentServerClient client, LookupType lookup_type,
            long category_id = 0, int category_version = 0, string attribute_name = null)
        {
            switch (lookup_type)
            {
                case LookupType.Users:
                    return Value(await client.SearchMembersAsync(0, MemberSearchTypes.User, MemberSearchColumns.Name, string.Empty).ConfigureAwait(false)).Cast<object>().ToList();
                case LookupType.AttributeValues:
                    {
                        var category = Value(await client.GetCategoryAsync(0, category_id, category_version).ConfigureAwait(false));
                        var attribute = category.Attributes?.FirstOrDefault(a => string.Equals(a.DisplayName, attribute_name, StringComparison.CurrentCultureIgnoreCase))
                            ?? throw new InvalidOperationException($"Could not find attribute '{attribute_name}'.");
                        return (attribute.ValidValues ?? Array.Empty<object>()).Cast<object>().ToList();
                    }
            }
            var user = Value(await client.GetCurrentUserAsync().ConfigureAwait(false));
            var security_clearance = client.CreateSecurityClearanceClient();
            return lookup_type == LookupType.SecurityLevels
                ? Value(await security_clearance.GetUserSecurityLevelsAsync(user.ID).ConfigureAwait(false)).Cast<object>().ToList()
                : Value(await security_clearance.GetUserSupplementalMarkingsAsync(user.ID).ConfigureAwait(false)).Cast<object>().ToList();
        }

        private static T Value<T>(ClientResult<T> result) => result.Success ? result.Value : throw new InvalidOperationException(result.ErrorMessage);
    }
}
