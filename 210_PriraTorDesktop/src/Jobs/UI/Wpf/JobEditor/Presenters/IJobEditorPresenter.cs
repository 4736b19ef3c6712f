/*
 * Contract for a job editor presenter. It gives set-up parameters, the loaded batch state, tab
 * navigation, an owner window handle, validate-and-save, and closing with a JobEditorActions
 * value.
 */
using PriraTor.Core.Documents;
using PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.ViewModels;
using System.Windows.Forms;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.Presenters
{
    internal interface IJobEditorPresenter
    {
        JobEditorPresenter.JobFormParams SetupParams { get; }

        bool BatchIsLoaded { get; }

        Batch CurrentBatch { get; }

        void GoToTab(JobEditorTabs tab);

        IWin32Window GetWindowHandle();

        bool ValidateAndSaveJob();

        bool CloseWindow(JobEditorActions editor_action);
    }
}
