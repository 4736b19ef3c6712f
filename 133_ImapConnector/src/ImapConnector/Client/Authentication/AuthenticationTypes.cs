namespace ImapConnector.Client.Authentication
{
    /// <summary>How the connector signs in to the IMAP server: a user name and password, or an OAuth2 token.</summary>
    internal enum AuthenticationTypes
    {
        Login,
        OAuth
    }
}
