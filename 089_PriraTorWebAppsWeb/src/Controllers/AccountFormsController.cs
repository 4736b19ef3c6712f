// Written for the build: the forms sign-in that Startup's cookie scheme names (LoginPath /Account/LoginForms,
// LogoutPath /Account/Logout). The page posts a user name and password; the authentication service the settings choose
// validates them, and a valid user is signed in with the cookie scheme (whose OnSignedIn records the login and the
// profile); a refused sign-in and a sign-out are recorded in the user audit here. No view for it was shipped: the page
// is written here in its plainest form.
using System.Net;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using PriraTor.WebApps.Account.UserAudit;
using IAuthenticationService = PriraTor.WebApps.Authentication.IAuthenticationService;

namespace PriraTor.WebApps.Web.Controllers;

// Routed as /Account/... by attribute: the name AccountController is the account API's (012), which Startup names.
[AllowAnonymous]
[Route("Account")]
public class AccountFormsController : Controller
{
    private readonly IAuthenticationService _authentication;
    private readonly IUserLoginService _logins;

    public AccountFormsController(IAuthenticationService authentication, IUserLoginService logins)
    {
        _authentication = authentication;
        _logins = logins;
    }

    [HttpGet("LoginForms")]
    public IActionResult LoginForms(string? returnUrl = null) => signInPage(returnUrl, null);

    [HttpPost("LoginForms")]
    public async Task<IActionResult> LoginForms([FromForm] string? username, [FromForm] string? password, [FromForm] string? returnUrl = null)
    {
        if (string.IsNullOrEmpty(username) || !_authentication.TryValidateUser(username, password, out var principal))
        {
            await _logins.AddLoginFailedRecord(username, HttpContext.Connection.RemoteIpAddress?.ToString(), Request.Headers.UserAgent.ToString());
            Response.StatusCode = StatusCodes.Status401Unauthorized;
            return signInPage(returnUrl, "The user name or password is incorrect.");
        }

        await HttpContext.SignInAsync(CookieAuthenticationDefaults.AuthenticationScheme, principal);
        return Redirect(returnUrl != null && Url.IsLocalUrl(returnUrl) ? returnUrl : Url.Content("~/"));
    }

    [HttpGet("Logout"), HttpPost("Logout")]
    public async Task<IActionResult> Logout()
    {
        if (User.Identity?.IsAuthenticated == true)
            await _logins.AddLogoutRecord(User, HttpContext.Connection.RemoteIpAddress?.ToString(), Request.Headers.UserAgent.ToString());
        await HttpContext.SignOutAsync(CookieAuthenticationDefaults.AuthenticationScheme);
        return RedirectToAction(nameof(LoginForms));
    }

    private ContentResult signInPage(string? returnUrl, string? error)
    {
        var action = Url.Content("~/Account/LoginForms");
        var html = $@"<!DOCTYPE html>
<html lang=""en"">
<head><meta charset=""utf-8""><title>Sign in</title></head>
<body>
<h1>Sign in</h1>
{(error == null ? "" : $"<p class=\"error\">{WebUtility.HtmlEncode(error)}</p>")}
<form method=""post"" action=""{WebUtility.HtmlEncode(action)}"">
<input type=""hidden"" name=""returnUrl"" value=""{WebUtility.HtmlEncode(returnUrl ?? "")}"">
<label>User name <input type=""text"" name=""username"" autocomplete=""username""></label>
<label>Password <input type=""password"" name=""password"" autocomplete=""current-password""></label>
<button type=""submit"">Sign in</button>
</form>
</body>
</html>";
        return Content(html, "text/html; charset=utf-8");
    }
}
