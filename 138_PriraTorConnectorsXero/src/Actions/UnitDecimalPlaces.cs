using PriraTor.WebApps.Connectors.Sdk;

namespace PriraTor.Connectors.Xero.Actions;

/// <summary>
/// The "Unit Decimal Places" list setting (2 or 4, default 2) of the web app's actions: the setting the service
/// actions' UnitDecimalPlaces defines, on the web connector SDK's settings.
/// </summary>
internal static class UnitDecimalPlaces {
    private const string SETTING_ID = "UnitDecimalPlaces";

    private static readonly string[] OPTIONS = ["2", "4"];

    public static void AddSetting(ISettings setting_definitions) =>
        setting_definitions.AddListSetting(SETTING_ID, "Unit Decimal Places",
            "The number of decimal places the unit amount will be rounded to. Default is two decimal places.", "2", OPTIONS);

    public static int GetValue(ISettings settings) => int.Parse(settings[SETTING_ID].Value);
}
