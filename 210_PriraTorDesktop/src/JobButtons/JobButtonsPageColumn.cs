/*
 * Represents one named column of job buttons with an optional image path. DeepClone copies the
 * scalar properties memberwise, then gives the copy a new list of cloned buttons, so editing the
 * clone's buttons leaves the source column unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.JobButtons;

class JobButtonsPageColumn : IDeepCloneable<JobButtonsPageColumn>
{
    public required string Name { get; set; }
    public string ImagePath { get; set; } = string.Empty;
    public required List<JobButtonsPageButton> Buttons { get; set; }

    public JobButtonsPageColumn DeepClone()
    {
        var result = (MemberwiseClone() as JobButtonsPageColumn)!;
        result.Buttons = [.. Buttons.Select(button => button.DeepClone())];
        return result;
    }
}
