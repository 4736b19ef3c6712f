/*
 * Dialog for finding SharePoint people and groups. The user types a query, Search runs it through
 * the PeopleSearcher given to ShowDialog, and the chosen results come back through
 * SelectedMembers. The window title doubles as the field name, and MultiSelect takes effect in the
 * setup step the window manager runs, so both must be set before ShowDialog.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.SharePoint2016.Library;

namespace PriraTor.Connectors.SharePoint2016.Forms
{
    /// <summary>
    /// Searches the site's people and groups through a people searcher and gives back the chosen members. (Written
    /// for the build: the people and group browse opens it, and the shipped part did not hold it.)
    /// </summary>
    public class MemberSearch_Form : Form
    {
        private readonly TextBox _query = new TextBox { Dock = DockStyle.Fill };
        /// <summary>
        /// Each result is shown by its DisplayText property.
        /// </summary>
        private readonly ListBox _results = new ListBox { Dock = DockStyle.Fill, DisplayMember = "DisplayText" };
        private PeopleSearcher _searcher;

        public MemberSearch_Form()
        {
            ClientSize = new Size(400, 380);
            var find = new Button { Text = "Search", Width = 80, Dock = DockStyle.Right };
            var query_panel = new Panel { Dock = DockStyle.Top, Height = 28 };
            query_panel.Controls.AddRange(new Control[] { _query, find });
            var ok = new Button { Text = "OK", Width = 90, DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", Width = 90, DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            Controls.Add(_results);
            Controls.Add(query_panel);
            Controls.Add(buttons);
            CancelButton = cancel;
            find.Click += (s, e) => RunSearch();
        }

        /// <summary>
        /// Reading or writing FieldName reads or writes the window caption.
        /// </summary>
        public string FieldName { get => Text; set => Text = value; }

        public bool MultiSelect { get; set; }

        public ISetting PositionSetting { get; set; }

        /// <summary>
        /// Keeps only MemberInfo items and copies them into a new array on each read, so the result
        /// does not change when the list does. It is empty when nothing is selected.
        /// </summary>
        public IEnumerable<MemberInfo> SelectedMembers => _results.SelectedItems.OfType<MemberInfo>().ToArray();

        public DialogResult ShowDialog(IContext context, PeopleSearcher searcher, IntPtr owner_handle)
        {
            _searcher = searcher;

            bool SetupForm()
            {
                // MultiExtended lets the user pick several results with Shift and Ctrl; otherwise
                // at most one can be picked.
                _results.SelectionMode = MultiSelect ? SelectionMode.MultiExtended : SelectionMode.One;
                return true;
            }

            return context.GetService<IWindowManager>().ShowDialog(this, PositionSetting, owner_handle, WindowStartupLocation.CenterScreen, default(Rectangle), SetupForm, null);
        }

        private void RunSearch()
        {
            // Each search replaces the earlier results. The query text and 50 go to the searcher
            // unchanged, and a null answer leaves the list empty.
            _results.Items.Clear();
            var found = _searcher.Search(_query.Text, 50);
            if (found != null)
            {
                _results.Items.AddRange(found.Cast<object>().ToArray());
            }
        }
    }
}
