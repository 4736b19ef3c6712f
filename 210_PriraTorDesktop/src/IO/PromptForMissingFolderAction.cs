/*
 * Asks the user in a three-button dialog whether to create a missing folder, continue without it,
 * or cancel. Create passes the call to the wrapped handler and returns its result; the other
 * choices map to Skipped or Cancelled without touching the disk.
 */
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using Microsoft.Extensions.Logging;
using FluentResults;
using PriraTor.Desktop.UI.WinForms;

namespace PriraTor.Desktop.IO
{
    using static CustomMessageBox_Dialog;

    internal class PromptForMissingFolderAction : IMissingFolderAction
    {
        /// <summary>
        /// Values returned by the dialog for each button; the switch below maps them to results.
        /// </summary>
        private const int CREATE_FOLDER_CHOICE = 1;
        private const int CONTINUE_WITHOUT_CREATING_CHOICE = 2;
        private const int CANCEL_CHOICE = 0;

        private readonly IMissingFolderAction _createFolderAction;
        private readonly PriraTor.Core.Common.AppContext _appContext;
        private readonly System.Windows.Forms.IWin32Window _owner;
        private readonly ILogger _logger;

        public PromptForMissingFolderAction(IMissingFolderAction create_folder_action, PriraTor.Core.Common.AppContext app_context, System.Windows.Forms.IWin32Window owner, ILogger logger)
        {
            _createFolderAction = create_folder_action;
            _appContext = app_context;
            _owner = owner;
            _logger = logger;
        }

        public Result<FolderCreationResult> Handled(string folder_path, string path_type)
        {
            // The dialog is disposed when Handled returns, whichever choice was made.
            using (CustomMessageBox_Dialog messageBox = new CustomMessageBox_Dialog(_appContext, _logger))
            {
                var dialog_buttons = new List<CustomMessageBoxButton<int>>()
                {
                    new CustomMessageBoxButton<int>("Create Folder", CREATE_FOLDER_CHOICE, "", true),
                    new CustomMessageBoxButton<int>("Continue Without Creating", CONTINUE_WITHOUT_CREATING_CHOICE, "", true),
                    new CustomMessageBoxButton<int>("&Cancel", CANCEL_CHOICE, "", true)
                };

                var messageBoxMessage = path_type + " '" + folder_path + "' does not exist.\n\nCreate it?";

                switch (messageBox.ShowCustomMessageBoxDialog<int>(_owner, messageBoxMessage, dialog_buttons, CustomMessageBoxIcons.Question, CANCEL_CHOICE, CONTINUE_WITHOUT_CREATING_CHOICE, "Create Folder?"))
                {
                    case CREATE_FOLDER_CHOICE:
                        // Failures from the wrapped handler are returned unchanged, so the caller
                        // decides how to report them.
                        return _createFolderAction.Handled(folder_path, path_type);
                    case CONTINUE_WITHOUT_CREATING_CHOICE:
                        return FolderCreationResult.Skipped;
                    // Cancel, and any value other than the two handled choices, yields Cancelled.
                    default:
                        return FolderCreationResult.Cancelled;
                }
            }
        }
    }
}
