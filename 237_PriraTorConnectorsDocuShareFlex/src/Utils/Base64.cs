using System.Text;

namespace PriraTor.Connectors.DocuShare.Flex.Utils.Common;

/// <summary>
/// Base64 of a text's UTF-8 bytes (the Basic authorisation header, LoginAuthenticationHandler).
/// </summary>
internal static class Base64
{
    public static string Base64Encode(string plain_text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(plain_text));
}
