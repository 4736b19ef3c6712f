/*
 * Replaces each brace-delimited placeholder in a text by asking the handlers in list order and
 * using the first non-null answer.
 */
using Microsoft.Extensions.Logging;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Common.Placeholders
{
    /// <summary>
    /// Replaces object placeholders. In this case in the format {attributeName}
    /// </summary>
    class ObjectPropertyPlaceholderReplacer
    {
        readonly ILogger _logger;
        readonly IList<IPlaceholderHandler> _placeholderHandlers;

        public ObjectPropertyPlaceholderReplacer(ILogger logger, IList<IPlaceholderHandler> placeholder_handlers)
        {
            _logger = logger;
            _placeholderHandlers = placeholder_handlers;
        }

        public string? Replace(string input_text)
        {
            _logger.LogInformation("Replacing object placeholders in text '{InputText}'", input_text);

            // Matches an opening brace, one or more characters other than a closing brace, and a
            // closing brace. "{cA1:Title}" matches, while "{}" is left as it is.
            var result =  Regex.Replace(input_text, @"\{[^\}]+\}", ReplaceMatch);
            _logger.LogInformation("Object placeholder replace result = '{QueryResult}'", result);
            return result;
        }

        private string? ReplaceMatch(Match match)
        {
            // Strips the outer braces, so "{cA1:Title}" becomes "cA1:Title".
            var local_name = match.Value.Substring(1, match.Value.Length - 2);

            foreach(var handler in _placeholderHandlers)
            {
                var result = handler.GetValue(local_name);
                // A non-null result ends the search even when its Value is null. Handler order
                // therefore decides precedence.
                if (result != null)
                {
                    return result.Value;
                }
            }

            //  Could not find a handler
            _logger.LogWarning("Could not resolve placeholder '{PlaceholderText}'", local_name);
            // A null replacement inserts no text, so an unresolved placeholder disappears from the
            // output.
            return null;
        }
    }
}
