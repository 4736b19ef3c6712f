namespace PriraTor.Desktop.UI.Wpf.MainViewer;

/// <summary>
/// The upload form's state (Upload_Form.ShowUploadForm) for where it is opened from: from the job buttons' command menu
/// the form only runs an upload (New, Copy, Rename, Delete, OK and Apply hidden, Cancel becomes Close), and the user
/// still picks which one.
/// </summary>
internal static class ThreadedDialogParent
{
    public const int ButtonsCommandMenu = 3;
}
