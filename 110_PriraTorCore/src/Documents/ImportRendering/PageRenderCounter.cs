/*
 * Counts rendered pages against an optional limit; a limit of 0, which the parameterless
 * constructor leaves, means no limit.
 */
namespace PriraTor.Core.Documents.ImportRendering
{
    public class PageRenderCounter
    {
        public PageRenderCounter()
        {
        }

        public PageRenderCounter(int page_render_limit)
        {
            if (page_render_limit <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(page_render_limit), "page_render_limit must be zero or greater");
            }
            PageRenderLimit = page_render_limit;
        }

        public int PageRenderLimit { get; }

        public int TotalPages { get; private set; } = 0;

        /// <summary>
        /// Reaching the limit exactly is still within it: with a limit of 10, a total of 10 passes
        /// and 11 does not.
        /// </summary>
        public bool WithinLimit => (PageRenderLimit == 0 || TotalPages <= PageRenderLimit);

        public bool TryIncrementBy(int value)
        {
            if (value < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(value), "value must be zero or greater");
            }
            // The total grows even when it passes the limit, so WithinLimit stays false for every
            // later call.
            TotalPages += value;
            return WithinLimit;
        }

        public void IncrementBy(int value)
        {
            if (!TryIncrementBy(value))
            {
                // The exception carries the new total, which is already past the limit.
                throw new PageRenderOverLimitException(TotalPages, PageRenderLimit);
            }
        }
    }
}
