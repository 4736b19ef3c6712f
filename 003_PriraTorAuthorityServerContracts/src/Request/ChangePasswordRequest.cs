/*
 * Carries the current password and the new password for a password change.
 */
namespace PriraTor.AuthorityServer.Contracts.Request
{
    public class ChangePasswordRequest
    {
        public string CurrentPassword { get; set; }
        public string NewPassword { get; set; }
    }
}
