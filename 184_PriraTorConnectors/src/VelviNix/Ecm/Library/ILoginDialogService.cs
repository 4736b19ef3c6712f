/*
 * Asks for credentials and returns a success flag with the username and password.
 */
namespace PriraTor.Connectors.VelviNix.Ecm.Library;

public interface ILoginDialogService
{
    (bool success, string username, string password) ShowDialog();
}
