/*
 * Says whether and how many pages are discarded from documents, and whether the rule is limited to
 * the first document.
 */
using PriraTor.Configuration;

namespace PriraTor.Configuration.Models;

public sealed class DiscardPagesOptions
{
    /// <summary>
    /// Defines the type of discarding to perform on a document.
    /// </summary>
    public DiscardPagesType DiscardType { get; set; }

    public int PagesToDiscard { get; set; } = 1;

    /// <summary>
    /// DoNot overrides the count: DoNot with PagesToDiscard 3 yields 0.
    /// </summary>
    public int ActualPagesToDiscard => DiscardType == DiscardPagesType.DoNot ? 0 : PagesToDiscard;

    public bool OnlyAppliesToFirstDocument => DiscardType is DiscardPagesType.FirstFromFirstDocumentAndPageStartBits
        or DiscardPagesType.FirstFromFirstDocumentAndPageStartBitsAfterBarcode;

    public DiscardPagesOptions DeepClone() => (DiscardPagesOptions)MemberwiseClone();
}
