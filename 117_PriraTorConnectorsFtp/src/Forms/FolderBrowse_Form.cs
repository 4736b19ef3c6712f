/*
 * Shows a modal picker over an FTP server's tree. ShowForm stores the session, root and mode, then
 * has the window manager show the dialog, whose setup callback lists the root. Each listing fills
 * the list view with FtpNode items kept in their Tag, and double-click, Return, Backspace and the
 * up button all go back through NavigateTo. The mode decides which selection enables OK and which
 * path ShowForm returns once the dialog closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.Extensions.Logging;

using PriraTor.Connectors.Ftp.Library;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Shared.Core.Environment;
using PriraTor.Connectors.Shared.Core.IO.Windows;

namespace PriraTor.Connectors.Ftp.Forms
{
  public partial class FolderBrowse_Form : Form
  {
    private IContext _context;
    private FtpSession _ftpSession;

    private string _rootDirectory;
    private bool _fileBrowseMode;

    public FolderBrowse_Form()
    {
      InitializeComponent();
    }

    /// <summary>
    /// The out path stays empty on Cancel, and in file mode when nothing is selected; in folder
    /// mode with no selection it is the folder currently shown.
    /// </summary>
    internal DialogResult ShowForm(FtpSession ftp_session, string root_path, bool file_browse_mode,
                                  IContext context, ISetting position_setting, IntPtr owner_handle, out string selected_node_path)
    {
      selected_node_path = "";
      _context = context;
      _ftpSession = ftp_session;
      // A null root is stored as empty, so later code never handles null.
      _rootDirectory = root_path ?? String.Empty;
      _fileBrowseMode = file_browse_mode;

      var window_manager = context.GetService<IWindowManager>();
      var dialog_result = window_manager.ShowDialog(this, position_setting, owner_handle, WindowStartupLocation.CenterParent, setup_form: SetupForm);

      if (dialog_result == DialogResult.OK)
      {
        if (FTP_ListView.SelectedItems.Count == 0)
        {
          if (!_fileBrowseMode)
          {
            selected_node_path = Folder_TextBox.Text;
            return dialog_result;
          }
        }
        else if (FTP_ListView.SelectedItems.Count == 1)
        {
          // Return the first selected node
          selected_node_path = SelectedNode.Path;
        }
      }

      return dialog_result;
    }

    /// <summary>
    /// Sets the title and OK caption for the mode, then lists the root; returns false if that
    /// listing failed.
    /// </summary>
    private bool SetupForm()
    {
      if (_fileBrowseMode)
      {
        Text = "Select a file";
        OK_Button.Text = "&Select File";
      }
      else
      {
        Text = "Select a folder";
        OK_Button.Text = "&Select Folder";
      }

      return NavigateTo(_rootDirectory);
    }

    private bool NavigateTo(string folder_path)
    {
      try
      {
        // Normalised first, so the path shown and later split on '/' by NavigateUpDirectory is in
        // full form.
        folder_path = FtpPath.GetFullPath(folder_path);

        // Any exception from connecting or listing is caught below, leaving the view as it was.
        _ftpSession.EnsureConnected();

        _context.Logger.LogInformation("Navigating to: " + folder_path);
        var children = _ftpSession.GetFolderChildren(folder_path);

        // Folder_TextBox holds the current folder; up-navigation and folder-mode OK both read it
        // back. Both change only after the listing has returned, so a failed fetch keeps the
        // previous folder and entries.
        Folder_TextBox.Text = folder_path;
        FTP_ListView.Items.Clear();

        foreach (var child_node in children)
        {
          var size_string = String.Empty;
          var image_key = String.Empty;

          // Symbolic links are shown and opened like folders, so they get the folder icon and no
          // size.
          if (child_node.IsDirectory || child_node.IsSymbolicLink)
          {
            image_key = "Folder";
          }
          else
          {
            size_string = ByteFormatter.FormatValue(child_node.Size, ByteFormats.Kilobytes, "0.0", "0.0");
            image_key = GetFileImageKey(child_node.Name, "File");
          }

          var list_view_item = new ListViewItem(new string[] { child_node.Name, size_string });
          list_view_item.ImageKey = image_key;
          // SelectedNode, the OK rule and navigation all read the node back from Tag.
          list_view_item.Tag = child_node;

          this.FTP_ListView.Items.Add(list_view_item);
        }

        ResizeColumns();
        EnableDisableOKButton();

        return true;
      }
      catch (Exception ex)
      {
        // The error is logged and shown; only SetupForm uses the false result.
        _context.Logger.LogWarning(ex, ex.ToString());

        MessageBox.Show(this, ex.Message, "Browse Folder Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
        return false;
      }
    }

    /// <summary>
    /// Caches one icon per extension in the image list, keyed with the dot, e.g. ".txt". If no icon
    /// is found or the name has no extension, the default key is used.
    /// </summary>
    private string GetFileImageKey(string file_name, string default_image_key)
    {
      var image_key = default_image_key;

      if (System.IO.Path.HasExtension(file_name))
      {
        var file_extension = System.IO.Path.GetExtension(file_name);

        if (!ListView_ImageList.Images.ContainsKey(file_extension))
        {
          Icon file_type_icon = FileSystemIcon.RetrieveForFile(file_extension, false);

          if (file_type_icon is not null)
          {
            ListView_ImageList.Images.Add(file_extension, file_type_icon);
          }
        }

        if (ListView_ImageList.Images.ContainsKey(file_extension))
        {
          image_key = file_extension;
        }
      }

      return image_key;
    }

    /// <summary>
    /// Size fits its content and Name takes the rest less 2 pixels; e.g. a 372-wide client with a
    /// 60-wide Size column gives Name 310.
    /// </summary>
    private void ResizeColumns()
    {
      if (FTP_ListView.Columns.Count > 0)
      {
        FTP_ListView.Columns[1].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
        FTP_ListView.Columns[0].Width = FTP_ListView.ClientSize.Width - (FTP_ListView.Columns[1].Width + 2);
      }
    }

    private FtpNode SelectedNode
    {
      get
      {
        return ((FtpNode)FTP_ListView.SelectedItems[0].Tag);
      }
    }

    /// <summary>
    /// File mode needs exactly one plain file selected. Folder mode allows no selection, meaning
    /// the current folder, or a selected directory; a selected symbolic link disables OK.
    /// </summary>
    private void EnableDisableOKButton()
    {
      var ok_button_enabled = false;

      if (_fileBrowseMode)
      {
        if (FTP_ListView.SelectedItems.Count == 1)
        {
          ok_button_enabled = !SelectedNode.IsDirectory && !SelectedNode.IsSymbolicLink;
        }
      }
      else
      {
        if (FTP_ListView.SelectedItems.Count == 0)
        {
          ok_button_enabled = true;
        }
        else
        {
          ok_button_enabled = SelectedNode.IsDirectory;
        }
      }

      OK_Button.Enabled = ok_button_enabled;
    }

    /// <summary>
    /// Plain files are ignored, so double-clicking or pressing Return on a file does nothing.
    /// </summary>
    private void NavigateToListViewItem(ListViewItem list_view_item)
    {
      var node = ((FtpNode)list_view_item.Tag);

      if (node.IsDirectory || node.IsSymbolicLink)
      {
        NavigateTo(node.Path);
      }
    }

    #region FTP_ListView Methods

    private void FTP_ListView_MouseDoubleClick(object sender, MouseEventArgs e)
    {
      var list_view_item = FTP_ListView.GetItemAt(e.X, e.Y);

      if (list_view_item is not null)
      {
        NavigateToListViewItem(list_view_item);
      }
    }

    private void FTP_ListView_KeyPress(object sender, KeyPressEventArgs e)
    {
      // Key characters are compared by char code: Backspace goes up, Return opens the selected
      // item.
      const int BACKSPACE_KEY = 8;
      const int RETURN_KEY = 13;

      if (e.KeyChar == BACKSPACE_KEY)
      {
        NavigateUpDirectory();
      }
      else if (e.KeyChar == RETURN_KEY && FTP_ListView.SelectedItems.Count > 0)
      {
        NavigateToListViewItem(FTP_ListView.SelectedItems[0]);
      }
    }

    #endregion

    #region Navigation Methods

    private void NavigateUp_Button_Click(object sender, EventArgs e)
    {
      NavigateUpDirectory();
    }

    /// <summary>
    /// Cuts the shown path at its last '/', e.g. "/pub/docs" gives "/pub"; a path with no slash is
    /// left as is.
    /// </summary>
    private void NavigateUpDirectory()
    {
      var last_back_slash_index = Folder_TextBox.Text.LastIndexOf('/');

      if (last_back_slash_index > -1)
      {
        var parent_directory_path = Folder_TextBox.Text.Substring(0, last_back_slash_index);
        NavigateTo(parent_directory_path);
      }
    }

    #endregion

    #region Event Handlers

    private void FTP_ListView_Resize(object sender, EventArgs e)
    {
      ResizeColumns();
    }

    /// <summary>
    /// Only closes; ShowForm reads the selection after the dialog returns.
    /// </summary>
    private void OK_Button_Click(object sender, EventArgs e)
    {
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

    #endregion
  }
}
