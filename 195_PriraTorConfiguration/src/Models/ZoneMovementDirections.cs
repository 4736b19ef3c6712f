using System;

namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// BothDirections is 3, equal to Horizontal and Vertical combined.
    /// </summary>
    [Flags]
    public enum ZoneMovementDirections
    {
        DirectionNone = 0,
        HorizontalDirection = 1,
        VerticalDirection = 2,
        BothDirections = 3,
        // Names Core (110) uses; new members.
        Horizontal = HorizontalDirection,
        Vertical = VerticalDirection,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        AllowHorizontalMove = HorizontalDirection,
        AllowVerticalMove = VerticalDirection,
        NoMove = DirectionNone,
    }
}
