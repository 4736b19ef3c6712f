/*
 * Exposes the application name, user name and log time, all as strings.
 */
namespace PriraTor.Desktop.Logging.UI.Logger
{
    internal interface ILoggedApplicationInfoQuery
    {
        string ApplicationName { get; }

        string UserName { get; }

        string LogTime { get; }

    }
}
