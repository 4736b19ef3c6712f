using PriraTor.IO;

namespace PriraTor.Core.Documents.ImportRendering;

public static class FileTypeDetector
{
  /// <summary>
  /// Built lazily on first use; the first match in array order wins.
  /// </summary>
  private static (string Extension, byte[] Bytes)[] _documentSignatures;

  // Method to determine the maximum number of bytes to read from the file for header-based check
  private static int HeaderSignatureBytesRequired()
  {
    // Since the signatures have different lengths, choose the maximum length
    // required by any signature for an optimal read operation.
    return (_documentSignatures ?? (_documentSignatures = GenerateSignatures())).Max(signature => signature.Bytes.Length);
  }

  // Method to generate document signatures for the file types supported by the application
  private static (string Extension, byte[] Bytes)[] GenerateSignatures()
  {
    // Both TIFF byte orders map to ".tif". Longer signatures are not checked before shorter ones,
    // so the order matters only where one signature is a prefix of another.
    return new (string Extension, byte[] Bytes)[]
     {
       (".tif", new byte[] { 0x49, 0x49, 0x2A, 0x00 }), // TIFF Little-Endian
       (".tif", new byte[] { 0x4D, 0x4D, 0x00, 0x2A }), // TIFF Big-Endian
       (".pdf", new byte[] { 0x25, 0x50, 0x44, 0x46, 0x2D }), // PDF
       (".jpg", new byte[] { 0xFF, 0xD8, 0xFF }), // JPG
       (".gif", new byte[] { 0x47, 0x49, 0x46, 0x38 }), // GIF
       (".png", new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }), // PNG
       (".bmp", new byte[] { 0x42, 0x4D }), // BMP
       (".ico", new byte[] { 0x00, 0x00, 0x01, 0x00 }), // ICO
       (".ps", new byte[] { 0x25, 0x21, 0x50, 0x53 }), // PostScript
       (".xml", new byte[] { 0x3c, 0x3f, 0x78, 0x6d, 0x6c, 0x20 }),  // XML
       (".rtf", new byte[] { 0x7B, 0x5C, 0x72, 0x74, 0x66, 0x31 }), // RTF
       (".eml", new byte[] { 0x52, 0x65, 0x63, 0x65, 0x69, 0x76, 0x65, 0x64 }), // Email
       (".jp2", new byte[] { 0x00, 0x00, 0x00, 0x0C, 0x6A, 0x50 }), // JPEG2000
     };
  }

  public static string? ExtensionFromHeader(string path)
  {
    // Determine the largest number of bytes needed to check from the file, then read those bytes
    var max_bytes = HeaderSignatureBytesRequired();
    // Reads only as many bytes as the longest signature needs.
    return ExtensionFromHeader(FileUtil.EnsureReadBytes(path, max_bytes));
  }

  /// <summary>
  /// Determines the file type based on the header of a file.
  /// Returns null if none is found.
  /// </summary>
  /// <param name="header_bytes"></param>
  /// <returns></returns>
  public static string? ExtensionFromHeader(byte[] header_bytes)
  {
    // Check each of the defined document signatures. If the first group of bytes matches one of the predefined formats,
    // return the corresponding file extension.
    return (_documentSignatures ?? (_documentSignatures = GenerateSignatures()))
      .FirstOrDefault(signature => header_bytes.Take(signature.Bytes.Length).SequenceEqual(signature.Bytes)).Extension;
  }
}
