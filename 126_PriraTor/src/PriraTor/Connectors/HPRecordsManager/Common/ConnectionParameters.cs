namespace PriraTor.Connectors.HPRecordsManager.Common
{
    /// <summary>
    /// What a connection is opened with; two connections with equal parameters can stand in for each other in the pool.
    /// </summary>
    internal sealed record ConnectionParameters(string DatabaseId, string ImpersonateLogin);
}
