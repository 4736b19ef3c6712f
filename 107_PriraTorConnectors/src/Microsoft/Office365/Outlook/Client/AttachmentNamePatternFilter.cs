using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.Client;

/// <summary>
/// Matches attachments with names matching a glob-like pattern or a list of these.
/// </summary>
/// <remarks>
/// The pattern only supports * as wildcards, no other character has special meaning.
/// Matching is case-insensitive.
/// </remarks>
internal class AttachmentNamePatternFilter : ApiLibrary.IAttachmentFilter
{
    private readonly IReadOnlyList<string> _patterns;

    public AttachmentNamePatternFilter(IReadOnlyList<string> glob_patterns)
    {
        _patterns = glob_patterns.Select(ConvertGlobToRegexPattern).ToArray();
    }

    /// <summary>
    /// Example: "invoice*.pdf" becomes "^invoice.*\.pdf$", anchored so that the whole name must
    /// match.
    /// </summary>
    private static string ConvertGlobToRegexPattern(string pattern)
    {
        var sb = new StringBuilder();
        sb.Append('^');
        foreach (char c in pattern)
        {
            if (c == '*')
            {
                sb.Append(".*");
            }
            else
            {
                // Every other character is escaped so that dots and brackets in the pattern match
                // literally.
                sb.Append(Regex.Escape(c.ToString()));
            }
        }
        sb.Append('$');
        return sb.ToString();
    }

    public bool IsMatch(global::Microsoft.Graph.Attachment attachment)
    {
        return NameIsMatch(attachment.Name);
    }

    public bool IsMatch(ApiLibrary.Models.Index.Attachment attachment)
    {
        return NameIsMatch(attachment.FileName);
    }

    private bool NameIsMatch(string attachment_name)
    {
        // An attachment matches if any pattern does; each match is limited to five seconds and
        // throws a timeout if it runs longer.
        return _patterns.Any(pattern => Regex.IsMatch(attachment_name, pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline, TimeSpan.FromSeconds(5)));
    }
}
