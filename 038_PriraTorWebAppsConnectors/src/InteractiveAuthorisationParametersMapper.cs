/*
 * Converts SDK-side interactive authorisation settings into the integration services client's
 * types. The public Map builds the result by translating the authorisation type and, only when
 * OAuth2 settings are present, copying them field by field, with the grant type translated by its
 * own switch. An enum value that has no matching case throws ArgumentException, so any new SDK
 * member needs a case here.
 */
using System;
using PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Connectors
{
	public static class InteractiveAuthorisationParametersMapper
	{
		/// <summary>
		/// The input itself must not be null, because its Type is read without a check.
		/// </summary>
		public static InteractiveAuthorisationParameters Map(PriraTor.WebApps.Connectors.Sdk.Authorisation.InteractiveAuthorisationParameters input)
		{
			return new InteractiveAuthorisationParameters()
			{
				Type = Map(input.Type),
				OAuth = input.OAuth2 == null ? null : Map(input.OAuth2)
			};
		}

		private static OAuth2AuthorisationParameters Map(PriraTor.WebApps.Connectors.Sdk.Authorisation.OAuth2AuthorisationParameters input)
		{
			return new OAuth2AuthorisationParameters()
			{
				AuthorizationEndpointAdditionalParameters = input.AuthorizationEndpointAdditionalParameters,
				AuthorizationEndpointUri = input.AuthorizationEndpointUri,
				ClientId = input.ClientId,
				ClientSecret = input.ClientSecret,
				GrantType = Map(input.GrantType),
				IgnoreSslCertificateErrors = input.IgnoreSslCertificateErrors,
				RedirectUri = input.RedirectUri,
				Scope = input.Scope,
				TokenEndpointAdditionalParameters = input.TokenEndpointAdditionalParameters,
				TokenEndpointUri = input.TokenEndpointUri
			};
		}

		private static InteractiveAuthorisationTypes Map(PriraTor.WebApps.Connectors.Sdk.Authorisation.InteractiveAuthorisationTypes input)
		{
			switch (input)
			{
				case PriraTor.WebApps.Connectors.Sdk.Authorisation.InteractiveAuthorisationTypes.OpenBrowser:
					return InteractiveAuthorisationTypes.OpenBrowser;
				case PriraTor.WebApps.Connectors.Sdk.Authorisation.InteractiveAuthorisationTypes.OpenExternalBrowser:
					return InteractiveAuthorisationTypes.OpenExternalBrowser;
				// This also catches undefined values, such as an integer cast to the enum.
				default:
					throw new ArgumentException($"Interactive authorisation type '{input}' is not supported", nameof(input));
			}
		}

		private static OAuth2GrantTypes Map(PriraTor.WebApps.Connectors.Sdk.Authorisation.OAuth2GrantTypes input)
		{
			switch (input)
			{
				case PriraTor.WebApps.Connectors.Sdk.Authorisation.OAuth2GrantTypes.AuthorizationCode:
					return OAuth2GrantTypes.AuthorizationCode;
				case PriraTor.WebApps.Connectors.Sdk.Authorisation.OAuth2GrantTypes.Implicit:
					return OAuth2GrantTypes.Implicit;
				default:
					throw new ArgumentException($"OAuth grant type '{input}' is not supported", nameof(input));
			}
		}
	}
}
