using System;
using System.ComponentModel;
using System.IO;

namespace Mivoza.Pdf.Core
{
	/// <summary>
	/// Represents the memory-based stream.
	/// </summary>
	[EditorBrowsable( EditorBrowsableState.Never )]
	public class PdfMemoryStream : PdfStream
	{
		private byte[] data;
		private long position;

		/// <summary>
		/// Initializes a new instance of <see cref="PdfMemoryStream"/> with specified <paramref name="size"/>.
		/// </summary>
		/// <param name="size">Size in bytes.</param>
		public PdfMemoryStream( int size )
		{
			// Fixed size: the stream never grows through Write; only SetLength reallocates.
			this.data = new byte[size];
			this.position = 0;
		}

		/// <summary>
		/// Initializes a new instance of <see cref="PdfMemoryStream"/> with specified <paramref name="data"/>.
		/// </summary>
		/// <param name="data">The wrapped data.</param>
		public PdfMemoryStream( byte[] data )
		{
			// The caller's array is wrapped as is, so changes are shared.
			this.data = data;
			this.position = 0;
		}

		/// <summary>
		/// Gets the wrapped buffer.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public byte[] Buffer
		{ get { return this.data; } }

		/// <summary>
		/// Gets the length in bytes.
		/// </summary>
		public override long Length
		{ get { return this.data.Length; } }

		/// <summary>
		/// Gets or sets the position.
		/// </summary>
		public override long Position
		{
			get
			{
				return position;
			}

			set
			{
				// Clamps to the array length only; a negative value is stored as given.
				this.position = ( value <= this.data.Length ? value : this.data.Length );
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
		/// Reads a sequence of bytes from the current <see cref="PdfMemoryStream"/> and advances the position within the <see cref="PdfMemoryStream"/> by the number of bytes read.
		/// </summary>
		/// <param name="buffer">When this method returns, contains the specified byte array with the values between <paramref name="offset"/> and  (<paramref name="offset"/> + <paramref name="count"/> - 1) replaced by the bytes read from the current source.</param>
		/// <param name="offset">The zero-based byte offset in <paramref name="buffer"/> at which to begin storing the data read from the current stream. </param>
		/// <param name="count">The maximum number of bytes to be read from the current stream. </param>
		/// <returns>The number of bytes read from the current stream.</returns>
		public override int Read( byte[] buffer, int offset, int count )
		{
			/* error checking */
			if( this.data.Length == 0 || this.position == this.data.Length )
				return 0;

			int length = (int)Math.Min( this.data.Length - this.position, count );

			System.Buffer.BlockCopy( this.data, (int)this.position, buffer, offset, length );

			this.position += length;

			return length;
		}

		/// <summary>
		/// Reads a byte from the stream and advances the position within the stream by one byte, or returns -1 if the end of the stream has been reached.
		/// </summary>
		public override int ReadByte()
		{
			if( this.position == this.data.Length )
				return -1;
			return this.data[this.position++];
		}

		/// <summary>
		/// Writes a sequence of bytes to the current <see cref="PdfMemoryStream"/> and advances the current position within this <see cref="PdfMemoryStream"/> by the number of bytes written.
		/// </summary>
		/// <remarks>Writes count bytes to the current stream beginning at offset.</remarks>
		/// <param name="buffer">An array of bytes that contains the data to write to the stream.</param>
		/// <param name="offset">The zero-based byte offset in buffer at which to begin copying bytes to the stream.</param>
		/// <param name="count">The number of bytes to write.</param>
		public override void Write( byte[] buffer, int offset, int count )
		{
			// Writes are cut off at the array end; extra bytes are dropped with no error.
			int length = (int)Math.Min( this.data.Length - this.position, count );
			if( length <= 0 )
				return;

			System.Buffer.BlockCopy( buffer, offset, this.data, (int)this.position, length );
			this.position += length;
		}

		/// <summary>
		/// Writes a byte to the current position in the stream and advances the position within the stream by one byte.
		/// </summary>
		public override void WriteByte( byte value )
		{
			// At the end the byte is dropped and position stays put.
			if( this.position < this.data.Length )
				this.data[this.position++] = value;
		}

		/// <summary>
		/// Sets the length of the current stream.
		/// </summary>
		/// <param name="value">The desired length of the current stream in bytes.</param>
		public override void SetLength( long value )
		{
			if( value != this.data.Length )
			{
				// Resizing copies the common prefix into a new array, so arrays taken earlier from
				// Buffer or ToArray no longer follow the stream.
				byte[] newData = new byte[value];
				int min = Math.Min( this.data.Length, newData.Length );
				System.Buffer.BlockCopy( this.data, 0, newData, 0, min );
				this.data = newData;
			}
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
					this.position = this.data.Length + offset;
					break;
			}

			if( this.position < 0 )
				this.position = 0;
			if( this.position > this.data.Length )
				this.position = this.data.Length;

			return this.position;
		}

		/// <summary>
		/// Returns the next value without moving the read position.
		/// </summary>
		/// <returns>The next value or -1 if the end of the stream has been reached.</returns>
		public override int Peek()
		{
			if( this.position == this.data.Length )
				return -1;

			return this.data[this.position];
		}

		/// <summary>
		/// Writes the stream contents to a byte array, regardless of the <see cref="PdfStream.Position"/> property.
		/// </summary>
		/// <param name="stream">The stream to which to write.</param>
		public override void WriteTo( Stream stream )
		{
			stream.Write( this.data, 0, this.data.Length );
		}

		/// <summary>
		/// Creates the copy of the current stream.
		/// </summary>
		public override PdfStream Clone()
		{
			// The clone shares the same byte array, so only the position is independent.
			return new PdfMemoryStream( this.data ) { position = 0 };
		}

		/// <summary>
		/// Converts the stream contents to an array of bytes, regardless of the <see cref="PdfStream.Position"/> property.
		/// </summary>
		/// <returns>The array of bytes.</returns>
		public override byte[] ToArray()
		{
			// The backing array itself is returned, so changes to it change the stream.
			return this.data;
		}
	}
}
