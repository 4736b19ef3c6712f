/*
 * Sets the gmtOffset and userToImpersonate headers on a ServiceStack JsonHttpClient, updating an
 * existing entry rather than adding another.
 */
using ServiceStack;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Library
{
    internal static class JsonHttpClientExtensions
    {
        public static void SetGmtOffSet(this JsonHttpClient client, int offset)
        {
            // Checking first means repeated calls replace the value instead of adding the header
            // name a second time.
            if (client.Headers["gmtOffset"] != null)
                client.Headers["gmtOffset"] = offset.ToString();
            else
                client.Headers.Add("gmtOffset", offset.ToString());
        }

        public static void SetUserToImpersonate(this JsonHttpClient client, string userToImpersonate)
        {
            if (client.Headers["userToImpersonate"] != null)
                client.Headers["userToImpersonate"] = userToImpersonate;
            else
                client.Headers.Add("userToImpersonate", userToImpersonate);
        }
    }
}
