/*
 * Looks up users, checks passwords and reads the user name from a principal.
 */
using System.Security.Claims;

namespace PriraTor.WebServices.Identity;

public interface IUserManager
{
	bool CheckPassword(User user, string password);
	User FindByName(string username);
	string? GetUserName(ClaimsPrincipal principal);
}
