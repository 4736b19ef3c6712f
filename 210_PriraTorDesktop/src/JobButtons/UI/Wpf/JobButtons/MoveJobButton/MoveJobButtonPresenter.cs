/*
 * Drives a modal dialog for picking a new position for a job button. The constructor stores the
 * button's current number and the button count, and OnInitialise seeds the view model with both,
 * with the original and selected positions starting equal. Ok copies the chosen position into
 * SelectedButton and closes with a true dialog result. Cancel closes with false and leaves
 * SelectedButton at -1, so callers read it only after the dialog returns.
 */
using PriraTor.Core.Common;
using PriraTor.Desktop.UI.Wpf;
using PriraTor.UI.Wpf;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.JobButtons.UI.Wpf.JobButtons.MoveJobButton
{
    /// <summary>
    /// Presenter that handles the WPF window that is utilised to move a job button to
    /// another position.
    /// </summary>
    internal class MoveJobButtonPresenter : PresenterWindow<MoveJobButtonViewModel, MoveJobButtonView>
    {
        private readonly int _buttonNumber;
        private readonly int _buttonCount;
        private readonly IApplicationInfo _applicationInfo;
        private readonly ILogger _logger;

        /// <summary>
        /// Stays -1 unless Ok runs, including when the window is closed some other way.
        /// </summary>
        public int SelectedButton { get; private set; } = -1;

        public MoveJobButtonPresenter(
            int button_number,
            int button_count,
            IApplicationInfo application_info,
            IWindowPositioner window_positioner,
            ILogger logger)
            : base(window_positioner)
        {
            _buttonNumber = button_number;
            _buttonCount = button_count;
            _applicationInfo = application_info;
            _logger = logger;
        }

        /// <inheritdoc />
        protected override void OnInitialise()
        {
            // Starting the selection at the current number means confirming without changes
            // returns that same number, e.g. button 3 stays 3.
            ViewModel = new()
            {
                WindowTitle = GenerateWindowTitle(),
                SelectedButtonPosition = _buttonNumber,
                OriginalButtonPosition = _buttonNumber,
                ButtonCount = _buttonCount,
                Ok = Register(new DelegateCommand(Ok)),
                Cancel = Register(new DelegateCommand(Cancel)),
            };
        }

        /// <inheritdoc />
        protected override void OnAttachViewEvents()
        {
            WindowManagerDeprecated.AttachLoggerKeyBindings(View, _logger);
        }

        /// <inheritdoc />
        protected override void OnAttachViewModelEvents()
        {
        }

        private string GenerateWindowTitle()
        {
            return $"{_applicationInfo.ApplicationInstanceName} - Move Job Button";
        }

        private void Ok()
        {
            // Read from the view model before the window closes.
            this.SelectedButton = ViewModel.SelectedButtonPosition;
            View.DialogResult = true;
            View.Close();
        }

        private void Cancel()
        {
            View.DialogResult = false;
            View.Close();
        }

    }


}
