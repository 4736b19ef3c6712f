// Written for the build: fills {level:field} placeholders from an index found by a lookup (URL gives the index's URL).
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.VelviNix.Ecm.Library.Models;

namespace PriraTor.Connectors.VelviNix.Ecm.Library;

/// <summary>
/// Resolves placeholders against a tree of IndexInfo items, each with a Level and its SubItems.
/// </summary>
internal class IndexPlaceholderReplacer
{
    /// <summary>
    /// Group 1 is the level digits and group 2 is everything up to the next closing brace. "{2:
    /// Title}" therefore gives level 2 and field " Title", which is then trimmed. Text without a
    /// numeric level, such as "{x:Title}", is left unchanged.
    /// </summary>
    private static readonly Regex PLACEHOLDER = new(@"\{(\d+):([^}]+)\}");

    private readonly ILogger _logger;
    private readonly IndexInfo _index;

    public IndexPlaceholderReplacer(ILogger logger, IndexInfo index)
    {
        _logger = logger;
        _index = index;
    }

    /// <summary>Each placeholder gets the field of the first index at its level; unknown ones become blank.</summary>
    public string ReplaceText(string format)
    {
        // A null format yields "". Each match is resolved on its own, so one unresolved
        // placeholder blanks only itself.
        return PLACEHOLDER.Replace(format ?? "", match =>
        {
            var level = int.Parse(match.Groups[1].Value);
            var field_name = match.Groups[2].Value.Trim();
            var index = FindFirstAtLevel(_index, level);

            if (index == null)
            {
                _logger?.LogDebug($"No index at level {level} for placeholder {match.Value}");
                return "";
            }

            // "URL" is checked before the field list, in any case. A field whose name or caption
            // is URL is never reached.
            if (string.Equals(field_name, "URL", StringComparison.OrdinalIgnoreCase))
            {
                return index.Url ?? "";
            }

            // A field matches by Name or by Caption, ignoring case. The first in list order wins,
            // and a missing field or a null value gives "".
            var field = index.Fields.FirstOrDefault(f =>
                string.Equals(f.Name, field_name, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(f.Caption, field_name, StringComparison.OrdinalIgnoreCase));

            return field?.Value ?? "";
        });
    }

    /// <summary>
    /// Depth-first pre-order search: the item is tested before its children, and the children are
    /// tested in list order. If two items sit at level 2, the one under the earlier branch is
    /// returned.
    /// </summary>
    private static IndexInfo FindFirstAtLevel(IndexInfo index, int level)
    {
        if (index == null)
        {
            return null;
        }

        if (index.Level == level)
        {
            return index;
        }

        foreach (var child in index.SubItems)
        {
            var found = FindFirstAtLevel(child, level);

            if (found != null)
            {
                return found;
            }
        }

        return null;
    }
}
