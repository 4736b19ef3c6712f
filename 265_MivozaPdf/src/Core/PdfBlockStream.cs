using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace Mivoza.Pdf.Core
{
	/// <summary>
	/// Represents the data stored in memory in fixed-size blocks.
	/// </summary>
	[EditorBrowsable( EditorBrowsableState.Never )]
	public class PdfBlockStream : PdfStream
	{
		/// <summary>
		/// Byte position p lives in block p / 1024 at offset p % 1024; e.g. position 2500 is block
		/// 2, offset 452.
		/// </summary>
		internal const int BlockSize = 1024;

		private List<byte[]> blocks;
		private long streamLength;

		private long position;

		/// <summary>
		/// Initializes a new instance of <see cref="PdfBlockStream"/> class.
		/// </summary>
		public PdfBlockStream()
		{
            blocks = new List<byte[]>();

			// One block always exists up front, so an empty stream still holds 1024 bytes of
			// storage.
			this.blocks.Add( new byte[BlockSize] );

			this.position = 0;
			this.streamLength = 0;
		}

		/// <summary>
		/// Initializes a new instance of <see cref="PdfBlockStream"/> class with specified data.
		/// </summary>
		public PdfBlockStream( Stream stream )
			: this()
		{
			if( stream == null )
				throw new ArgumentNullException( "stream" );

			// Write advances position while filling, so it is reset to 0 afterwards to read from
			// the start.
			this.ReadFrom( stream );

			this.position = 0;
		}

		/// <summary>
		/// Gets the blocks.
		/// </summary>
		/// <returns>
		/// The list of blocks.
		/// </returns>
		internal List<byte[]> Blocks
		{ get { return this.blocks; } }

		/// <summary>
		/// Gets the length of stream.
		/// </summary>
		public override long Length
		{
			get { return this.streamLength; }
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
		/// Reads a sequence of bytes from the current <see cref="PdfBlockStream"/> and advances the position within the <see cref="PdfBlockStream"/> by the number of bytes read.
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

			int blockIndex = (int)( this.position / BlockSize );
			int blockOffset = (int)( this.position - ( blockIndex * BlockSize ) );
			// The count is limited to the bytes left; position == streamLength was already handled
			// above.
			int length = (int)Math.Min( this.streamLength - this.position, count );

			// Fast path: the whole request fits in the current block's remainder.
			if( length <= BlockSize - blockOffset )
			{
				Array.Copy( this.blocks[blockIndex], blockOffset, buffer, offset, length );
			}
			else
			{
				Array.Copy( this.blocks[blockIndex], blockOffset, buffer, offset, BlockSize - blockOffset );

				offset += BlockSize - blockOffset;
				blockIndex++;

				// What is left after the first partial block is copied in whole or partial blocks;
				// e.g. offset 1000 and length 100 copy 24 bytes, then 76 from the next block.
				int restLength = length - ( BlockSize - blockOffset );
				while( restLength > 0 )
				{
					int l = Math.Min( restLength, BlockSize );

					Array.Copy( this.blocks[blockIndex], 0, buffer, offset, l );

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

			int blockIndex = (int)( this.position / BlockSize );
			int blockOffset = (int)( this.position - ( blockIndex * BlockSize ) );
			this.position++;

			return this.blocks[blockIndex][blockOffset];
		}

		/// <summary>
		/// Writes a sequence of bytes to the current <see cref="PdfBlockStream"/> and advances the current position within this <see cref="PdfBlockStream"/> by the number of bytes written.
		/// </summary>
		/// <remarks>Writes count bytes to the current stream beginning at offset.</remarks>
		/// <param name="buffer">An array of bytes that contains the data to write to the stream.</param>
		/// <param name="offset">The zero-based byte offset in buffer at which to begin copying bytes to the stream.</param>
		/// <param name="count">The number of bytes to write.</param>
		public override void Write( byte[] buffer, int offset, int count )
		{
			if( count <= 0 )
				return;

			// Storage grows before copying so that every block index reached below already exists.
			if( this.position + count > ( this.blocks.Count * BlockSize ) )
			{
				// l is the number of bytes past the current capacity, capped at count; blocks are
				// added by rounding up, e.g. 1500 extra bytes need 2 blocks.
				long l = this.position + count - ( this.blocks.Count * BlockSize );
				if( l > count )
					l = count;

				long blockCount = ( l + BlockSize - 1 ) / BlockSize;

				for( int i = 0; i < blockCount; i++ )
				{
					this.blocks.Add( new byte[BlockSize] );
				}
			}

			int blockIndex = (int)( this.position / BlockSize );
			int blockOffset = (int)( this.position - ( blockIndex * BlockSize ) );

			if( count <= BlockSize - blockOffset )
			{
				Array.Copy( buffer, offset, this.blocks[blockIndex], blockOffset, count );
			}
			else
			{
				Array.Copy( buffer, offset, this.blocks[blockIndex], blockOffset, BlockSize - blockOffset );

				offset += BlockSize - blockOffset;
				blockIndex++;

				int restLength = count - ( BlockSize - blockOffset );
				while( restLength > 0 )
				{
					int l = Math.Min( restLength, BlockSize );

					Array.Copy( buffer, offset, this.blocks[blockIndex], 0, l );

					offset += l;
					blockIndex++;
					restLength -= l;
				}
			}

			// Length only grows on writes; overwriting inside the existing data keeps it.
			this.position += count;

			if( this.position > this.streamLength )
				this.streamLength = this.position;
		}

		/// <summary>
		/// Writes a byte to the current position in the stream and advances the position within the stream by one byte.
		/// </summary>
		public override void WriteByte( byte value )
		{
			// At exactly the capacity boundary a new block is added with the byte in slot 0.
			if( this.position == ( this.blocks.Count * BlockSize ) )
			{
				byte[] data = new byte[BlockSize];

				data[0] = value;

				this.blocks.Add( data );
			}
			else
			{
				int blockIndex = (int)( this.position / BlockSize );
				int blockOffset = (int)( this.position - ( blockIndex * BlockSize ) );

				this.blocks[blockIndex][blockOffset] = value;
			}

			this.position++;

			if( this.position > this.streamLength )
				this.streamLength = this.position;
		}

		/// <summary>
		/// Sets the length of the current stream.
		/// </summary>
		/// <param name="value">The desired length of the current stream in bytes.</param>
		public override void SetLength( long value )
		{
			// The needed block count rounds up, e.g. 2049 bytes need 3 blocks; 0 bytes need none.
			long blockCount = ( value + BlockSize - 1 ) / BlockSize;

			if( blockCount >= this.blocks.Count )
			{
				blockCount -= this.blocks.Count;

				for( int i = 0; i < blockCount; i++ )
				{
					this.blocks.Add( new byte[BlockSize] );
				}
			}
			else
			{
				// Shrinking drops trailing blocks; bytes left past the new length in the kept last
				// block are not cleared.
				for( int i = this.blocks.Count - 1; i >= blockCount; i-- )
				{
					this.blocks.RemoveAt( i );
				}
			}

			this.streamLength = value;

			if( this.position > this.streamLength )
				this.position = this.streamLength;
		}

		/// <summary>
		/// Sets the length of the current stream.
		/// </summary>
		/// <param name="value">The desired length of the current stream in bytes.</param>
		/// <param name="truncate">A value indicating whether to truncate stream.</param>
		public void SetLength( long value, bool truncate )
		{
			// Without truncation only the logical length changes and blocks stay allocated.
			if( truncate )
			{
				this.SetLength( value );
			}
			else
			{
				this.streamLength = value;
				if( this.position > this.streamLength )
					this.position = this.streamLength;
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

			int blockIndex = (int)( this.position / BlockSize );
			int blockOffset = (int)( this.position - ( blockIndex * BlockSize ) );

			return this.blocks[blockIndex][blockOffset];
		}

		/// <summary>
		/// Writes the stream contents to a byte array, regardless of the <see cref="PdfStream.Position"/> property.
		/// </summary>
		/// <param name="stream">The stream to which to write.</param>
		public override void WriteTo( Stream stream )
		{
			int blockIndex = 0;
			// Only the first streamLength bytes are written; the unused tail of the last block is
			// skipped.
			long offset = this.streamLength;

			while( offset > 0 )
			{
				int l = (int)Math.Min( offset, BlockSize );

				stream.Write( this.blocks[blockIndex], 0, l );

				blockIndex++;
				offset -= l;
			}
		}

		/// <summary>
		/// Creates the copy of the current stream.
		/// </summary>
		public override PdfStream Clone()
		{
			// The clone shares the block list, so writes through one instance are visible in the
			// other.
			return new PdfBlockStream() { blocks = this.blocks, streamLength = this.streamLength, position = 0 };
		}

		internal void ReadFrom( Stream stream )
		{
			// Input is copied in 64 KiB chunks until Read returns 0.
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
			// The result holds exactly streamLength bytes, filled block by block.
			byte[] s = new byte[this.streamLength];

			int offset = 0,
				blockIndex = 0;

			long l = this.streamLength;

			while( l > 0 )
			{
				int p = (int)Math.Min( l, BlockSize );

				Array.Copy( this.blocks[blockIndex], 0, s, offset, p );

				offset += p;
				blockIndex++;
				l -= p;
			}

			return s;
		}

		internal void CopyToArray( byte[] destination )
		{
			int offset = 0,
				blockIndex = 0;

			// Copies at most the destination's size, so a shorter array gets a prefix.
			long length = Math.Min( this.streamLength, destination.Length );

			while( length > 0 )
			{
				int p = (int)Math.Min( length, BlockSize );

				Array.Copy( this.blocks[blockIndex], 0, destination, offset, p );

				offset += p;
				blockIndex++;
				length -= p;
			}
		}

		/// <summary>
		/// Reads a line into line, ending at LF, lone CR or CR LF; the terminator bytes are
		/// included in the returned count. No bound is checked against line.Length.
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
