// Written for the build: the login dialog service where no user can be asked (the service, connection tests): it never gives credentials.
namespace PriraTor.Connectors.VelviNix.Ecm.Library;

public class NullLoginDialogService : ILoginDialogService
{
    public (bool success, string username, string password) ShowDialog() => (false, null, null);
}
