// Written for the build: the upload chunk size setting ("256 KB", "512 KB", "1 MB", "2 MB", or a typed size) in bytes.
using System.Globalization;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.VelviNix.Ecm.Utils;

public static class Converters
{
    private const int DEFAULT_UPLOAD_CHUNK_SIZE = 512 * 1024;

    /// <summary>
    /// A number with an optional unit (B, KB, MB); a bare number is taken as bytes. Blank or unreadable
    /// values give the default of 512 KB.
    /// </summary>
    public static int GetUploadChunkSizeFromParameters(this string value)
    {
        var match = Regex.Match(value ?? "", @"^\s*(\d+(?:\.\d+)?)\s*(B|KB|MB)?\s*$", RegexOptions.IgnoreCase);

        if (!match.Success)
        {
            return DEFAULT_UPLOAD_CHUNK_SIZE;
        }

        var number = double.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
        var multiplier = match.Groups[2].Value.ToUpperInvariant() switch
        {
            "KB" => 1024,
            "MB" => 1024 * 1024,
            _ => 1
        };
        var size = (int)(number * multiplier);

        return size > 0 ? size : DEFAULT_UPLOAD_CHUNK_SIZE;
    }
}
