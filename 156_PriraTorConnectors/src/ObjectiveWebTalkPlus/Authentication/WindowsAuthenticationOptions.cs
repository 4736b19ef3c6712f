/*
 * Holds the domain, user name and password for Windows authentication and defines equality over
 * all three strings, so options that differ only in domain count as different.
 */
using System.Collections.Generic;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Authentication
{
    internal class WindowsAuthenticationOptions : IAuthenticationOptions
    {
        public string Domain { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }

        public override bool Equals(object obj)
        {
            return obj is WindowsAuthenticationOptions other &&
                   Domain == other.Domain &&
                   Username == other.Username &&
                   Password == other.Password;
        }

        /// <summary>
        /// Folds each string into the seed by multiply-and-add in unchecked arithmetic, so overflow
        /// wraps; null strings add zero, and the order domain, user name, password affects the
        /// result.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = -809443398;
                hashCode = hashCode * -1521134295 + System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(Domain);
                hashCode = hashCode * -1521134295 + System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(Username);
                hashCode = hashCode * -1521134295 + System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(Password);
                return hashCode;
            }
        }
    }
}
