using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using FluentResults;

namespace PriraTor.Desktop.IO
{
    /// <summary>
    /// After the first Skipped result, every later missing folder is skipped without a prompt.
    /// </summary>
    internal class PromptForMissingFolderSkipOnceAction : IMissingFolderAction
    {
        private static readonly IMissingFolderAction _skipAction = IgnoreMissingFolderAction.Instance;

        /// <summary>
        /// This flag is static, so it is shared by every instance for the life of the process and
        /// is never reset here.
        /// </summary>
        private static bool _skipRequested;

        private readonly IMissingFolderAction _action;

        public PromptForMissingFolderSkipOnceAction(PromptForMissingFolderAction action)
        {
            _action = action;
        }

        public Result<FolderCreationResult> Handled(string folder_path, string path_type)
        {
            // Once the flag is set, the prompt is bypassed entirely, so Created and Cancelled can
            // no longer occur.
            var result = (_skipRequested ? _skipAction : _action).Handled(folder_path, path_type);

            if (result.IsSuccess && (result.Value == FolderCreationResult.Skipped))
            {
                _skipRequested = true;
            }

            return result;
        }
    }
}
