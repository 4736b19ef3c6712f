/*
 * Pairs the SKY API general ledger client with the session it serves and takes ownership of the
 * HttpClient handed to Create. Dispose releases that HttpClient once; repeated calls do nothing.
 * Because GC.SuppressFinalize is called, no finalizer pass is needed.
 */
using System;
using System.Net.Http;
using Blackbaud.SkyApi.GeneralLedger;

namespace PriraTor.Connectors.FinancialEdgeNxt.SkyApi
{
    /// <summary>
    /// The Blackbaud SKY API client for General Ledger.
    /// </summary>
    public class GeneralLedgerClient : GeneralLedgerApi, IApiClient, IDisposable
    {
        private readonly HttpClient _httpClient;
        private bool _isDisposed;

        private GeneralLedgerClient(ISession session, HttpClient http_client)
            : base(http_client)
        {
            Session = session;
            _httpClient = http_client;
        }

        public ISession Session { get; }

        public static GeneralLedgerClient Create(ISession session, HttpClient http_client)
        {
            return new GeneralLedgerClient(session, http_client);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    // This disposes the caller's HttpClient, so that instance cannot be used
                    // afterwards.
                    _httpClient.Dispose();
                }

                _isDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
