/*
 * Maps the fixed "Smtp.*" names to text read from the application configuration, so that a caller
 * can resolve an SMTP system value by name. TryGetValue switches on the exact name; for each of
 * the nine known names it sets the value and returns true, and for any other name it returns null
 * and false. Settings that are not already strings become text through ToString or the private
 * converters, which turn the two enums into display labels and the boolean into lowercase "true"
 * or "false".
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Integrations.Connectors;

/// <summary>
/// An static class enapsulating system values for Smtp target integrations
/// </summary>
internal static class SmtpSystemValues
{
    public const string HOST = "Smtp.Host";
    public const string PORT = "Smtp.Port";
    public const string SECURITY_TYPE = "Smtp.SecurityType";
    public const string AUTHENTICATION_METHOD = "Smtp.AuthenticationMethod";
    public const string USERNAME = "Smtp.Username";
    public const string PASSWORD = "Smtp.Password";
    public const string SENDERS_NAME = "Smtp.SendersName";
    public const string REPLY_ADDRESS = "Smtp.ReplyAddress";
    public const string RETURN_RECEIPT = "Smtp.ReturnReceipt";

    public static bool TryGetValue(AppContext app_context, string name, out string? value)
    {
        // A switch on a string compares ordinally and is case-sensitive, so "smtp.host" matches no
        // case and falls through to the false result.
        switch (name)
        {
            case HOST:
                value = app_context.AppConfig.SmtpHost;
                return true;

            case PORT:
                // The port becomes its ToString text, so a configured 587 is returned as "587".
                value = app_context.AppConfig.SmtpPort.ToString();
                return true;

            case SECURITY_TYPE:
                value = ConvertSecurityTypeToString(app_context.AppConfig.SmtpSecurityType);
                return true;

            case AUTHENTICATION_METHOD:
                value = ConvertAuthenticationMethodToString(app_context.AppConfig.SmtpAuthMethod);
                return true;

            case USERNAME:
                value = app_context.AppConfig.SmtpLogin;
                return true;

            case PASSWORD:
                // Like the other cases, this returns true even when the configured value is null
                // or empty. True means that the name was recognised, not that a value was set.
                value = (string)app_context.AppConfig.SmtpPassword;
                return true;

            case SENDERS_NAME:
                value = app_context.AppConfig.SmtpSendersName;
                return true;

            case REPLY_ADDRESS:
                value = app_context.AppConfig.SmtpReplyAddress;
                return true;

            case RETURN_RECEIPT:
                value = ConvertBooleanToString(app_context.AppConfig.SmtpReturnReceipt);
                return true;
        }

        // The out parameter must be assigned on every path, so unknown names leave it null.
        value = null;
        return false;
    }

    #region Private Methods

    /// <summary>
    /// Converts an EmailSecurityTypes value to a string
    /// </summary>
    /// <param name="security_type">The security type</param>
    /// <returns>The security type as a string</returns>
    private static string ConvertSecurityTypeToString(EmailSecurityTypes security_type)
    {
        // Only the two explicit modes get their own labels. Every other value, including one
        // outside the enum, falls to "None".
        return security_type switch
        {
            EmailSecurityTypes.SSL_TLS_Explicit => "Explicit SSL/TLS",
            EmailSecurityTypes.SSL_TLS_Implicit => "Implicit SSL/TLS",
            _ => "None",
        };
    }

    /// <summary>
    /// Converts an EmailAuthMethods value to a string
    /// </summary>
    /// <param name="auth_method">The authentication method</param>
    /// <returns>The authentication method as a string</returns>
    private static string ConvertAuthenticationMethodToString(EmailAuthMethods auth_method)
    {
        // For example, CramMD5 yields "CRAM-MD5". Any value not listed here is reported as "None".
        return auth_method switch
        {
            EmailAuthMethods.Auto => "Auto",
            EmailAuthMethods.CramMD5 => "CRAM-MD5",
            EmailAuthMethods.Login => "Login",
            EmailAuthMethods.NTLM => "NTLM",
            EmailAuthMethods.Plain => "Plain",
            _ => "None",
        };
    }

    /// <summary>
    /// Converts an bool value to a string
    /// </summary>
    /// <param name="value">The value</param>
    /// <returns>the value as a string</returns>
    private static string ConvertBooleanToString(bool value)
    {
        // TrueString is "True", and lowering it gives "true", while false gives "false"; neither
        // word contains a letter that is affected by culture-specific casing.
        return (value ? bool.TrueString : bool.FalseString).ToLower();
    }

    #endregion
}
