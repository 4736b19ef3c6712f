/*
 * Reads exactly count bytes by looping, since one Read call may return fewer; if the stream ends
 * first, the bytes read so far come back in a shorter array.
 */
using System.IO;
using System.Linq;

namespace PriraTor.Connectors.Shared.Core.IO
{
    internal static class StreamExtensions
    {
        public static byte[] EnsureReadBytes(this Stream stream, int count)
        {
            var result = new byte[count];
            int index = 0;
            while (index < count)
            {
                var bytesRead = stream.Read(result, index, count - index);
                if (bytesRead == 0)
                {
                    return result.Take(index).ToArray();
                }
                index += bytesRead;
            }
            return result;
        }
    }
}
