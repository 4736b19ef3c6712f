/*
 * In-memory user store keyed by username without regard to case. Passwords are stored as given and
 * compared byte for byte in constant time.
 */
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;

namespace PriraTor.WebServices.Identity;

public class UserManager : IUserManager
{
	private readonly Dictionary<string, User> _users;

	public UserManager()
	{
		_users = new Dictionary<string, User>(StringComparer.InvariantCultureIgnoreCase);
	}
	
	public void AddUser(string username, UserRoles role, string password)
	{
		// Add throws on a duplicate name, including one that differs only in case.
		_users.Add(username, new User
		{
			Username = username, 
			Role = role, 
			Password = password
		});
	}
	
	public User? FindByName(string username)
	{
		if (_users.TryGetValue(username, out var user))
		{
			return user;
		}
		return null;
	}

	public bool CheckPassword(User user, string password)
	{
		if (user.Password is null)
		{
			return false;
		}

		// Both sides are compared as UTF-8 bytes, and a null password is treated as empty.
		return CryptographicOperations.FixedTimeEquals(
			Encoding.UTF8.GetBytes(password ?? string.Empty),
			Encoding.UTF8.GetBytes(user.Password));
	}

	public string? GetUserName(ClaimsPrincipal principal)
	{
		return principal.FindFirst(ClaimTypes.Name)?.Value;
	}
}
