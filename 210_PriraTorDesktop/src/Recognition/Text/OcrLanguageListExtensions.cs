using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Core.Recognition.Text
{
    /// <summary>
    /// The OCR languages a job or KFI field keeps as a ';'-separated list, read back for the editors.
    /// </summary>
    internal static class OcrLanguageListExtensions
    {
        /// <summary>
        /// The names given, trimmed, without blanks and repeats; when none is left, the default language (the first
        /// of OcrLanguageNames.OCR_LANGUAGE_NAMES, English).
        /// </summary>
        public static IEnumerable<string> OcrLanguagesOrDefault(this IEnumerable<string> languages)
        {
            var named = (languages ?? [])
                .Select(language => language?.Trim() ?? string.Empty)
                .Where(language => language.Length > 0)
                .Distinct(StringComparer.CurrentCultureIgnoreCase)
                .ToList();
            return named.Count > 0 ? named : [OcrLanguageNames.OCR_LANGUAGE_NAMES[0]];
        }
    }
}
