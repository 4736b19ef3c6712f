using System;
using System.ComponentModel;
using System.IO;

namespace Mivoza.Pdf.Core
{
	/// <summary>
	/// Represents the image stream.
	/// </summary>
	[EditorBrowsable( EditorBrowsableState.Never )]
	public class PdfImageStream : PdfStream
	{
		/// <summary>
		/// Byte position p lies in strip p / stripSize at offset p % stripSize, the same layout as
		/// the block stream but with strips of stride * height bytes.
		/// </summary>
		int stripSize;
		int height;
		byte[][] strips;
		private long streamLength;
		private long position;

		/// <summary>
		/// Initializes a new instance of <see cref="PdfImageStream"/> with specified <paramref name="stride"/> and height.
		/// </summary>
		/// <param name="stride">Image stride in bytes.</param>
		/// <param name="height">Image height in pixels.</param>
		public PdfImageStream( int stride, int height )
		{
			this.stripSize = stride * height;
			this.height = height;

			// The public constructor makes exactly one strip holding the whole image.
			this.strips = new byte[1][];

			for( int i = 0; i < 1; i++ )
			{
				this.strips[i] = new byte[this.stripSize];
			}

			this.position = 0;
			this.streamLength = this.stripSize;
		}

		internal PdfImageStream( PdfImageStream source )
		{
			// The copy shares the strip arrays and takes the source's strip size.
			this.stripSize = source.stripSize;
			this.height = source.height;

			this.strips = source.strips;

			this.position = 0;
			this.streamLength = source.Length;
		}

		/// <summary>
		/// Gets the image array of data.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public byte[][] Strips
		{ get { return this.strips; } }

		/// <summary>
		/// Gets the length of stream.
		/// </summary>
		public override long Length
		{
			get { return this.streamLength; }
		}

		/// <summary>
		/// Sets image strips.
		/// </summary>
		/// <param name="stride">Image stride in bytes.</param>
		/// <param name="height">Image height in pixels.</param>
		/// <param name="strips">Image bytes.</param>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public void SetStrips( int stride, int height, byte[][] strips )
		{
			this.stripSize = stride * height;
			this.height = height;
			this.strips = strips;

			this.position = 0;
			// Length becomes the sum of all strip sizes, which may differ from strip count times
			// stripSize.
			this.streamLength = 0;

			foreach( byte[] bytes in strips )
			{
				this.streamLength += bytes.Length;
			}
		}

		/// <summary>
		/// Gets or sets the position.
		/// </summary>
		public override long Position
		{
			get
			{
				return this.position;
			}

			set
			{
				// While the stream is empty the setter ignores the value, so position stays 0.
				if( this.streamLength > 0 )
				{
					this.position = value > this.streamLength ? this.streamLength : value;
				}
			}

		}

		/// <summary>
		/// Gets a value indicating whether you can read from the stream.
		/// </summary>
		public override bool CanRead
		{ get { return true; } }

		/// <summary>
		/// Gets a value indicating whether you can write to the stream.
		/// </summary>
		public override bool CanWrite
		{ get { return true; } }

		/// <summary>
		/// Gets a value indicating whether you can seek the stream.
		/// </summary>
		public override bool CanSeek
		{ get { return true; } }

		/// <summary>
		/// Reads a sequence of bytes from the current <see cref="PdfImageStream"/> and advances the position within the <see cref="PdfImageStream"/> by the number of bytes read.
		/// </summary>
		/// <remarks>Reads up to <paramref name="count"/> bytes from the current stream starting at the specified <paramref name="offset"/> to the specified <paramref name="buffer"/>.</remarks>
		/// <param name="buffer">When this method returns, contains the specified byte array with the values between <paramref name="offset"/> and  (<paramref name="offset"/> + <paramref name="count"/> - 1) replaced by the bytes read from the current source.</param>
		/// <param name="offset">The zero-based byte offset in <paramref name="buffer"/> at which to begin storing the data read from the current stream. </param>
		/// <param name="count">The maximum number of bytes to be read from the current stream. </param>
		/// <returns>The total number of bytes read into the buffer. This can be less than the number of bytes requested if that number of bytes are not currently available, or 0 if the end of the stream is reached.</returns>
		public override int Read( byte[] buffer, int offset, int count )
		{
			/* error checking */
			if( this.streamLength == 0 || this.position == this.streamLength )
				return 0;

			int blockIndex = (int)( this.position / this.stripSize );
			int blockOffset = (int)( this.position - ( blockIndex * this.stripSize ) );
			int length = (int)Math.Min( this.streamLength - this.position, count );

			if( length <= this.stripSize - blockOffset )
			{
				Array.Copy( this.strips[blockIndex], blockOffset, buffer, offset, length );
			}
			else
			{
				Array.Copy( this.strips[blockIndex], blockOffset, buffer, offset, this.stripSize - blockOffset );

				offset += this.stripSize - blockOffset;
				blockIndex++;

				int restLength = length - ( this.stripSize - blockOffset );
				while( restLength > 0 )
				{
					int l = Math.Min( restLength, this.stripSize );

					Array.Copy( this.strips[blockIndex], 0, buffer, offset, l );

					offset += l;
					blockIndex++;
					restLength -= l;
				}
			}

			this.position += length;

			return length;
		}

		/// <summary>
		/// Reads a byte from the stream and advances the position within the stream by one byte, or returns -1 if the end of the stream has been reached.
		/// </summary>
		public override int ReadByte()
		{
			if( this.position == this.streamLength )
				return -1;

			int blockIndex = (int)( this.position / this.stripSize );
			int blockOffset = (int)( this.position - ( blockIndex * this.stripSize ) );
			this.position++;

			return this.strips[blockIndex][blockOffset];
		}

		/// <summary>
		/// Writes a sequence of bytes to the current <see cref="PdfImageStream"/> and advances the current position within this <see cref="PdfImageStream"/> by the number of bytes written.
		/// </summary>
		/// <remarks>Writes count bytes to the current stream beginning at offset.</remarks>
		/// <param name="buffer">An array of bytes that contains the data to write to the stream.</param>
		/// <param name="offset">The zero-based byte offset in buffer at which to begin copying bytes to the stream.</param>
		/// <param name="count">The number of bytes to write.</param>
		public override void Write( byte[] buffer, int offset, int count )
		{
			// Writes are cut off at the fixed strip capacity; the stream never grows.
			if( this.position + count > ( this.strips.Length * this.stripSize ) )
				count = (int)( ( this.strips.Length * this.stripSize ) - this.position );

			if( count <= 0 )
				return;

			int blockIndex = (int)( this.position / this.stripSize );
			int blockOffset = (int)( this.position - ( blockIndex * this.stripSize ) );

			if( count <= this.stripSize - blockOffset )
			{
				Array.Copy( buffer, offset, this.strips[blockIndex], blockOffset, count );
			}
			else
			{
				Array.Copy( buffer, offset, this.strips[blockIndex], blockOffset, this.stripSize - blockOffset );

				offset += this.stripSize - blockOffset;
				blockIndex++;

				int restLength = count - ( this.stripSize - blockOffset );
				while( restLength > 0 )
				{
					int l = Math.Min( restLength, this.stripSize );

					Array.Copy( buffer, offset, this.strips[blockIndex], 0, l );

					offset += l;
					blockIndex++;
					restLength -= l;
				}
			}

			this.position += count;
		}

		/// <summary>
		/// Writes a byte to the current position in the stream and advances the position within the stream by one byte.
		/// </summary>
		public override void WriteByte( byte value )
		{
			// Past capacity the byte is dropped but position still advances.
			if( this.position < ( this.strips.Length * this.stripSize ) )
			{
				int blockIndex = (int)( this.position / this.stripSize );
				int blockOffset = (int)( this.position - ( blockIndex * this.stripSize ) );

				this.strips[blockIndex][blockOffset] = value;
			}

			this.position++;
		}

		/// <summary>
		/// Sets the length of the current stream.
		/// </summary>
		/// <param name="value">The desired length of the current stream in bytes.</param>
		public override void SetLength( long value )
		{
			// Only the logical length changes; no strip is allocated or freed.
			this.streamLength = value;
		}

		/// <summary>
		/// Does noting.
		/// </summary>
		public override void Flush()
		{
		}

		/// <summary>
		/// Sets the position within the current stream to the specified value.
		/// </summary>
		/// <param name="offset">The new position within the stream. This is relative to the loc parameter, and can be positive or negative.</param>
		/// <param name="origin">A value of type System.IO.SeekOrigin, which acts as the seek reference point. </param>
		/// <returns>The new position within the stream.</returns>
		public override long Seek( long offset, SeekOrigin origin )
		{
			switch( origin )
			{
				case SeekOrigin.Begin:
					this.position = offset;
					break;
				case SeekOrigin.Current:
					this.position += offset;
					break;
				case SeekOrigin.End:
					// From End the offset is added, so a negative offset moves back from the end.
					this.position = this.streamLength + offset;
					break;
			}

			if( this.position < 0 )
				this.position = 0;
			if( this.position > this.streamLength )
				this.position = this.streamLength;

			return this.position;
		}

		/// <summary>
		/// Returns the next value without moving the read position.
		/// </summary>
		/// <returns>The next value or -1 if the end of the stream has been reached.</returns>
		public override int Peek()
		{
			if( this.position == this.streamLength )
				return -1;

			int blockIndex = (int)( this.position / this.stripSize );
			int blockOffset = (int)( this.position - ( blockIndex * this.stripSize ) );

			return this.strips[blockIndex][blockOffset];
		}

		/// <summary>
		/// Writes the stream contents to a byte array, regardless of the <see cref="PdfStream.Position"/> property.
		/// </summary>
		/// <param name="stream">The stream to which to write.</param>
		public override void WriteTo( Stream stream )
		{
			// Every strip is written in full, regardless of streamLength.
			foreach( byte[] bytes in this.strips )
			{
				stream.Write( bytes, 0, bytes.Length );
			}
		}

		/// <summary>
		/// Creates the copy of the current stream.
		/// </summary>
		public override PdfStream Clone()
		{
			return new PdfImageStream( this );
		}

		/// <summary>
		/// Input is copied in 64 KiB chunks; anything beyond capacity is dropped by Write.
		/// </summary>
		internal void ReadFrom( Stream stream )
		{
			byte[] buffer = new byte[1024 * 64];
			int l = stream.Read( buffer, 0, buffer.Length );

			while( l > 0 )
			{
				this.Write( buffer, 0, l );
				l = stream.Read( buffer, 0, buffer.Length );
			}
		}

		/// <summary>
		/// Converts the stream contents to an array of bytes, regardless of the <see cref="PdfStream.Position"/> property.
		/// </summary>
		/// <returns>The array of bytes.</returns>
		public override byte[] ToArray()
		{
			byte[] s = new byte[this.streamLength];

			int offset = 0,
				stripIndex = 0;

			long l = this.streamLength;

			while( l > 0 )
			{
				int p = (int)Math.Min( l, this.stripSize );

				Array.Copy( this.strips[stripIndex], 0, s, offset, p );

				offset += p;
				stripIndex++;
				l -= p;
			}

			return s;
		}

		internal void CopyToArray( byte[] destination )
		{
			int offset = 0,
				stripIndex = 0;

			// Copies at most the destination's size, so a shorter array gets a prefix.
			long length = Math.Min( this.streamLength, destination.Length );

			while( length > 0 )
			{
				int p = (int)Math.Min( length, this.stripSize );

				Array.Copy( this.strips[stripIndex], 0, destination, offset, p );

				offset += p;
				stripIndex++;
				length -= p;
			}
		}

		/// <summary>
		/// Reads a line ending at LF, lone CR or CR LF; the terminator bytes are included in the
		/// returned count.
		/// </summary>
		internal int ReadLine( byte[] line )
		{
			int index = 0;

			for( int c = this.ReadByte(); c != -1; c = this.ReadByte() )
			{
				line[index++] = (byte)c;

				if( c == 13 )
				{
					c = this.Peek();

					if( c == 10 )
					{
						c = this.ReadByte();

						line[index++] = (byte)c;
					}

					// A lone CR is treated as an end of line by forcing c to LF.
					c = 0x0A;
				}

				if( c == 0x0A )
					break;
			}

			return index;
		}
	}
}
