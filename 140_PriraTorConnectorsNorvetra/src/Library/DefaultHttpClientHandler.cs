/*
 * An HttpClientHandler that logs each outgoing request and its status, writes full request and
 * response traces when Trace logging is on, and turns every non-success response into an
 * ApiException after logging its body. The constructor also installs a certificate callback that
 * rejects any TLS policy error unless the ignore flag is set, in which case every certificate
 * passes.
 */
using Microsoft.Extensions.Logging;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using PriraTor.WebApps.Account;

namespace PriraTor.Connectors.Norvetra.Library
{
    internal class DefaultHttpClientHandler : HttpClientHandler
    {
        readonly ILogger _logger;
        /// <summary>
        /// Media types handed to HttpMessageTraceBuilder for both the request trace and the
        /// response trace.
        /// </summary>
        static readonly string[] TRACE_MEDIA_TYPES = ["application/json", "text/json"];
        bool IgnoreSslCertificateErrors { get; }

        public DefaultHttpClientHandler(ILogger logger, bool ignore_ssl_certificate_errors)
        {
            _logger = logger;
            IgnoreSslCertificateErrors = ignore_ssl_certificate_errors;
            ServerCertificateCustomValidationCallback = ValidateSslCertificate;
        }

        /// <summary>
        /// Logging runs before the status check, so failed responses are still logged and traced
        /// before the exception leaves the handler.
        /// </summary>
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellation_token)
        {
            var response = await this.SendWithLoggingAsync(request, cancellation_token).ConfigureAwait(false);
            await ThrowErrorIfNotSuccessful(response).ConfigureAwait(false);
            return response;
        }

        async Task<HttpResponseMessage> SendWithLoggingAsync(HttpRequestMessage request, CancellationToken cancellation_token)
        {
            _logger.LogInformation("HTTP {Method} to: {RequestUri}", request.Method, request.RequestUri);

            if (_logger.IsEnabled(LogLevel.Trace))
            {
                // Buffering lets the tracer read the body without consuming the stream that
                // base.SendAsync still has to send.
                if (request.Content != null)
                    await request.Content.LoadIntoBufferAsync().ConfigureAwait(false);

                var request_tracer = new HttpMessageTraceBuilder(TRACE_MEDIA_TYPES);
                var request_trace = await request_tracer.TraceRequest(request).ConfigureAwait(false);
                _logger.LogTrace(request_trace);
            }

            var response = await base.SendAsync(request, cancellation_token).ConfigureAwait(false);

            if (response.IsSuccessStatusCode)
                _logger.LogInformation("StatusCode={StatusCode} ReasonPhrase={ReasonPhrase}", response.StatusCode, response.ReasonPhrase);
            else
                _logger.LogWarning("StatusCode={StatusCode} ReasonPhrase={ReasonPhrase}", response.StatusCode, response.ReasonPhrase);

            if (_logger.IsEnabled(LogLevel.Trace))
            {
                // Buffered so that the body read for the trace can still be read by the caller
                // afterwards.
                if (response.Content != null)
                    await response.Content.LoadIntoBufferAsync().ConfigureAwait(false);

                var response_tracer = new HttpMessageTraceBuilder(TRACE_MEDIA_TYPES);
                var response_trace = await response_tracer.TraceResponse(response).ConfigureAwait(false);
                _logger.LogTrace(response_trace);
            }

            return response;
        }

        public async Task ThrowErrorIfNotSuccessful(HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode)
                return;

            // The body is read only for the warning log; the thrown exception carries just the
            // status code and the reason phrase.
            var content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            _logger.LogWarning($"{nameof(DefaultHttpClientHandler)}: Request was unsuccessful. Status={response.StatusCode} StatusCode={(int)response.StatusCode} Content='{content}'");

            var exception_message = response.ReasonPhrase;

            throw new ApiException(response.StatusCode, exception_message);
        }

        bool ValidateSslCertificate(HttpRequestMessage sender, X509Certificate? certificate, X509Chain? chain, System.Net.Security.SslPolicyErrors ssl_policy_errors)
        {
            // Returning false fails the TLS handshake. With the ignore flag set, any policy error
            // passes without this warning being logged.
            if (ssl_policy_errors != System.Net.Security.SslPolicyErrors.None && !IgnoreSslCertificateErrors)
            {
                _logger.LogWarning($"SSL certificate validation failed: Error={ssl_policy_errors} Certificate={certificate?.ToString(false)}");
                return false;
            }

            return true;
        }
    }
}
