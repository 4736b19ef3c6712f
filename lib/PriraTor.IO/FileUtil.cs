// PriraTor.IO: the project's own file-system helper library, not among the shipped parts. Its copy under
// 137_PriraTorConnectors/src/Shared/Core/IO is joined here as a public library, holding only what callers use.
using System.IO;

namespace PriraTor.IO;

public static class FileUtil
{
    /// <summary>
    /// If the file at path exists, detects and returns the text encoding of the file; 
    /// otherwise, returns null.
    /// </summary>
    /// <returns>
    /// The text encoding of the file if exists; otherwise, null.
    /// </returns>
    public static System.Text.Encoding DetectEncodingOrNull(string path)
    {
        // The file can disappear between the existence check and the open, in which case opening
        // throws.
        return File.Exists(path) ? DetectTextEncoding(path).ToEncoding() : null;
    }

    /// <summary>
    /// If the file at path exists, detects and returns the text encoding of the file; 
    /// otherwise, returns the system default encoding.
    /// </summary>
    /// <returns>
    /// The text encoding of the file if exists; otherwise, the system default.
    /// </returns>
    public static System.Text.Encoding DetectEncodingOrDefault(string path)
    {
        return File.Exists(path) ? DetectTextEncoding(path).ToEncoding() : System.Text.Encoding.Default;
    }

    /// <summary>
    /// Detects and returns the text encoding of the file.
    /// </summary>
    public static System.Text.Encoding DetectEncoding(string path)
    {
        return DetectTextEncoding(path).ToEncoding();
    }

    /// <summary>
    /// Opens the file and detects the file's encoding by three bytes: 
    /// Unicode signature (as BOM) in the stream or the first three chars. 
    /// Reference: http://www.utf8-chartable.de/unicode-utf8-table.pl
    /// </summary>
    public static TextEncodings DetectTextEncoding(string path)
    {
        // Reads up to 4 bytes. A shorter file gives a shorter buffer, which the byte overload
        // handles.
        return DetectTextEncoding(EnsureReadBytes(path, 4));
    }

    /// <summary>
    /// Detects the byte order mark of a file and returns the appropriate encoding for the file.
    /// <param name="buffer">Must be at least 4 bytes large.</param>
    /// </summary>
    public static TextEncodings DetectTextEncoding(byte[] buffer)
    {
        // Despite the parameter note, buffers shorter than 4 bytes are checked per pattern. With 0
        // or 1 byte the result is Unknown.
        if (buffer.Length > 1)
        {
            if (buffer[0] == 0xFE && buffer[1] == 0xFF) return TextEncodings.Utf16BE;

            // FF FE is shared by UTF-32LE and UTF-16LE, so the two trailing zero bytes must be
            // tested here before settling on UTF-16LE.
            if (buffer[0] == 0xFF && buffer[1] == 0xFE)
                return buffer.Length >= 4 && buffer[2] == 0 && buffer[3] == 0
                    ? TextEncodings.Utf32LE
                    : TextEncodings.Utf16LE;

            if (buffer.Length >= 3 && buffer[0] == 0xEF && buffer[1] == 0xBB && buffer[2] == 0xBF)
                return TextEncodings.Utf8;

            if (buffer.Length >= 3 && buffer[0] == 0x2B && buffer[1] == 0x2F && buffer[2] == 0x76)
                return TextEncodings.Utf7;

            // 00 00 FE FF is only reachable after the checks above fail, since its first bytes
            // match none of them.
            if (buffer.Length >= 4 && buffer[0] == 0x00 && buffer[1] == 0x00 && buffer[2] == 0xFE &&
                buffer[3] == 0xFF) return TextEncodings.Utf32BE;
        }

        return TextEncodings.Unknown;
    }
    
    /// <summary>
    /// Ensures an exact number of bytes are read from the given file path.
    /// </summary>
    public static byte[] EnsureReadBytes(string path, int count)
    {
        // The generous share flags let the file be read while other processes write to it or
        // delete it.
        using var file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Write | FileShare.Delete);
        return file.EnsureReadBytes(count);
    }

    /// <summary>
    /// Sets the file's attributes to Normal, so read-only or hidden flags don't block it; a
    /// failure is logged, not thrown.
    /// </summary>
    public static void ClearAttributes(this string file_path, Microsoft.Extensions.Logging.ILogger logger)
    {
        try
        {
            File.SetAttributes(file_path, FileAttributes.Normal);
        }
        catch (System.Exception ex)
        {
            Microsoft.Extensions.Logging.LoggerExtensions.LogWarning(logger, ex, $"Unable to clear the attributes of '{file_path}': {ex.Message}");
        }
    }

    // Added for the build from Core's callers: size, creation time, deleting a set of files, and
    // whether a text file already ends with a line break.

    /// <summary>
    /// The file's size in bytes, or null when it cannot be read.
    /// </summary>
    public static long? GetFileSize(string file_path)
    {
        try
        {
            return new FileInfo(file_path).Length;
        }
        catch (System.Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// The file's creation time (local), or null when it cannot be read.
    /// </summary>
    public static System.DateTime? GetCreationDateTime(string file_path)
    {
        try
        {
            return File.Exists(file_path) ? File.GetCreationTime(file_path) : null;
        }
        catch (System.Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Deletes each file with the deleter, which never throws; true when every file is gone.
    /// </summary>
    public static bool SafeDeleteFiles(this System.Collections.Generic.IEnumerable<string> file_paths, SafeFileDeleter deleter)
    {
        bool all_deleted = true;
        foreach (var file_path in file_paths)
        {
            all_deleted &= deleter.Delete(file_path);
        }
        return all_deleted;
    }

    /// <summary>
    /// True when the file is empty or its last character is a line feed (or carriage return).
    /// </summary>
    public static bool FileEndsWithEmptyLine(string file_path, System.Text.Encoding encoding)
    {
        string text = File.ReadAllText(file_path, encoding);
        return text.Length == 0 || text.EndsWith("\n") || text.EndsWith("\r");
    }
}
