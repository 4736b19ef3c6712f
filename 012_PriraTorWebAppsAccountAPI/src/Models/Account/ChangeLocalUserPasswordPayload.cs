/*
 * Request body for the password-change endpoint, holding the current and the new password.
 */
namespace PriraTor.WebApps.Account.API.Models.Account;

public class ChangeLocalUserPasswordPayload
{
    public string CurrentPassword { get; set; }
    public string NewPassword { get; set; }
}
