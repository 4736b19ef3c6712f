/*
 * Carries folder-choice settings: a required parent path and file-type filter, a subfolder flag,
 * and the selected dialog tab.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.Jobs.Input

{
    internal class ChooseFolderOptions
    {
        public required string FileTypes { get; init; }
        public bool IncludeAllSubfolders { get; init; }
        public required string ParentPath { get; init; }
        public ChooseSubfolderDialogTabs SelectedTab { get; set; }
    }
}
