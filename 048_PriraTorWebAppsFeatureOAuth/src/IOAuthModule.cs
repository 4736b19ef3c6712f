using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure.Models.OAuth;

namespace PriraTor.WebApps.Feature.OAuth
{
	/// <summary>
	/// One OAuth provider kind; OAuthService picks the module whose type matches a provider entry's ProviderType.
	/// </summary>
	public interface IOAuthModule
	{
		string type { get; }

		Task<OAuthProvider> CreateProvider(Guid id, string code, string callbackUrl, IDictionary<string, string> additionalValues = null);

		Task UpdateProvider(OAuthProvider provider, string code, IDictionary<string, string> additionalValues = null);

		Task GetToken(OAuthProvider provider);

		Task RefreshToken(OAuthProvider provider);
	}
}
