/*
 * Holds the settings for an OAuth2 grant: the grant type, the authorisation and token endpoints
 * with extra parameters for each, the client credentials, the redirect URI, the scope and a flag
 * for ignoring SSL certificate errors.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Sdk.Service.Authorisation
{
	public class OAuth2AuthorisationParameters
	{
		public OAuth2GrantTypes GrantType { get; set; }

		public Uri? AuthorizationEndpointUri { get; set; }

		public Dictionary<string,string>? AuthorizationEndpointAdditionalParameters { get; set; }

		public Uri? TokenEndpointUri { get; set; }

		public Dictionary<string,string>? TokenEndpointAdditionalParameters { get; set; }

		public string? RedirectUri { get; set; }

		public string? ClientId { get; set; }

		public string? ClientSecret { get; set; }

		public string? Scope { get; set; }

		public bool IgnoreSslCertificateErrors { get; set; }
	}
}
