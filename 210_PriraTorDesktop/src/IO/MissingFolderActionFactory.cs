/*
 * Builds the missing-folder handlers. The silent one creates folders directly, and the prompting
 * one asks the user in a dialog owned by the given window.
 */
using PriraTor.Core.Common;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.IO
{
    internal class MissingFolderActionFactory
    {
        private readonly PriraTor.Core.Common.AppContext _appContext;
        private readonly System.Windows.Forms.IWin32Window _ownerWindow;
        private readonly ILogger _logger;

        public MissingFolderActionFactory(PriraTor.Core.Common.AppContext app_context, System.Windows.Forms.IWin32Window owner_window, ILogger logger)
        {
            _appContext = app_context;
            _ownerWindow = owner_window;
            _logger = logger;
        }

        public IMissingFolderAction CreateSilent()
        {
            return CreateMissingFolderAction.Instance;
        }

        public IMissingFolderAction CreatePrompt()
        {
            // A new wrapper is built on each call, so a Continue choice stops prompts only for the
            // handler returned here.
            return new PromptForMissingFolderSkipOnceAction(
                        new PromptForMissingFolderAction(CreateMissingFolderAction.Instance, _appContext, _ownerWindow, _logger));
        }
    }
}
