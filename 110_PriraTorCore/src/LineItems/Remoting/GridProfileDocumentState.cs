// Enum the code uses and that the shipped files do not hold; its values are the ones the callers name.

namespace PriraTor.Core.LineItems.Remoting;

public enum GridProfileDocumentState
{
    Unmodified,
    Added,
    Modified,
    Deleted,
    Detached,
}
