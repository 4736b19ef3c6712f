// Enum the code uses and that the shipped files do not hold; its values are the ones the callers name.

namespace PriraTor.Core.LineItems;

public enum CellSearchType
{
    None,
    List,
    Browse,

    // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
    Lookup = List,
    Numeric = 3,
    Text = 4,
}
