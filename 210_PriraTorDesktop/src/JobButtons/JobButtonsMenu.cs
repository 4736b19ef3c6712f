/*
 * Holds the menu page model: a background colour plus columns of buttons, each button standing for
 * one job button page with its number, title, colour and enabled state. DeepClone on the menu and
 * on each column rebuilds the lists, so a clone shares no list with the original.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.JobButtons
{
    internal class JobButtonsMenu : IDeepCloneable<JobButtonsMenu>
    {
        public JobButtonsMenu DeepClone()
        {
            var result = MemberwiseClone() as JobButtonsMenu;
            result.Columns = Columns.Select(column => column.DeepClone()).ToList();
            return result;
        }

        public string BackgroundColour { get; set; } = string.Empty;

        public List<JobButtonsMenuColumn> Columns { get; set; } = new();
    }

    internal class JobButtonsMenuButton : IDeepCloneable<JobButtonsMenuButton>
    {
        public required int ButtonNumber { get; init; }

        public string Title { get; set; } = string.Empty;

        public bool Enabled { get; set; }

        public required string Colour { get; init; }

        /// <summary>
        /// A shallow copy is enough because every member is a value or a string.
        /// </summary>
        public JobButtonsMenuButton DeepClone()
        {
            return MemberwiseClone() as JobButtonsMenuButton;
        }
    }

    internal class JobButtonsMenuColumn : IDeepCloneable<JobButtonsMenuColumn>
    {
        public required List<JobButtonsMenuButton> Buttons { get; set; }

        public JobButtonsMenuColumn DeepClone()
        {
            var result = MemberwiseClone() as JobButtonsMenuColumn;
            result.Buttons = Buttons.Select(button => button.DeepClone()).ToList();
            return result;
        }
    }

}
