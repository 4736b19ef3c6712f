/*
 * Translates the SDK's interactive authorisation parameters, as filled in by a connector, into the
 * integration layer's authentication options. The public Map converts the type and, when present,
 * the OAuth2 block. The private overloads convert each enum value by value and throw
 * ArgumentException for any value without a case, so one unlisted value fails the whole mapping.
 */
using System;
using System.Collections.Generic;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using PriraTor.WebApps.Connectors.Sdk.Authorisation.OAuth2;
using OAuth2 = PriraTor.WebApps.Integrations.Authentication.OAuth;

namespace PriraTor.WebApps.Connectors
{
    public static class InteractiveAuthenticationOptionsMapper
    {
        public static Integrations.Authentication.InteractiveAuthenticationOptions Map(InteractiveAuthorisationParameters input)
        {
            // Type is always mapped, so an unlisted type throws even when OAuth2 is null; a null
            // OAuth2 block yields a null OAuth.
            return new Integrations.Authentication.InteractiveAuthenticationOptions
            {
                Type = Map(input.Type),
                OAuth = input.OAuth2 != null ? Map(input.OAuth2) : null
            };
        }

        private static Integrations.Authentication.InteractiveAuthenticationTypes Map(InteractiveAuthorisationTypes input)
        {
            switch (input)
            {
                case InteractiveAuthorisationTypes.OAuth2: return Integrations.Authentication.InteractiveAuthenticationTypes.OAuth2;
                case InteractiveAuthorisationTypes.Form: return Integrations.Authentication.InteractiveAuthenticationTypes.Form;
                default: throw new ArgumentException($"Interactive authorisation type '{input}' is not supported", nameof(input));
            }
        }

        private static Integrations.Authentication.OAuth.OAuth2AuthenticationOptions Map(OAuth2AuthorisationParameters input)
        {
            // Most fields are copied as they are. Only Scope is replaced, with an empty list when
            // it is null. The two enum fields go through the switch overloads below, and either of
            // them can throw.
            return new Integrations.Authentication.OAuth.OAuth2AuthenticationOptions
            {
                AuthorizationEndpointAdditionalParameters = input.AuthorizationEndpointAdditionalParameters,
                AuthorizationEndpointUri = input.AuthorizationEndpointUri,
                ClientAuthenticationMethod = Map(input.ClientAuthenticationMethod),
                ClientId = input.ClientId,
                ClientSecret = input.ClientSecret,
                GrantType = Map(input.GrantType),
                IgnoreSslCertificateErrors = input.IgnoreSslCertificateErrors,
                RedirectUri = input.RedirectUri,
                Scope = input.Scope ?? new List<string>(),
                TokenEndpointAdditionalParameters = input.TokenEndpointAdditionalParameters,
                TokenEndpointUri = input.TokenEndpointUri,
                AccessTokenRequestRedirectUri = input.AccessTokenRequestRedirectUri
            };
        }

        /// <summary>
        /// Only AuthorisationCode and RefreshToken are mapped; any other grant type throws
        /// ArgumentException naming the value.
        /// </summary>
        private static OAuth2.OAuth2GrantTypes Map(OAuth2GrantTypes input)
        {
            switch (input)
            {
                case OAuth2GrantTypes.AuthorisationCode: return OAuth2.OAuth2GrantTypes.AuthorisationCode;
                case OAuth2GrantTypes.RefreshToken: return OAuth2.OAuth2GrantTypes.RefreshToken;
                default: throw new ArgumentException($"OAuth grant type '{input}' is not supported", nameof(input));
            }
        }

        /// <summary>
        /// The four methods map by matching name; any other value, such as an integer cast to the
        /// enum, throws ArgumentException.
        /// </summary>
        private static OAuth2.ClientAuthenticationMethods Map(ClientAuthenticationMethods input)
        {
            switch (input)
            {
                case ClientAuthenticationMethods.Body: return OAuth2.ClientAuthenticationMethods.Body;
                case ClientAuthenticationMethods.Header: return OAuth2.ClientAuthenticationMethods.Header;
                case ClientAuthenticationMethods.PsuInfoInBody: return OAuth2.ClientAuthenticationMethods.PsuInfoInBody;
                case ClientAuthenticationMethods.None: return OAuth2.ClientAuthenticationMethods.None;
                default: throw new ArgumentException($"OAuth grant type '{input}' is not supported", nameof(input));
            }
        }
    }
}
