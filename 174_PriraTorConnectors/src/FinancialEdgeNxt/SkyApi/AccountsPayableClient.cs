/*
 * Pairs the SKY API accounts payable client with the session it serves and owns the HttpClient it
 * is given. Instances are built only through Create. Disposing the client disposes that
 * HttpClient.
 */
using System;
using System.Net.Http;
using Blackbaud.SkyApi.AccountsPayable;

namespace PriraTor.Connectors.FinancialEdgeNxt.SkyApi;

/// <summary>
/// The Blackbaud SKY API client for Accounts Payable.
/// </summary>
public class AccountsPayableClient : AccountsPayableApi, IApiClient, IDisposable
{
    private readonly HttpClient _httpClient;
    private bool _isDisposed;

    private AccountsPayableClient(ISession session, HttpClient http_client)
        : base(http_client)
    {
        Session = session;
        _httpClient = http_client;
    }

    public ISession Session { get; }

    public static AccountsPayableClient Create(ISession session, HttpClient http_client)
    {
        return new AccountsPayableClient(session, http_client);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!_isDisposed)
        {
            if (disposing)
            {
                // The HttpClient passed to Create is disposed here, so it must not be reused after
                // this client is disposed.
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
