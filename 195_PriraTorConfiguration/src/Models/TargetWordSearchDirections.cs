using System;

namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// NearSearchTerm is 3, equal to RightOfSearchTerm combined with BelowSearchTerm.
    /// </summary>
    [Flags]
    public enum TargetWordSearchDirections
    {
        NoSearchDirection = 0,
        RightOfSearchTerm = 1,
        BelowSearchTerm = 2,
        NearSearchTerm = 3,
        LeftOfSearchTerm = 4,
        AboveSearchTerm = 8
    }
}
