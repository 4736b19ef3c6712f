/*
 * Guesses a file's text encoding from the byte-order mark at its start. The path overloads read at
 * most the first four bytes and hand them to the buffer overload, which returns a TextEncodings
 * value that ToEncoding turns into an Encoding. The three Encoding helpers differ only on a
 * missing file: null, Encoding.Default, or the exception from opening it.
 */
using System.IO;
using System.Text;

namespace PriraTor.Connectors.Shared.Core.IO
{
    internal static class FileUtil
    {
        public static Encoding DetectEncodingOrNull(string path)
        {
            if (!File.Exists(path)) return null;
            return DetectTextEncoding(path).ToEncoding();
        }

        public static Encoding DetectEncodingOrDefault(string path)
        {
            if (!File.Exists(path)) return Encoding.Default;
            return DetectTextEncoding(path).ToEncoding();
        }

        public static Encoding DetectEncoding(string path)
        {
            return DetectTextEncoding(path).ToEncoding();
        }

        public static TextEncodings DetectTextEncoding(string path)
        {
            return DetectTextEncoding(EnsureReadBytes(path, 4));
        }

        public static TextEncodings DetectTextEncoding(byte[] buffer)
        {
            // The buffer is shorter than four bytes when the file is short, so every test checks
            // the length it needs; a buffer of zero or one byte gives Unknown.
            if (buffer.Length > 1)
            {
                if (buffer[0] == 0xfe && buffer[1] == 0xff)
                {
                    return TextEncodings.Utf16BE;
                }
                else if (buffer[0] == 0xff && buffer[1] == 0xfe)
                {
                    // Utf16LE and Utf32LE share the first two bytes, so bytes three and four
                    // decide: FF FE 00 00 gives Utf32LE, while FF FE 41 00 or a two-byte buffer FF
                    // FE gives Utf16LE.
                    if (buffer.Length < 4 || buffer[2] != 0 || buffer[3] != 0)
                    {
                        return TextEncodings.Utf16LE;
                    }
                    return TextEncodings.Utf32LE;
                }
                else if (buffer.Length >= 3 && buffer[0] == 0xef && buffer[1] == 0xbb && buffer[2] == 0xbf)
                {
                    return TextEncodings.Utf8;
                }
                else if (buffer.Length >= 3 && buffer[0] == 43 && buffer[1] == 47 && buffer[2] == 118)
                {
                    return TextEncodings.Utf7;
                }
                else if (buffer.Length >= 4 && buffer[0] == 0 && buffer[1] == 0 && buffer[2] == 0xfe && buffer[3] == 0xff)
                {
                    return TextEncodings.Utf32BE;
                }
            }
            return TextEncodings.Unknown;
        }

        public static byte[] EnsureReadBytes(string path, int count)
        {
            // Sharing read, write and delete lets the mark be read while another process has the
            // file open.
            using (var file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                return file.EnsureReadBytes(count);
        }
    }
}
