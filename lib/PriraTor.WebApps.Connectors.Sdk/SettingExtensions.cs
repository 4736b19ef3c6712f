using System.Globalization;

namespace PriraTor.WebApps.Connectors.Sdk.Extensions
{
    /// <summary>
    /// Reading a setting's value as a number, as the Xero connector's web search (138 Actions/Search.cs) does.
    /// </summary>
    public static class SettingExtensions
    {
        /// <summary>The value as an integer; default_value where it is empty or no integer.</summary>
        public static int ValueAsInt32(this ISetting setting, int default_value = 0) =>
            int.TryParse(setting.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : default_value;
    }
}
