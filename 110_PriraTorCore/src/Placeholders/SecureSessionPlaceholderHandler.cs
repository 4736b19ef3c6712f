/*
 * Answers CURRENTPASSWORD with the password of the user identity given at construction, and
 * returns null for every other name.
 */
using PriraTor.Core.Common.Identity;
using PriraTor.Placeholders;

namespace PriraTor.Core.Placeholders
{
    public class SecureSessionPlaceholderHandler : IPlaceholderHandler
    {
        private readonly UserIdentity _currentUser;

        /// <summary>
        /// current_user is not checked here; it is read on each CURRENTPASSWORD lookup, so a null
        /// throws only then.
        /// </summary>
        public SecureSessionPlaceholderHandler(UserIdentity current_user)
        {
            _currentUser = current_user;
        }

        /// <summary>
        /// With no GetDefinitions, PlaceholderDefinitions.System lists nothing for this name.
        /// </summary>
        public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
        {
            switch (uppercase_placeholder_text)
            {
                case "CURRENTPASSWORD":
                    return new ReplaceResult() { Value = _currentUser.Password };
            }

            return null;
        }
    }
}
