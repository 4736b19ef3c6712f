namespace PriraTor.WebApps.Connectors.Sdk
{
    /// <summary>
    /// Supplies the IContext of the running operation to services resolved from the connector's
    /// container.
    /// </summary>
    public interface IContextAccessor
    {
        IContext Context { get; }
    }
}
