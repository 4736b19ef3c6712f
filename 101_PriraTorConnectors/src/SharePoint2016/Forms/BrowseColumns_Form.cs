/*
 * Dialog for choosing a lookup column from a SharePoint folder's library. ShowDialog stores the
 * context and client, then has the window manager show the form with a setup step that fills the
 * folder box and loads its columns. On OK it copies the chosen folder, column id and name back
 * into the properties. The user can change the folder by typing and pressing Show Columns or
 * through BrowseFolders_Form, and both paths end in LoadColumns.
 */
using System;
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
    /// Chooses a lookup column: a folder (typed, or picked with the folder browser) and one of its library's visible
    /// columns. (Written for the build: the KFI field settings' lookup browse opens it, and the shipped part did not
    /// hold it.)
    /// </summary>
    public class BrowseColumns_Form : Form
    {
        private readonly TextBox _folder = new TextBox { Dock = DockStyle.Fill };
        private readonly ListBox _columns = new ListBox { Dock = DockStyle.Fill, DisplayMember = "DisplayName" };
        private IContext _context;
        private SharePointClient _connection;

        public BrowseColumns_Form()
        {
            Text = "Choose Lookup Column";
            ClientSize = new Size(420, 400);
            var browse = new Button { Text = "...", Width = 30, Dock = DockStyle.Right };
            var load = new Button { Text = "Show Columns", Width = 100, Dock = DockStyle.Right };
            var folder_panel = new Panel { Dock = DockStyle.Top, Height = 28 };
            folder_panel.Controls.AddRange(new Control[] { _folder, browse, load });
            var ok = new Button { Text = "OK", Width = 90, DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", Width = 90, DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            // Docked controls are laid out from the last added to the first, so the buttons take
            // the bottom, the folder panel the top, and the fill list what is left. In the panel,
            // load docks rightmost, browse next to it, and the text box fills the rest.
            Controls.Add(_columns);
            Controls.Add(folder_panel);
            Controls.Add(buttons);
            CancelButton = cancel;
            browse.Click += (s, e) => BrowseFolder();
            load.Click += (s, e) => LoadColumns();
        }

        public string FolderRootURL { get; set; }
        public string SelectedFolder { get; set; }
        public Guid SelectedColumnID { get; set; }
        public string SelectedColumnName { get; set; }
        public string SelectedContentTypeID { get; set; }
        public string SelectedContentTypeName { get; set; }

        public DialogResult ShowDialog(IContext context, SharePointClient connection, IntPtr owner_handle)
        {
            _context = context;
            _connection = connection;

            bool SetupForm()
            {
                // A folder chosen earlier wins over the root URL. With neither, the box is empty
                // and no columns are loaded.
                _folder.Text = SelectedFolder ?? FolderRootURL ?? "";
                if (!string.IsNullOrEmpty(_folder.Text)) LoadColumns();
                return true;
            }

            var result = context.GetService<IWindowManager>().ShowDialog(this, (ISetting)null, owner_handle, WindowStartupLocation.CenterScreen, default(Rectangle), SetupForm, null);
            // Cancel, or OK with no column chosen, leaves all the Selected properties as they
            // were.
            if (result == DialogResult.OK && _columns.SelectedItem is SPColumn column)
            {
                SelectedFolder = _folder.Text;
                SelectedColumnID = column.ID;
                SelectedColumnName = column.DisplayName;
            }

            return result;
        }

        private void LoadColumns()
        {
            // The list is cleared first so that reloading a folder does not add its columns twice.
            // If the read fails, the list stays empty.
            _columns.Items.Clear();
            var columns = _connection.GetColumns(_folder.Text);
            if (columns == null)
            {
                _context.LogUserErrorMessage("Unable to read the columns of " + _folder.Text);
                return;
            }

            // Hidden columns are not offered, and each item shows its DisplayName through the
            // list's DisplayMember.
            _columns.Items.AddRange(columns.Where(c => !c.IsHidden).Cast<object>().ToArray());
            // Re-selects the previously chosen column by its ID. When none matches, the item is
            // null and nothing is selected.
            _columns.SelectedItem = columns.FirstOrDefault(c => c.ID == SelectedColumnID);
        }

        private void BrowseFolder()
        {
            using var browse_form = new BrowseFolders_Form(_context, _connection);
            var settings = BrowseFolders_Form.FormSettings.FolderBrowseDefaults();
            // The browser starts at the typed folder, or at the root URL when the box is empty.
            settings.InitialFolderUrl = string.IsNullOrEmpty(_folder.Text) ? FolderRootURL : _folder.Text;
            if (browse_form.ShowDialog(settings, Handle) == DialogResult.OK)
            {
                // The folder browser's result replaces the typed text, and the columns are
                // reloaded at once.
                _folder.Text = browse_form.ChosenUrl;
                LoadColumns();
            }
        }
    }
}
