/*
 * Settings for a single job button. DeepClone gives the copy its own Keystrokes list, so edits to
 * a clone's keystrokes do not reach the original. The other members are strings, enums or a bool,
 * and these are copied directly.
 */
using System.Collections.Generic;
using PriraTor.Drawing;

namespace PriraTor.Configuration.Models
{
    public sealed class JobButtonConfiguration
    {
        public JobButtonConfiguration DeepClone()
        {
            var result = (JobButtonConfiguration)MemberwiseClone();
            // The new list copies the int values. Because the setter is public, a null Keystrokes
            // would make this constructor throw.
            result.Keystrokes = new List<int>(Keystrokes);
            return result;
        }

        public JobButtonTypes ButtonType { get; set; }
        public string ButtonAlias { get; set; } = string.Empty;
        public string Colour { get; set; } = string.Empty;
        public string CommandAction { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public DocumentSources JobAction { get; set; }
        public List<int> Keystrokes { get; set; } = new List<int>();
        public string Name { get; set; } = string.Empty;
        public string ReferencedUid { get; set; } = string.Empty;
        public string ScanProfileName { get; set; } = string.Empty;
        public bool ShowFileCount { get; set; }
    }
}
