// Written for the build: the dialog that searches the repository's users and groups and returns the one chosen.
using System.Drawing;
using System.Windows.Forms;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.VelviNix.Ecm.Library;
using PriraTor.Connectors.VelviNix.Ecm.Library.Models;

namespace PriraTor.Connectors.VelviNix.Ecm.UI.Forms;

/// <summary>
/// Searches users and groups and lists them as MemberInfo objects. The selected object itself is
/// handed back, and OK follows the selection.
/// </summary>
internal class SearchMembers_Form : BaseForm
{
    private readonly TextBox _searchTextBox = new() { Dock = DockStyle.Top };
    /// <summary>
    /// Items are MemberInfo objects displayed through MemberName, so no lookup is needed to return
    /// the choice.
    /// </summary>
    private readonly ListBox _membersListBox = new() { Dock = DockStyle.Fill, DisplayMember = nameof(MemberInfo.MemberName) };
    private readonly Button _okButton;
    /// <summary>
    /// Empty means no restriction. ShowForm sets it before the dialog opens, and every Search reads
    /// it.
    /// </summary>
    private string[] _memberNamesFilter = [];

    public SearchMembers_Form(IContext context, IEcmClient client) : base(context.Logger, client)
    {
        var panel = new Panel();
        panel.Controls.Add(_membersListBox);
        panel.Controls.Add(_searchTextBox);
        // Apply returns the OK button. It starts disabled so that nothing can be confirmed before
        // a member is selected.
        _okButton = DialogLayout.Apply(this, "Search Users/Groups", panel, new Size(360, 420));
        _okButton.Enabled = false;

        _searchTextBox.KeyDown += (_, e) =>
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Suppressing the key press keeps Enter from being handled further as typed input.
                // Enter only runs a search.
                e.SuppressKeyPress = true;
                Search();
            }
        };
        // Enables OK only while an item is selected.
        _membersListBox.SelectedIndexChanged += (_, _) => _okButton.Enabled = _membersListBox.SelectedItem != null;
        _membersListBox.DoubleClick += (_, _) =>
        {
            if (_membersListBox.SelectedItem != null)
            {
                // Setting DialogResult on a modal form closes it, so a double-click both chooses
                // and confirms.
                DialogResult = DialogResult.OK;
            }
        };
    }

    /// <summary>
    /// Shows the dialog; member_names_filter, when not empty, limits the choice to those names. On OK the
    /// chosen member is returned, otherwise an empty one.
    /// </summary>
    internal DialogResult ShowForm(IContext context, string form_title, string[] member_names_filter, out MemberInfo user_selection, IntPtr owner_handle, ISetting position_setting = null)
    {
        // Set first because an out parameter must be assigned on every path. On Cancel, or with
        // nothing selected, the caller gets this empty MemberInfo.
        user_selection = new MemberInfo();
        _memberNamesFilter = member_names_filter ?? [];
        Text = form_title;

        // Shown through the SDK window manager, which takes the optional position setting and the
        // owner handle.
        var result = context.GetService<IWindowManager>().ShowDialog(this, position_setting, owner_handle);

        if (result == DialogResult.OK && _membersListBox.SelectedItem is MemberInfo member)
        {
            user_selection = member;
        }

        return result;
    }

    private void Search()
    {
        var text = _searchTextBox.Text.Trim();
        // Empty or blank text lists every member. Any other text searches by name.
        var result = string.IsNullOrEmpty(text) ? _client.GetMembers(true) : _client.FindMembersByName(text, true);

        // Cleared before the result is checked, so a failed search leaves an empty list behind the
        // warning.
        _membersListBox.Items.Clear();

        if (!result.Success)
        {
            MessageBox.Show(this, result.ErrorMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        foreach (var member in result.Value)
        {
            // Compares MemberName ignoring case in the current culture. With the filter
            // ["Admins"], a member "admins" is kept and "Users" is dropped.
            if (_memberNamesFilter.Length == 0 || _memberNamesFilter.Contains(member.MemberName, StringComparer.CurrentCultureIgnoreCase))
            {
                _membersListBox.Items.Add(member);
            }
        }
    }
}
