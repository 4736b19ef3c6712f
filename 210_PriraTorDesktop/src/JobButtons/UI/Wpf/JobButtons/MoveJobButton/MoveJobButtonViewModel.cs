using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.JobButtons.UI.Wpf.JobButtons.MoveJobButton
{
    /// <summary>
    /// Handles the move job button dialog (allows user to move a job button)
    /// </summary>
    internal class MoveJobButtonViewModel : ObservableObject
    {
        private string _windowTitle = string.Empty;

        private int _buttonCount;
        private int _originalButtonPosition;
        private int _selectedButtonPosition;

        /// <summary>
        /// Gets or sets the title of the window.
        /// </summary>
        public string WindowTitle
        {
            get => _windowTitle;
            set => SetProperty(ref _windowTitle, value);
        }


        #region User inputs



        /// <summary>
        /// Only shown as the "of N" total; nothing here limits SelectedButtonPosition to the range
        /// 1 to ButtonCount.
        /// </summary>
        public int ButtonCount
        {
            get => _buttonCount;
            set => SetValueProperty(ref _buttonCount, value);
        }

        /// <summary>
        /// Set to the same value as SelectedButtonPosition at start and not changed by the dialog,
        /// so the two can be compared.
        /// </summary>
        public int OriginalButtonPosition
        {
            get => _originalButtonPosition;
            set => SetValueProperty(ref _originalButtonPosition, value);
        }

        public int SelectedButtonPosition
        {
            // Updated on every keystroke through the TextBox binding; text that does not parse as
            // an int leaves the last valid value.
            get => _selectedButtonPosition;
            set => SetValueProperty(ref _selectedButtonPosition, value);
        }





        /// <summary>
        /// Gets the command that confirms the selected position.
        /// </summary>
        public required IDelegateCommand Ok { get; init; }

        /// <summary>
        /// Gets the command that cancels the move.
        /// </summary>
        public required IDelegateCommand Cancel { get; init; }
        #endregion
    }
}
