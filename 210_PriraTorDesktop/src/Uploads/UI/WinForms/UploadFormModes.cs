namespace PriraTor.Desktop.Uploads.UI.WinForms
{
    /// <summary>
    /// How much of the upload form can be changed (Upload_Form.ShowUploadForm sets it from the form state):
    /// everything, everything but the upload type, or only running the upload.
    /// </summary>
    internal enum UploadFormModes
    {
        Default,
        UploadTypeLocked,
        RunUploadOnly,
    }
}
