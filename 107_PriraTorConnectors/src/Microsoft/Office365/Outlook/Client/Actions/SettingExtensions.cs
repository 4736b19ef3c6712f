using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Extensions;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.Client.Actions
{
    /// <summary>
    /// ValueAsInt32 in the form EmailRedirector calls it, naming its default defaultValue.
    /// </summary>
    internal static class SettingExtensions
    {
        public static int ValueAsInt32(this ISettingBase setting, int defaultValue)
            => setting.ValueAsInt32(fallback_value: defaultValue);
    }
}
