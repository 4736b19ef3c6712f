/*
 * Holds the top-level state of the job editor: the list of jobs and the selected one, the selected
 * tab, and busy and spinner flags. It also holds the commands for copying, deleting, creating,
 * renaming, saving, closing, showing or hiding, and cancelling a task. The class only stores these
 * values. SelectedJob is not checked against Jobs, and ShowWaitSpinner and IsBusy are set
 * separately, so whatever drives the editor must keep them in step.
 */
using System.Collections.Generic;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.ViewModels
{
    internal class JobEditorViewModel : ObservableObject
    {
        public IDelegateCommand CopyCommand { get; set; }
        public IDelegateCommand DeleteCommand { get; set; }
        public IDelegateCommand NewCommand { get; set; }
        public IDelegateCommand RenameCommand { get; set; }
        public IDelegateCommand SaveCommand { get; set; }
        public IDelegateCommand CloseCommand { get; set; }

        public IDelegateCommand ShowHideCommand { get; set; }

        private bool _showWaitSpinner;
        public bool ShowWaitSpinner
        {
            get { return _showWaitSpinner; }
            set { SetValueProperty(ref _showWaitSpinner, value); }
        }

        /// <summary>
        /// Named like an action but is a command property, settable and null until assigned.
        /// </summary>
        public IDelegateCommand CancelTask { get; set; }

        private IReadOnlyList<JobTypeOptionViewModel> _jobs;
        public IReadOnlyList<JobTypeOptionViewModel> Jobs
        {
            get { return _jobs; }
            set { SetProperty(ref _jobs, value); }
        }

        private JobTypeOptionViewModel _selectedJob;
        public JobTypeOptionViewModel SelectedJob
        {
            get { return _selectedJob; }
            set { SetProperty(ref _selectedJob, value); }
        }

        private JobEditorTabs _selectedTab;
        public JobEditorTabs SelectedTab
        {
            get { return _selectedTab; }
            set { SetValueProperty(ref _selectedTab, value); }
        }


        private bool _isBusy;
        public bool IsBusy
        {
            get { return _isBusy; }
            set { SetValueProperty(ref _isBusy, value); }
        }


    }
}
