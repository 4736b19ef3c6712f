/*
 * Holds a user name and password for basic authentication and gives them value equality, so two
 * instances with the same two strings compare equal and hash alike.
 */
namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Authentication
{
    internal class BasicAuthenticationOptions : IAuthenticationOptions
    {
        public string Username { get; set; }
        public string Password { get; set; }

        public override bool Equals(object obj)
        {
            return obj is BasicAuthenticationOptions other &&
                   Username == other.Username &&
                   Password == other.Password;
        }

        /// <summary>
        /// Folds both strings into a seed by multiply-and-add in unchecked arithmetic, so overflow
        /// wraps instead of throwing; a null string adds zero through the default comparer.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = 1155857689;
                hashCode = hashCode * -1521134295 + System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(Username);
                hashCode = hashCode * -1521134295 + System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(Password);
                return hashCode;
            }
        }
    }
}
