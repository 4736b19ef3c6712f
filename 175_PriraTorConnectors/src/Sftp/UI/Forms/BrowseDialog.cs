/*
 * Implements a WinForms dialog for browsing a remote folder tree through an ISftpClient, to pick
 * either a folder or a file. When the form is first shown it sets the title and button text for
 * its mode and lists the root path. Each navigation fetches the folder's children. Only when the
 * fetch succeeds does it replace the folder box text and the list items, storing each FtpNode in
 * the item's Tag. Double-click, Enter, Backspace, the up button, refresh and create-folder all go
 * back through NavigateTo, using the folder box text as the current path. The OK button is
 * re-evaluated after every listing and selection change, and NodePath yields the chosen path.
 */
using System.ComponentModel;
using System.Text.RegularExpressions;

using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Sftp.Library;
using PriraTor.Connectors.Sftp.Library.Models;
using PriraTor.Connectors.Shared.Core.Environment;
using PriraTor.Connectors.Shared.Core.IO.Windows;

using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Sftp.UI.Forms;

public class BrowseDialog : Form
{
    private readonly ILogger _logger;
    private readonly IFormTools _formTools;
    private readonly ISftpClient _client;
    private string _rootDirectory;
    private bool _fileBrowseMode;

    /// <summary>
    /// Matches any of &lt; &gt; : " / \ | ? * so a new folder name containing one of them is
    /// refused before the client is called.
    /// </summary>
    private readonly Regex _invalidPathCharacters = new("[<>:\"/\\|?*]");

    public BrowseDialog(
        ILogger logger,
        IFormTools form_tools,
        ISftpClient client,
        string root_path,
        bool file_browse_mode = false)
    {
        InitializeComponent();

        _logger = logger;
        _formTools = form_tools;
        _client = client;
        // A null root becomes an empty string, so SetupForm and NavigateTo never receive null.
        _rootDirectory = root_path ?? "";
        _fileBrowseMode = file_browse_mode;
    }

    /// <summary>
    /// With nothing selected, folder mode returns the current folder shown in the box and file mode
    /// returns empty. With one item selected, it returns that node's path. MultiSelect is off, so
    /// the empty fallback for more items is not reached.
    /// </summary>
    public string NodePath
    {
        get
        {
            var result = string.Empty;

            if (FTP_ListView.SelectedItems.Count == 0)
            {
                if (!_fileBrowseMode)
                {
                    result = Folder_TextBox.Text;
                }
            }
            else if (FTP_ListView.SelectedItems.Count == 1)
            {
                result = SelectedNode.Path;
            }

            return result;
        }
    }

    #region Private Methods

    /// <summary>
    /// Runs from the Shown handler, so the first listing happens once the form is visible; the
    /// handler ignores the returned success flag.
    /// </summary>
    private bool SetupForm()
    {
        if (_fileBrowseMode)
        {
            Text = $@"PriraTor - Select a file";
            OK_Button.Text = @"&Select File";
        }
        else
        {
            Text = $@"PriraTor - Select a folder";
            OK_Button.Text = @"&Select Folder";
        }

        Folder_TextBox.Text = _rootDirectory;
        return NavigateTo(_rootDirectory);
    }

    /// <summary>
    /// Returns false after showing a message box, both when the client reports failure and when a
    /// call throws. Returns true after the list is rebuilt and the OK state updated.
    /// </summary>
    private bool NavigateTo(string folder_path)
    {
        try
        {
            _logger.LogInformation($"Navigating to: {folder_path}");

            var result = _client.GetFolderChildren(folder_path);

            if (!result.IsSuccess)
            {
                MessageBox.Show(
                    result.ErrorMessage,
                    "Browse Folder Failed",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);

                return false;
            }

            // The folder box and the old items change only after a successful fetch, so a failed
            // fetch leaves the previous folder and listing on screen. Refresh, navigate-up and
            // create-folder all read their path from this box.
            Folder_TextBox.Text = folder_path;
            FTP_ListView.Items.Clear();

            foreach (var item in result.Value)
            {
                var item_size = string.Empty;
                var image_key = string.Empty;
                var item_group_key = string.Empty;

                // Symbolic links are grouped and iconed as folders and can be opened like them.
                if (item.IsDirectory || item.IsSymbolicLink)
                {
                    image_key = @"Folder";
                    item_group_key = @"Folders_ListViewGroup";
                }
                else
                {
                    // Only files get a size; folder rows leave the Size column blank.
                    item_size = ByteFormatter.FormatValue(item.Size, ByteFormats.Auto, "#,##0", "#,##0.0");
                    image_key = GetFileImageKey(item.Name, @"File");
                    item_group_key = @"Files_ListViewGroup";
                }

                // "G" is the general short date plus long time pattern of the current culture.
                var item_date_modified = item.DateModified.ToString("G");

                var list_view_item = new ListViewItem(new[] { item.Name, item_size, item_date_modified });

                // These group keys must match the group Name values set in InitializeComponent, or
                // the item would get no group.
                list_view_item.Group = FTP_ListView.Groups[item_group_key];
                list_view_item.ImageKey = image_key;
                list_view_item.Tag = item;

                FTP_ListView.Items.Add(list_view_item);
            }

            ResizeColumns();
            EnableDisableOKButton();

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());

            MessageBox.Show(ex.Message,
                "Browse Folder Failed",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);

            return false;
        }
    }

    /// <summary>
    /// Caches one icon per extension, keyed with its dot, e.g. ".txt". The first .txt file fetches
    /// a system icon and stores it, and later ones reuse it. When no icon is found, or the name has
    /// no extension (e.g. "readme"), the default key "File" is returned.
    /// </summary>
    private string GetFileImageKey(
        string file_name,
        string default_image_key)
    {
        var result = default_image_key;

        if (Path.HasExtension(file_name))
        {
            var ext = Path.GetExtension(file_name);

            if (!ListView_ImageList.Images.ContainsKey(ext))
            {
                var icon = FileSystemIcon.RetrieveForFile(ext, false);

                if (icon != null)
                {
                    ListView_ImageList.Images.Add(ext, icon);
                }
            }

            if (ListView_ImageList.Images.ContainsKey(ext))
            {
                result = ext;
            }
        }

        return result;
    }

    /// <summary>
    /// Columns 1 and 2 fit their content, and the name column takes the remaining client width less
    /// 2. E.g. width 372, size 60, date 130 gives a name width of 372 - 192 = 180.
    /// </summary>
    private void ResizeColumns()
    {
        FTP_ListView.Columns[1].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
        FTP_ListView.Columns[2].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
        FTP_ListView.Columns[0].Width = FTP_ListView.ClientSize.Width -
            (FTP_ListView.Columns[1].Width + FTP_ListView.Columns[2].Width + 2);
    }

    #endregion

    #region Private Properties

    private FtpNode SelectedNode
    {
        // Reads index 0, so callers check that an item is selected first.
        get { return (FtpNode) FTP_ListView.SelectedItems[0].Tag; }
    }

    #endregion

    #region Events

    /// <summary>
    /// In file mode, OK needs exactly one selected item that is neither a directory nor a link. In
    /// folder mode, no selection means the current folder and enables OK, while a selection enables
    /// it only if IsDirectory is set.
    /// </summary>
    private void EnableDisableOKButton()
    {
        var enable = false;

        if (_fileBrowseMode)
        {
            if (FTP_ListView.SelectedItems.Count == 1)
            {
                enable = !SelectedNode.IsDirectory && !SelectedNode.IsSymbolicLink;
            }
        }
        else
        {
            if (FTP_ListView.SelectedItems.Count == 0)
            {
                enable = true;
            }
            else
            {
                enable = SelectedNode.IsDirectory;
            }
        }

        OK_Button.Enabled = enable;
    }

    private void NavigateToListViewItem(ListViewItem list_view_item)
    {
        var node = (FtpNode) list_view_item.Tag;

        if (node.IsDirectory || node.IsSymbolicLink)
        {
            NavigateTo(node.Path);
        }
    }

    private void FTP_ListView_MouseDoubleClick(object sender, MouseEventArgs e)
    {
        var lvi = FTP_ListView.GetItemAt(e.X, e.Y);

        if (lvi != null)
        {
            NavigateToListViewItem(lvi);
        }
    }

    private void FTP_ListView_KeyPress(object sender, KeyPressEventArgs e)
    {
        // The key character is cast to Keys by its code: '\r' (13) equals Keys.Enter and '\b' (8)
        // equals Keys.Back.
        var kc = (Keys) e.KeyChar;

        switch (kc)
        {
            case Keys.Enter:
                if (FTP_ListView.SelectedItems.Count > 0)
                {
                    NavigateToListViewItem(FTP_ListView.SelectedItems[0]);
                }
                break;

            case Keys.Back:
                NavigateUpDirectory();
                break;

            case Keys.F5:
                RefreshDirectory();
                break;
        }
    }

    private void NavigateUp_Button_Click(object sender, EventArgs e)
    {
        NavigateUpDirectory();
    }

    private void RefreshDirectory()
    {
        NavigateTo(Folder_TextBox.Text);
    }

    private void NavigateUpDirectory()
    {
        // Cuts the path at its last '/': "/home/user" becomes "/home", and "/home" becomes the
        // empty string. A path without '/' stays where it is.
        var index = Folder_TextBox.Text.LastIndexOf('/');

        if (index > -1)
        {
            var dir = Folder_TextBox.Text.Substring(0, index);

            NavigateTo(dir);
        }
    }

    private void FTP_ListView_Resize(object sender, EventArgs e)
    {
        ResizeColumns();
    }

    private void OK_Button_Click(object sender, EventArgs e)
    {
        // DialogResult is set before Close so the caller of ShowDialog sees OK rather than Cancel.
        DialogResult = DialogResult.OK;
        Close();
    }

    private void Cancel_Button_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
        Close();
    }

    private void FTP_ListView_SelectedIndexChanged(object sender, EventArgs e)
    {
        EnableDisableOKButton();
    }

    private void FtpBrowseDialog_Shown(object sender, EventArgs e)
    {
        SetupForm();
    }

    private void CreateFolderMenuItem_Click(
        object sender,
        EventArgs e)
    {
        var result = _formTools.ShowInputBoxDialog(
            "New folder name",
            "",
            out var folder_name,
            "Enter a folder name",
            this.Handle);

        if (result == ActionResult.Ok)
        {
            // E.g. "a:b?" is refused with a message listing ": ?", and nothing is sent to the
            // server.
            if (_invalidPathCharacters.IsMatch(folder_name))
            {
                var matches = _invalidPathCharacters.Matches(folder_name).Cast<Match>()
                    .Where(x => x != null)
                    .Select(x => x.Value)
                    .ToArray();

                var message = $"Cannot create folder '{folder_name}' as it contains the following invalid character(s): {string.Join(" ", matches)}";

                _logger.LogWarning(message);

                MessageBox.Show(
                    message,
                    "Create Folder Failed",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            else
            {
                // The new path joins the current folder and the name with '/', e.g. "/data" and
                // "new" give "/data/new". A successful create re-lists the folder so the new entry
                // appears.
                var folder_result = _client.CreateDirectory(Folder_TextBox.Text + "/" + folder_name);

                if (!folder_result.IsSuccess)
                {
                    MessageBox.Show(
                        folder_result.ErrorMessage,
                        "Create Folder Failed",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);

                    return;
                }

                RefreshDirectory();
            }
        }
    }

    #endregion

    #region Dispose

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        // components owns the context menu strip and the image list created in
        // InitializeComponent.
        if (disposing && (components != null))
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    #endregion

    #region Generated Code

    /// <summary>
    /// Group names "Folders_ListViewGroup" and "Files_ListViewGroup" and image keys "File" and
    /// "Folder" set here are the keys that NavigateTo and GetFileImageKey look up.
    /// </summary>
    private void InitializeComponent()
    {
        components = new Container();
        System.Windows.Forms.ListViewGroup listViewGroup1 = new System.Windows.Forms.ListViewGroup("Folders", System.Windows.Forms.HorizontalAlignment.Left);
        System.Windows.Forms.ListViewGroup listViewGroup2 = new System.Windows.Forms.ListViewGroup("Files", System.Windows.Forms.HorizontalAlignment.Left);
        ComponentResourceManager resources = new ComponentResourceManager(typeof(BrowseDialog));
        FTP_ListView = new System.Windows.Forms.ListView();
        Name_ColumnHeader = new System.Windows.Forms.ColumnHeader();
        Size_ColumnHeader = new System.Windows.Forms.ColumnHeader();
        FTP_ListView_ContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(components);
        CreateFolderMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        ListView_ImageList = new System.Windows.Forms.ImageList(components);
        OK_Button = new System.Windows.Forms.Button();
        Cancel_Button = new System.Windows.Forms.Button();
        Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        Buttons_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        Header_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        NavigateUp_Button = new System.Windows.Forms.Button();
        Folder_Label = new System.Windows.Forms.Label();
        Folder_TextBox = new System.Windows.Forms.TextBox();
        DateModified_ColumnHeader = new System.Windows.Forms.ColumnHeader();
        FTP_ListView_ContextMenuStrip.SuspendLayout();
        Main_TableLayoutPanel.SuspendLayout();
        Buttons_TableLayoutPanel.SuspendLayout();
        Header_TableLayoutPanel.SuspendLayout();
        SuspendLayout();
        // 
        // FTP_ListView
        // 
        FTP_ListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { Name_ColumnHeader, Size_ColumnHeader, DateModified_ColumnHeader });
        FTP_ListView.ContextMenuStrip = FTP_ListView_ContextMenuStrip;
        FTP_ListView.Dock = System.Windows.Forms.DockStyle.Fill;
        listViewGroup1.Header = "Folders";
        listViewGroup1.Name = "Folders_ListViewGroup";
        listViewGroup2.Header = "Files";
        listViewGroup2.Name = "Files_ListViewGroup";
        FTP_ListView.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] { listViewGroup1, listViewGroup2 });
        FTP_ListView.HideSelection = false;
        FTP_ListView.LargeImageList = ListView_ImageList;
        FTP_ListView.Location = new System.Drawing.Point(6, 42);
        FTP_ListView.MultiSelect = false;
        FTP_ListView.Name = "FTP_ListView";
        FTP_ListView.Size = new System.Drawing.Size(372, 272);
        FTP_ListView.SmallImageList = ListView_ImageList;
        FTP_ListView.TabIndex = 0;
        FTP_ListView.UseCompatibleStateImageBehavior = false;
        FTP_ListView.View = System.Windows.Forms.View.Details;
        FTP_ListView.SelectedIndexChanged += FTP_ListView_SelectedIndexChanged;
        FTP_ListView.KeyPress += FTP_ListView_KeyPress;
        FTP_ListView.MouseDoubleClick += FTP_ListView_MouseDoubleClick;
        FTP_ListView.Resize += FTP_ListView_Resize;
        // 
        // Name_ColumnHeader
        // 
        Name_ColumnHeader.Text = "Name";
        Name_ColumnHeader.Width = 250;
        // 
        // Size_ColumnHeader
        // 
        Size_ColumnHeader.Text = "Size";
        // 
        // FTP_ListView_ContextMenuStrip
        // 
        FTP_ListView_ContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { CreateFolderMenuItem });
        FTP_ListView_ContextMenuStrip.Name = "FTP_ListView_ContextMenuStrip";
        FTP_ListView_ContextMenuStrip.Size = new System.Drawing.Size(145, 26);
        // 
        // CreateFolderMenuItem
        // 
        CreateFolderMenuItem.Name = "CreateFolderMenuItem";
        CreateFolderMenuItem.Size = new System.Drawing.Size(144, 22);
        CreateFolderMenuItem.Text = "Create Folder";
        CreateFolderMenuItem.Click += CreateFolderMenuItem_Click;
        // 
        // ListView_ImageList
        // 
        ListView_ImageList.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("ListView_ImageList.ImageStream");
        ListView_ImageList.TransparentColor = System.Drawing.Color.Transparent;
        ListView_ImageList.Images.SetKeyName(0, "File");
        ListView_ImageList.Images.SetKeyName(1, "Folder");
        // 
        // OK_Button
        // 
        OK_Button.AutoSize = true;
        OK_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        OK_Button.Location = new System.Drawing.Point(3, 3);
        OK_Button.MinimumSize = new System.Drawing.Size(80, 30);
        OK_Button.Name = "OK_Button";
        OK_Button.Size = new System.Drawing.Size(80, 30);
        OK_Button.TabIndex = 1;
        OK_Button.Text = "&Select File";
        OK_Button.UseVisualStyleBackColor = true;
        OK_Button.Click += OK_Button_Click;
        // 
        // Cancel_Button
        // 
        Cancel_Button.AutoSize = true;
        Cancel_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Cancel_Button.Location = new System.Drawing.Point(89, 3);
        Cancel_Button.MinimumSize = new System.Drawing.Size(80, 30);
        Cancel_Button.Name = "Cancel_Button";
        Cancel_Button.Size = new System.Drawing.Size(80, 30);
        Cancel_Button.TabIndex = 2;
        Cancel_Button.Text = "&Cancel";
        Cancel_Button.UseVisualStyleBackColor = true;
        Cancel_Button.Click += Cancel_Button_Click;
        // 
        // Main_TableLayoutPanel
        // 
        Main_TableLayoutPanel.ColumnCount = 1;
        Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        Main_TableLayoutPanel.Controls.Add(FTP_ListView, 0, 1);
        Main_TableLayoutPanel.Controls.Add(Buttons_TableLayoutPanel, 0, 2);
        Main_TableLayoutPanel.Controls.Add(Header_TableLayoutPanel, 0, 0);
        Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
        Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
        Main_TableLayoutPanel.Padding = new System.Windows.Forms.Padding(3);
        Main_TableLayoutPanel.RowCount = 3;
        Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        Main_TableLayoutPanel.Size = new System.Drawing.Size(384, 362);
        Main_TableLayoutPanel.TabIndex = 3;
        // 
        // Buttons_TableLayoutPanel
        // 
        Buttons_TableLayoutPanel.Anchor = System.Windows.Forms.AnchorStyles.Right;
        Buttons_TableLayoutPanel.AutoSize = true;
        Buttons_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Buttons_TableLayoutPanel.ColumnCount = 2;
        Buttons_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        Buttons_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        Buttons_TableLayoutPanel.Controls.Add(OK_Button, 0, 0);
        Buttons_TableLayoutPanel.Controls.Add(Cancel_Button, 1, 0);
        Buttons_TableLayoutPanel.Location = new System.Drawing.Point(206, 320);
        Buttons_TableLayoutPanel.Name = "Buttons_TableLayoutPanel";
        Buttons_TableLayoutPanel.RowCount = 1;
        Buttons_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
        Buttons_TableLayoutPanel.Size = new System.Drawing.Size(172, 36);
        Buttons_TableLayoutPanel.TabIndex = 1;
        // 
        // Header_TableLayoutPanel
        // 
        Header_TableLayoutPanel.AutoSize = true;
        Header_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Header_TableLayoutPanel.ColumnCount = 3;
        Header_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        Header_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        Header_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        Header_TableLayoutPanel.Controls.Add(NavigateUp_Button, 2, 0);
        Header_TableLayoutPanel.Controls.Add(Folder_Label, 0, 0);
        Header_TableLayoutPanel.Controls.Add(Folder_TextBox, 1, 0);
        Header_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        Header_TableLayoutPanel.Location = new System.Drawing.Point(6, 6);
        Header_TableLayoutPanel.Name = "Header_TableLayoutPanel";
        Header_TableLayoutPanel.RowCount = 1;
        Header_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        Header_TableLayoutPanel.Size = new System.Drawing.Size(372, 30);
        Header_TableLayoutPanel.TabIndex = 2;
        // 
        // NavigateUp_Button
        // 
        NavigateUp_Button.Anchor = System.Windows.Forms.AnchorStyles.Right;
        NavigateUp_Button.AutoSize = true;
        NavigateUp_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        NavigateUp_Button.Image = Resources.Resources.NavigateUp;
        NavigateUp_Button.Location = new System.Drawing.Point(342, 0);
        NavigateUp_Button.Margin = new System.Windows.Forms.Padding(0);
        NavigateUp_Button.MinimumSize = new System.Drawing.Size(25, 25);
        NavigateUp_Button.Name = "NavigateUp_Button";
        NavigateUp_Button.Size = new System.Drawing.Size(30, 30);
        NavigateUp_Button.TabIndex = 0;
        NavigateUp_Button.UseVisualStyleBackColor = true;
        NavigateUp_Button.Click += NavigateUp_Button_Click;
        // 
        // Folder_Label
        // 
        Folder_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
        Folder_Label.AutoSize = true;
        Folder_Label.Location = new System.Drawing.Point(3, 7);
        Folder_Label.Margin = new System.Windows.Forms.Padding(3);
        Folder_Label.Name = "Folder_Label";
        Folder_Label.Size = new System.Drawing.Size(43, 15);
        Folder_Label.TabIndex = 1;
        Folder_Label.Text = "Folder:";
        // 
        // Folder_TextBox
        // 
        Folder_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Left;
        Folder_TextBox.BackColor = System.Drawing.SystemColors.Window;
        Folder_TextBox.Location = new System.Drawing.Point(52, 3);
        Folder_TextBox.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
        Folder_TextBox.Name = "Folder_TextBox";
        Folder_TextBox.ReadOnly = true;
        Folder_TextBox.Size = new System.Drawing.Size(287, 23);
        Folder_TextBox.TabIndex = 2;
        // 
        // DateModified_ColumnHeader
        // 
        DateModified_ColumnHeader.Text = "Date Modified";
        // 
        // BrowseDialog
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(384, 362);
        Controls.Add(Main_TableLayoutPanel);
        Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
        MinimizeBox = false;
        MinimumSize = new System.Drawing.Size(400, 400);
        Name = "BrowseDialog";
        Text = "PriraTor - Select a file";
        Shown += FtpBrowseDialog_Shown;
        FTP_ListView_ContextMenuStrip.ResumeLayout(false);
        Main_TableLayoutPanel.ResumeLayout(false);
        Main_TableLayoutPanel.PerformLayout();
        Buttons_TableLayoutPanel.ResumeLayout(false);
        Buttons_TableLayoutPanel.PerformLayout();
        Header_TableLayoutPanel.ResumeLayout(false);
        Header_TableLayoutPanel.PerformLayout();
        ResumeLayout(false);
    }

    private IContainer components;
    private ListView FTP_ListView;
    private Button OK_Button;
    private Button Cancel_Button;
    private TableLayoutPanel Main_TableLayoutPanel;
    private TableLayoutPanel Buttons_TableLayoutPanel;
    private TableLayoutPanel Header_TableLayoutPanel;
    private Button NavigateUp_Button;
    private Label Folder_Label;
    private TextBox Folder_TextBox;
    private ImageList ListView_ImageList;
    private ColumnHeader Name_ColumnHeader;
    private ColumnHeader Size_ColumnHeader;
    private ContextMenuStrip FTP_ListView_ContextMenuStrip;
    private ToolStripMenuItem CreateFolderMenuItem;
    private ColumnHeader DateModified_ColumnHeader;

    #endregion
}
