/*
 * Builds the typed web API clients for one server, all sharing the server URL, API key and
 * certificate-error setting captured at construction. Every Create call makes a fresh
 * DefaultHttpClientHandler with its own logger, so no handler or HttpClient is shared between the
 * returned clients. Account and page clients take the URL, key and handler directly. The forms,
 * forms-management and dispatcher clients instead get an ApiConfiguration carrying URL and key,
 * plus an HttpClient that wraps the handler.
 */
using PriraTor.WebApps.Account;
using PriraTor.WebApps.API;
using PriraTor.WebApps.Pages;
using Microsoft.Extensions.Logging;
using System.Net.Http;

namespace Forms_Dispatcher
{
    internal class ApiClientFactory
    {
        private readonly ILoggerFactory _loggerFactory;
        private readonly string _serverUrl;
        private readonly string _apiKey;
        private readonly bool _ignoreSslCertificateErrors;

        /// <summary>
        /// Values are stored as given with no validation, so every client built later receives them
        /// unchanged.
        /// </summary>
        public ApiClientFactory(ILoggerFactory loggerFactory, string serverUrl, string apiKey, bool ignoreSslCertificateErrors)
        {
            _loggerFactory = loggerFactory;
            _serverUrl = serverUrl;
            _apiKey = apiKey;
            _ignoreSslCertificateErrors = ignoreSslCertificateErrors;
        }

        public AccountClient CreateAccountClient()
        {
            var accountLogger = _loggerFactory.CreateLogger<AccountClient>();
            var handler = new DefaultHttpClientHandler(accountLogger, _ignoreSslCertificateErrors);
            return new AccountClient(_serverUrl, _apiKey, null, accountLogger, handler);
        }

        public FormsManagementClient CreateFormsManagementClient()
        {
            // Key is set after construction because ApiConfiguration takes only the URL; the next
            // two factory methods repeat the same steps.
            var configuration = new ApiConfiguration(_serverUrl);
            configuration.Key = _apiKey;
            var logger = _loggerFactory.CreateLogger<FormsManagementClient>();
            var handler = new DefaultHttpClientHandler(logger, _ignoreSslCertificateErrors);
            // Each call wraps a new handler in a new HttpClient, so the caller owns its lifetime.
            var client = new FormsManagementClient(configuration, new HttpClient(handler));
            return client;
        }

        public FormsClient CreateFormsClient()
        {
            var configuration = new ApiConfiguration(_serverUrl);
            configuration.Key = _apiKey;
            var logger = _loggerFactory.CreateLogger<FormsClient>();
            var handler = new DefaultHttpClientHandler(logger, _ignoreSslCertificateErrors);
            var client = new FormsClient(configuration, new HttpClient(handler));
            return client;
        }

        public FormDispatcherClient CreateFormsDispatcherClient()
        {
            var configuration = new ApiConfiguration(_serverUrl);
            configuration.Key = _apiKey;
            var logger = _loggerFactory.CreateLogger<FormDispatcherClient>();
            var handler = new DefaultHttpClientHandler(logger, _ignoreSslCertificateErrors);
            var client = new FormDispatcherClient(configuration, new HttpClient(handler));
            return client;
        }

        public PageClient CreatePageClient()
        {
            var pageLogger = _loggerFactory.CreateLogger<AccountClient>();
            var handler = new DefaultHttpClientHandler(pageLogger, _ignoreSslCertificateErrors);
            return new PageClient(_serverUrl, _apiKey, null, pageLogger, handler);
        }
    }
}
