/*
 * Defines three server states with fixed integer values, zero meaning OK.
 */
namespace PriraTor.AuthorityServer.Licensing.Controllers
{
    public enum ServerMode
    {
        OK = 0,
        FirstRun = 1,
        NeedsMigrate = 2
    }
}
