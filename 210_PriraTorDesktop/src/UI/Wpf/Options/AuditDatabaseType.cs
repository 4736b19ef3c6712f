/*
 * Audit database location: Local is explicitly 0, Network is 1.
 */
namespace PriraTor.Desktop.UI.Wpf.Options
{
    internal enum AuditDatabaseType
    {
        Local = 0,
        Network,
    }
}
