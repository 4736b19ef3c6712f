/*
 * Validates a profile's name and gives an error message through the out parameter.
 */
namespace PriraTor.Desktop.UI.Wpf.Options
{
    internal interface IConnectionProfileNameValidator
    {
        bool Validate(ConnectionProfilePresenter profile, out string error_message);
    }
}
