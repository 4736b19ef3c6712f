namespace PriraTor.Connectors.Paydock.UI.Views;

/// <summary>
/// The password dialog the secret key is entered through: MerchantWarrior's (229) PasswordView, the one copy.
/// </summary>
public class PasswordView : MerchantWarrior.UI.Views.PasswordView
{
}
