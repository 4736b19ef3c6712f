/*
 * Immutable paging window; AdvanceBy(50) on Start 0 gives Start 50, PageSize unchanged.
 */
namespace PriraTor.Connectors.QuabeVex.ContentManager.Library
{
    public record PaginationOptions(int Start, int PageSize)
    {
        public PaginationOptions AdvanceBy(int count) => this with { Start = Start + count };
    }
}
