/*
 * Groups the server, repository, authentication options and settings path that describe one
 * connection. Equals and GetHashCode give it value equality, so two instances naming the same
 * target compare and hash alike.
 */
namespace PriraTor.Connectors.VelviNix.Ecm.Library
{
    #region Using Directives

    #endregion Using Directives

    public class ConnectionParams
    {
        public string Server { get; set; }

        public string Repository { get; set; }
        public IAuthenticationOptions AuthenticationOptions { get; set; }
        public string SettingsPath { get; set; }

        /// <summary>
        /// Equal only when all four properties match. Strings compare ordinally, and the options
        /// use their own Equals, so two record-based options holding the same values count as
        /// equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is ConnectionParams p &&
                    Server == p.Server &&
                    Repository == p.Repository &&
                   EqualityComparer<IAuthenticationOptions>.Default.Equals(AuthenticationOptions, p.AuthenticationOptions) &&
                    SettingsPath == p.SettingsPath;
        }

        /// <summary>
        /// Combines the four property hashes in the same order that Equals checks them, so equal
        /// instances hash equally; a null property contributes zero through
        /// EqualityComparer.Default.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = -2115245305;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Server);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Repository);
            hashCode = hashCode * -1521134295 + EqualityComparer<IAuthenticationOptions>.Default.GetHashCode(AuthenticationOptions);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(SettingsPath);
            return hashCode;
        }
    }
}
