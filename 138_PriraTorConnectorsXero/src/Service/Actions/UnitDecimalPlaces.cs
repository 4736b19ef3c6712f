using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.Service;

namespace PriraTor.Connectors.Xero.Service.Actions;

/// <summary>
/// Defines and reads the list setting that picks two or four decimal places for unit amounts.
/// </summary>
internal static class UnitDecimalPlaces {
    private const string SETTING_ID = "UnitDecimalPlaces";

    /// <summary>
    /// The number of decimal places the unit amount will be rounded to.
    /// Defaults to two decimal places.
    /// </summary>
    private static readonly string[] OPTIONS = [
        "2",
        "4"
    ];

    /// <summary>
    /// Registers the setting with "2" as its default, which must stay one of OPTIONS.
    /// </summary>
    public static void AddSetting(ISettings setting_definitions) {
        setting_definitions.AddListSetting(
            SETTING_ID,
            "Unit Decimal Places",
            "The number of decimal places the unit amount will be rounded to. Default is two decimal places.",
            "2",
            OPTIONS
        );
    }

    /// <summary>
    /// Parses the stored choice as an integer; with the fixed option list the result is 2 or 4.
    /// </summary>
    public static int GetValue(ISettings settings) {
        return settings[SETTING_ID].ValueAsInt32();
    }
}
