// Written for the build: Startup adds this controller's assembly as an application part
// (typeof(AccountController)). It signs users in and out with the Identity cookie, from the
// LoginRequest and ChangePasswordRequest contracts; a failed sign-in answers 401 with an
// ErrorResponse.
using System.Net;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using PriraTor.AuthorityServer.Contracts.Request;
using PriraTor.AuthorityServer.Contracts.Response;
using PriraTor.AuthorityServer.Utils;

namespace PriraTor.AuthorityServer.Controllers
{
    /// <summary>
    /// Error answers carry an ErrorResponse built by ActionResultErrorHelper, and successes answer
    /// WebApiResult.Success().
    /// </summary>
    [ApiController]
    [Route("api/v1/account")]
    public class AccountController : ControllerBase
    {
        private readonly ILogger<AccountController> _logger;
        private readonly SignInManager<IdentityUser> _signInManager;
        private readonly UserManager<IdentityUser> _userManager;

        public AccountController(ILogger<AccountController> logger, SignInManager<IdentityUser> sign_in_manager, UserManager<IdentityUser> user_manager)
        {
            _logger = logger;
            _signInManager = sign_in_manager;
            _userManager = user_manager;
        }

        [AllowAnonymous]
        [HttpPost("login")]
        [ProducesResponseType(StatusCodes.Status401Unauthorized, Type = typeof(ErrorResponse))]
        public async Task<IActionResult> Login([FromBody] LoginRequest request)
        {
            // A missing username or password becomes an empty string, which just fails to sign in.
            // The cookie is not persistent, so it lasts only for the browser session, and failed
            // attempts are not counted toward lockout.
            var result = await _signInManager.PasswordSignInAsync(request.Username ?? string.Empty, request.Password ?? string.Empty, isPersistent: false, lockoutOnFailure: false);
            if (!result.Succeeded)
            {
                _logger.LogWarning("Login failed for user '{Username}'", request.Username);
                // An unknown user and a wrong password get the same message.
                return Unauthorized(ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.Unauthorized, "Invalid username or password"));
            }

            _logger.LogInformation("User '{Username}' logged in", request.Username);
            return Ok(WebApiResult.Success());
        }

        [HttpPost("logout")]
        public async Task<IActionResult> Logout()
        {
            // Removes the Identity cookie. The answer is success even when nobody was signed in.
            await _signInManager.SignOutAsync();
            return Ok(WebApiResult.Success());
        }

        [HttpPut("password")]
        [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(ErrorResponse))]
        public async Task<IActionResult> ChangePassword([FromBody] ChangePasswordRequest request)
        {
            // Null when the request carries no signed-in stored user, for example when the user id
            // claim is missing or the user no longer exists.
            var user = await _userManager.GetUserAsync(User);
            if (user == null)
            {
                return Unauthorized(ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.Unauthorized, "Not signed in"));
            }

            var result = await _userManager.ChangePasswordAsync(user, request.CurrentPassword, request.NewPassword);
            if (!result.Succeeded)
            {
                // All of Identity's error descriptions, such as a wrong current password or a
                // broken password rule, are joined with spaces into one message.
                return BadRequest(ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.BadRequest, string.Join(" ", result.Errors.Select(e => e.Description))));
            }
            return Ok(WebApiResult.Success());
        }
    }
}
