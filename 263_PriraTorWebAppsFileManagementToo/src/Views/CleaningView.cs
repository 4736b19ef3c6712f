/*
 * Builds a full-screen progress window with a bar, a label and a Cancel button. It subscribes to
 * Runner.Progress.ProgressChanged so the bar follows the purge count. Runner must be set before
 * Build, because Build dereferences it.
 */
using System.Threading;
using PriraTor.WebApps.FileManagement.Tool.Runners;
using Terminal.Gui;

namespace PriraTor.WebApps.FileManagement.Tool.Views
{
    public class CleaningView : ViewBuilder
    {
        /// <summary>
        /// CleanView assigns this before calling Build.
        /// </summary>
        public CleanRunner Runner { get; set; }

        public override Toplevel Build()
        {
            var top = new Toplevel(Application.Top.Frame);
            var view = new Window("Cleaning")
                { X = 0, Y = 0, Width = Dim.Fill(), Height = Dim.Fill() };

            var loadingTaskCancellation = new CancellationTokenSource();

            var progressBar = new ProgressBar { LayoutStyle = LayoutStyle.Computed };
            var progress = new Label("Progress")
                { Y = 1 };
            var cancel = new Button("Cancel")
            {
                X = 0,
                Y = 2
            };
            cancel.Clicked += () => loadingTaskCancellation.Cancel();

            view.Add(progressBar);
            view.Add(progress);
            view.Add(cancel);

            top.Add(view);

            Runner.Progress.ProgressChanged += (sender, progress) =>
            {
                // The Total check avoids dividing by zero; for example, Purged 3 of Total 12 sets
                // the bar to 0.25.
                if (progress.Purge.Total > 0)
                    progressBar.Fraction = (float)progress.Purge.Purged / progress.Purge.Total;
            };

            return top;
        }
    }
}
