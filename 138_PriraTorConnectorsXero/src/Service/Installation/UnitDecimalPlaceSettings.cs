using PriraTor.Connectors.Sdk.Service;

namespace PriraTor.Connectors.Xero.Service.Installation;

/// <summary>The installation's unit decimal places setting: the one the service actions define (Service.Actions.UnitDecimalPlaces).</summary>
internal static class UnitDecimalPlaceSettings {
    internal static class UnitDecimalPlaces {
        public static void AddSetting(ISettings setting_definitions) => Actions.UnitDecimalPlaces.AddSetting(setting_definitions);

        public static int GetValue(ISettings settings) => Actions.UnitDecimalPlaces.GetValue(settings);
    }
}
