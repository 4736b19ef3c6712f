/*
 * Keeps the cached list of OAuth providers and sends each one to the IOAuthModule whose type
 * matches. CreateProvider inserts or updates an entry, QueryProvider fetches or renews tokens
 * before returning an entry, and DeleteSession removes one. Changes are persisted through the
 * settings manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.OAuth;
using PriraTor.WebApps.Feature.OAuth;

namespace PriraTor.WebApps.Feature.OAuth
{
	public class OAuthService : IOAuthService
	{
		private readonly SettingsManager _settings;
		private readonly IEnumerable<IOAuthModule> _modules;

		public OAuthService(SettingsManager settings, IEnumerable<IOAuthModule> modules)
		{
			_settings = settings;
			_modules = modules;
		}

		public async Task CreateProvider(string type, string code, Guid id, string callbackUrl, IDictionary<string, string> additionalValues = null)
		{
			// Looking up by id first makes this an upsert. First throws InvalidOperationException
			// when no module is registered for the type.
			var provider = _settings.Cached.OAuthProviders.Providers.FirstOrDefault(y => y.Id == id);

			if (provider != null)
			{
				//update provider
				await _modules.First(y => y.type == type).UpdateProvider(provider, code, additionalValues);
			}
			else
			{
				//add new provider
				var newProvider = await _modules.First(y => y.type == type).CreateProvider(id, code, callbackUrl, additionalValues);
				
				_settings.Cached.OAuthProviders.Providers.Add(newProvider);
			}

			await _settings.Save(true);
	    }

		public async Task<OAuthProvider> QueryProvider(Guid id)
		{
			// Waits until the lock is free, so the body always runs under the lock and the finally
			// only releases a lock this call holds.
			await Lock.WaitAsync();
			try
			{
				var provider = _settings.Cached.OAuthProviders.Providers.Where(y => y.Id == id).FirstOrDefault();

				if (provider == null)
					return null;
				
	            var module = _modules.First(y => y.type == provider.ProviderType);

				// An empty AccessToken with something in RefreshToken means the first exchange is
				// still owed. Otherwise the token is renewed once LastUpdated plus TokenDuration
				// has passed: updated at 10:00 with 3300 seconds, it renews from 10:55 on.
				if (string.IsNullOrEmpty(provider.AccessToken) && !string.IsNullOrEmpty(provider.RefreshToken))
				{
					await module.GetToken(provider);

					await _settings.Save(false);
				}
				else if (provider.LastUpdated.AddSeconds(provider.TokenDuration) <= DateTimeOffset.Now)
				{
					await module.RefreshToken(provider);

					await _settings.Save(false);
				}

				// Returns the cached instance itself, carrying whatever Status the module set,
				// including an Error status.
				return provider;
			}
			catch (Exception)
			{
				throw;
			}
			finally
	        {
				Lock.Release();
	        }
		}

		public async Task DeleteSession(Guid id, bool save = true)
		{
			var session = _settings.Cached.OAuthProviders.Providers.FirstOrDefault(x => x.Id == id);
			if (session != null)
			{
				_settings.Cached.OAuthProviders.Providers.Remove(session);

				// With save set to false, the removal stays only in the cache until a later save.
				if (save)
					await _settings.Save(true);
			}
		}

	    /// <summary>
	    /// Static, so all OAuthService instances share it; with a count of one, only one
	    /// QueryProvider call in the process checks or renews tokens at a time.
	    /// </summary>
	    private static readonly SemaphoreSlim Lock = new SemaphoreSlim(1);
	}
}
