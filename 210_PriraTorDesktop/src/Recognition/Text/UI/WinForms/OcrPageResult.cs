namespace PriraTor.Desktop.Recognition.Text.UI.WinForms
{
    /// <summary>
    /// One page's result as the ad hoc OCR form fills it in, step by step after the page is read (Core's
    /// PriraTor.Core.Recognition.Text.OcrPageResult takes its values once, at creation; the form's own namespace
    /// makes this the one it uses).
    /// </summary>
    internal sealed class OcrPageResult
    {
        public string[] PageLines { get; set; } = [];

        public bool PageSuccess { get; set; }

        public bool UserQuitPage { get; set; }

        public bool UserQuitAll { get; set; }
    }
}
