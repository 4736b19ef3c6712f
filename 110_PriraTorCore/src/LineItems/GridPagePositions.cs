// Enum the code uses and that the shipped files do not hold; its values are the ones the callers name.

namespace PriraTor.Core.LineItems;

[Flags]
public enum GridPagePositions
{
    None = 0,
    First = 1,
    Middle = 2,
    Last = 4,
}
