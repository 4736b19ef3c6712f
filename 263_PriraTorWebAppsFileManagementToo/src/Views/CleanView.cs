/*
 * Builds the clean configuration screen: a read-only root path chosen through a FileDialog,
 * checkboxes for the three clean tasks and dry run, and Run and Cancel buttons. Run gathers the
 * controls into CleanOptions, asks for confirmation when the run will execute, starts
 * CleanRunner.Run, and shows a CleaningView bound to the same runner. Once that window closes, it
 * blocks until the run's task completes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.FileManagement.Tool.ParsedOptions;
using PriraTor.WebApps.FileManagement.Tool.Runners;
using Terminal.Gui;

namespace PriraTor.WebApps.FileManagement.Tool.Views
{
    public class CleanView : ViewBuilder
    {
        /// <summary>
        /// Autofac supplies this factory, and each call returns a new CleaningView.
        /// </summary>
        private readonly Func<CleaningView> _cleaning;
        private readonly CleanRunner        _cleanRunner;

        public CleanView(Func<CleaningView> cleaning, CleanRunner cleanRunner)
        {
            _cleaning = cleaning;
            _cleanRunner = cleanRunner;
        }

        public override Toplevel Build()
        {
            // CanFocus is false, so the path cannot be typed in and changes only through the
            // Change Root dialog.
            var rootDir = new TextField(string.Empty)
                { X = 20, Y = 1, Width = Dim.Fill(), CanFocus = false };

            var dirButton = new Button("Change Root...")
            {
                X = 0,
                Y = 1
            };
            dirButton.Clicked += () =>
            {
                var dlg = new FileDialog("Browse", "Select root directory", "Browse", "");
                Terminal.Gui.Application.Run(dlg);
                rootDir.Text = dlg.DirectoryPath;
            };

            var options = new FrameView("Execution Options")
                { X = 1, Y = 3, Width = Dim.Fill(1), Height = Dim.Sized(8) };

            var orphan = new CheckBox("Clean Orphaned", true) { Y = 0 };
            var purge = new CheckBox("Purge deleted file data", true) { Y = 1 };
            var truncate = new CheckBox("Truncate deleted files from DB", true) { Y = 2 };
            // Dry run starts checked, so Execute is false unless the user clears it.
            var dryRun = new CheckBox("Dry Run (report only)", true) { Y = 4 };

            options.Add(orphan, purge, truncate, dryRun);

            var runButton = new Button("Run")
            {
                X = 0,
                Y = 11
            };
            // The values are read when Run is clicked, not when the view is built; Execute is the
            // inverse of the dry run box.
            runButton.Clicked += () => run(new CleanOptions
            {
                Directory = rootDir.Text.ToString(),
                Execute   = !dryRun.Checked,
                Orphaned  = orphan.Checked,
                Purge     = purge.Checked,
                Truncate  = truncate.Checked
            });
            var cancelButton = new Button("Cancel")
            {
                X = 10,
                Y = 11
            };
            cancelButton.Clicked += () => Terminal.Gui.Application.RequestStop();
            var win = new Window("Test");
            win.Add(
                new Label("Clean Configuration"),
                rootDir,
                dirButton,
                options,
                runButton,
                cancelButton
            );

            return win;
        }

        private void run(CleanOptions cleanOptions)
        {
            // MessageBox.Query returns the index of the pressed button, and 0 is "Yes". Any other
            // result aborts before the runner starts.
            if (cleanOptions.Execute &&
                MessageBox.Query(50, 7, "Are you sure?", "Clean is set to execute on data. Are you sure?",
                    "Yes", "No") != 0)
                return;

            // The clean starts before the progress window is shown; Application.Run then blocks
            // until that window is stopped.
            var runTask = _cleanRunner.Run(cleanOptions, CancellationToken.None);
            var view = _cleaning();
            view.Runner = _cleanRunner;
            Terminal.Gui.Application.Run(view.Build());

            // Waits for the clean to finish after the window closes and rethrows any failure from
            // the runner here.
            runTask.ConfigureAwait(false).GetAwaiter().GetResult();
        }
    }
}
