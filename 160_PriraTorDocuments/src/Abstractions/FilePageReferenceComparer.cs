// Written for the build (not shipped): compares two page references by value (same file, same page).
using System;

namespace PriraTor.Documents.Abstractions
{
    public static class FilePageReferenceComparer
    {
        /// <summary>
        /// True when both are null, or both name the same page of the same file (paths compared
        /// without regard to case).
        /// </summary>
        public static bool ValuesAreEqual(IFilePageReference a, IFilePageReference b)
        {
            if (a is null || b is null)
                return a is null && b is null;

            return a.PageNumber == b.PageNumber && string.Equals(a.Path, b.Path, StringComparison.OrdinalIgnoreCase);
        }
    }
}
