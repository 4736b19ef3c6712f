/*
 * Lets the user find and pick a user or group by typing a name and pressing Enter. ShowForm sets
 * the title, the group flag and the starting text before the dialog opens. Each Enter clears the
 * list and runs a user search, then a group search when groups are allowed, appending every match
 * as a MemberInfo shown by UserName. OK returns the selected item as SelectedUser.
 */
using System;
using System.Windows.Forms;
using PriraTor.Connectors.AlraVia.ContentServer.Library;
using PriraTor.Connectors.AlraVia.ContentServer.Library.Models;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.AlraVia.ContentServer.UI.WinForms
{
    /// <summary>
    /// The member picker the user attribute control opens (not shipped in this part; written for the build from its
    /// caller): a name typed and searched (users, and groups where allowed; a prefix match on the name), OK takes the
    /// selected member.
    /// </summary>
    internal class BrowseMembers_Form : Form
    {
        private readonly IContext _context;
        private readonly IContentServerClient _client;
        private readonly TextBox Search_Textbox = new() { Dock = DockStyle.Top };
        private readonly ListBox Members_ListBox = new() { Dock = DockStyle.Fill, DisplayMember = nameof(MemberInfo.UserName) };
        private readonly Button OK_Button = new() { Text = "OK", Dock = DockStyle.Right, Enabled = false };
        private readonly Button Cancel_Button = new() { Text = "Cancel", Dock = DockStyle.Right, DialogResult = DialogResult.Cancel };
        /// <summary>
        /// ShowForm sets this flag and each Enter reads it, so it decides whether the group search
        /// runs.
        /// </summary>
        private bool _allowGroups;

        public BrowseMembers_Form(IContext context, IContentServerClient client)
        {
            _context = context ?? throw new ArgumentNullException(nameof(context));
            _client = client ?? throw new ArgumentNullException(nameof(client));

            Width = 360;
            Height = 420;
            StartPosition = FormStartPosition.CenterParent;
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 32 };
            buttons.Controls.Add(OK_Button);
            buttons.Controls.Add(Cancel_Button);
            Controls.Add(Members_ListBox);
            Controls.Add(Search_Textbox);
            // Added last, the button panel docks first at the bottom, then the search box docks at
            // the top, and the list fills the space between them.
            Controls.Add(buttons);
            CancelButton = Cancel_Button;

            Search_Textbox.KeyDown += async (sender, e) =>
            {
                if (e.KeyCode != Keys.Enter)
                {
                    return;
                }
                // Clearing before both searches keeps earlier results out. Users are listed before
                // groups because the two searches run one after the other.
                Members_ListBox.Items.Clear();
                await AddMembersAsync(MemberSearchTypes.User);
                if (_allowGroups)
                {
                    await AddMembersAsync(MemberSearchTypes.Group);
                }
            };
            Members_ListBox.SelectedIndexChanged += (sender, e) => OK_Button.Enabled = Members_ListBox.SelectedItem != null;
            OK_Button.Click += (sender, e) =>
            {
                SelectedUser = Members_ListBox.SelectedItem as MemberInfo;
                DialogResult = DialogResult.OK;
                Close();
            };
        }

        /// <summary>The member chosen when the dialog closed with OK.</summary>
        public MemberInfo SelectedUser { get; private set; }

        /// <summary>Shows the dialog with the given title; the search starts from search_text when one is given.</summary>
        public DialogResult ShowForm(string title, bool allow_groups, IWin32Window owner, string search_text)
        {
            Text = title;
            _allowGroups = allow_groups;
            // The text is only prefilled; the list stays empty until the user presses Enter.
            Search_Textbox.Text = search_text ?? string.Empty;
            return owner == null ? ShowDialog() : ShowDialog(owner);
        }

        private async System.Threading.Tasks.Task AddMembersAsync(MemberSearchTypes search_type)
        {
            // The box is read at each call, so the group search uses whatever text is there once
            // the user search returns.
            var result = await _client.SearchMembersAsync(0, search_type, MemberSearchColumns.Name, Search_Textbox.Text);
            if (!result.Success)
            {
                // A failed search shows its error and adds nothing, but the caller still runs the
                // group search after a failed user search.
                MessageBox.Show(this, result.ErrorMessage, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            foreach (var member in result.Value)
            {
                Members_ListBox.Items.Add(member);
            }
        }
    }
}
