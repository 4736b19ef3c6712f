namespace Mivoza.Pdf.NetStandard
{
  using System;
  using System.IO;

  /// <summary>
  /// Stream decorator that reads only the signed byte ranges of a source stream.
  /// </summary>
  class SignedRangesStream : Stream
  {
    private Stream source;             // Source stream containing the actual data.
    private long[] ranges;                // Pairs of { offset, length }
    private int rangeIndex;               // Index of the range currently being read.

    /// <summary>
    /// Ranges hold {offset1, length1, offset2, length2}, the two byte spans of a signed PDF that
    /// surround the signature contents. The constructor moves the source to the first offset, so
    /// the source must be seekable.
    /// </summary>
    internal SignedRangesStream(Stream source, long[] ranges)
    {
      // ranges is an array of at 
      // least 4 elements to emulate "Len1 and Len2" stream.
      if (ranges == null)
      {
        throw new ArgumentNullException("Stream ranges cannot be null.");
      }

      // Exactly four values are accepted. Code that indexes ranges[1] and ranges[3] directly
      // depends on this.
      if (ranges.Length != 4) // NOTE - More than 4 are not currently 
      // supported, but should be simple to add.
      {
        throw new ArgumentOutOfRangeException("Only streams with 2 signed ranges are supported.");
      }

      this.source = source;
      this.ranges = ranges;
      this.rangeIndex = 0;
      this.source.Position = ranges[this.rangeIndex];
    }

    internal void Reset() {
      this.rangeIndex = 0;
      this.source.Position = this.ranges[this.rangeIndex];
    }

    public override long Length
    {
      get
      {
        // This counts only the signed bytes. For example, {0, 100, 200, 50} gives 150.
        return this.ranges[1] + this.ranges[3];
      }
    }

    public override bool CanRead
    {
      get { return true; }
    }

    public override bool CanSeek {
      get { return false; }
    }

    public override bool CanWrite {
      get { return false; }
    }

    /// <summary>
    /// The reported position does not track reads, and setting it has no effect. Use Reset to
    /// rewind.
    /// </summary>
    public override long Position {
      get { return 0; }
      set { }
    }

    // Only the methods that are used are implemented as
    // full. Otherwise this class would be massive,
    // and risk of bugs would be high.
    public override int Read(byte[] buffer, int offset, int count)
    {
      // Note - No overflow checking.
      if (this.rangeIndex >= (this.ranges.Length / 2))
      {
        return 0; // EOF.
      }

      // This reads up to the end of the current range. For example, with range {0, 100}, the
      // source at 90 and count 32, needRead is min(10, 32) = 10.
      int needRead = (int)Math.Min(this.ranges[2 * this.rangeIndex] + this.ranges[2 * this.rangeIndex + 1] - this.source.Position, count);
      int iRead = this.source.Read(buffer, offset, needRead);
      offset += needRead;

      int totalRead = needRead;

      // A short first read means the current range is used up. The rest of the request continues
      // in the next range. In the example above, 22 more bytes come from the second range.
      if (needRead < count) // there's more.
      {
        this.rangeIndex++;

        if (this.rangeIndex < (this.ranges.Length / 2))
        {
          this.source.Position = this.ranges[2 * this.rangeIndex];
          // After the jump, the source is at the range start, so this is min(length2, remaining).
          // At most two ranges are touched per call.
          needRead = (int)Math.Min(this.ranges[2 * this.rangeIndex] + this.ranges[2 * this.rangeIndex + 1] - this.source.Position, count - needRead);
          this.source.Read(buffer, offset, needRead);
          totalRead += needRead;
        }
      }

      return totalRead;
    }

    internal byte[] ToArray()
    {
      // This routine just builds a contiguous bytearray from the source streams.
      var data = new byte[this.ranges[1] + this.ranges[3]];

      // This seeks the source directly, so the source must support Seek. The first span is taken
      // from position 0, not from ranges[0].
      long seek = this.source.Seek(0, SeekOrigin.Begin);
      int read = this.source.Read(data, 0, (int)this.ranges[1]);
      seek = this.source.Seek(this.ranges[2], SeekOrigin.Begin);
      read = this.source.Read(data, (int)this.ranges[1], (int)this.ranges[3]);

      return data;
    }

    #region NOT IMPLEMENTED

    public override void Flush() {
      // Do nothing.
    }

    /// <summary>
    /// Seeking is not supported. Callers must use Reset to start over.
    /// </summary>
    public override long Seek(long offset, SeekOrigin origin) {
      return -1;
    }

    public override void SetLength(long value) {
      // Do nothing.
    }

    public override void Write(byte[] buffer, int offset, int count) {
      // Do nothing.
    }

    #endregion
  }
}
