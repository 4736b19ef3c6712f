/*
 * Contract for a job buttons page with an edit session: BeginEdit, then SaveChanges or
 * CancelChanges, with IsInEditMode and a background colour that raises a change event.
 */
using PriraTor.Primitives;
using System;

namespace PriraTor.Desktop.UI.Wpf.JobButtons
{
    internal interface IJobButtonsPagePresenter
    {
        event EventHandler<JobButtonsPageColourChangedEventArgs> BackgroundColourChanged;

        string BackgroundColour { get; }

        bool IsInEditMode { get; }

        void BeginEdit();

        void SaveChanges();

        void CancelChanges();
    }
}
