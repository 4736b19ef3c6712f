// Enum the code uses and that the shipped files do not hold; its values are the ones the callers name.

namespace PriraTor.Core.Integrations;

public enum IntegrationActionResult
{
    Success,
    Okay,
    Error,
    UserAccepted,
    UserCancelled,
    Unauthorised,
}
