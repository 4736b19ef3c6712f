// Enum the code uses and that the shipped files do not hold; its values are the ones the callers name.

namespace PriraTor.Core.LineItems;

[Flags]
public enum CellValueSourceTypes
{
    None = 0,
    OcrText = 1,
    ComputedText = 2,
    UserEntered = 4,
    Any = OcrText | ComputedText | UserEntered,

    // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
    Manual = UserEntered,
    UserEdition = UserEntered,
}
