/*
 * Turns the text of the SMTP connection settings into a ConnectionSettings. The name constants key
 * the settings, the choice arrays list what a setting may hold, and Parse runs each value through
 * its matching parser, so the arrays' texts and the switch cases must stay spelled alike.
 */
namespace PriraTor.Connectors.Smtp.Library;

/// <summary>
/// The connection settings both connectors define, their choices as the application's system values
/// write them (Smtp.SecurityType, Smtp.AuthenticationMethod), and how the settings become a
/// ConnectionSettings.
/// </summary>
internal static class ConnectionSettingNames
{
	public const string USE_GLOBAL_SETTINGS = "UseGlobalSmtpSettings";
	public const string SERVER = "Server";
	public const string PORT = "Port";
	public const string SECURITY_TYPE = "SecurityType";
	public const string AUTHENTICATION_METHOD = "AuthenticationMethod";
	public const string USERNAME = "Username";
	public const string PASSWORD = "Password";

	/// <summary>
	/// Each entry other than "None" must match a case in ParseSecurityType; "None", null and any
	/// unknown text all fall to SecurityTypes.None.
	/// </summary>
	public static readonly string[] SECURITY_TYPES = ["None", "Explicit SSL/TLS", "Implicit SSL/TLS"];
	public static readonly string[] AUTHENTICATION_METHODS = ["None", "Auto", "Login", "Plain", "CRAM-MD5", "NTLM"];

	public static SecurityTypes ParseSecurityType(string? value) => value switch
	{
		"Explicit SSL/TLS" => SecurityTypes.ExplicitSslTls,
		"Implicit SSL/TLS" => SecurityTypes.ImplicitSslTls,
		_ => SecurityTypes.None
	};

	/// <summary>
	/// Matching is exact and case-sensitive, so "cram-md5" gives None, not CramMD5; null or unknown
	/// text also gives None rather than AutoDetect.
	/// </summary>
	public static AuthenticationMethods ParseAuthenticationMethod(string? value) => value switch
	{
		"Auto" => AuthenticationMethods.AutoDetect,
		"Login" => AuthenticationMethods.Login,
		"Plain" => AuthenticationMethods.Plain,
		"CRAM-MD5" => AuthenticationMethods.CramMD5,
		"NTLM" => AuthenticationMethods.Ntlm,
		_ => AuthenticationMethods.None
	};

	/// <summary>
	/// An empty or unreadable port is the SMTP port 25.
	/// </summary>
	public static ConnectionSettings Parse(string? server, string? port, string? security_type, string? authentication_method,
	                                       string? username, string? password) => new()
	{
		Server = server ?? string.Empty,
		Port = int.TryParse(port, out var port_number) ? port_number : 25,
		SecurityType = ParseSecurityType(security_type),
		AuthMethod = ParseAuthenticationMethod(authentication_method),
		Username = username ?? string.Empty,
		Password = password ?? string.Empty
	};
}
