// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
// A font that the PDF names but does not embed (and that is no standard-14 font): its program is
// a font file of this machine. FindFontFile searches the directories of the environment variable
// MIVOZA_PDF_FONT_PATH (path-separator list) first, then the usual system font directories, for
// a TrueType file (.ttf, .ttc) whose name matches the font's family and style; a font that no file matches falls back
// to a sans, serif or mono family of the same style (Arial/Liberation/Nimbus/DejaVu...).
#pragma warning disable
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Mivoza.Pdf.Render.NETStandard
{
    partial class WindowResolver
    {
        internal const string FontPathVariable = "MIVOZA_PDF_FONT_PATH";

        private static readonly string[] SansFamilies = { "Arial", "Helvetica", "LiberationSans", "NimbusSans", "FreeSans", "DejaVuSans" };
        private static readonly string[] SerifFamilies = { "TimesNewRoman", "Times", "LiberationSerif", "NimbusRoman", "FreeSerif", "DejaVuSerif" };
        private static readonly string[] MonoFamilies = { "CourierNew", "Courier", "LiberationMono", "NimbusMono", "FreeMono", "DejaVuSansMono" };

        internal void LoadCondition(string p0)
        {
            string name = p0 != null && p0.StartsWith("/") ? p0.Substring(1) : p0 ?? "";
            DeploySelection = name;
            BatchBuildServer = 32;
            string lower = name.ToLowerInvariant();
            string path = FindFontFile(name, lower.Contains("mono") || lower.Contains("courier"), lower.Contains("times") || lower.Contains("serif") && !lower.Contains("sans"));
            if (path != null)
                LoadFile(path);
        }

        private static List<string> fontFiles;

        private static List<string> FontFiles()
        {
            if (fontFiles != null)
                return fontFiles;
            List<string> directories = new List<string>();
            string configured = Environment.GetEnvironmentVariable(FontPathVariable);
            if (!string.IsNullOrEmpty(configured))
                directories.AddRange(configured.Split(Path.PathSeparator, StringSplitOptions.RemoveEmptyEntries));
            string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            directories.Add(Environment.GetFolderPath(Environment.SpecialFolder.Fonts));
            directories.Add("/usr/share/fonts");
            directories.Add("/usr/local/share/fonts");
            if (!string.IsNullOrEmpty(home))
            {
                directories.Add(Path.Combine(home, ".fonts"));
                directories.Add(Path.Combine(home, ".local", "share", "fonts"));
            }
            directories.Add("/Library/Fonts");
            directories.Add("/System/Library/Fonts");
            List<string> files = new List<string>();
            foreach (string directory in directories)
            {
                if (string.IsNullOrEmpty(directory) || !Directory.Exists(directory))
                    continue;
                try
                {
                    files.AddRange(Directory.EnumerateFiles(directory, "*", SearchOption.AllDirectories)
                        .Where(f => f.EndsWith(".ttf", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".ttc", StringComparison.OrdinalIgnoreCase)));
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                }
            }
            fontFiles = files;
            return files;
        }

        private static string Normalize(string text)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in text)
            {
                if (char.IsLetterOrDigit(c))
                    sb.Append(char.ToLowerInvariant(c));
            }
            return sb.ToString();
        }

        /// <summary>
        /// The font file for a PDF font name such as "Helvetica-BoldOblique", "Arial,Bold" or
        /// "ABCDEF+Calibri-Italic"; null when the machine has no font file at all.
        /// </summary>
        internal static string FindFontFile(string fontName, bool fixedPitch, bool serif)
        {
            string name = fontName ?? "";
            int plus = name.IndexOf('+');
            if (plus == 6)
                name = name.Substring(plus + 1);
            string lower = name.ToLowerInvariant();
            bool bold = lower.Contains("bold") || lower.Contains("black") || lower.Contains("heavy");
            bool italic = lower.Contains("italic") || lower.Contains("oblique");
            string family = name.Split('-', ',')[0];

            List<string> families = new List<string> { family };
            families.AddRange(fixedPitch ? MonoFamilies : serif ? SerifFamilies : SansFamilies);
            List<string> files = FontFiles();
            foreach (string candidate in families)
            {
                string wanted = Normalize(candidate);
                if (wanted.Length == 0)
                    continue;
                foreach (string file in files)
                {
                    string stem = Normalize(Path.GetFileNameWithoutExtension(file));
                    if (!stem.StartsWith(wanted))
                        continue;
                    string style = stem.Substring(wanted.Length);
                    if (style == "regular" || style == "book" || style == "roman" || style == "r")
                        style = "";
                    bool fileBold = style == "bold" || style == "b" || style == "bolditalic" || style == "boldoblique" || style == "bi" || style == "z";
                    bool fileItalic = style == "italic" || style == "oblique" || style == "i" || style == "bolditalic" || style == "boldoblique" || style == "bi" || style == "z";
                    bool known = style.Length == 0 || fileBold || fileItalic;
                    if (known && fileBold == bold && fileItalic == italic)
                        return file;
                }
            }
            // No file of that style: any file of the fallback families, then any font at all.
            foreach (string candidate in families.Skip(1))
            {
                string match = files.FirstOrDefault(f => Normalize(Path.GetFileNameWithoutExtension(f)) == Normalize(candidate));
                if (match != null)
                    return match;
            }
            return files.FirstOrDefault();
        }
    }
}
