namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Authentication
{
    /// <summary>The options of one authentication type (basic, OpenID Connect, Windows).</summary>
    internal interface IAuthenticationOptions
    {
    }

    /// <summary>The connection settings, parsed: the server, how to sign in, and the certificate setting.</summary>
    internal class ConnectionOptions
    {
        public Uri ServerUrl { get; set; }
        public AuthenticationTypes AuthenticationType { get; set; }
        public IAuthenticationOptions? AuthenticationOptions { get; set; }
        public bool IgnoreSslCertificateErrors { get; set; }
    }
}
