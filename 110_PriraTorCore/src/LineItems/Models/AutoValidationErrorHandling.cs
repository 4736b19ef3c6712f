// Enum the code uses and that the shipped files do not hold; its values are the ones the callers name.

namespace PriraTor.Core.LineItems.Models;

public enum AutoValidationErrorHandling
{
    Manual,
    AutoException,
}
