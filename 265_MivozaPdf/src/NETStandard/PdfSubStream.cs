/*
 * Presents a window of length bytes of a base Stream, starting where that stream stood at
 * construction, with position counted from the window start. Reads are clamped to the window and
 * forwarded to the base stream at its current position, so they rely on nothing else moving it;
 * writes go straight through unclamped.
 */
using System.IO;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.NETStandard
{
	internal class PdfSubStream : PdfStream
	{
		private Stream baseStream;

		private long position;
		private long startOffset;
		private long length;

		internal PdfSubStream( Stream stream, long length )
		{
			this.baseStream = stream;
			this.length = length;

			this.position = 0;
			this.startOffset = stream.Position;
		}

		public override long Length
		{
			get { return this.length; }
		}

		public override long Position
		{
			get { return this.position; }

			set
			{
				if( value != this.Position )
				{
					// Targets at or past length are ignored, so with length 100 Seek(0, End)
					// leaves the position unchanged and returns it.
					if( value < this.length )
					{
						this.position = value;

						long r = this.baseStream.Seek( this.startOffset + this.position, SeekOrigin.Begin );
					}
				}
			}
		}

		public override bool CanRead
		{ get { return this.baseStream.CanRead; } }

		public override bool CanWrite
		{ get { return this.baseStream.CanWrite; } }

		public override bool CanSeek
		{ get { return this.baseStream.CanSeek; } }

		public override int Read( byte[] buffer, int offset, int count )
		{
			// E.g. length 100, position 90, count 20 reads at most 10 bytes.
			if( this.position + count > this.length )
				count = (int)( this.length - this.position );

			int r = this.baseStream.Read( buffer, offset, count );

			this.position += r;

			return r;
		}

		public override int ReadByte()
		{
			if( this.position < this.length )
			{
				this.position++;
				return this.baseStream.ReadByte();
			}

			return -1;
		}

		public override void Write( byte[] buffer, int offset, int count )
		{
			this.baseStream.Write( buffer, offset, count );
		}

		public override void WriteByte( byte value )
		{
			this.baseStream.WriteByte( value );
		}

		public override void SetLength( long value )
		{
			// Only resizes the window; the base stream is not touched.
			this.length = value;
		}

		public override void Flush()
		{
			this.baseStream.Flush();
		}

		public override long Seek( long offset, SeekOrigin origin )
		{
			switch( origin )
			{
				case SeekOrigin.Begin:
					this.Position = offset;
					break;
				case SeekOrigin.Current:
					this.Position = this.Position + offset;
					break;
				case SeekOrigin.End:
					this.Position = this.length + offset;
					break;
			}

			return this.Position;
		}
	}
}
