/*
 * Serves the signed-in user's own account: a login probe, a profile with roles, permissions and
 * stored claims, password change, and per-user settings. Every action except the probe first looks
 * up the stored IdentityUser from the request principal through UserManager, and answers 404 if no
 * stored user matches. Permissions come from PermissionManager through the user's roles. Settings
 * are read and written through IUserSettingsRepository, keyed by user name.
 */
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Contracts.Request;
using PriraTor.AuthorityServer.Contracts.Response;
using PriraTor.AuthorityServer.Users.Contracts;
using PriraTor.AuthorityServer.Users.Database;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Identity;
using Claim = PriraTor.AuthorityServer.Contracts.Models.Claim;

namespace PriraTor.AuthorityServer.Users.Controllers
{
	[ApiController]
	[Route( "api/v1/me" )]
	[Authorize( Policy = "RequireAuthenticatedUser" )]
	public class MeController : ControllerBase
	{
		private readonly ILogger                              _logger;
		private readonly UserManager<IdentityUser>            _userManager;
		private readonly PermissionManager                    _permissionManager;
		private readonly IUserSettingsRepository              _userSettingsRepository;
		private readonly ApiResultBuilder                     _resultBuilder = new ApiResultBuilder();

		public MeController(
			ILogger<MeController>                   logger
			, UserManager<IdentityUser>             user_manager
			, PermissionManager                     permission_manager
			, IUserSettingsRepository               user_settings_repository
		)
		{
			_logger                 = logger;
			_userManager            = user_manager;
			_permissionManager      = permission_manager;
			_userSettingsRepository = user_settings_repository;
		}

		/// <summary>
		/// The empty 204 is the whole answer, because reaching this method means the policy
		/// accepted the caller. NoStore stops caches from replaying an earlier answer.
		/// </summary>
		[HttpGet( "checklogin" , Name = "CheckLogin" )]
		[ResponseCache( Location = ResponseCacheLocation.None, NoStore = true )]
		[ProducesResponseType( StatusCodes.Status204NoContent )]
		[ProducesResponseType( StatusCodes.Status401Unauthorized )]
		public Microsoft.AspNetCore.Http.HttpResults.NoContent CheckLogin()
		{
			_logger.LogDebug( "UserController: CheckLogin" );
			return TypedResults.NoContent();
		}

		[HttpGet( Name = "GetCurrentUserInfo", Order = 1 )]
		[ProducesResponseType( StatusCodes.Status200OK , Type = typeof( CurrentUser ) )]
		[ProducesResponseType( StatusCodes.Status404NotFound )]
		public async Task<ActionResult<CurrentUser>> GetCurrentUserInfo()
		{
			// GetUserAsync looks up the principal's user id claim in the store, so a valid sign-in
			// for an account that is no longer stored gives null here.
			var user = await _userManager.GetUserAsync( HttpContext.User );
			if ( user == null )
			{
				// This calls ControllerBase.NotFound, not the builder, so the body is a bare
				// string rather than an ApiResult.
				return NotFound( "Current user not found" );
			}

			// Roles, permissions and claims come from the store, but DisplayName is read from the
			// request's claims, so the two sources can differ.
			var roles       = await _userManager.GetRolesAsync( user );
			var permissions = await _permissionManager.GetUserPermissions( user );
			var claims      = await _userManager.GetClaimsAsync( user );

			var result = new CurrentUser
			{
				Id          = user.Id
				, Username    = user.UserName!
				, DisplayName = HttpContext.User.GetDisplayName()
				, Roles       = roles.ToArray()
				, Permissions = permissions.ToArray()
				, Claims      = claims.Select( MapClaim ).ToArray()
			};

			return Ok( result );
		}

		[HttpPost( "changePassword" , Name = "ChangePassword" , Order = 2 )]
		[ProducesResponseType( StatusCodes.Status404NotFound , Type = typeof( ApiResult ) )]
		[ProducesResponseType( StatusCodes.Status400BadRequest , Type = typeof( ApiResult ) )]
		public async Task<ActionResult<ApiResult>> ChangePassword( [FromBody] ChangePasswordRequest request )
		{
			var user = await _userManager.GetUserAsync( HttpContext.User );
			if ( user == null )
			{
				return NotFound( "Current user not found" );
			}

			_logger.LogInformation( "Changing current user password: Username=" + user.UserName );

			// ChangePasswordAsync checks the current password itself. A wrong password comes back
			// as a failed IdentityResult, not as an exception.
			var result = await _userManager.ChangePasswordAsync( user, request.CurrentPassword, request.NewPassword );
			if ( result.Succeeded )
			{
				return _resultBuilder.Ok();
			}

			// Each Identity error keeps its code and description. For example, a password that is
			// too short and has no digit gives two entries.
			var errors = result.Errors.Select( x => new ErrorInfo( x.Code, x.Description ) ).ToArray();
			return _resultBuilder.BadRequest( errors );
		}

		[HttpGet( "settings", Name = "GetCurrentUserSettings" )]
		[ProducesResponseType( StatusCodes.Status200OK , Type = typeof( UserSetting[] ) )]
		[ProducesResponseType( StatusCodes.Status404NotFound )]
		[ResponseCache( Location = ResponseCacheLocation.None, NoStore = true )]
		public async Task<ActionResult<IReadOnlyList<UserSetting>>> GetUserSettings()
		{
			var user = await _userManager.GetUserAsync( HttpContext.User );
			if ( user == null )
				return NotFound( "Current user not found" );

			// Settings are keyed by user name, not by id. ToList materializes the repository's
			// sequence before the response is written.
			return _userSettingsRepository.GetUserSettings( user.UserName! ).ToList();
		}

		[HttpPost( "settings", Name = "SetCurrentUserSetting" )]
		[ProducesResponseType( StatusCodes.Status200OK , Type = typeof( UserSetting ) )]
		[ProducesResponseType( StatusCodes.Status404NotFound )]
		public async Task<ActionResult<UserSetting>> SetUserSetting( [FromBody] UpdateCurrentUserSettingRequest request )
		{
			var user = await _userManager.GetUserAsync( HttpContext.User );
			if ( user == null )
				return NotFound( "Current user not found" );

			// The name and value are passed through unchanged, and the setting the repository
			// returns becomes the 200 body.
			return _userSettingsRepository.SetUserSetting( user.UserName!, request.Name, request.Value );
		}

		/// <summary>
		/// Only the type and value are copied into the contract Claim. The issuer and other
		/// properties are dropped.
		/// </summary>
		private static Claim MapClaim( System.Security.Claims.Claim security_claim )
		{
			return new Claim()
			{
				Type  = security_claim.Type
				, Value = security_claim.Value
			};
		}
	}
}
