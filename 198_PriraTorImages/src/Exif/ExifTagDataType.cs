namespace PriraTor.Images.Exif;

/// <summary>
/// Numeric values follow the TIFF/EXIF field type codes, so they must not be renumbered.
/// </summary>
public enum ExifTagDataType
{
  Unknown = 0,
  Byte = 1,
  AsciiChar = 2,
  Short = 3,
  Long = 4,
  Rational = 5,
  SignedByte = 6,
  EightBitByte = 7,
  SignedShort = 8,
  SignedLong = 9,
  SignedRational = 10,
  Float = 11,
  Double = 12,

  // The names the tag readers use for the same field types.
  Ascii = AsciiChar,
  SByte = SignedByte,
  Undefined = EightBitByte,
  SShort = SignedShort,
  SLong = SignedLong,
  SRational = SignedRational
}
