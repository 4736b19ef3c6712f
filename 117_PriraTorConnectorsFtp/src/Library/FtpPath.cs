/*
 * Normalises remote FTP paths to an absolute, forward-slash form, and rejects paths whose
 * navigation segments it cannot resolve. GetFullPath chains the helpers in order: fix delimiters,
 * collapse repeated slashes, refuse navigation segments, then prepend a root slash. For example,
 * "dir\sub" becomes "dir/sub" and then "/dir/sub".
 */
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.Ftp.Library;

internal static class FtpPath
{
    internal static bool IsPathRooted(string path)
    {
        return path.StartsWith("/");
    }

    /// <summary>
    /// Matches only a whole segment of ~, . or .., so "/a/../b" matches but "/a/..b" does not.
    /// </summary>
    internal static bool ContainsNavigationSymbols(string path)
    {
        return Regex.IsMatch(path, @"(^|/)(~|\.|\.\.)(/|$)");
    }

    internal static string RemoveEmptyParts(string path)
    {
        return Regex.Replace(path, @"/+", "/");
    }

    /// <summary>
    /// Backslashes are swapped only when no forward slash is present, so a path that mixes both is
    /// returned unchanged.
    /// </summary>
    internal static string FixDelimiterChar(string path)
    {
        if (path.Contains("\\") && !path.Contains("/"))
            return path.Replace("\\", "/");

        return path;
    }

    internal static string Combine(string path1, string path2)
    {
        return path1.TrimEnd('/') + "/" + path2.TrimStart('/');
    }

    internal static string GetFullPath(string path)
    {
        path = FixDelimiterChar(path);
        path = RemoveEmptyParts(path);

        if (ContainsNavigationSymbols(path))
            throw new Exception(string.Format("Unable to expand navigation symbols in path '{0}'", path));

        if (!IsPathRooted(path))
            path = '/' + path;

        return path;
    }
}
