/*
 * Wraps the prompting handler so that once the user picks Skipped, later missing folders handled
 * by this instance are skipped without asking again.
 */
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using FluentResults;

namespace PriraTor.Desktop.IO
{
    internal class PromptForMissingFolderSkipOnceAction : IMissingFolderAction
    {
        private static readonly IMissingFolderAction _skipAction = IgnoreMissingFolderAction.Instance;

        /// <summary>
        /// This flag belongs to this instance, so each new instance starts out prompting again.
        /// </summary>
        private bool _skipRequested;

        private readonly IMissingFolderAction _action;

        public PromptForMissingFolderSkipOnceAction(PromptForMissingFolderAction action)
        {
            _action = action;
        }

        public Result<FolderCreationResult> Handled(string folder_path, string path_type)
        {
            // Once the flag is set, calls go to the ignore handler, which always returns Skipped,
            // so the flag stays set.
            var result = (_skipRequested ? _skipAction : _action).Handled(folder_path, path_type);

            if (result.IsSuccess && (result.Value == FolderCreationResult.Skipped))
            {
                _skipRequested = true;
            }

            return result;
        }
    }
}
