/*
 * Renders an HTTP request or response as multi-line text for trace logging. The Trace methods
 * write the start line and headers, then dispatch the body by content type. Authorization headers
 * are redacted. String and stream bodies appear only when their media type is in the allowed list.
 * Multipart form data is written part by part through the same dispatch.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace PriraTor.Connectors.Shared.Http.MessageHandlers;

/// <summary>
/// Builds a string representation of an HTTP request and response.
/// </summary>
internal sealed class HttpMessageTraceBuilder
{
    private readonly IReadOnlyList<string> _allowedMediaTypes;
    /// <summary>
    /// Accumulates across calls and is never cleared, so a second Trace call returns the first
    /// message's text followed by the second's.
    /// </summary>
    private readonly StringBuilder _stringBuilder = new();

    public HttpMessageTraceBuilder(IReadOnlyList<string> allowed_media_types)
    {
        _allowedMediaTypes = allowed_media_types;
    }

    /// <summary>
    /// Writes the method, URI, headers, then the body or &lt;null&gt;, and returns everything
    /// appended so far.
    /// </summary>
    public async Task<string> TraceRequest(HttpRequestMessage request)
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
            await WriteContent(request.Content).ConfigureAwait(false);
        }
        return _stringBuilder.ToString();
    }

    public async Task<string> TraceResponse(HttpResponseMessage response)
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
            await WriteContent(response.Content).ConfigureAwait(false);
        }

        return _stringBuilder.ToString();
    }

    /// <summary>
    /// Writes each header on its own line as "Name: v1, v2". An empty collection writes
    /// &lt;empty&gt; without a line break, and the caller's AppendLine ends that line.
    /// </summary>
    private void WriteHeaders(HttpHeaders headers)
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
            else if (IsSensitiveHeader(header.Key))
            {
                // Authorization and Proxy-Authorization values are replaced in any letter case, so
                // their values are not written.
                _stringBuilder.Append("<redacted>");
            }
            else
            {
                // Joins values with ", ", so ["a", "b", "c"] becomes "a, b, c". A header with no
                // values leaves just "Name: ".
                using var enumerator = header.Value.GetEnumerator();

                if (enumerator.MoveNext())
                {
                    _stringBuilder.Append(enumerator.Current);
                    while (enumerator.MoveNext())
                    {
                        _stringBuilder.Append(", ");
                        _stringBuilder.Append(enumerator.Current);
                    }
                }
            }
            _stringBuilder.AppendLine();
        }
    }

    private static bool IsSensitiveHeader(string name) =>
        string.Equals(name, "Authorization", StringComparison.OrdinalIgnoreCase)
        || string.Equals(name, "Proxy-Authorization", StringComparison.OrdinalIgnoreCase);

    private async Task WriteContent(HttpContent content)
    {
        if (content == null)
        {
            _stringBuilder.Append("<null>");
            return;
        }

        // Only form-data multipart content is split into parts. Other content, including plain
        // MultipartContent and ByteArrayContent that is not StringContent, goes to
        // WriteUnsureContent.
        if (content is MultipartFormDataContent multi_part_content)
        {
            await WriteMultiPartContent(multi_part_content).ConfigureAwait(false);
        }
        else if (content is StringContent string_content)
        {
            await WriteStringContent(string_content).ConfigureAwait(false);
        }
        else if (content is StreamContent stream_content)
        {
            await WriteStreamContent(stream_content).ConfigureAwait(false);
        }
        else
        {
            await WriteUnsureContent(content).ConfigureAwait(false);
        }
    }

    private async Task WriteMultiPartContent(MultipartContent multi_part_content)
    {
        if (multi_part_content.Headers != null)
        {
            WriteHeaders(multi_part_content.Headers!);
        }

        // Writes each part recursively, with its own headers and media-type check, after a
        // "Content-Part: " line.
        foreach (var http_content in multi_part_content)
        {
            _stringBuilder.AppendLine("Content-Part: ");
            await WriteContent(http_content).ConfigureAwait(false);
        }
    }

    private async Task WriteStringContent(StringContent string_content)
    {
        if (string_content.Headers != null)
        {
            WriteHeaders(string_content.Headers!);
        }

        // Compares only the media type, so "application/json; charset=utf-8" matches
        // "application/json". A missing Content-Type yields null, which matches nothing and gives
        // <ignored-media-type>.
        if (_allowedMediaTypes.Contains(string_content.Headers?.ContentType?.MediaType, StringComparer.CurrentCultureIgnoreCase))
        {
            var content = await string_content.ReadAsStringAsync().ConfigureAwait(false);
            _stringBuilder.AppendLine(content);
        }
        else
        {
            _stringBuilder.AppendLine("<ignored-media-type>");
        }
    }

    private async Task WriteStreamContent(StreamContent stream_content)
    {
        if (stream_content.Headers != null)
        {
            WriteHeaders(stream_content.Headers!);
        }

        if (_allowedMediaTypes.Contains(stream_content.Headers?.ContentType?.MediaType, StringComparer.CurrentCultureIgnoreCase))
        {
            // Reads the body stream here. The logging handler buffers content first, so this read
            // does not use up the body before it is sent or returned.
            var content = await stream_content.ReadAsStringAsync().ConfigureAwait(false);
            _stringBuilder.AppendLine(content);
        }
        else
        {
            _stringBuilder.AppendLine("<ignored-media-type>");
        }
    }

    private async Task WriteUnsureContent(HttpContent http_content)
    {
        // Has no media-type filter: the whole body is read as text whatever its type.
        var content = await http_content.ReadAsStringAsync().ConfigureAwait(false);
        _stringBuilder.AppendLine(content);
    }
}
