/*
 * Describes one rendered output page and the flags read by later steps. It also holds the list of
 * sources the page came from, which handlers append to as results pass back up.
 */
using PriraTor.Documents.Abstractions;

namespace PriraTor.Core.Documents.ImportRendering;

public class ImportRenderPageResult
{
    public required IFilePageReference OutputFile { get; init; }

    public bool MarksEndOfDocument { get; set; }

    public bool IsDummyRender { get; set; }

    public bool IsGenerated { get; set; }

    public bool InsertSeparatorAfter { get; set; }

    public bool IsLowPriorityInputDocument { get; set; }

    public List<ImportRenderSource> SourceDocumentChain { get; set; } = new();
}

public class ImportRenderSource
{
    public required IFilePageReference SourceDocument { get; init; }

    public string? NameUsedInsideContainer { get; set; }

    public bool IsExtracted { get; set; }

}
