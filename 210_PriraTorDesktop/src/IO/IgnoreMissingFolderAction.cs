/*
 * Creates nothing and reports Skipped for every path; its one shared instance carries no state.
 */
using PriraTor.Core.Abstractions;
using FluentResults;

namespace PriraTor.Desktop.IO
{
    internal class IgnoreMissingFolderAction : IMissingFolderAction
    {
        public static IgnoreMissingFolderAction Instance { get; } = new IgnoreMissingFolderAction();

        public Result<FolderCreationResult> Handled(string folder_path, string path_type)
        {
            return FolderCreationResult.Skipped;
        }
    }
}
