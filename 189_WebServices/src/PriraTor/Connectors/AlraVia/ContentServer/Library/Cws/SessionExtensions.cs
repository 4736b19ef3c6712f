/*
 * Moves the authentication token between the session's plain string and
 * ConvertableAuthenticationToken. Reading maps a null or empty string to a null object, so a null
 * check tells whether a usable token exists.
 */
namespace PriraTor.Connectors.AlraVia.ContentServer.Library.Cws
{
    internal static class SessionExtensions
    {
        public static void SetAuthenticationToken(this Session session, ConvertableAuthenticationToken authentication)
        {
            session.AuthenticationToken = authentication?.AuthenticationToken;
        }

        public static ConvertableAuthenticationToken GetAuthenticationToken(this Session session)
        {
            if (!string.IsNullOrEmpty(session.AuthenticationToken))
            {
                return new ConvertableAuthenticationToken { AuthenticationToken = session.AuthenticationToken };
            }

            return null;
        }
    }
}
