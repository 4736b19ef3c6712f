/*
 * Renders an HTTP request or response as readable text for tracing: the request or status fields
 * first, then headers, then content. A body is written only when its media type is in the allowed
 * list given to the constructor. Multipart form data is walked part by part, each part under a
 * "Content-Part:" heading. All output goes into one StringBuilder field that is never cleared, so
 * each Trace call returns everything appended on that instance since construction.
 */
using System.Text;

namespace PriraTor.Connectors.Norvetra.Library;

internal sealed class HttpMessageTraceBuilder
{
    /// <summary>
    /// Compared case-insensitively against the Content-Type media type in WriteAllowedContent.
    /// </summary>
    private readonly IReadOnlyList<string> _allowedMediaTypes;
    private readonly StringBuilder _stringBuilder = new();

    public HttpMessageTraceBuilder(IReadOnlyList<string> allowed_media_types) => _allowedMediaTypes = allowed_media_types;

    public async Task<string> TraceRequest(HttpRequestMessage request)
    {
        _stringBuilder.Append("Method: ");
        _stringBuilder.Append(request.Method);
        _stringBuilder.AppendLine();
        _stringBuilder.Append("RequestUri: ");
        _stringBuilder.Append(request.RequestUri);
        _stringBuilder.AppendLine();
        _stringBuilder.AppendLine("Headers: ");
        // Only the message headers are written here; content headers are written later by the
        // content writers.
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
                .ConfigureAwait(continueOnCapturedContext: false);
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
            await WriteContent(response.Content)
                .ConfigureAwait(continueOnCapturedContext: false);
        }

        return _stringBuilder.ToString();
    }

    /// <summary>
    /// Writes one line per header, joining multiple values with ", ". For example, an Accept header
    /// with two values becomes "Accept: text/plain, application/json". The "&lt;null&gt;" and
    /// "&lt;empty&gt;" markers are written without a line break.
    /// </summary>
    private void WriteHeaders(System.Net.Http.Headers.HttpHeaders headers)
    {
        if (headers == null)
        {
            _stringBuilder.Append("<null>");
        }
        else if (headers.Count() == 0)
        {
            _stringBuilder.Append("<empty>");
        }
        else
        {
            foreach (KeyValuePair<string, IEnumerable<string>> item in headers)
            {
                _stringBuilder.Append(item.Key);
                _stringBuilder.Append(": ");
                if (item.Value == null)
                {
                    _stringBuilder.Append("<null>");
                }
                else
                {
                    using IEnumerator<string> enumerator = item.Value.GetEnumerator();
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
    }

    private async Task WriteContent(HttpContent content)
    {
        // This null check also covers individual multipart parts, which reach this method through
        // the recursion.
        if (content == null)
        {
            _stringBuilder.Append("<null>");
        }
        else if (content is MultipartFormDataContent multi_part_content)
        {
            await WriteMultiPartContent(multi_part_content)
                .ConfigureAwait(continueOnCapturedContext: false);
        }
        else
        {
            await WriteAllowedContent(content)
                .ConfigureAwait(continueOnCapturedContext: false);
        }
    }

    /// <summary>
    /// Writes the outer headers, then sends each part back through WriteContent. A nested multipart
    /// form body is therefore walked recursively, and other parts get the media-type filter.
    /// </summary>
    private async Task WriteMultiPartContent(MultipartContent multi_part_content)
    {
        if (multi_part_content.Headers != null)
        {
            WriteHeaders(multi_part_content.Headers);
        }

        foreach (HttpContent content in multi_part_content)
        {
            _stringBuilder.AppendLine("Content-Part: ");
            await WriteContent(content).ConfigureAwait(continueOnCapturedContext: false);
        }
    }

    private async Task WriteAllowedContent(HttpContent http_content)
    {
        if (http_content.Headers != null)
        {
            WriteHeaders(http_content.Headers);
        }

        // A missing Content-Type gives a null media type. That matches no non-null entry, so such
        // content is reported as ignored.
        if (_allowedMediaTypes.Contains(http_content.Headers?.ContentType?.MediaType,
                StringComparer.CurrentCultureIgnoreCase))
        {
            // The whole body is read into memory and appended as one block of text.
            string text = await http_content.ReadAsStringAsync()
                .ConfigureAwait(continueOnCapturedContext: false);
            _stringBuilder.AppendLine(text);
        }
        else
        {
            _stringBuilder.AppendLine("<ignored-media-type>");
        }
    }
}
