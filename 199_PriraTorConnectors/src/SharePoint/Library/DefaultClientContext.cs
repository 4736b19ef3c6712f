/*
 * Client context that stamps every outgoing request with a user agent built once at construction,
 * and logs the method and path at debug level before the base class runs the request.
 */
using Microsoft.Extensions.Logging;
using Microsoft.SharePoint.Client;
using System;
using System.Diagnostics;

namespace PriraTor.Connectors.SharePoint.Library
{
    class DefaultClientContext : ClientContext
    {
        private protected readonly ILogger _logger;

        public string UserAgent { get; }

        public DefaultClientContext(Uri web_uri, ILogger logger) : base(web_uri)
        {
            _logger = logger;
            FileVersionInfo versionInfo = Process.GetCurrentProcess().MainModule.FileVersionInfo;
            var app_name = versionInfo.CompanyName;
            var app_version = $"{versionInfo.ProductMajorPart}.{versionInfo.ProductMinorPart}";
            UserAgent = "ISV|FenbeVoIP|" + app_name + "/" + app_version;
        }

        protected override void OnExecutingWebRequest(WebRequestEventArgs args)
        {
            // Diagnostic information for when Troubleshooting issues.
            var request = args.WebRequestExecutor.WebRequest;
            // The header is set before logging so the log line shows the value actually sent.
            request.UserAgent = UserAgent;

            _logger.LogDebug(
                $"Executing web request: Method='{request.Method}' PathAndQuery='{request.RequestUri.PathAndQuery}' UserAgent='{request.UserAgent}'"
            );

            base.OnExecutingWebRequest(args);
        }

    }
}
