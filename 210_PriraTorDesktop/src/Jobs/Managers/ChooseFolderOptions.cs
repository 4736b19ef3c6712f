/*
 * Property bag with no logic, holding a parent path, a file type filter, a subfolder inclusion
 * flag and the selected dialog tab.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.Jobs.Managers
{
    internal class ChooseFolderOptions
    {
        public string FileTypes { get; set; }

        public bool IncludeAllSubfolders { get; set; }

        public string ParentPath { get; set; }
        public ChooseSubfolderDialogTabs SelectedTab { get; set; }
    }
}
