/*
 * Holds the redaction outcome for one page. HasRedactions is false when RedactedSnippets is null
 * or empty.
 */
using PriraTor.Documents;

namespace PriraTor.Core.Imaging.Annotations;

public class PageRedactionResult
{
    public string SavePath { get; set; } = string.Empty;
    public RedactWordsOutcome Outcome { get; set; }
    public int PageNumber { get; set; }
    public List<PatternRedactionResult> RedactedSnippets { get; set; } = [];
    public bool HasRedactions => RedactedSnippets?.Any() ?? false;
    public string ErrorMessage { get; set; } = string.Empty;
}
