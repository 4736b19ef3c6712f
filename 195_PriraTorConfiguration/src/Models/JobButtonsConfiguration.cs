/*
 * Layout and content of the job-button pages. DeepClone clones each button through its own
 * DeepClone and copies every string list, so a clone can be edited without changing the original's
 * buttons or lists.
 */
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Configuration.Models
{
    public sealed class JobButtonsConfiguration
    {
        public JobButtonsConfiguration DeepClone()
        {
            // MemberwiseClone copies the scalar settings. Meta is not reassigned afterwards, so
            // the clone refers to the same PrimaryMetaSettings object as the original.
            var result = (JobButtonsConfiguration)MemberwiseClone();
            // Each button goes through JobButtonConfiguration.DeepClone, so the buttons' keystroke
            // lists are not shared either. The button order is preserved, and a null entry would
            // throw here.
            result.Buttons = Buttons.Select(b => b.DeepClone()).ToList();
            // Each string list is copied element by element. Strings are immutable, so the new
            // lists are fully independent of the original ones.
            result.ColourPickerColours = new List<string>(ColourPickerColours);
            result.ColumnLogoPaths = new List<string>(ColumnLogoPaths);
            result.ColumnNames = new List<string>(ColumnNames);
            result.PageColours = new List<string>(PageColours);
            return result;
        }

        public int ButtonFontSize { get; set; } = 11;
        public int ButtonsPerPage { get; set; } = 14;
        public int ButtonUpdateSeconds { get; set; } = 60;
        public List<JobButtonConfiguration> Buttons { get; set; } = new List<JobButtonConfiguration>();
        public List<string> ColourPickerColours { get; set; } = new List<string>();
        public List<string> ColumnLogoPaths { get; set; } = new List<string>();
        public List<string> ColumnNames { get; set; } = new List<string>();
        public int ColumnsPerPage { get; set; } = 2;
        public string CommonHeaderLogoPath { get; set; } = string.Empty;
        public int JobButtonIndex { get; set; }
        public int JobButtonPage { get; set; }
        public bool MoveToNextJobButton { get; set; }
        public bool ShowInitialScanForm { get; set; }
        public bool UseJobButtonMenuPage { get; set; }
        public List<string> PageColours { get; set; } = new List<string>();
        public PrimaryMetaSettings Meta { get; set; } = new PrimaryMetaSettings();
    }
}
