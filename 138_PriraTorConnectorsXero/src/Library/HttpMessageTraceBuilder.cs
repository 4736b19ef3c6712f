/*
 * Renders an HTTP request or response as multi-line text: first line fields, headers, then
 * content. Content is written by its type. Multipart form data is walked part by part through the
 * same dispatch, and any other content is written as headers followed by the body. The body
 * appears only when its media type is in the allowed list; otherwise a placeholder is written.
 * Authorization header values are replaced with a placeholder. All output goes into one
 * StringBuilder that is never reset, so a second trace on the same instance returns both dumps
 * joined.
 */
namespace PriraTor.Connectors.Xero.Library;

using System.Text;

internal class HttpMessageTraceBuilder {
    private readonly IReadOnlyList<string> _allowedMediaTypes;

    /// <summary>
    /// Shared by every write method and never cleared, so output grows across calls on the same
    /// instance.
    /// </summary>
    private readonly StringBuilder _stringBuilder = new StringBuilder();

    public HttpMessageTraceBuilder(IReadOnlyList<string> allowed_media_types) {
        _allowedMediaTypes = allowed_media_types;
    }

    public async Task<string> TraceRequest(System.Net.Http.HttpRequestMessage request) {
        _stringBuilder.Append("Method: ");
        _stringBuilder.Append(request.Method);
        _stringBuilder.AppendLine();
        _stringBuilder.Append("RequestUri: ");
        _stringBuilder.Append(request.RequestUri);
        _stringBuilder.AppendLine();
        _stringBuilder.AppendLine("Headers: ");
        WriteHeaders(request.Headers);
        // Ends the header block; after non-empty headers this leaves a blank line, and after a
        // placeholder it ends that line.
        _stringBuilder.AppendLine();
        _stringBuilder.AppendLine("Content: ");
        if (request.Content == null) {
            _stringBuilder.AppendLine("<null>");
        } else {
            await WriteContent(request.Content).ConfigureAwait(false);
        }
        return _stringBuilder.ToString();
    }

    public async Task<string> TraceResponse(System.Net.Http.HttpResponseMessage response) {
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
        if (response.Content == null) {
            _stringBuilder.AppendLine("<null>");
        } else {
            await WriteContent(response.Content).ConfigureAwait(false);
        }
        return _stringBuilder.ToString();
    }

    /// <summary>
    /// The null and empty cases write a placeholder without a line break, unlike the loop, which
    /// ends each header line itself.
    /// </summary>
    private void WriteHeaders(System.Net.Http.Headers.HttpHeaders? headers) {
        if (headers == null) {
            _stringBuilder.Append("<null>");
            return;
        }
        // Count() enumerates the header collection through LINQ just to detect the empty case.
        if (headers.Count() == 0) {
            _stringBuilder.Append("<empty>");
            return;
        }
        foreach (KeyValuePair<string, IEnumerable<string>> header in headers) {
            _stringBuilder.Append(header.Key);
            _stringBuilder.Append(": ");
            if (header.Value == null) {
                _stringBuilder.Append("<null>");
            } else if (string.Equals(header.Key, "Authorization", StringComparison.OrdinalIgnoreCase)) {
                _stringBuilder.Append("<redacted>");
            } else {
                using IEnumerator<string> enumerator = header.Value.GetEnumerator();
                // Values are joined with ", ", so Accept with "a" and "b" gives "Accept: a, b"; an
                // empty value list leaves just "Accept: ".
                if (enumerator.MoveNext()) {
                    _stringBuilder.Append(enumerator.Current);
                    while (enumerator.MoveNext()) {
                        _stringBuilder.Append(", ");
                        _stringBuilder.Append(enumerator.Current);
                    }
                }
            }
            _stringBuilder.AppendLine();
        }
    }

    /// <summary>
    /// Chooses a writer by content type. Multipart is checked first, as its parts need their own
    /// dispatch; other types are written like stream content.
    /// </summary>
    private async Task WriteContent(System.Net.Http.HttpContent? content) {
        if (content == null) {
            _stringBuilder.Append("<null>");
        } else {
            if (content is System.Net.Http.MultipartFormDataContent multi_part_content) {
                await WriteMultiPartContent(multi_part_content).ConfigureAwait(false);
            } else {
                if (content is System.Net.Http.StringContent string_content) {
                    await WriteStringContent(string_content).ConfigureAwait(false);
                } else {
                    await WriteStreamContent(content).ConfigureAwait(false);
                }
            }
        }
    }

    /// <summary>
    /// Writes the outer content headers, then each part under a "Content-Part:" line, recursing
    /// through WriteContent so every part is dispatched again.
    /// </summary>
    private async Task WriteMultiPartContent(System.Net.Http.MultipartContent multi_part_content) {
        if (multi_part_content.Headers != null) {
            WriteHeaders(multi_part_content.Headers);
        }
        foreach (System.Net.Http.HttpContent item in multi_part_content) {
            _stringBuilder.AppendLine("Content-Part: ");
            await WriteContent(item).ConfigureAwait(false);
        }
    }

    private async Task WriteStringContent(System.Net.Http.StringContent string_content) {
        if (string_content.Headers != null) {
            WriteHeaders(string_content.Headers);
        }
        // A missing Content-Type gives a null media type, which matches no allowed entry, so the
        // body is skipped; "Application/JSON; charset=utf-8" yields "Application/JSON" and matches
        // "application/json".
        if (_allowedMediaTypes.Contains(string_content.Headers?.ContentType?.MediaType ?? null, StringComparer.CurrentCultureIgnoreCase)) {
            // The whole body is read as text and appended as one block followed by a line break.
            string body = await string_content.ReadAsStringAsync().ConfigureAwait(false);
            _stringBuilder.AppendLine(body);
        } else {
            _stringBuilder.AppendLine("<ignored-media-type>");
        }
    }

    private async Task WriteStreamContent(System.Net.Http.HttpContent stream_content) {
        if (stream_content.Headers != null) {
            WriteHeaders(stream_content.Headers);
        }
        // Same filter as for string content; the body is read in full as text, which relies on the
        // caller having buffered it.
        if (_allowedMediaTypes.Contains(stream_content.Headers?.ContentType?.MediaType ?? null, StringComparer.CurrentCultureIgnoreCase)) {
            string body = await stream_content.ReadAsStringAsync().ConfigureAwait(false);
            _stringBuilder.AppendLine(body);
        } else {
            _stringBuilder.AppendLine("<ignored-media-type>");
        }
    }
}
