/*
 * Builds a plain-text dump of an HTTP request or response for trace logging. TraceRequest and
 * TraceResponse write the start-line fields, then the headers through WriteHeaders, then the body
 * through WriteContent, which picks a writer by content type and recurses into multipart parts.
 * Every writer appends to one StringBuilder that is never cleared, so a second call on the same
 * instance returns the first text followed by the new one.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Library.MessageHandlers;

internal class HttpMessageTraceBuilder
{
    public HttpMessageTraceBuilder( IReadOnlyList<string> allowed_media_types )
    {
        _allowedMediaTypes = allowed_media_types;
    }

    public async Task<string> TraceRequest( HttpRequestMessage request )
    {
        _stringBuilder.Append( "Method: " );
        _stringBuilder.Append( request.Method );
        _stringBuilder.AppendLine();

        _stringBuilder.Append( "RequestUri: " );
        _stringBuilder.Append( request.RequestUri );
        _stringBuilder.AppendLine();

        _stringBuilder.AppendLine( "Headers: " );
        // Each header ends with its own line break, so this AppendLine leaves a blank line before
        // Content, or ends a <null> or <empty> marker line.
        WriteHeaders( request.Headers );
        _stringBuilder.AppendLine();

        _stringBuilder.AppendLine( "Content: " );
        if( request.Content == null )
        {
            _stringBuilder.AppendLine( "<null>" );
        }
        else
        {
            await WriteContent( request.Content )
                .ConfigureAwait( false );
        }

        return _stringBuilder.ToString();
    }

    public async Task<string> TraceResponse( HttpResponseMessage response )
    {
        _stringBuilder.Append( "StatusCode: " );
        _stringBuilder.Append( response.StatusCode );
        _stringBuilder.AppendLine();

        _stringBuilder.Append( "ReasonPhrase: " );
        _stringBuilder.Append( response.ReasonPhrase );
        _stringBuilder.AppendLine();

        _stringBuilder.Append( "Version: " );
        _stringBuilder.Append( response.Version );
        _stringBuilder.AppendLine();

        _stringBuilder.AppendLine( "Headers: " );
        WriteHeaders( response.Headers );
        _stringBuilder.AppendLine();

        _stringBuilder.AppendLine( "Content: " );
        if( response.Content == null )
        {
            _stringBuilder.AppendLine( "<null>" );
        }
        else
        {
            await WriteContent( response.Content )
                .ConfigureAwait( false );
        }

        return _stringBuilder.ToString();
    }

    /// <summary>
    /// Writes one line per header as Key: values; the &lt;null&gt; and &lt;empty&gt; markers get no
    /// line break, which is left to the caller.
    /// </summary>
    private void WriteHeaders( HttpHeaders? headers )
    {
        if( headers == null )
        {
            _stringBuilder.Append( "<null>" );
            return;
        }

        var count = headers.Count();
        if( count == 0 )
        {
            _stringBuilder.Append( "<empty>" );
            return;
        }

        foreach( var header in headers )
        {
            _stringBuilder.Append( header.Key );
            _stringBuilder.Append( ": " );

            if( header.Value == null )
            {
                _stringBuilder.Append( "<null>" );
            }
            else if( String.Equals( header.Key, "Authorization", StringComparison.OrdinalIgnoreCase ) )
            {
                _stringBuilder.Append( "<redacted>" );
            }
            else
            {
                // Joins multiple values with commas: an Accept header holding application/json and
                // text/plain is written as Accept: application/json, text/plain. A header with no
                // values leaves nothing after the colon.
                using var enumerator = header.Value.GetEnumerator();
                if( enumerator.MoveNext() )
                {
                    _stringBuilder.Append( enumerator.Current );
                    while( enumerator.MoveNext() )
                    {
                        _stringBuilder.Append( ", " );
                        _stringBuilder.Append( enumerator.Current );
                    }
                }
            }

            _stringBuilder.AppendLine();
        }
    }

    private async Task WriteContent( HttpContent content )
    {
        if( content == null )
        {
            _stringBuilder.Append( "<null>" );
            return;
        }

        // Only multipart form data is traced part by part; a MultipartContent that is not form
        // data falls through to WriteStreamContent.
        if( content is MultipartFormDataContent multi_part_content )
        {
            await WriteMultiPartContent( multi_part_content )
                .ConfigureAwait( false );
            return;
        }

        if( content is StringContent string_content )
        {
            await WriteStringContent( string_content )
                .ConfigureAwait( false );
            return;
        }

        // Any other content, such as stream content or the content of a response received from
        // the network, is written through WriteStreamContent.
        await WriteStreamContent( content )
            .ConfigureAwait( false );
    }

    private async Task WriteMultiPartContent( MultipartContent multi_part_content )
    {
        if( multi_part_content.Headers != null )
        {
            WriteHeaders( multi_part_content.Headers );
        }

        // Each part gets a Content-Part line and goes back through WriteContent, so the part's own
        // type decides how it is written.
        foreach( var nested_content in multi_part_content )
        {
            _stringBuilder.AppendLine( "Content-Part: " );
            await WriteContent( nested_content )
                .ConfigureAwait( false );
        }
    }

    private async Task WriteStringContent( StringContent string_content )
    {
        if( string_content.Headers != null )
        {
            WriteHeaders( string_content.Headers );
        }

        // A missing Content-Type gives a null media type, which matches none of the non-null
        // entries and so is reported as <ignored-media-type>.
        var media_type = string_content.Headers?.ContentType?.MediaType;

        // Matching ignores case, so application/JSON matches application/json; parameters such as
        // charset are not part of MediaType and do not affect it.
        if( _allowedMediaTypes.Contains( media_type, StringComparer.CurrentCultureIgnoreCase ) )
        {
            var content = await string_content.ReadAsStringAsync()
                                              .ConfigureAwait( false );

            _stringBuilder.AppendLine( content );
        }
        else
        {
            _stringBuilder.AppendLine( "<ignored-media-type>" );
        }
    }

    private async Task WriteStreamContent( HttpContent stream_content )
    {
        if( stream_content.Headers != null )
        {
            WriteHeaders( stream_content.Headers );
        }

        var media_type = stream_content.Headers?.ContentType?.MediaType;

        if( _allowedMediaTypes.Contains( media_type, StringComparer.CurrentCultureIgnoreCase ) )
        {
            // Reads the whole body into memory as text, so an allowed-type body appears in the
            // trace in full.
            var content = await stream_content.ReadAsStringAsync()
                                              .ConfigureAwait( false );

            _stringBuilder.AppendLine( content );
        }
        else
        {
            _stringBuilder.AppendLine( "<ignored-media-type>" );
        }
    }

    /// <summary>
    /// Media types whose bodies are written out; every other body is replaced by
    /// &lt;ignored-media-type&gt;.
    /// </summary>
    private readonly IReadOnlyList<string> _allowedMediaTypes;
    /// <summary>
    /// Shared by every writer and never cleared, so text piles up across all trace calls on this
    /// instance.
    /// </summary>
    private readonly StringBuilder         _stringBuilder = new();
}
