using System;
using System.ComponentModel;
using System.IO;

namespace Mivoza.Pdf.Core
{
	/// <summary>
	/// Represents the ARGB stream.
	/// </summary>
	[EditorBrowsable( EditorBrowsableState.Never )]
	public class PdfArgbStream : PdfStream
	{
		/// <summary>
		/// Each int element counts as four bytes, so byte positions and Length are four times the
		/// element count; the methods below spell out the factor 4 directly.
		/// </summary>
		private const int BytesPerPixel = 4;

		private int[] data;
		private long position;

		/// <summary>
		/// Initializes a new instance of <see cref="PdfArgbStream"/> with specified <paramref name="size"/>.
		/// </summary>
		/// <param name="size">Size in pixels.</param>
		public PdfArgbStream( int size )
		{
			// A fresh buffer of size pixels is zero-filled, so Length is size * 4 bytes, e.g. 256
			// pixels give 1024 bytes.
			this.data = new int[size];
			this.position = 0;
		}

		/// <summary>
		/// Initializes a new instance of <see cref="PdfArgbStream"/> with specified <paramref name="data"/>.
		/// </summary>
		/// <param name="data">The wrapped data.</param>
		public PdfArgbStream( int[] data )
		{
			// The caller's array is wrapped as is, so changes made through Buffer and through the
			// caller's reference are seen by both.
			this.data = data;
			this.position = 0;
		}

		/// <summary>
		/// Gets the wrapped buffer.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public int[] Buffer
		{ get { return this.data; } }

		/// <summary>
		/// Gets the length in bytes.
		/// </summary>
		public override long Length
		{ get { return (long)this.data.Length * 4; } }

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
				// Clamps to the byte length only; a negative value is stored as given.
				this.position = (value <= ((long)this.data.Length * 4) ? value : ((long)this.data.Length * 4));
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
		/// Reads the specified number of bytes from the current stream and writes them to a byte array, starting at the specified byte array offset.
		/// </summary>
		/// <param name="buffer">When this method returns, contains the specified byte array with the values between <paramref name="offset"/> and  (<paramref name="offset"/> + <paramref name="count"/> - 1) replaced by the bytes read from the current source.</param>
		/// <param name="offset">The zero-based byte offset in <paramref name="buffer"/> at which to begin storing the data read from the current stream. </param>
		/// <param name="count">The maximum number of bytes to be read from the current stream. </param>
		/// <returns>The number of bytes read from the current stream.</returns>
		public override int Read( byte[] buffer, int offset, int count )
		{
			/* error checking */
			if( this.data.Length == 0 || this.position == ((long)this.data.Length * 4) )
				return 0;

			// The min keeps the copy inside the byte length; e.g. 10 ints are 40 bytes, at
			// position 36 with count 16 only 4 bytes come back.
			int length = (int)Math.Min( ( ( (long)this.data.Length * 4 ) - this.position ), (long)count );

			// BlockCopy works on byte offsets into the int array, so position is taken as a byte
			// index, not a pixel index.
			System.Buffer.BlockCopy( this.data, (int)this.position, buffer, offset, length );

			this.position += length;

			return length;
		}

		/// <summary>
		/// Reads a byte from the stream and advances the position within the stream by one byte, or returns -1 if the end of the stream has been reached.
		/// </summary>
		public override int ReadByte()
		{
			if( this.position == ( (long)this.data.Length * 4 ) )
				return -1;
			// Here position is a byte index into the int array, so the returned value is a single
			// byte in 0..255.
			return System.Buffer.GetByte( this.data, (int)this.position++ );
		}

		/// <summary>
		/// Does noting.
		/// </summary>
		/// <param name="buffer">Does noting.</param>
		/// <param name="offset">Does noting.</param>
		/// <param name="count">Does noting.</param>
		public override void Write( byte[] buffer, int offset, int count )
		{
		}

		/// <summary>
		/// Does noting.
		/// </summary>
		/// <param name="value">Does noting.</param>
		public override void WriteByte( byte value )
		{
		}

		/// <summary>
		/// Does noting.
		/// </summary>
		/// <param name="value">Does noting.</param>
		public override void SetLength( long value )
		{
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
					this.position = ( (long)this.data.Length * 4 ) + offset;
					break;
			}

			// Results are clamped to 0..byte length, so Seek never throws for out-of-range
			// offsets.
			if( this.position < 0 )
				this.position = 0;
			if( this.position > ( (long)this.data.Length * 4 ) )
				this.position = (long)this.data.Length * 4;

			return this.position;
		}

		/// <summary>
		/// Returns the next value without moving the read position.
		/// </summary>
		/// <returns>The next value or -1 if the end of the stream has been reached.</returns>
		public override int Peek()
		{
			// This end test compares against the byte length, as used by Read and ReadByte.
			if( this.position == ( (long)this.data.Length * 4 ) )
				return -1;

			return System.Buffer.GetByte( this.data, (int)this.position );
		}

		/// <summary>
		/// Does noting.
		/// </summary>
		/// <param name="stream">Does noting.</param>
		public override void WriteTo( Stream stream )
		{
		}

		/// <summary>
		/// Creates the copy of the current stream.
		/// </summary>
		public override PdfStream Clone()
		{
			// The clone shares the same int array, so only the position is independent.
			return new PdfArgbStream( this.data ) { position = 0 };
		}
	}
}
