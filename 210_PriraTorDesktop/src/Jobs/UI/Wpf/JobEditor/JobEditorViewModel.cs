/*
 * Bindable state for the job editor window: the job type options, the selected one, the selected
 * tab, busy and spinner flags, and command slots. Reference-typed values go through SetProperty,
 * while the bool and enum ones go through SetValueProperty, both from ObservableObject.
 */
namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;

using System.Collections.Generic;
using PriraTor.UI.Wpf.Framework;

internal class JobEditorViewModel : ObservableObject
{
    /// <summary>
    /// Starts as an empty collection rather than null.
    /// </summary>
    private IReadOnlyList<JobTypeOptionViewModel> _jobs = [];
    private bool _showWaitSpinner;
    /// <summary>
    /// Null while no job type is selected.
    /// </summary>
    private JobTypeOptionViewModel? _selectedJob;
    private JobEditorTabs _selectedTab;
    private bool _isBusy;

    // Commands

    public IDelegateCommand CopyCommand { get; set; }

    /// <summary>
    /// This command, like the others here, has no initialiser and stays null until assigned.
    /// </summary>
    public IDelegateCommand DeleteCommand { get; set; }

    public IDelegateCommand NewCommand { get; set; }

    public IDelegateCommand RenameCommand { get; set; }

    public IDelegateCommand SaveCommand { get; set; }

    public IDelegateCommand CloseCommand { get; set; }

    public IDelegateCommand ShowHideCommand { get; set; }

    // Properties

    public bool ShowWaitSpinner
    {
        get => _showWaitSpinner;
        set => SetValueProperty(ref _showWaitSpinner, value);
    }

    public IDelegateCommand CancelTask { get; set; }

    public IReadOnlyList<JobTypeOptionViewModel> Jobs
    {
        get => _jobs;
        set => SetProperty(ref _jobs, value);
    }

    public JobTypeOptionViewModel? SelectedJob
    {
        get => _selectedJob;
        set => SetProperty(ref _selectedJob, value);
    }

    public JobEditorTabs SelectedTab
    {
        get => _selectedTab;
        set => SetValueProperty(ref _selectedTab, value);
    }

    public bool IsBusy
    {
        get => _isBusy;
        set => SetValueProperty(ref _isBusy, value);
    }
}
