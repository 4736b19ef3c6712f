/*
 * Renders an HTTP request or response as readable multi-line text for trace logging. TraceRequest
 * and TraceResponse write the start-line fields, then the headers, then the content. WriteContent
 * dispatches on the content type: multipart content recurses into each part, and any other content
 * prints its body only when its media type is in the allowed list. Authentication header values
 * are replaced with a placeholder. All output goes into one StringBuilder that is never cleared,
 * so a second trace on the same instance returns the first text followed by the second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

using System.Threading.Tasks;
namespace PriraTor.iManageWork.RestApi.MessageHandlers;

internal class HttpMessageTraceBuilder
{
    /// <summary>
    /// Media types whose bodies are printed, compared case-insensitively; content with no
    /// Content-Type never matches.
    /// </summary>
    private readonly IReadOnlyList<string> _allowedMediaTypes;
    private readonly StringBuilder _stringBuilder = new();

    public HttpMessageTraceBuilder(IReadOnlyList<string> allowed_media_types)
    {
        _allowedMediaTypes = allowed_media_types;
    }

    /// <summary>
    /// The output starts "Method: GET" and then "RequestUri: ...", followed by "Headers: " on its
    /// own line and one line per header.
    /// </summary>
    public async Task<string?> TraceRequest(HttpRequestMessage request)
    {
        _stringBuilder.Append("Method: ");
        _stringBuilder.Append(request.Method);
        _stringBuilder.AppendLine();
        _stringBuilder.Append("RequestUri: ");
        _stringBuilder.Append(request.RequestUri);
        _stringBuilder.AppendLine();
        _stringBuilder.AppendLine("Headers: ");
        WriteHeaders(request.Headers);
        _stringBuilder.AppendLine();
        _stringBuilder.AppendLine("Content: ");
        if (request.Content == null)
        {
            _stringBuilder.AppendLine("<null>");
        }
        else
        {
            await WriteContent(request.Content)
                .ConfigureAwait(false);
        }
        return _stringBuilder.ToString();
    }

    public async Task<string?> TraceResponse(HttpResponseMessage response)
    {
        _stringBuilder.Append("StatusCode: ");
        _stringBuilder.Append(response.StatusCode);
        _stringBuilder.AppendLine();
        _stringBuilder.Append("ReasonPhrase: ");
        _stringBuilder.Append(response.ReasonPhrase);
        _stringBuilder.AppendLine();
        _stringBuilder.Append("Version: ");
        _stringBuilder.Append(response.Version);
        _stringBuilder.AppendLine();
        _stringBuilder.AppendLine("Headers: ");
        WriteHeaders(response.Headers);
        _stringBuilder.AppendLine();
        _stringBuilder.AppendLine("Content: ");
        if (response.Content == null)
        {
            _stringBuilder.AppendLine("<null>");
        }
        else
        {
            await WriteContent(response.Content)
                .ConfigureAwait(false);
        }
        return _stringBuilder.ToString();
    }

    /// <summary>
    /// Writes one line per header: the name, a colon and the values joined by commas. A null or
    /// empty collection writes a marker with no line break, and the caller's following AppendLine
    /// ends that line.
    /// </summary>
    private void WriteHeaders(HttpHeaders? headers)
    {
        if (headers == null)
        {
            _stringBuilder.Append("<null>");
            return;
        }
        if (headers.Count() == 0)
        {
            _stringBuilder.Append("<empty>");
            return;
        }
        foreach (var header in headers)
        {
            _stringBuilder.Append(header.Key);
            _stringBuilder.Append(": ");
            if (header.Value == null)
            {
                _stringBuilder.Append("<null>");
            }
            else if (string.Equals(header.Key, "X-Auth-Token", StringComparison.OrdinalIgnoreCase)
                || string.Equals(header.Key, "Authorization", StringComparison.OrdinalIgnoreCase))
            {
                // Reached for X-Auth-Token or Authorization in any letter case, so the token set
                // by AuthenticationMessageHandler does not appear in the trace.
                _stringBuilder.Append("<redacted>");
            }
            else
            {
                // Joins several values with a comma and space: Accept values application/json and
                // text/plain give "Accept: application/json, text/plain". An empty value list
                // leaves just "Accept: ".
                using var values = header.Value.GetEnumerator();
                if (values.MoveNext())
                {
                    _stringBuilder.Append(values.Current);
                    while (values.MoveNext())
                    {
                        _stringBuilder.Append(", ");
                        _stringBuilder.Append(values.Current);
                    }
                }
            }
            _stringBuilder.AppendLine();
        }
    }

    private async Task WriteContent(HttpContent content)
    {
        if (content == null)
        {
            _stringBuilder.Append("<null>");
            return;
        }
        // MultipartFormDataContent is tested before StringContent. Every other type, including
        // plain stream bodies, falls to WriteStreamContent. Each branch writes the content headers
        // before the body.
        switch (content)
        {
            case MultipartFormDataContent multipart_content:
                await WriteMultiPartContent(multipart_content)
                    .ConfigureAwait(false);
                break;
            case StringContent string_content:
                await WriteStringContent(string_content)
                    .ConfigureAwait(false);
                break;
            default:
                await WriteStreamContent(content)
                    .ConfigureAwait(false);
                break;
        }
    }

    /// <summary>
    /// Writes the multipart headers once, then a "Content-Part: " line before each child part. Each
    /// part goes back through WriteContent, so nested parts are handled the same way.
    /// </summary>
    private async Task WriteMultiPartContent(MultipartContent multi_part_content)
    {
        if (multi_part_content.Headers != null)
        {
            WriteHeaders(multi_part_content.Headers);
        }
        foreach (var child_content in multi_part_content)
        {
            _stringBuilder.AppendLine("Content-Part: ");
            await WriteContent(child_content)
                .ConfigureAwait(false);
        }
    }

    private async Task WriteStringContent(StringContent string_content)
    {
        if (string_content.Headers != null)
        {
            WriteHeaders(string_content.Headers);
        }
        // A missing Content-Type gives a null media type, which matches no allowed entry, so the
        // body is replaced with <ignored-media-type>.
        if (_allowedMediaTypes.Contains(string_content.Headers?.ContentType?.MediaType, StringComparer.CurrentCultureIgnoreCase))
        {
            var text = await string_content.ReadAsStringAsync()
                .ConfigureAwait(false);
            _stringBuilder.AppendLine(text);
        }
        else
        {
            _stringBuilder.AppendLine("<ignored-media-type>");
        }
    }

    private async Task WriteStreamContent(HttpContent stream_content)
    {
        if (stream_content.Headers != null)
        {
            WriteHeaders(stream_content.Headers);
        }
        // Reads the whole body as a string. LoggingMessageHandler buffers the content first, so
        // after this read the body can still be read again.
        if (_allowedMediaTypes.Contains(stream_content.Headers?.ContentType?.MediaType, StringComparer.CurrentCultureIgnoreCase))
        {
            var text = await stream_content.ReadAsStringAsync()
                .ConfigureAwait(false);
            _stringBuilder.AppendLine(text);
        }
        else
        {
            _stringBuilder.AppendLine("<ignored-media-type>");
        }
    }
}
