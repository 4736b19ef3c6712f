using System.Runtime.Serialization;

namespace PriraTor.WebApps.Administration.Pages.Indexing;

/// <summary>
/// EnumMember values give the lowercase names used when serialising with an enum string converter.
/// </summary>
public enum DirectoryOutputFormat
{
    [EnumMember(Value = "bundle")] Bundle,
    [EnumMember(Value = "all")] All,
    [EnumMember(Value = "selected")] Selected,
    [EnumMember(Value = "subject")] Subject,
    [EnumMember(Value = "metadata")] Metadata,
    // The output file generator's (056) names for the same formats.
    SelectionOnly = Selected,
    SubjectOnly = Subject,
    MetadataOnly = Metadata,
    // The item page's (089) name for the format whose files the selection includes one by one.
    Directory = Selected,
    // The server upload stage's (056) name for the format that writes every file.
    Everything = All
}
