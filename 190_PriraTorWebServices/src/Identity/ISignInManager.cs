/*
 * Sign-in operations for account endpoints: preparing an external challenge, reading its callback
 * result, signing in by external identity or password, and building a sign-out result.
 */
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Mvc;

namespace PriraTor.WebServices.Identity;

public interface ISignInManager
{
	AuthenticationProperties ConfigureExternalAuthenticationProperties(string provider, string redirect_url);
	Task<ExternalLoginInfo?> GetExternalLoginInfoAsync();
	Task<SignInResult> ExternalLoginSignInAsync(User user, string login_provider);
	Task<SignInResult> PasswordSignInAsync(string username, string password);
	Task<SignOutResult> SignOutAsync(string redirect_url);
}
