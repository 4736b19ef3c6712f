using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.WebApps.Connectors.Sdk
{
    public interface ISetting : ISettingBase
    {
        SettingEditors SettingEditor { get; }

        TextBoxValidations TextBoxValidation { get; }

        /// <summary>
        /// The values a checkbox setting takes when ticked and when not.
        /// </summary>
        string CheckedValue { get; }

        string UncheckedValue { get; }
    }
}
