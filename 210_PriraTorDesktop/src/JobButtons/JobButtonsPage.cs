/*
 * Holds one job button page: its number, its colour and its columns of buttons, each button
 * wrapping a configuration model. Buttons flattens the columns in column order, which matches how
 * the manager numbers and saves buttons.
 */
using PriraTor.Configuration.Models;
using ButtonTypes = PriraTor.Configuration.Models.JobButtonTypes;

namespace PriraTor.Desktop.JobButtons
{
    internal class JobButtonsPage : IDeepCloneable<JobButtonsPage>
    {
        public int PageNumber { get; init; }

        public required string BackgroundColour { get; set; }

        public required List<JobButtonsPageColumn> Columns { get; set; }

        public IEnumerable<JobButtonsPageButton> Buttons => Columns.SelectMany(column => column.Buttons);

        public JobButtonsPage DeepClone()
        {
            var result = MemberwiseClone() as JobButtonsPage;
            result.Columns = Columns.Select(column => column.DeepClone()).ToList();
            return result;
        }
    }

    internal class JobButtonsPageButton : IDeepCloneable<JobButtonsPageButton>
    {
        public int ButtonNumber { get; init; }

        public required JobButtonConfiguration Model { get; set; }

        public bool IsAssigned => Model?.ButtonType != ButtonTypes.unassigned;

        public JobButtonsPageButton DeepClone()
        {
            var result = MemberwiseClone() as JobButtonsPageButton;
            // The model is cloned as well, so editing a button on a cloned page leaves the
            // original configuration object unchanged.
            result.Model = Model.DeepClone();
            return result;
        }
    }
}
