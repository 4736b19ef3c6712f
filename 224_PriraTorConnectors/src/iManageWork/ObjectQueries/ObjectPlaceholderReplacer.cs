using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.iManageWork.ObjectQueries;

/// <summary>
/// Replaces all placeholders in a string with values from an objects properties
///
/// <example>
/// "style is {Class.Name} and security {Security}"
///
/// becomes
///
/// "style is Accounts and security private"
/// </example>
/// </summary>
internal sealed class ObjectPlaceholderReplacer
{
    /// <summary>
    /// Provides property query objects based on the object's type.
    /// </summary>
    private readonly ObjectPropertyQueryProvider _queryProvider;

    /// <summary>
    /// The logger for the object placeholders
    /// </summary>
    private readonly ILogger _logger;

    /// <summary>
    /// The property path regex used to find placeholders, e.g.
    /// {Class.Name}
    /// {Custom[1023]}
    /// {Class.Name}-{Application.Version}
    /// </summary>
    private readonly Regex _regex = new Regex(@"\{([^\}]+)\}", RegexOptions.IgnoreCase);

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="query_provider">Factory for the appropriate object property query implementation</param>
    /// <param name="logger">Where to log to</param>
    public ObjectPlaceholderReplacer(
        ObjectPropertyQueryProvider query_provider,
        ILogger logger)
    {
        _queryProvider = query_provider;
        _logger = logger;
    }

    /// <summary>
    /// Replaces any placeholders in the <paramref name="input_text"/> with a value from the <paramref name="item"/>.
    /// </summary>
    /// <param name="input_text">The text which may include property path placeholders</param>
    /// <param name="item">The object to query</param>
    /// <param name="cancellation_token">The cancellation token</param>
    /// <returns>The text after placeholders are replaced</returns>
    public async Task<string> ReplacePlaceholders(
        string input_text,
        object? item,
        CancellationToken cancellation_token)
    {
        // Get the appropriate query
        var property_query = (item is null)
            ? NullPropertyQuery.Instance
            : _queryProvider.For(item);

        // The builder starts as a copy of the input, so match positions taken from input_text stay
        // valid as long as edits go right to left. An unsupported item type has already thrown
        // from For by this point, and nothing has been replaced.
        var sb = new StringBuilder(input_text);

        // Start with matches in reverse order so not to affect the index of earlier matches as
        // we do string replacements
        foreach (var match in _regex.Matches(input_text).Reverse())
        {
            // Strip the surrounding braces. A match "{Class.Name}" at index 10 with length 12
            // gives Substring(11, 10), which is "Class.Name".
            var property_path = input_text.Substring(match.Index + 1, match.Length - 2);

            var replacement = await GetObjectPropertyValueAsString(
                property_query,
                property_path,
                cancellation_token).ConfigureAwait(false);

            // A replacement can be longer or shorter than its placeholder. Editing from the end
            // leaves the indexes of earlier matches unchanged.
            sb.Remove(match.Index, match.Length);
            // A null value becomes an empty string, so the placeholder is removed.
            sb.Insert(match.Index, replacement ?? string.Empty);
        }

        return sb.ToString();
    }

    private async Task<string> GetObjectPropertyValueAsString(
        IObjectPropertyQuery property_query,
        string property_path,
        CancellationToken cancellation_token)
    {
        // Any exception from parsing the path or querying the value is logged and turned into an
        // empty string. One bad placeholder does not stop the others being replaced.
        try
        {
            _logger.LogInformation("Getting value for property {PropertyPath}", property_path);
            var property = PropertySelector.FromPath(property_path);
            
            return await property_query.GetPropertyValueAsync(property, cancellation_token)
                .ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            _logger.LogWarning("Get object property {PropertyPath} failed. Error = {Ex}", property_path, ex);
            return string.Empty;
        }
    }

}
