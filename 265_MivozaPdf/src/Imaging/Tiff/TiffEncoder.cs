using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Imaging.Tiff
{
  /// <summary>
  /// Exposes methods to encode image into the .TIFF image format.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class TiffEncoder : ImageEncoder
  {
    private long imageDataLength;
    private int dpiX = 96;
    private int dpiY = 96;
    private byte[] palette;
    private bool includeAlphaChannel;
    private short photometricInterpretation;

    /// <summary>
    /// Constructs a .TIFF encoder.
    /// </summary>
    /// <param name="width">The width of image to encode.</param>
    /// <param name="height">The height of image to encode.</param>
    /// <param name="input">The stream that holds image data.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public TiffEncoder(int width, int height, PdfStream input)
      : base(width, height, input)
    {
      // 0 is WhiteIsZero in TIFF.
      photometricInterpretation = 0;
    }

    /// <summary>
    /// Constructs a .TIFF encoder.
    /// </summary>
    /// <param name="width">The width of image to encode.</param>
    /// <param name="height">The height of image to encode.</param>
    /// <param name="imageDataProvider">The source of image data.</param>
    /// <param name="imageDataLength">The length of image data in bytes.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public TiffEncoder(int width, int height, IImageDataProvider imageDataProvider, long imageDataLength)
      : base(width, height, imageDataProvider)
    {
      // 0 is WhiteIsZero in TIFF.
      photometricInterpretation = 0;
      this.imageDataLength = imageDataLength;
    }

    /// <summary>
    /// Specifies horizontal resolution of image in pixels per inch.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public int DpiX
    {
      get
      {
        return dpiX;
      }

      set
      {
        dpiX = value;
      }
    }

    /// <summary>
    /// Specifies vertical resolution of bitmap image in pixels per inch.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public int DpiY
    {
      get
      {
        return dpiY;
      }

      set
      {
        dpiY = value;
      }
    }

    /// <summary>
    /// Specifies RGB color palette in interleaved RGB format.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public byte[] Palette
    {
      get
      {
        return palette;
      }

      set
      {
        palette = value;
      }
    }

    /// <summary>
    /// Specifies that an extra component value per pixel is alpha.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool IncludeAlphaChannel
    {
      get
      {
        return includeAlphaChannel;
      }

      set
      {
        includeAlphaChannel = value;
      }
    }

    /// <summary>
    /// Specifies photometric interpretation.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public short PhotometricInterpretation
    {
      get
      {
        return photometricInterpretation;
      }

      set
      {
        photometricInterpretation = value;
      }
    }

    /// <summary>
    /// Encodes image into the TIFF format.
    /// </summary>
    /// <param name="outputStream">The stream to write encoded image.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override void Encode(Stream outputStream)
    {
      // single frame, Zip compression
      EncodeFrame(outputStream, 3, 1);
    }

    /// <summary>
    /// Encodes a frame of the image into the TIFF format.
    /// </summary>
    /// <param name="outputStream">The stream to write encoded image.</param>
    /// <param name="frameType">The type of the TIFF frame: 2 for the first frame, 1 for the last frame, 3 for a single frame.</param>
    /// <param name="compression">The type of compression to use to compress image data: 0 for none, 1 for Zip, any other value for LZW.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void EncodeFrame(Stream outputStream, int frameType, int compression)
    {
      // 0 gives uncompressed output, 1 gives Zip, and any other value gives LZW.
      TiffCompression tiffCompression = compression == 0 ? TiffCompression.Uncompressed
        : compression == 1 ? TiffCompression.Zip : TiffCompression.LZW;
      // BinaryWriter writes little-endian, which matches the "II" byte order declared in the
      // header.
      BinaryWriter bw = new BinaryWriter(outputStream);

      // first frame
      if ((frameType & 2) == 2)
      {
        // TIFF file header
        bw.Write((short)0x4949);          // Byte order II
        bw.Write((short)42);              // Version number
        // The first IFD comes right after the 8-byte header.
        bw.Write(8);                      // Offset to IFD
      }

      // All offsets in this frame are computed from this position, so the stream must be seekable
      // and positioned where the IFD goes.
      long ifdStartPosition = outputStream.Position;

      // TIFF IFD
      short fieldsCount;

      // There are 15 fixed entries, plus one for Colormap and one for ExtraSamples. This count
      // must equal the number of entries actually written, because imageDataStartPosition and
      // every offset derived from it depend on it.
      fieldsCount = palette != null ? (short)16 : (short)(15);
      if (includeAlphaChannel)
      {
        fieldsCount++;
      }

      int rowsPerStrip = GetRowsPerStrip();
      // Ceiling division, so a partial last strip still counts. With the default of rowsPerStrip
      // equal to height, the result is 1.
      int stripCount = (height + rowsPerStrip - 1) / rowsPerStrip;

      bw.Write(fieldsCount);        // Directory entries count

      // TIFF fields

      // ImageWidth (0x100)
      WriteIFDEntry(bw, (short)0x100, (short)4, width);

      // ImageLength (0x101)
      WriteIFDEntry(bw, (short)0x101, (short)4, height);

      // BitsPerSample (0x102)
      WriteIFDEntry(bw, (short)0x102, (short)3, bitsPerComponent);

      // Compression
      // 0 WhiteIsZero
      // 1 BlackIsZero
      if (photometricInterpretation == 0 || photometricInterpretation == 1)
      {
        // only G4 compression supported for bilevel
        if (bitsPerComponent == 1)
        {
          // G4 compression
          WriteIFDEntry(bw, (short)0x103, (short)3, 4);
        }
        else
        {
          // Bilevel images always declare G4 above, whatever compression was requested. Other bit
          // depths use the requested compression.
          WriteIFDEntry(bw, (short)0x103, (short)3, (int)tiffCompression);
        }
      }
      else
      {
        WriteIFDEntry(bw, (short)0x103, (short)3, (int)tiffCompression);
      }

      // PhotometricInterpretation (0x106)
      // 0 WhiteIsZero
      // 1 BlackIsZero
      // 2 RGB
      // 3 Palette
      WriteIFDEntry(bw, (short)0x106, (short)3, photometricInterpretation);

      // FillOrder (0x10A)
      WriteIFDEntry(bw, (short)0x10A, (short)3, 1);

      // The TIFF colormap holds 16-bit values, so each 8-bit palette byte takes two bytes.
      int colorPaletteBytesCount = palette != null ? (palette.Length * 2) : (0);
      // Layout after the IFD: the 2-byte entry count, 12 bytes per entry, the 4-byte next-IFD
      // offset, two 8-byte RATIONALs for X and Y resolution, then the palette, then image data.
      // For example, with the IFD at 8, 15 entries and no palette, data starts at 8 + 2 + 180 + 4
      // + 16 = 210.
      long imageDataStartPosition = ifdStartPosition + 2 + fieldsCount * 12 + 4 + 2 * 8 + colorPaletteBytesCount;

      // StripOffsets (0x111) - to image data
      WriteIFDEntry(bw, (short)0x111, (short)4, (int)imageDataStartPosition, stripCount);

      // SamplesPerPixel (0x115)
      int stampleCount = GetSampleCount();
      WriteIFDEntry(bw, (short)0x115, (short)3, (int)stampleCount);

      // Extra sample info
      if (includeAlphaChannel)
      {
        // ExtraSamples value 1 marks the extra sample as associated (premultiplied) alpha.
        WriteIFDEntry(bw, (short)0x152, (short)3, (int)1);  // associated alpha with pre-multiplied color value in color channel
      }

      // RowsPerStrip (0x116)
      WriteIFDEntry(bw, (short)0x116, (short)4, rowsPerStrip);

      bw.Flush();

      // Records where the StripByteCounts entry starts so it can be rewritten with the real
      // compressed size once the data is written. The flush comes first so the stream position
      // includes everything written so far.
      long tifffieldPosition = bw.BaseStream.Position;

      if (stripCount == 1)
      {
        // StripByteCounts (0x117) - single strip
        WriteIFDEntry(bw, (short)0x117, (short)4, GetStripByteCounts());
      }
      else
      {
        // StripByteCounts (0x117) - offset to image
        WriteIFDEntry(bw, (short)0x117, (short)4, (int)(imageDataStartPosition + stripCount * 4), stripCount);
      }

      // XResolution
      WriteIFDEntry(bw, (short)0x11A, (short)5, (int)imageDataStartPosition - colorPaletteBytesCount - 16);

      // YResolution
      WriteIFDEntry(bw, (short)0x11B, (short)5, (int)imageDataStartPosition - colorPaletteBytesCount - 8);

      // T4Options (0x124)
      WriteIFDEntry(bw, (short)0x124, (short)4, (int)(0));

      // T6Options (0x125)
      WriteIFDEntry(bw, (short)0x125, (short)4, (int)(0));

      // ResolutionUnit (0x128)
      WriteIFDEntry(bw, (short)0x128, (short)3, (int)(2));     // inches

      // Colormap (0x140)
      if (palette != null)
      {
        // The count is palette.Length, which is 3 times the number of colours. It matches the
        // number of 16-bit values written below.
        WriteIFDEntry(bw, (short)0x140, (short)3, (int)imageDataStartPosition - colorPaletteBytesCount, palette.Length);
      }

      bw.Flush();

      long offsetToNextIFD = 0;

      // last frame
      if ((frameType & 1) == 1)
      {
        bw.Write((int)(0));   // no next IFD
      }
      else
      {
        // address of next IFD
        offsetToNextIFD = bw.BaseStream.Position;
        // Assumes the next IFD follows the image data directly, using the uncompressed length. For
        // compressed output this slot is later rewritten with the actual length.
        bw.Write((int)(imageDataStartPosition + GetStripByteCounts()));
      }

      // X resolution
      bw.Write((int)this.dpiX);
      // Denominator 1, so the XResolution rational equals dpiX exactly.
      bw.Write((int)(1));

      // Y resolution
      bw.Write((int)this.dpiY);
      // Denominator 1, so the YResolution rational equals dpiY exactly.
      bw.Write((int)(1));

      bw.Flush();

      // write color palette
      if (palette != null)
      {
        byte[] paletteBytes = new byte[colorPaletteBytesCount];

        // Reorders the interleaved RGB palette into the TIFF colormap order: all reds, then all
        // greens, then all blues. Each 8-bit value is written to both bytes of its 16-bit slot, so
        // v becomes v * 257; for example, 0xFF becomes 0xFFFF and 0x80 becomes 0x8080. Palette
        // length is expected to be a multiple of 3, since a remainder is ignored.
        for (int palLoop = palette.Length / 3, loop = 0; loop < palLoop; loop++)
        {
          paletteBytes[2 * loop] = palette[3 * loop];
          paletteBytes[2 * loop + 1] = palette[3 * loop];

          paletteBytes[2 * (loop + palLoop)] = palette[3 * loop + 1];
          paletteBytes[2 * (loop + palLoop) + 1] = palette[3 * loop + 1];

          paletteBytes[2 * (loop + 2 * palLoop)] = palette[3 * loop + 2];
          paletteBytes[2 * (loop + 2 * palLoop) + 1] = palette[3 * loop + 2];
        }

        outputStream.Write(paletteBytes, 0, colorPaletteBytesCount);
      }

      byte[] stripOffsets = new byte[stripCount * 4 * 2];

      // A strip offset table is needed only for more than one strip. With one strip, the
      // StripOffsets and StripByteCounts values fit inline in their entries.
      if (stripCount > 1)
      {
        // 4 bytes per offset
        bw.Write(stripOffsets);
      }

      bw.Flush();

      // write image data
      WriteImageDataAndOffsets(bw, tiffCompression, (int)imageDataStartPosition, (int)tifffieldPosition, (int)offsetToNextIFD, stripCount);
    }

    /// <summary>
    /// Writes a TIFF IFD entry to the given writer.
    /// </summary>
    /// <param name="tiffWriter">The writer to write the IFD entry to.</param>
    /// <param name="tag">The IFD tag.</param>
    /// <param name="type">The IFD entry type.</param>
    /// <param name="entryValue">The IFD entry value lsb.</param>
    protected void WriteIFDEntry(BinaryWriter tiffWriter, short tag, short type, int entryValue)
    {
      WriteIFDEntry(tiffWriter, tag, type, entryValue, 1);
    }

    /// <summary>
    /// Writes a TIFF IFD entry to the given writer.
    /// </summary>
    /// <param name="tiffWriter">The writer to write the IFD entry to.</param>
    /// <param name="tag">The IFD tag.</param>
    /// <param name="type">The IFD entry type.</param>
    /// <param name="entryValue">The IFD entry value lsb.</param>
    /// <param name="valueCount">The IFD tag value count.</param>
    protected void WriteIFDEntry(BinaryWriter tiffWriter, short tag, short type, int entryValue, int valueCount)
    {
      // Each entry is 12 bytes: tag, type, count and a 4-byte value. A SHORT value written as an
      // int lands in the first two bytes because of little-endian order, as TIFF expects for
      // inline values.
      tiffWriter.Write(tag);
      tiffWriter.Write(type);
      tiffWriter.Write(valueCount);
      tiffWriter.Write(entryValue);
    }

    /// <summary>
    /// Gets the rows per strip to use.
    /// </summary>
    protected virtual int GetRowsPerStrip()
    {
      // A single strip covering the whole image. Overriding this changes stripCount and the offset
      // layout.
      return height;
    }

    /// <summary>
    /// Gets the bytes count of a strip.
    /// </summary>
    protected virtual int GetStripByteCounts()
    {
      // When a data provider is used, the length passed to the constructor is reported, otherwise
      // the stream length. This length is cast to int, so the data must stay under 2 GiB.
      if (this.imageDataProvider != null)
      {
        return (int)this.imageDataLength;
      }

      return (int)this.input.Length;
    }

    /// <summary>
    /// Gets the TIFF samples count.
    /// </summary>
    private int GetSampleCount()
    {
      // Interpretations not listed below fall back to one sample.
      int sampleCount = 1;

      // WhiteIsZero, BlackIsZero, Palette
      if (this.photometricInterpretation == 0 || this.photometricInterpretation == 1
        || this.photometricInterpretation == 3)
      {
        sampleCount = 1;
      }
      // RGB
      else if (this.photometricInterpretation == 2)
      {
        // RGB has an alpha sample only when IncludeAlphaChannel is set, and that choice must match
        // the ExtraSamples entry.
        sampleCount = includeAlphaChannel ? 3 + 1 : 3;
      }
      // CMYK
      else if (this.photometricInterpretation == 5)
      {
        // CMYK always has four samples.
        sampleCount = 3 + 1;
      }

      return sampleCount;
    }

    /// <summary>
    /// Writes image data offsets and image data
    /// </summary>
    /// <param name="tw">The writer or tiff file.</param>
    /// <param name="tiffCompression">The compression to use to compress image data.</param>
    /// <param name="stripOffsets">The offset to strips.</param>
    /// <param name="offsetToStripByteCount">The offset to strip byte count.</param>
    /// <param name="offsetToNextIFD">The offset to next IFD.</param>
    /// <param name="stripCount">The number of strips.</param>
    protected virtual void WriteImageDataAndOffsetsOld(BinaryWriter tw, TiffCompression tiffCompression, int stripOffsets, int offsetToStripByteCount, int offsetToNextIFD, int stripCount)
    {
      if (tiffCompression != TiffCompression.Uncompressed)
      {
        long savedPosition = tw.BaseStream.Position;
        long compressedDataLength = 0;

        if (tiffCompression == TiffCompression.Zip)
        {
          compressedDataLength = Filter.FlateEncode(this.input, tw.BaseStream);
        }
        else
        {
          LzwFilter lensWriter = new LzwFilter(new PdfCosDictionary());
          lensWriter.Encode(this.input, tw.BaseStream);
          compressedDataLength = tw.BaseStream.Position - savedPosition;
        }

        tw.Flush();
        savedPosition += compressedDataLength;

        // back-patch image strip data
        long tempPosition;
        // Seeks back over the StripByteCounts entry and rewrites it with the size actually
        // written.
        tempPosition = tw.Seek(offsetToStripByteCount, SeekOrigin.Begin);
        WriteIFDEntry(tw, (short)0x117, (short)4, (int)compressedDataLength);
        if (offsetToNextIFD > 0)
        {
          long pos = tw.Seek(offsetToNextIFD, SeekOrigin.Begin);
          tw.Write(stripOffsets + (int)compressedDataLength);
        }

        // Returns to the end of the image data so later frames append after it.
        tempPosition = tw.BaseStream.Seek((int)savedPosition, SeekOrigin.Begin);
      }
      else
      {
        this.input.WriteTo(tw.BaseStream);
      }
    }

    /// <summary>
    /// Writes image data offsets and image data
    /// </summary>
    /// <param name="tw">The writer or tiff file.</param>
    /// <param name="tiffCompression">The compression to use to compress image data.</param>
    /// <param name="stripOffsets">The offset to strips.</param>
    /// <param name="offsetToStripByteCount">The offset to strip byte count.</param>
    /// <param name="offsetToNextIFD">The offset to next IFD.</param>
    /// <param name="stripCount">The number of strips.</param>
    protected virtual void WriteImageDataAndOffsets(BinaryWriter tw, TiffCompression tiffCompression, int stripOffsets, int offsetToStripByteCount, int offsetToNextIFD, int stripCount)
    {
      if (tiffCompression != TiffCompression.Uncompressed)
      {
        long savedPosition = tw.BaseStream.Position;

        // Packed row length, rounded up to whole bytes. For example, width 10 at 1 bit with 1
        // sample gives (10 + 7) / 8 = 2 bytes.
        byte[] currentRow = new byte[(width * GetSampleCount() * bitsPerComponent + 7) / 8];
        long compressedDataLength = 0;

        if (tiffCompression == TiffCompression.Zip)
        {
          // A MemoryStream over a fixed array cannot grow, so the deflate output produced for one
          // row must fit in these 262144 bytes.
          byte[] outputBuffer = new byte[65536 * 4];
          MemoryStream outputBufferStream = new MemoryStream(outputBuffer);

          // writing zLib header
          tw.BaseStream.Write(new byte[] { (byte)0x78, (byte)0x9C }, 0, 2);

          // These are the Adler-32 starting values, s1 = 1 and s2 = 0. The zlib trailer stores s2
          // then s1, each high byte first.
          uint hashS1 = 1;
          uint hashS2 = 0;

          if (this.imageDataProvider != null)
          {
            compressedDataLength = CompressFromImageDataProvider(tw.BaseStream, currentRow, outputBuffer, outputBufferStream, ref hashS1, ref hashS2);
          }
          else
          {
            compressedDataLength = CompressFromPdfStream(tw.BaseStream, currentRow, outputBuffer, outputBufferStream, ref hashS1, ref hashS2);
          }

          // zlib header size
          compressedDataLength += 2;

          // write compressed data to the underlying stream
          tw.BaseStream.Write(outputBuffer, 0, (int)outputBufferStream.Position);
          // Adds the final deflate bytes flushed when the DeflateStream was disposed.
          compressedDataLength += outputBufferStream.Position;

          // writing zlib footer

          tw.BaseStream.WriteByte((byte)(hashS2 >> 8));
          tw.BaseStream.WriteByte((byte)hashS2);
          tw.BaseStream.WriteByte((byte)(hashS1 >> 8));
          tw.BaseStream.WriteByte((byte)hashS1);
          compressedDataLength += 4;
        }
        else
        {
          if (this.imageDataProvider != null)
          {
            ToolbarTable lzwEncoder = new ToolbarTable(new RegistryFactory(tw.BaseStream), string.Empty);
            bool result1 = lzwEncoder.HidePackage();
            bool result2 = lzwEncoder.ShowToolbox();

            for (int rowCount = 0; rowCount < height; rowCount++)
            {
              this.imageDataProvider.ReadProcessedImageLine(rowCount, currentRow, 0, currentRow.Length);
              bool result3 = lzwEncoder.EditXmlFile(currentRow, 0, currentRow.Length);
            }

            bool result4 = lzwEncoder.ExtractEmulator();
          }
          else
          {
            LzwFilter lensWriter = new LzwFilter(new PdfCosDictionary());
            lensWriter.Encode(this.input, tw.BaseStream);
          }

          // LZW length is measured from the stream position, so the stream must report positions.
          compressedDataLength = tw.BaseStream.Position - savedPosition;
        }

        tw.Flush();
        savedPosition += compressedDataLength;

        // back-patch image strip data
        long tempPosition;
        // Rewrites StripByteCounts with the zlib or LZW size, including the 2-byte header and the
        // 4-byte trailer for Zip.
        tempPosition = tw.Seek(offsetToStripByteCount, SeekOrigin.Begin);
        WriteIFDEntry(tw, (short)0x117, (short)4, (int)compressedDataLength);
        // A value of zero means this is the last frame, so there is no next-IFD pointer to fix.
        if (offsetToNextIFD > 0)
        {
          long pos = tw.Seek(offsetToNextIFD, SeekOrigin.Begin);
          // The next IFD follows the compressed data directly.
          tw.Write(stripOffsets + (int)compressedDataLength);
        }

        // savedPosition now points just past the compressed data.
        tempPosition = tw.BaseStream.Seek((int)savedPosition, SeekOrigin.Begin);
      }
      else
      {
        if (this.imageDataProvider != null)
        {
          int sampleCount = GetSampleCount();
          byte[] currentRow = new byte[(width * sampleCount * bitsPerComponent + 7) / 8];

          for (int rowCount = 0; rowCount < height; rowCount++)
          {
            this.imageDataProvider.ReadProcessedImageLine(rowCount, currentRow, 0, currentRow.Length);
            tw.BaseStream.Write(currentRow, 0, currentRow.Length);
          }
        }
        else
        {
          this.input.WriteTo(tw.BaseStream);
        }
      }
    }

    private long CompressFromPdfStream(Stream outputStream, byte[] currentRow, byte[] outputBuffer, MemoryStream outputBufferStream, ref uint hashS1, ref uint hashS2)
    {
      // This is the Adler-32 modulus, the largest prime below 65536.
      const uint zlibBase = 65521;
      long compressedDataLength = 0;

      // leaveOpen is true so the buffer stream survives disposal. The final deflate block written
      // at dispose stays in outputBuffer for the caller to copy.
      using (DeflateStream df = new DeflateStream(outputBufferStream, CompressionMode.Compress, true))
      {
        for (int rowCount = 0; rowCount < height; rowCount++)
        {
          int processedBytes = this.input.Read(currentRow, 0, currentRow.Length);
          df.Write(currentRow, 0, currentRow.Length);

          // write to stream
          outputStream.Write(outputBuffer, 0, (int)outputBufferStream.Position);
          compressedDataLength += outputBufferStream.Position;

          // Rewinding reuses the buffer for each row, after its bytes were copied out. The running
          // length keeps the total.
          outputBufferStream.Position = 0;

          // calc hash...
          for (int loop = 0; loop < currentRow.Length; loop++)
          {
            // The checksum covers the uncompressed row bytes exactly as passed to deflate.
            hashS1 = (hashS1 + currentRow[loop]) % zlibBase;
            hashS2 = (hashS2 + hashS1) % zlibBase;
          }
        }
      }

      return compressedDataLength;
    }

    private long CompressFromImageDataProvider(Stream outputStream, byte[] currentRow, byte[] outputBuffer, MemoryStream outputBufferStream, ref uint hashS1, ref uint hashS2)
    {
      const uint zlibBase = 65521;
      long compressedDataLength = 0;

      // leaveOpen is true so the final block written at dispose remains in outputBuffer for the
      // caller.
      using (DeflateStream df = new DeflateStream(outputBufferStream, CompressionMode.Compress, true))
      {
        for (int rowCount = 0; rowCount < height; rowCount++)
        {
          this.imageDataProvider.ReadProcessedImageLine(rowCount, currentRow, 0, currentRow.Length);
          df.Write(currentRow, 0, currentRow.Length);

          // write to stream
          outputStream.Write(outputBuffer, 0, (int)outputBufferStream.Position);
          compressedDataLength += outputBufferStream.Position;

          // Rewinding reuses the fixed buffer after the row's output has been copied out.
          outputBufferStream.Position = 0;

          // calc hash...
          for (int loop = 0; loop < currentRow.Length; loop++)
          {
            // The checksum covers the same bytes that were passed to deflate, so the zlib trailer
            // matches the data.
            hashS1 = (hashS1 + currentRow[loop]) % zlibBase;
            hashS2 = (hashS2 + hashS1) % zlibBase;
          }
        }
      }

      return compressedDataLength;
    }
  }
}
