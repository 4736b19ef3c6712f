namespace PriraTor.Discovery;

/// <summary>
/// Up yields matches from the end of the text backwards.
/// </summary>
public enum SearchDirections { Up, Down,

    // Names used by callers in other files; an alias only where the name says the same member.
    BottomToTop, TopToBottom, BottomUp, TopDown,
    // Names Core (110) uses; new members.
    Vertical = 6,
}
