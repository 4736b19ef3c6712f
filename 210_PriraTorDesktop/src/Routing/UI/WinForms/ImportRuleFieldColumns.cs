/*
 * Holds nine integer fields, one for each import rule field: name, keyword lists, minimum counts,
 * output path, email and file type.
 */
namespace PriraTor.Desktop.Routing.UI.WinForms;

internal class ImportRuleFieldColumns
{
    internal int RuleName;
    internal int MatchingKeywords;
    internal int MinimumMatchCount;
    internal int ExclusionKeywords;
    internal int MinimumExcludeCount;
    internal int OutputDirectoryPath;
    internal int EmailAddress;
    internal int EmailMessage;
    internal int FileType;
}
