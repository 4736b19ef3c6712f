using PriraTor.Connectors.Sdk.Client;
using Microsoft.Extensions.Logging;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Import
{
    // Given a search request with placeholders (from a proceduralise request workflow item), replace all placeholders with the expected search variable value
    public class PlaceholderReplacer
    {
        private readonly IContext _context;
        private readonly Dictionary<string, string> _searchVariables;

        public PlaceholderReplacer(IContext context, IEnumerable<SearchVariable> search_variables)
        {
            _context = context;
            // Names are matched case-insensitively; duplicate names make ToDictionary throw.
            _searchVariables = search_variables?.ToDictionary(v => v.Name, v => v.Value, StringComparer.CurrentCultureIgnoreCase);
        }

        public string Replace(string input_text)
        {
            _context.Logger.LogInformation("Replacing placeholders in query = '" + input_text + "'");

            // Matches "<<name>>" tokens; null input is treated as empty and yields an empty
            // string.
            return Regex.Replace(input_text ?? "", "<<[^>]+>>", GetPlaceholderValue);
        }

        private string GetPlaceholderValue(Match match)
        {
            // First try to match a search variable Search Connector variable
            if (_searchVariables != null)
            {
                // Strips the "<<" and ">>" delimiters, e.g. "<<StartDate>>" gives "StartDate".
                string variable_name = match.Value.Substring(2, match.Value.Length - 4);
                if (_searchVariables.TryGetValue(variable_name, out string variable_value))
                {
                    return variable_value;
                }
            }

            // Otherwise use the standard "replace all placeholders" service utility method
            return _context.ReplacePlaceholders(match.Value, null, null);
        }
    }
}
