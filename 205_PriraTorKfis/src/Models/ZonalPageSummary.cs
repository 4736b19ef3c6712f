/*
 * Ties a page number to its document page and zonal page info. PageReference is read through
 * DocumentPage on each access.
 */
namespace PriraTor.Kfis.Models;

using PriraTor.Documents;
using PriraTor.Documents.Abstractions;

public class ZonalPageSummary
{
	public required int PageNumber { get; init; }
	public required IDocumentPage DocumentPage { get; init; }
	public IFilePageReference PageReference => DocumentPage.PageReference;
	public required ZonalPageInfo PageInfo { get; init; }
}
