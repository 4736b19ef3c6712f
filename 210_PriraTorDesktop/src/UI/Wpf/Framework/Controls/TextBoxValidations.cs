// Written for the build: the input rule a WPF text box applies, which the integration settings screens map from
// PriraTor.Core.Common.TextBoxValidations (IntegrationSettingsPresenter.ConvertTextValidationEnum). Its namespace is
// the WPF framework's (lib/PriraTor.UI.Wpf.Framework); kept here, its only user.
namespace PriraTor.UI.Wpf.Framework.Controls;

public enum TextBoxValidations
{
    None,
    AlphaNumeric,
    Numeric,
    Uppercase,
    Lowercase,
}
