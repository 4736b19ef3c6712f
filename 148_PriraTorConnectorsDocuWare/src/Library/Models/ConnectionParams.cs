namespace PriraTor.Connectors.DocuWare.Library.Models;

/// <summary>
/// How the client signs in to the DocuWare platform.
/// </summary>
internal enum AuthMethods
{
    Credentials,
    WindowsAuthentication
}

/// <summary>
/// The connection settings the client signs in with.
/// </summary>
internal class ConnectionParams
{
    public string ServiceUrl { get; set; } = "";
    public string Username { get; set; } = "";
    public string Password { get; set; } = "";
    public string Organisation { get; set; } = "";
    public AuthMethods AuthMethod { get; set; } = AuthMethods.Credentials;
}
