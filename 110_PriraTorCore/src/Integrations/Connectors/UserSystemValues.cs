/*
 * Resolves the two exact, case-sensitive "CurrentUser.*" names to the current user's name or
 * password from the app context, returning true. Any other name gives null and false.
 */
using PriraTor.Core.Common;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Integrations.Connectors;

/// <summary>
/// An static class enapsulating system values for User target integrations
/// </summary>
internal static class UserSystemValues
{
    public const string USERNAME = "CurrentUser.Name";
    public const string PASSWORD = "CurrentUser.Password";

    public static bool TryGetValue(AppContext app_context, string name, out string? value)
    {
        switch (name)
        {
            case USERNAME:
                value = app_context.CurrentUser.Name;
                return true;

            case PASSWORD:
                value = app_context.CurrentUser.Password;
                return true;
        }

        // The value is still set here because the out parameter must be assigned.
        value = null;
        return false;
    }

}
