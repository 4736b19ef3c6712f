// PriraTor.IO: the project's own file-system helper library, not among the shipped parts. Its copy under
// 137_PriraTorConnectors/src/Shared/Core/IO is joined here as a public library, holding only what callers use.
using System.IO;
using System.Linq;

namespace PriraTor.IO;

/// <summary>
/// Ensures the stream returns the correct number of bytes when reading.
/// Since some streams -- especially network streams -- don't guarantee the expected
/// number of bytes will be returned.
/// (It isn't actually required this is live to be used other than reading file streams, but this was the initial intended use)
/// </summary>
public static class StreamExtensions
{
    /// <summary>
    /// Read count bytes from the stream.
    /// </summary>
    public static byte[] EnsureReadBytes(this Stream stream, int count)
    {
        var bytes = new byte[count];
        var offset = 0;
        while (offset < count)
        {
            // Read may return fewer bytes than requested, so the loop continues from the new
            // offset.
            var read = stream.Read(bytes, offset, count - offset);
            // At end of stream, the bytes read so far are returned, so the result can be shorter
            // than count.
            if (read == 0) return bytes.Take(offset).ToArray();
            offset += read;
        }

        return bytes;
    }
}
