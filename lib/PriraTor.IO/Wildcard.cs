// PriraTor.IO: the project's own file-system helper library, not among the shipped parts. Joined from the connectors'
// Shared/Core/IO copy (241), as the rest of this library was.
using System.IO;

namespace PriraTor.IO;

using System.Linq;
using System.Text.RegularExpressions;

/// <summary>
/// Wildcard pattern matching
/// </summary>
/// <remarks>
/// Use as follows:
/// if (File.Exists(fileName) &amp;&amp; new Wildcard("*.txt|*.exe").MatchesFilename(fileName, true)) Console.WriteLine("Bingo!");
/// </remarks>
public class Wildcard
{
    private readonly string _pattern;

    public Wildcard(string pattern)
    {
        _pattern = pattern;
    }

    public bool MatchesFilename(string file_path, bool ignore_case)
    {
        if (file_path == null || _pattern == null) return false;
        // Only the file name is matched; folders in the path never affect the result.
        file_path = Path.GetFileName(file_path);
        return MatchesName(file_path, ignore_case);
    }

    public bool MatchesName(string text_value, bool ignore_case = true)
    {
        return MatchesName(text_value, _pattern, ignore_case);
    }

    public string[] MatchingFilesInFolder(string folder_path)
    {
        if (Directory.Exists(folder_path))
        {
            // Match-all patterns skip the regex, and an empty pattern here means every file.
            if (string.IsNullOrEmpty(_pattern) || _pattern == "*" || _pattern == "*.*")
            {
                return Directory.GetFiles(folder_path);
            }
            return Directory.GetFiles(folder_path).Where(file_path => MatchesFilename(Path.GetFileName(file_path),
                true)).ToArray();
        }

        // Can only do this on real folders
        return System.Array.Empty<string>();
    }

    /// <summary>
    /// Exclusions are checked first, and any exclusion match rejects the file whatever the include
    /// pattern is.
    /// </summary>
    public static bool MatchesFilenameAndNotExclusions(string file_path, string wildcard_pattern, string exclusion_pattern, bool ignore_case)
    {
        if (!string.IsNullOrEmpty(exclusion_pattern))
        {
            var exclusion_wildcard = new Wildcard(exclusion_pattern);
            if (exclusion_wildcard.MatchesFilename(file_path, ignore_case)) return false;
        }
        var wildcard = new Wildcard(wildcard_pattern);
        return wildcard.MatchesFilename(file_path, ignore_case);
    }

    private static bool MatchesName(string text_value, string wildcard_pattern, bool ignore_case = true)
    {
        // A "*.*" anywhere among the "|" alternatives matches any non-empty name, including names
        // with no dot.
        if (Regex.IsMatch(wildcard_pattern, @"(^|.*\|)\*\.\*($|\|.*)")) // *.*
        {
            wildcard_pattern = "^.+$";
        }
        else
        {
            // 'Convert' wildcards to regex patterns
            var parts = Regex.Split(wildcard_pattern, @"(\.|\?|\*|\|)");
            for (var i = 0; i < parts.Length; i++)
            {
                if (Regex.IsMatch(parts[i], @"(\.|\?|\*|\|)"))
                {
                    // Each "|" closes one anchored alternative and opens the next, so
                    // "*.txt|*.exe" becomes "^.*\.txt$|^.*\.exe$".
                    parts[i] = parts[i].Replace(".", @"\.").Replace('?', '.').Replace("*", ".*").Replace("|", "$|^");
                }
                else
                {
                    if (!string.IsNullOrEmpty(parts[i]))
                    {
                        // Literal text is escaped so characters such as "+" or "(" in the pattern
                        // match themselves.
                        parts[i] = Regex.Escape(parts[i]);
                    }
                }

            }
            wildcard_pattern = string.Join(string.Empty, parts);
            wildcard_pattern = "^" + wildcard_pattern + "$";
        }

        if (ignore_case) return Regex.IsMatch(text_value, wildcard_pattern, RegexOptions.IgnoreCase);
        return Regex.IsMatch(text_value, wildcard_pattern);
    }
}
