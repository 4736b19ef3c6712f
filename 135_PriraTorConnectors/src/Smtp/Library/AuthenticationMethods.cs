namespace PriraTor.Connectors.Smtp.Library;

/// <summary>
/// Defines the available options for SMTP authentication mechanisms
/// </summary>
internal enum AuthenticationMethods
{
	/// <summary>
	/// No authentication method
	/// </summary>
	None,

	/// <summary>
	/// Auto-detect the authentication method
	/// </summary>
	AutoDetect,

	/// <summary>
	/// Username and password, with under-specified SASL-LOGIN encoded (as opposed to RFC2554 standard LOGIN authentication)
	/// </summary>
	Login,

	/// <summary>
	/// Plain text username + password SASL authentication (must immediately precede with StartTLS to avoid exposing password in network traffic)
	/// </summary>
	Plain,

	/// <summary>
	/// Challenge password, using HMAC-MD5 to return a hashed challenge response
	/// </summary>
	CramMD5,

	/// <summary>
	/// NT Lan Manager authentication
	/// </summary>
	Ntlm
}
