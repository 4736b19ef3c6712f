namespace PriraTor.Connectors.HPRecordsManager.Common;

/// <summary>
/// The database and impersonated login a pooled connection was opened with; two sets that match can share a connection.
/// </summary>
internal class ConnectionParameters
{
    public ConnectionParameters(string database_id, string impersonate_login)
    {
        DatabaseId = database_id;
        ImpersonateLogin = impersonate_login;
    }

    public string DatabaseId { get; }

    public string ImpersonateLogin { get; }

    /// <summary>Ids and logins compare ignoring case, as the client matches database ids; null never matches.</summary>
    public bool IsMatch(ConnectionParameters obj)
    {
        return obj != null &&
               string.Equals(obj.DatabaseId, DatabaseId, StringComparison.CurrentCultureIgnoreCase) &&
               string.Equals(obj.ImpersonateLogin ?? string.Empty, ImpersonateLogin ?? string.Empty, StringComparison.CurrentCultureIgnoreCase);
    }
}
