// Enum the code uses and that the shipped files do not hold; its values are the ones the callers name.

namespace PriraTor.Core.Integrations.Plugins;

public enum PluginActionResult
{
    Error,
    UserAccepted,
    UserCancelled,

    // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
    Cancelled = UserCancelled,
    Success = UserAccepted,
}
