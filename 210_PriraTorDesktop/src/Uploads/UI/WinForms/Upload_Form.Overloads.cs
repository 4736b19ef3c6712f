namespace PriraTor.Desktop.Uploads.UI.WinForms
{
    internal partial class Upload_Form
    {
        /// <summary>The short form: every column is sized.</summary>
        private void FillColumnWidths() => FillColumnWidths(-1);
    }
}
