// Enum the code uses and that the shipped files do not hold; its values are the ones the callers name.

namespace PriraTor.Core.LineItems;

[Flags]
public enum CellValidationErrors
{
    None = 0,
    ComputeFailed = 1,
    FailedInputRegex = 2,
    FailedOutputRegex = 4,
    FailedInputValidation = 8,
    FailedOutputValidation = 16,
    LowOcrConfidence = 32,
    NeedsValidating = 64,
    QueryFailed = 128,
    ValueNotInLookup = 256,
    AllErrors = ComputeFailed | FailedInputRegex | FailedOutputRegex | FailedInputValidation | FailedOutputValidation | LowOcrConfidence | NeedsValidating | QueryFailed | ValueNotInLookup,

    // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
    Formula = ComputeFailed,
    LowConfidence = LowOcrConfidence,
}
