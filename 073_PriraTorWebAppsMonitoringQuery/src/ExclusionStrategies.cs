/*
 * Decides whether a filename passes an include list and an exclude list of file extensions,
 * compared case-insensitively with or without a leading dot.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PriraTor.WebApps.Monitoring.Query
{
    internal class ExclusionStrategies
    {
        public static bool IsIncluded(IEnumerable<string> includedFileExtensions, IEnumerable<string> excludedFileExtensions, string filename)
        {
            // Either list may be null (IObservee): a null list is an empty one.
            includedFileExtensions ??= Enumerable.Empty<string>();
            excludedFileExtensions ??= Enumerable.Empty<string>();
            // With no lists at all, every file is included.
            if (!excludedFileExtensions.Any() && !includedFileExtensions.Any())
                return true;
            
            if (includedFileExtensions.Any() && !excludedFileExtensions.Any())
                return extensionMatch(includedFileExtensions, filename);
            
            if (excludedFileExtensions.Any() && !includedFileExtensions.Any())
                return !extensionMatch(excludedFileExtensions, filename);
            
            // Reached only when both lists are non-empty, so the first two terms are false:
            // "a.log" with include "log" and exclude "tmp" passes, while "a.tmp" fails.
            return !includedFileExtensions.Any() ||
                   !excludedFileExtensions.Any() ||
                   (extensionMatch(includedFileExtensions, filename) && !extensionMatch(excludedFileExtensions, filename));
        }

        /// <summary>
        /// Entries such as "txt", ".txt" or "..txt" all become ".txt". "Report.TXT" matches, but
        /// only the last extension counts, so an entry "tar.gz" never matches "a.tar.gz". A name
        /// without an extension matches nothing.
        /// </summary>
        private static bool extensionMatch(IEnumerable<string> extensions, string filename) =>
            extensions.Select(e => new string(e.TrimStart('.').Prepend('.').ToArray()))
                .Contains(Path.GetExtension(filename), System.StringComparer.InvariantCultureIgnoreCase);
    }
}
