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

    // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
    Failed = Error,
}
