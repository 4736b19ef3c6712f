/*
 * Pairs an interactive authorisation type with its OAuth2 settings, which may be null.
 */
using System;

namespace PriraTor.Connectors.Sdk.Service.Authorisation
{
	public class InteractiveAuthorisationParameters
	{
		public InteractiveAuthorisationTypes Type { get; set; }

		public OAuth2AuthorisationParameters? OAuth2 { get; set; }
	}
}
