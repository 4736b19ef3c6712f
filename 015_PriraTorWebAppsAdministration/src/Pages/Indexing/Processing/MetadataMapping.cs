/*
 * Rule for filling one field from a list of source metadata names, with a default value and flags
 * for stripping symbols, spaces, line breaks, punctuation, periods, letters or digits.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
    public class MetadataMapping
    {
        public string FieldId { get; set; }
        /// <summary>
        /// Nullable, so readers must allow for a mapping with no sources.
        /// </summary>
        public List<string>? SourceMetadata { get; set; }
        public string MappingDefault { get; set; }
        public bool RemoveSymbols { get; set; }
        public bool RemoveSpaces { get; set; }
        public bool RemoveLineBreaks { get; set; }
        public bool RemovePunctuation { get; set; }
        public bool RemovePunctuationIgnorePeriod { get; set; }
        public bool RemovePeriod { get; set; }
        public bool RemoveAlphaNumeric { get; set; }
        public bool RemoveAlpha { get; set; }
        public bool RemoveNumeric { get; set; }
    }
}
