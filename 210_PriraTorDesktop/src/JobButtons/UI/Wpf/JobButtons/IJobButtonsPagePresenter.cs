/*
 * A presenter contract for the job buttons page that offers edit mode with begin, save and cancel,
 * and a background colour with its change event.
 */
using System;
using PriraTor.Desktop.UI.Wpf.JobButtons;

namespace PriraTor.Desktop.JobButtons.UI.Wpf.JobButtons
{
  internal interface IJobButtonsPagePresenter
  {
    event EventHandler<JobButtonsPageColourChangedEventArgs> BackgroundColourChanged;

    string BackgroundColour { get; }

    bool IsInEditMode { get; }

    void BeginEdit();

    void SaveChanges(bool skip_edit_check);

    void CancelChanges();
  }
}
