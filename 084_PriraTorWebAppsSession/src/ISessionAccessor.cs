/*
 * Gives consumers the current session without exposing how it is located.
 */
namespace PriraTor.WebApps.Session
{
    public interface ISessionAccessor
    {
        ISession Session { get; }
    }
}
