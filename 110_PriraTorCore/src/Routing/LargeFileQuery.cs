/*
 * Tests a file size against a fixed limit; with a limit of 100, a size of 100 is not large and 101
 * is.
 */
namespace PriraTor.Core.Routing
{
    internal sealed class LargeFileQuery
    {
        public long MaxSizeInBytes { get; }


        public LargeFileQuery(long max_size_in_bytes)
        {
            this.MaxSizeInBytes = max_size_in_bytes;
        }


        public bool FileSizeIsLarge(long file_size)
        {
            return file_size > this.MaxSizeInBytes;
        }
    }
}
