/*
 * Lets the user search for folders below a URL by name or title, and returns the folder they pick.
 * ShowDialog takes the caller's settings and shows the form through the window manager, with
 * SetupForm handed over as the callback that fills the controls from those settings. RunSearch
 * builds a field filter from the controls and fills the list with matching folder nodes. Picking a
 * row enables OK. The Browse button can also supply the node: it opens the folder browser and
 * closes this dialog with OK. On OK, ShowDialog writes the chosen criteria back into the same
 * settings object, so passing it again restores them.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.SharePoint2016.Library;
using PriraTor.Connectors.SharePoint2016.Library.Search;

namespace PriraTor.Connectors.SharePoint2016.Forms
{
    /// <summary>
    /// Searches the folders below a URL by name or title and gives back the chosen folder's URL; a Browse button
    /// hands on to the folder browser. (Written for the build: the connector's KFI browse opens it, and the shipped
    /// part did not hold it.)
    /// </summary>
    public class SearchFolders_Form : Form
    {
        /// <summary>
        /// Keep the declaration order: the combo items come from Enum.GetNames in this order, and
        /// SetupForm and RunSearch convert between enum value and SelectedIndex by a plain int
        /// cast.
        /// </summary>
        public enum SearchFields { Name, Title }

        public enum ComparisonOperators { Contains, BeginsWith, EndsWith, Equals }

        /// <summary>
        /// The instance the caller passes is the one ShowDialog writes back into, so the caller can
        /// keep it between calls.
        /// </summary>
        public class FormSettings
        {
            public string SearchUrl { get; set; }
            public SearchFields Field { get; set; }
            public ComparisonOperators Comparison { get; set; } = ComparisonOperators.Contains;
            public string SearchText { get; set; }
            public uint RowLimit { get; set; } = 200u;
            public ISetting PositionSetting { get; set; }
            public bool EnableBrowse { get; set; }
            public ISetting BrowseFormPositionSetting { get; set; }
        }

        private readonly IContext _context;
        private readonly SharePointClient _connection;
        private readonly ComboBox _field = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 90 };
        private readonly ComboBox _comparison = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 100 };
        private readonly TextBox _text = new TextBox { Width = 180 };
        /// <summary>
        /// Each row is an SPNode, and DisplayMember makes the list show its URL property.
        /// </summary>
        private readonly ListBox _results = new ListBox { Dock = DockStyle.Fill, DisplayMember = "URL" };
        private readonly Button _browse = new Button { Text = "Browse...", Width = 90 };
        /// <summary>
        /// Starts disabled and is enabled only while a result row is selected.
        /// </summary>
        private readonly Button _ok = new Button { Text = "OK", Width = 90, DialogResult = DialogResult.OK, Enabled = false };

        public SearchFolders_Form(IContext context, SharePointClient connection)
        {
            _context = context;
            _connection = connection;
            Text = "Search SharePoint Folders";
            ClientSize = new Size(520, 400);
            _field.Items.AddRange(Enum.GetNames(typeof(SearchFields)));
            _comparison.Items.AddRange(Enum.GetNames(typeof(ComparisonOperators)));
            var find = new Button { Text = "Search", Width = 80 };
            var criteria = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 34 };
            criteria.Controls.AddRange(new Control[] { _field, _comparison, _text, find });
            var cancel = new Button { Text = "Cancel", Width = 90, DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            // With RightToLeft flow the first control added sits rightmost, so the order reads
            // Browse, OK, Cancel from left to right.
            buttons.Controls.AddRange(new Control[] { cancel, _ok, _browse });
            // The fill list is added before the docked panels, so the top and bottom strips take
            // their edges and the list gets the space left over.
            Controls.Add(_results);
            Controls.Add(criteria);
            Controls.Add(buttons);
            CancelButton = cancel;
            find.Click += (s, e) => RunSearch();
            // RunSearch clears the items, which drops the selection, so OK turns off again until a
            // new row is picked.
            _results.SelectedIndexChanged += (s, e) => _ok.Enabled = _results.SelectedItem != null;
            _browse.Click += (s, e) => Browse();
        }

        /// <summary>
        /// ShowDialog replaces this; a null argument gives defaults, such as Contains and a 200-row
        /// limit.
        /// </summary>
        public FormSettings Settings { get; private set; } = new FormSettings();

        public SPNode SelectedNode { get; private set; }

        public string ChosenUrl => SelectedNode?.URL;

        public DialogResult ShowDialog(FormSettings settings, IntPtr owner_handle)
        {
            Settings = settings ?? new FormSettings();
            var window_manager = _context.GetService<IWindowManager>();
            var result = window_manager.ShowDialog(this, Settings.PositionSetting, owner_handle, WindowStartupLocation.CenterScreen, default(Rectangle), SetupForm, null);
            if (result == DialogResult.OK)
            {
                // ??= keeps a node already set by Browse; otherwise the selected list row is used,
                // and a non-SPNode item gives null.
                SelectedNode ??= _results.SelectedItem as SPNode;
                // Math.Max turns SelectedIndex -1 (nothing selected) into 0, so an empty combo is
                // saved as Name and Contains.
                Settings.Field = (SearchFields)Math.Max(0, _field.SelectedIndex);
                Settings.Comparison = (ComparisonOperators)Math.Max(0, _comparison.SelectedIndex);
                Settings.SearchText = _text.Text;
            }

            return result;
        }

        private bool SetupForm()
        {
            _field.SelectedIndex = (int)Settings.Field;
            _comparison.SelectedIndex = (int)Settings.Comparison;
            _text.Text = Settings.SearchText ?? "";
            _browse.Visible = Settings.EnableBrowse;
            return true;
        }

        private void RunSearch()
        {
            // Name searches the FileLeafRef field; any other choice searches Title.
            var field = (SearchFields)Math.Max(0, _field.SelectedIndex) == SearchFields.Name ? "FileLeafRef" : "Title";
            var text = _text.Text;
            // Contains is handled by the default arm, which also covers any other index.
            ISearchFilter filter = (ComparisonOperators)Math.Max(0, _comparison.SelectedIndex) switch
            {
                ComparisonOperators.BeginsWith => FieldSearchFilter.StartsWith(field, text),
                ComparisonOperators.EndsWith => FieldSearchFilter.EndsWith(field, text),
                ComparisonOperators.Equals => FieldSearchFilter.IsEqualTo(field, text),
                _ => FieldSearchFilter.Contains(field, text),
            };

            // Cleared before the try, so a failed search leaves the list empty rather than showing
            // stale rows.
            _results.Items.Clear();
            try
            {
                // An empty or null SearchUrl falls back to the connection's SiteUrl.
                var url = string.IsNullOrEmpty(Settings.SearchUrl) ? _connection.SiteUrl : Settings.SearchUrl;
                // RowLimit is a uint, so it is capped before the cast: 4,000,000,000 becomes
                // 2,147,483,647 instead of wrapping to a negative count.
                var found = _connection.SearchForNodes(url, new[] { SPNodeType.FOLDER }, filter, (int)Math.Min(Settings.RowLimit, int.MaxValue));
                _results.Items.AddRange(found.Cast<object>().ToArray());
            }
            catch (Exception e)
            {
                // The full exception goes to the log; the user sees only its message.
                _context.Logger.LogWarning(e, e.ToString());
                _context.LogUserErrorMessage("The search failed.\r\n" + e.Message);
            }
        }

        private void Browse()
        {
            using var browse_form = new BrowseFolders_Form(_context, _connection);
            var settings = BrowseFolders_Form.FormSettings.FolderBrowseDefaults();
            // The browser starts at the same URL the search uses, null included.
            settings.InitialFolderUrl = Settings.SearchUrl;
            settings.PositionSetting = Settings.BrowseFormPositionSetting;
            if (browse_form.ShowDialog(settings, Handle) == DialogResult.OK)
            {
                SelectedNode = browse_form.SelectedNode;
                // Setting DialogResult closes this modal form; ShowDialog then sees OK, and ??=
                // keeps this browsed node.
                DialogResult = DialogResult.OK;
            }
        }
    }
}
