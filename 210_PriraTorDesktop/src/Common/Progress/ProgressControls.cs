using System.Diagnostics;
using System.Windows.Forms;

namespace PriraTor.Desktop.Common.Progress
{
    /// <summary>
    /// What <see cref="WinFormsProgressManager"/> keeps per progress item: whether it is the
    /// session's primary item, the stopwatch timing it until it is shown, and the row of controls
    /// <see cref="Progress_Dialog"/> shows it in (made when the item joins the dialog).
    /// </summary>
    internal class ProgressControls
    {
        public bool Primary { get; set; }

        /// <summary>
        /// Runs from creation; null once the item is shown or completed.
        /// </summary>
        public Stopwatch? Stopwatch { get; private set; } = Stopwatch.StartNew();

        public Label? TitleLabel { get; set; }

        public Label? StatusLabel { get; set; }

        public ProgressBar? ProgressBar { get; set; }

        public void ClearStopwatch()
        {
            Stopwatch?.Stop();
            Stopwatch = null;
        }
    }
}
