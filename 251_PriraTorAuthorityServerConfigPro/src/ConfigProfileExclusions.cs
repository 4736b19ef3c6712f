/*
 * Decides which files inside a profile are left out of the update list by testing a path against a
 * fixed set of case-insensitive regular expressions. The constructor builds the list once.
 * IsPathAllowed returns false as soon as any pattern matches and true otherwise, so a path
 * matching none, including an empty one, passes.
 */
using System.Text.RegularExpressions;

namespace PriraTor.AuthorityServer.ConfigProfiles
{
    internal class ConfigProfileExclusions
    {
        private List<Regex> _exclusions;

        public ConfigProfileExclusions()
        {
            _exclusions = new List<Regex>();
            // Prefix patterns are anchored only at the start, so each one excludes both a
            // top-level folder, e.g. Logs/a.txt, and any top-level file whose name begins with the
            // same text.
            _exclusions.Add(new Regex("^Authority",          RegexOptions.IgnoreCase | RegexOptions.Compiled));
            _exclusions.Add(new Regex("^Backups",            RegexOptions.IgnoreCase | RegexOptions.Compiled));
            _exclusions.Add(new Regex("^Cache",              RegexOptions.IgnoreCase | RegexOptions.Compiled));
            _exclusions.Add(new Regex("^Deleted",            RegexOptions.IgnoreCase | RegexOptions.Compiled));
            _exclusions.Add(new Regex("^Input",              RegexOptions.IgnoreCase | RegexOptions.Compiled));
            _exclusions.Add(new Regex("^Logs",               RegexOptions.IgnoreCase | RegexOptions.Compiled));
            _exclusions.Add(new Regex("^Output",             RegexOptions.IgnoreCase | RegexOptions.Compiled));
            _exclusions.Add(new Regex("^Recovery",           RegexOptions.IgnoreCase | RegexOptions.Compiled));
            _exclusions.Add(new Regex("^Reports",            RegexOptions.IgnoreCase | RegexOptions.Compiled));
            _exclusions.Add(new Regex("^Routing",            RegexOptions.IgnoreCase | RegexOptions.Compiled));
            _exclusions.Add(new Regex("^WorkFlow",           RegexOptions.IgnoreCase | RegexOptions.Compiled));
            _exclusions.Add(new Regex(@"^PriraTor.lck$",      RegexOptions.IgnoreCase | RegexOptions.Compiled));
            // This pattern matches a name ending in .timestamp at any depth, e.g. etc/a.timestamp.
            _exclusions.Add(new Regex(@"^.*\.timestamp$",    RegexOptions.IgnoreCase | RegexOptions.Compiled));
        }

        /// <summary>
        /// Determine if the given file path is an allowed file that should be included in the update list.
        /// The path should be relative to the profile directory.
        /// </summary>
        public bool IsPathAllowed(string path)
        {
            foreach (var tmp in _exclusions)
            {
                if (tmp.IsMatch(path))
                    return false;
            }

            return true;
        }
    }
}
