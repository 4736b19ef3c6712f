using PriraTor.Connectors.Sdk.Client;
using PriraTor.Core.Placeholders;
using PriraTor.Placeholders;

namespace PriraTor.Core.Integrations.Connectors;

/// <summary>
/// Provides support for handling all <see cref="PlaceholderReplacer"/> input handlers. This is required
/// as they require access to the current session which is specific to the application itself.
/// </summary>
public sealed class ConnectorPlaceholderReplacer
{
    private readonly ICurrentUserQuery _currentUserQuery;
    private readonly PlaceholderReplacer _placeholderReplacer;

    public ConnectorPlaceholderReplacer(ICurrentUserQuery current_user_query, PlaceholderReplacer placeholder_replacer)
    {
        _currentUserQuery = current_user_query;
        _placeholderReplacer = placeholder_replacer;
    }

    /// <summary>
    /// Provides support for replacing placeholders within a string.
    /// </summary>
    /// <param name="input_text">The source string containing the placeholders to be replaced.</param>
    /// <param name="value_mutate">Allows the strings that are being substituted to be modified by the <paramref name="value_mutate"/> delegate before being inserted into the source text.</param>
    /// <returns>The <paramref name="input_text"/> with the placeholders replaced.</returns>
    public string ReplacePlaceholders(string input_text, ReplacePlaceholderOptions? options = null, Func<string, string>? value_mutate = null)
    {
        // Empty or null input is returned unchanged, so a null input comes back as null.
        if (string.IsNullOrEmpty(input_text) || _placeholderReplacer == null)
            return input_text;

        // Text with no "<<" cannot hold a placeholder here, so it is returned as is, skipping the
        // replacer and any clone.
        if (!input_text.Contains("<<"))
            return input_text;

        Func<ReplaceResult, string>? resultMutate = null;
        // Turns the string mutator into the ReplaceResult form the replacer expects, applying it
        // only to each substituted value.
        if (value_mutate != null)
            resultMutate = result => value_mutate(result.Value);

        var placeholderReplacer = _placeholderReplacer;
        // Secure session placeholders go only on a clone, so the shared replacer never gains the
        // current user's secure handler for later calls.
        if (options?.IncludeSecurePlaceholders == true)
        {
            placeholderReplacer = _placeholderReplacer
                .Clone()
                .RegisterHandler(new SecureSessionPlaceholderHandler(_currentUserQuery.CurrentUser));
        }

        return placeholderReplacer.Replace(input_text, resultMutate);
    }
}
