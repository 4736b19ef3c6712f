namespace PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections
{
    /// <summary>
    /// Marks an external connection that the site provides itself rather than one an administrator
    /// added.
    /// </summary>
    public interface IBuiltInSetting
    {
    }
}
