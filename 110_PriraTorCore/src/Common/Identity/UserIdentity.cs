/*
 * Holds a user's name, password and email, each defaulting to empty; Clone makes a shallow
 * memberwise copy.
 */
namespace PriraTor.Core.Common.Identity
{
    public class UserIdentity
    {
        public UserIdentity Clone()
        {
            return (UserIdentity) MemberwiseClone();
        }

        public string Name { get; set; } = string.Empty;

        public string Password { get; set; } = string.Empty;

        public string Email { get; set; } = string.Empty;
    }
}
