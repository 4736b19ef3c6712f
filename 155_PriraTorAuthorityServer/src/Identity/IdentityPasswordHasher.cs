// Written for the build: the password hasher Startup registers for Identity. New hashes are
// Identity's own; a hash carried over from the old Users table by UserMigrations (the Base64
// SHA-256 of the password that HashUtil computes) is still accepted once and then rehashed.
using Microsoft.AspNetCore.Identity;
using PriraTor.AuthorityServer.Utils;

namespace PriraTor.AuthorityServer.Identity
{
    public class IdentityPasswordHasher : PasswordHasher<IdentityUser>
    {
        public override PasswordVerificationResult VerifyHashedPassword(IdentityUser user, string hashed_password, string provided_password)
        {
            if (string.IsNullOrEmpty(hashed_password) || provided_password == null)
            {
                return PasswordVerificationResult.Failed;
            }

            try
            {
                var result = base.VerifyHashedPassword(user, hashed_password, provided_password);
                if (result != PasswordVerificationResult.Failed)
                {
                    return result;
                }
            }
            catch (FormatException)
            {
            }

            return string.Equals(hashed_password, provided_password.CalculateSha256Hash(), StringComparison.Ordinal)
                ? PasswordVerificationResult.SuccessRehashNeeded
                : PasswordVerificationResult.Failed;
        }
    }
}
