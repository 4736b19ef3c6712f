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
        AboveSearchTerm = 8,

        // Names used by callers in other files; an alias only where the name says the same member.
        Above = AboveSearchTerm,
        After = 9,
        Before = 10,
        Below = BelowSearchTerm,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Down = BelowSearchTerm,
        Left = LeftOfSearchTerm,
        None = NoSearchDirection,
        Right = RightOfSearchTerm,
        Up = AboveSearchTerm,
    }
}
