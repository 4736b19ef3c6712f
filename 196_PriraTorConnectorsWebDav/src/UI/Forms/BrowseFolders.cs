// Missing from the shipped part: the WebDAV browse form (its designer file and resources were not shipped), written
// from its callers: it lists a collection on the server, opens collections on a double click or goes up a level,
// and hands back the picked item (or, with nothing picked, the collection shown) as SelectedItem.
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.WebDav.Library;
using PriraTor.Connectors.WebDav.Library.Models;

namespace PriraTor.Connectors.WebDav.UI.Forms
{
    internal class BrowseFolders : Form
    {
        private readonly ILogger _logger;
        private readonly WebDavClient _client;
        private readonly bool _foldersOnly;
        private readonly ListView _itemsListView = new() { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false };
        private readonly Label _pathLabel = new() { Dock = DockStyle.Fill, AutoEllipsis = true, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
        private NodeInfo _current;

        /// <param name="root_path">Where browsing starts: a path on the server, or its full URL when relative is false.</param>
        /// <param name="folders_only">Lists collections only.</param>
        /// <param name="relative">The root path is relative to the server's address.</param>
        public BrowseFolders(ILogger logger, WebDavClient client, string root_path, bool folders_only, bool relative)
        {
            _logger = logger;
            _client = client;
            _foldersOnly = folders_only;

            Text = "WebDAV Browse";
            Width = 520;
            Height = 420;

            var up_button = new Button { Text = "Up", AutoSize = true, Dock = DockStyle.Right };
            var header = new Panel { Dock = DockStyle.Top, Height = 30 };
            header.Controls.Add(_pathLabel);
            header.Controls.Add(up_button);

            var ok_button = new Button { Text = "OK", DialogResult = DialogResult.OK, AutoSize = true };
            var cancel_button = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, AutoSize = true };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(cancel_button);
            buttons.Controls.Add(ok_button);

            _itemsListView.Columns.Add("Name", 460);
            Controls.Add(_itemsListView);
            Controls.Add(header);
            Controls.Add(buttons);
            AcceptButton = ok_button;
            CancelButton = cancel_button;

            up_button.Click += (_, _) => NavigateTo(ParentOf(_current.FullPath));
            _itemsListView.DoubleClick += (_, _) =>
            {
                if (_itemsListView.SelectedItems.Count == 1 && _itemsListView.SelectedItems[0].Tag is NodeInfo { IsCollection: true } node)
                    NavigateTo(node.FullPath);
            };

            _current = new NodeInfo { FullPath = relative ? _client.GetFullRemotePath(root_path ?? string.Empty) : root_path ?? string.Empty, IsCollection = true };
            Load += (_, _) => NavigateTo(_current.FullPath);
        }

        /// <summary>The item picked, or the collection shown when none is.</summary>
        public NodeInfo SelectedItem =>
            _itemsListView.SelectedItems.Count == 1 && _itemsListView.SelectedItems[0].Tag is NodeInfo node ? node : _current;

        private static string ParentOf(string path)
        {
            var trimmed = path.TrimEnd('/');
            var index = trimmed.LastIndexOf('/');
            return index > 0 ? trimmed[..(index + 1)] : path;
        }

        private void NavigateTo(string path)
        {
            var folder = _client.GetPath(path);
            var contents = _client.GetPathContents(path);
            if (!folder.Success || !contents.Success)
            {
                _logger.LogWarning("Unable to list '{Path}': {Error}", path, folder.ErrorMessage ?? contents.ErrorMessage);
                MessageBox.Show(this, folder.ErrorMessage ?? contents.ErrorMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            _current = folder.Value;
            _pathLabel.Text = _current.FullPath;
            _itemsListView.Items.Clear();
            foreach (var item in contents.Value.Where(item => !item.IsHidden && (item.IsCollection || !_foldersOnly)))
            {
                _itemsListView.Items.Add(new ListViewItem(item.DisplayName) { Tag = item });
            }
        }
    }
}
