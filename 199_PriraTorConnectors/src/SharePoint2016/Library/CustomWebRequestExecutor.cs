/*
 * Sends one client-runtime request over a single HttpWebRequest and gives the SharePoint client
 * runtime access to its settings and its response. The constructor builds a POST request that uses
 * the context's timeout. GetRequestStream or Execute opens the request stream on first use, after
 * credentials are applied. Execute then closes that stream and fetches the response. Only after
 * that can the status, content type, headers and response stream be read; reading any of them
 * earlier throws InvalidOperationException. Dispose releases only the response.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using Microsoft.SharePoint.Client;

namespace PriraTor.Connectors.SharePoint2016.Library
{
    /// <summary>
    /// A class for creating web requests used the SharePoint connector. It is a modification on the original
    /// SharePoint connector to deal with better error handling. This allows us to create request that have the credentials
    /// in the headers
    /// </summary>
    internal sealed class CustomWebRequestExecutor : WebRequestExecutor
    {
        #region Fields
        private readonly ClientRuntimeContext _context;
        private readonly HttpWebRequest _request;
        /// <summary>
        /// Opened once and reused by both GetRequestStream and Execute; Execute closes it before
        /// asking for the response.
        /// </summary>
        private Stream? _requestStream;
        /// <summary>
        /// Null until Execute succeeds; the response getters check this to reject access that comes
        /// too early.
        /// </summary>
        private HttpWebResponse? _response;
        #endregion Fields

        #region Properties
        public override HttpWebRequest WebRequest => _request;

        public override string RequestContentType
        {
            get => _request.ContentType;
            set => _request.ContentType = value;
        }

        public override string RequestMethod
        {
            get => _request.Method;
            set => _request.Method = value;
        }

        public override bool RequestKeepAlive
        {
            get => _request.KeepAlive;
            set => _request.KeepAlive = value;
        }

        public override WebHeaderCollection RequestHeaders => _request.Headers;

        public override HttpStatusCode StatusCode
        {
            get
            {
                if (_response == null)
                {
                    throw new InvalidOperationException();
                }
                return _response.StatusCode;
            }
        }

        public override string ResponseContentType
        {
            get
            {
                if (_response == null)
                {
                    throw new InvalidOperationException();
                }
                return _response.ContentType;
            }
        }

        public override WebHeaderCollection ResponseHeaders
        {
            get
            {
                if (_response == null)
                {
                    throw new InvalidOperationException();
                }
                return _response.Headers;
            }
        }
        #endregion Properties

        #region Constructors
        public CustomWebRequestExecutor(ClientRuntimeContext context, string requestUrl)
        {
            ArgumentNullException.ThrowIfNull(context, nameof(context));
            ArgumentException.ThrowIfNullOrEmpty(requestUrl, nameof(requestUrl));
            _context = context;
            _request = (HttpWebRequest)System.Net.WebRequest.Create(requestUrl);
            _request.Timeout = context.RequestTimeout;
            // POST is the starting method; the runtime can change it through RequestMethod before
            // sending.
            _request.Method = "POST";
        }
        #endregion Constructors

        #region Methods
        /// <summary>
        /// Tells the compiler _requestStream is non-null on return, so the callers below use it
        /// without null checks.
        /// </summary>
        [MemberNotNull(nameof(_requestStream))]
        private void EnsureRequestStream()
        {
            if (_requestStream == null)
            {
                // Credentials must go on the request before its stream is opened, because
                // HttpWebRequest rejects header changes once the body is being written.
                ClientRuntimeContext.SetupRequestCredential(_context, _request);
                _requestStream = _request.GetRequestStream();
            }
        }

        public override Stream GetRequestStream()
        {
            EnsureRequestStream();
            return _requestStream;
        }

        public override void Execute()
        {
            EnsureRequestStream();
            // Closing the stream ends the request body; GetResponse then sends it and waits,
            // throwing WebException for failing HTTP statuses.
            _requestStream.Close();
            _response = (HttpWebResponse)_request.GetResponse();
        }

        public override Stream GetResponseStream()
        {
            if (_response == null)
            {
                throw new InvalidOperationException();
            }
            return _response.GetResponseStream();
        }

        public override void Dispose()
        {
            _response?.Dispose();
        }
        #endregion Methods
    }
}
