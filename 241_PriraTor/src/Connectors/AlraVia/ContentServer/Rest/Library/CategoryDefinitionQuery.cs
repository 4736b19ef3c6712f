using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.AlraVia.ContentServer.Rest.Library.Models;
using Microsoft.Extensions.Logging;
using AlraVia.ContentServer.Rest.Api.Clients;

namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.Library;

/// <summary>
/// Reads a category definition by fetching the node's content and parsing it as category extended
/// data.
/// </summary>
internal class CategoryDefinitionQuery : ICategoryDefinitionQuery
{
    /// <summary>
    /// The logging infrastructure.
    /// </summary>
    private readonly ILogger _logger;

    /// <summary>
    /// Content Server SDK client.
    /// </summary>
    private readonly IContentServerClient _client;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="logger">The logging infrastructure.</param>
    /// <param name="client">Content Server SDK client.</param>
    public CategoryDefinitionQuery(ILogger logger, IContentServerClient client)
    {
        _logger = logger;
        _client = client;
    }

    /// <inheritdoc />
    public async Task<ClientResult<CategoryInfo>> QueryByIdAsync(long id, CancellationToken cancellation_token)
    {
        var get_content_result = await _client.GetContent3Async(id, null, cancellation_token).ConfigureAwait(false);
        if (!get_content_result.Success)
        {
            // The failure is passed on with its error, retyped to the category result.
            return get_content_result.AsType<CategoryInfo>();
        }

        /*
          Copy the binary content into a memory stream, that we then access like a file stream.  This 
          ensures the stream position is zero when we start to read.
        */
        using var memory_stream = new MemoryStream();
        await get_content_result.Value.CopyToAsync(memory_stream);
        // CopyToAsync leaves the position at the end, and without this rewind the reader would see
        // no data.
        memory_stream.Position = 0;

        // The check skips building the printable copy when tracing is off. ToArray does not move
        // the position, so parsing still starts at zero.
        if (_logger.IsEnabled(LogLevel.Trace))
        {
            var printable_extended_data = GetPrintableExtendedData(memory_stream);
            _logger.LogTrace("Parsing category extended data: {ExtendedData}", printable_extended_data);
        }

        using var category_extended_data_reader = new StreamReader(memory_stream);

        var category_definition_reader = new CategoryDefinitionReader();
        return ClientResult.Ok(category_definition_reader.ReadFromExtendedData(id, 0, category_extended_data_reader));
    }

    /// <summary>
    /// Decodes the bytes as UTF-8 and drops control characters so the data logs on one line, e.g.
    /// "a\r\nb" becomes "ab".
    /// </summary>
    private static string GetPrintableExtendedData(MemoryStream memory_stream)
    {
        var category_extended_data_bytes = memory_stream.ToArray();
        var category_extended_data_chars = Encoding.UTF8.GetChars(category_extended_data_bytes);
        var printable_category_extended_data_chars = category_extended_data_chars.Where(c => !char.IsControl(c)).ToArray();
        var extended_data_string = new string(printable_category_extended_data_chars);
        return extended_data_string;
    }
}
