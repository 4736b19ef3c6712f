using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure.Models.OAuth;

namespace PriraTor.WebApps.Feature.OAuth
{
	/// <summary>
	/// Keeps the OAuth provider entries of the settings and their tokens (implemented by OAuthService).
	/// </summary>
	public interface IOAuthService
	{
		Task CreateProvider(string type, string code, Guid id, string callbackUrl, IDictionary<string, string> additionalValues = null);

		Task<OAuthProvider> QueryProvider(Guid id);

		Task DeleteSession(Guid id, bool save = true);
	}
}
