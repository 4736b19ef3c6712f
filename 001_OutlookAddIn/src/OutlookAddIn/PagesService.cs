/*
 * Fetches the page list from the server: each call builds an indexing client from the stored
 * server URL and application id, awaits its pages and disposes the client afterwards.
 */
using PriraTor.WebApps.Pages.Indexing;
using OutlookAddIn.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OutlookAddIn {
    class PagesService {

        private readonly SettingsModel _settings;

        public PagesService(SettingsModel settings) {
            _settings = settings;
        }

        public async Task<IEnumerable<PriraTor.WebApps.Pages.Indexing.IndexingPage>> GetRiaPagesAsync(System.Threading.CancellationToken ct = default) {
            
            using (IndexingClient indexingClient = new IndexingClient(_settings.ServerUrl, _settings.ApplicationId, null, null, null)) {
                return await indexingClient.GetPages(ct);
            }
        }
    }
}
