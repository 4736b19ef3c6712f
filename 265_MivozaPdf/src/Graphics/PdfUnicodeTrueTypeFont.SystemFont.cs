// Missing from the shipped part: written for the build from its callers (the project toolkit
// builds fonts from System.Drawing.Font). The font file is looked up by family name in the
// system font folders; System.Drawing is reached by reflection so the library does not depend on it.
using System;
using System.IO;
using System.Linq;

namespace Mivoza.Pdf.Graphics
{
    public partial class PdfUnicodeTrueTypeFont
    {
        /// <summary>A font for an installed font face given as a System.Drawing.Font.</summary>
        public PdfUnicodeTrueTypeFont(object systemDrawingFont, bool embed)
            : this(FindFontFile(systemDrawingFont), SizeOf(systemDrawingFont), embed)
        {
        }

        private static double SizeOf(object font) => Convert.ToDouble(font?.GetType().GetProperty("Size")?.GetValue(font) ?? 12f);

        private static string FindFontFile(object font)
        {
            if (font == null) throw new ArgumentNullException(nameof(font));
            string family = font.GetType().GetProperty("Name")?.GetValue(font) as string ?? "";
            string style = font.GetType().GetProperty("Style")?.GetValue(font)?.ToString() ?? "Regular";
            bool bold = style.Contains("Bold"), italic = style.Contains("Italic");
            string key = family.Replace(" ", "").ToLowerInvariant();
            var dirs = new[] { Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "/usr/share/fonts", "/usr/local/share/fonts",
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".fonts") }
                .Where(d => !string.IsNullOrEmpty(d) && Directory.Exists(d));
            var files = dirs.SelectMany(d => Directory.EnumerateFiles(d, "*.*", SearchOption.AllDirectories))
                .Where(f => f.EndsWith(".ttf", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".otf", StringComparison.OrdinalIgnoreCase))
                .Where(f => Path.GetFileNameWithoutExtension(f).Replace(" ", "").Replace("-", "").ToLowerInvariant().StartsWith(key))
                .ToList();
            string Pick(Func<string, bool> match) => files.FirstOrDefault(f => match(Path.GetFileNameWithoutExtension(f).ToLowerInvariant()));
            string found = Pick(n => (n.Contains("bold") == bold) && ((n.Contains("italic") || n.Contains("oblique")) == italic)) ?? files.FirstOrDefault();
            return found ?? throw new FileNotFoundException("No installed font file found for family '" + family + "'.");
        }
    }
}
