namespace PriraTor.Connectors.Smtp.Library;

/// <summary>
/// Defines the SMTP security transport types, available with the underlying Chilkat framework
/// </summary>
internal enum SecurityTypes
{
    /// <summary>
    /// No transport security
    /// </summary>
    None,

    /// <summary>
    /// Use the STARTTLS command to switch from an un-encrypted connection to a TLS encrypted connection on the same socket
    /// TCP port. This is the preferred method when there is a choice between use of SSL and STARTTLS.
    /// </summary>
    ExplicitSslTls,

    /// <summary>
    /// The client assumes that the server supports SSL/TLS and will begin the SSL/TLS handshake with the server
    /// immediately after the TCP connection is established. This method is deprecated in favor of explicit TLS
    /// </summary>
    ImplicitSslTls
}
