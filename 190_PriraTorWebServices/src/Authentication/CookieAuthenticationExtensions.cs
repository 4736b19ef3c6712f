/*
 * Registers the two cookie schemes used by sign-in. The application cookie holds the signed-in
 * session. The external cookie briefly carries an external provider's result until SignInManager
 * exchanges it. The application cookie lasts 60 minutes with sliding renewal and sends
 * unauthenticated callers to the login page, except under /api, where it answers 401 instead.
 */
using PriraTor.WebServices.Identity;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;

namespace PriraTor.WebServices.Authentication;

public static class CookieAuthenticationExtensions
{
	public static AuthenticationBuilder AddApplicationCookie(this AuthenticationBuilder builder, string cookie_name)
	{
		return builder.AddCookie(IdentityConstants.ApplicationScheme, options => ConfigureApplicationCookie(options, cookie_name));
	}

	private static void ConfigureApplicationCookie(CookieAuthenticationOptions options, string cookie_name)
	{
		options.Cookie.Name               = cookie_name;
		options.Cookie.SameSite           = SameSiteMode.Lax;
		options.Cookie.HttpOnly           = true;

		options.ExpireTimeSpan            = TimeSpan.FromMinutes(60);
		options.LoginPath                 = "/Account/Login";
		options.LogoutPath                = "/Account/Logout";
		options.ReturnUrlParameter        = CookieAuthenticationDefaults.ReturnUrlParameter;
		options.SlidingExpiration         = true;

		options.Events = new CookieAuthenticationEvents
		{
			OnRedirectToLogin = context =>
			{
				// API callers get a bare 401 rather than an HTML redirect they cannot follow.
				// Every other path keeps the usual redirect to LoginPath with the return URL
				// attached.
				if (context.Request.Path.StartsWithSegments("/api"))
				{
					context.Response.StatusCode = 401;
				}
				else
				{
					context.Response.Redirect(context.RedirectUri);
				}

				return Task.CompletedTask;
			}
		};
	}

	public static AuthenticationBuilder AddExternalCookie(this AuthenticationBuilder builder)
	{
		return builder.AddCookie(IdentityConstants.ExternalScheme, ConfigureExternalCookie);
	}

	private static void ConfigureExternalCookie(CookieAuthenticationOptions options)
	{
		options.Cookie.Name = IdentityConstants.ExternalScheme;

		// Five minutes limits how long an external result can wait before ExternalLoginSignInAsync
		// signs out of this cookie.
		options.ExpireTimeSpan = TimeSpan.FromMinutes(5);
	}
}
