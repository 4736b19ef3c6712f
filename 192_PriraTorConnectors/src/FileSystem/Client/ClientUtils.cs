namespace PriraTor.Connectors.FileSystem.Client;

using System.Windows.Forms;


/// <summary>
/// Folder browse helper for settings dialogs. The dialog is parented to the caller's native window,
/// which keeps it modal to that window.
/// </summary>
public static class ClientUtils
{
    /// <summary>
    /// Show a browse window and return the selected folder if valid.
    /// </summary>
    /// <param name="owner_handle">
    /// Window to use as the parent.
    /// </param>
    /// <param name="selected_folder">
    /// Initial chosen folder.
    /// </param>
    /// <returns>
    /// True if a valid folder has been selected.
    /// </returns>
    public static bool BrowseFolders(IntPtr owner_handle, ref string selected_folder)
    {
        using var browse_dialog = new FolderBrowserDialog();

        browse_dialog.SelectedPath = selected_folder.ToString();

        var owner = new SimpleNativeWindow(owner_handle);

        // Only OK changes selected_folder. On cancel the ref value stays as passed in, so the
        // caller keeps its previous folder.
        if (browse_dialog.ShowDialog(owner) is DialogResult.OK)
        {
            selected_folder = browse_dialog.SelectedPath;

            return true;
        }

        return false;
    }
}
