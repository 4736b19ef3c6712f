/*
 * Holds three fixed lists of font family names, built once by the static constructor and read by
 * FontRepository to pick a standard face.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Pdf
{
    /// <summary>
    /// Names of known font typefaces grouped by their Serif/Sans-serif/Monospace category.
    /// </summary>
    /// <example>
    /// https://en.wikipedia.org/wiki/Quad_(typography)
    /// </example>
    public static class FontTypefaces
    {
        public static IReadOnlyList<string> Serif { get; }

        public static IReadOnlyList<string> SansSerif { get; }

        public static IReadOnlyList<string> Monospace { get; }

        static FontTypefaces()
        {
            Serif = new List<string> { "Calisto MT", "DejaVu Serif", "Georgia", "Times", "Times New Roman" };
            SansSerif = new List<string> { "Arial", "Comic Sans", "DejaVu Sans", "Helvetica", "Segoe UI", "Tahoma", "Verdana" };
            // Matching compares whole names, so "DejaVu Sans Mono" hits only this list even though
            // "DejaVu Sans" sits in SansSerif.
            Monospace = new List<string> { "Consolas", "Courier", "Courier New", "DejaVu Sans Mono", "Monospace" };
        }
    }
}
