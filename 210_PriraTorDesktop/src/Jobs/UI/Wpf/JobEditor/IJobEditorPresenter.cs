/*
 * A job editor presenter contract that offers setup parameters, the loaded batch, tab navigation,
 * an owner window handle, validating and saving, and closing with a chosen action.
 */
using PriraTor.Core.Documents;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor
{
  internal interface IJobEditorPresenter
  {
    JobEditorPresenter.JobFormParams SetupParams { get; }

    /// <summary>
    /// The compiler treats CurrentBatch as non-null after this returns true, so an implementation
    /// must return true only while CurrentBatch is set.
    /// </summary>
    [MemberNotNullWhen(true, nameof(CurrentBatch))]
    bool BatchIsLoaded { get; }

    Batch? CurrentBatch { get; }

    void GoToTab(JobEditorTabs tab);

    IWin32Window GetWindowHandle();

    bool ValidateAndSaveJob();

    bool CloseWindow(JobEditorActions editor_action);
  }
}
