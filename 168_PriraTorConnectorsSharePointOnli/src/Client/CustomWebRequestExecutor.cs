/*
 * Adapts CSOM's WebRequestExecutor to one HttpWebRequest per request URL, sent as a POST with the
 * context's timeout and pipelining turned off. The expected order is GetRequestStream to write the
 * body, then Execute, which closes that stream and fetches the response. The response-side members
 * throw InvalidOperationException until Execute has run. Credentials are applied lazily, just
 * before the request stream is first opened.
 */
using System.Diagnostics.CodeAnalysis;
using System.Net;
using Microsoft.SharePoint.Client;

namespace PriraTor.Connectors.SharePointOnline.Client;

/// <summary>
/// Provides a version of <see cref="WebRequestExecutor" /> that derived from the SharePoint
/// CSOM <see cref="WebRequestExecutor" /> base class, but that uses the standard .NET
/// <see cref="HttpWebRequest" /> directly.
/// </summary>
internal sealed class CustomWebRequestExecutor : WebRequestExecutor
{
    private readonly ClientRuntimeContext _context;
    private readonly HttpWebRequest _request;
    /// <summary>
    /// Opened once on demand and then reused, so repeated GetRequestStream calls return the same
    /// stream.
    /// </summary>
    private Stream? _requestStream;
    /// <summary>
    /// Null until Execute succeeds; each response accessor checks it.
    /// </summary>
    private HttpWebResponse? _response;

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
            if (_response is null)
                throw new InvalidOperationException();

            return _response.StatusCode;
        }
    }

    public override string ResponseContentType
    {
        get
        {
            if (_response is null)
                throw new InvalidOperationException();

            return _response.ContentType;
        }
    }

    public override WebHeaderCollection ResponseHeaders
    {
        get
        {
            if (_response is null)
                throw new InvalidOperationException();

            return _response.Headers;
        }
    }

    public CustomWebRequestExecutor(ClientRuntimeContext context, string requestUrl)
    {
        ArgumentNullException.ThrowIfNull(context);
        ArgumentException.ThrowIfNullOrEmpty(requestUrl);

        _context = context;
        // The cast relies on requestUrl being an http or https URL, since only those produce an
        // HttpWebRequest.
        _request = (HttpWebRequest)System.Net.WebRequest.Create(requestUrl);
        _request.Timeout = context.RequestTimeout;
        _request.Method = WebRequestMethods.Http.Post;
        _request.Pipelined = false;
    }

    [MemberNotNull(nameof(_requestStream))]
    private void EnsureRequestStream()
    {
        if (_requestStream is null)
        {
            // Credentials must be set before GetRequestStream, because opening the stream starts
            // sending the request.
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
        // Ensuring the stream first lets Execute work even when no body was written; in that case
        // an empty POST is sent.
        EnsureRequestStream();
        _requestStream.Close();
        _response = (HttpWebResponse)_request.GetResponse();
    }

    public override Stream GetResponseStream()
    {
        if (_response is null)
            throw new InvalidOperationException();

        return _response.GetResponseStream();
    }

    /// <summary>
    /// Disposes only the response, and only if one exists.
    /// </summary>
    public override void Dispose() => _response?.Dispose();
}
