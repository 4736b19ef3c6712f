/*
 * Wraps a Stream with a 64 KB read cache. cache holds cacheLength bytes copied from the base
 * stream at offset cacheStart, and cacheOffset is the read point inside it, so Position is their
 * sum. Reads, Peek and seeks serve bytes from the cache and refill it when it runs out or a target
 * falls outside it; writes, SetLength and Flush pass straight to the base stream.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.NETStandard
{
	internal class PdfBufferedStream : PdfStream
	{
		private Stream baseStream;
		private byte[] cache;
		private int cacheLength;
		private int cacheOffset;

		/// <summary>
		/// After each refill the base stream sits at cacheStart + cacheLength, which Read relies on
		/// when it reads past the cache.
		/// </summary>
		private long cacheStart;

		internal PdfBufferedStream( Stream stream )
		{
			this.baseStream = stream;
			this.cacheOffset = 0;
			this.cacheStart = stream.Position;
			this.cache = new byte[1024 * 64];
			this.cacheLength = stream.Read( this.cache, 0, this.cache.Length );
		}

		public override long Length
		{
			get { return this.baseStream.Length; }
		}

		public override long Position
		{
			get { return this.cacheStart + this.cacheOffset; }

			set
			{
				if( value != this.Position )
				{
					if( value == this.cacheStart )
					{
						this.cacheOffset = 0;
						return;
					}

					// Targets inside the cache only move cacheOffset; any other target moves the
					// base stream and refills the cache from there.
					if( value < this.cacheStart )
					{
						this.baseStream.Position = value;
						this.cacheStart = this.baseStream.Position;
						this.cacheOffset = 0;
						this.cacheLength = this.baseStream.Read( this.cache, 0, this.cache.Length );
					}
					else if( ( value - this.cacheStart ) < this.cacheLength )
					{
						this.cacheOffset = (int)( value - this.cacheStart );
					}
					else
					{
						this.baseStream.Position = value;
						this.cacheStart = this.baseStream.Position;
						this.cacheOffset = 0;
						this.cacheLength = this.baseStream.Read( this.cache, 0, this.cache.Length );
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
			// E.g. cacheLength 65536, cacheOffset 65000, count 1000: 536 bytes come from the
			// cache, the other 464 straight from the base stream, and then the cache is refilled.
			int rl = count < ( this.cacheLength - this.cacheOffset ) ? count : this.cacheLength - this.cacheOffset;
			Array.Copy( this.cache, this.cacheOffset, buffer, offset, rl );

			this.cacheOffset += rl;

			count -= rl;
			offset += rl;

			bool change = false;

			if( count > 0 )
			{
				rl += this.baseStream.Read( buffer, offset, count );

				change = true;
			}
			else if( this.cacheOffset == this.cacheLength )
			{
				// An exactly drained cache is refilled from the byte just after it.
				this.baseStream.Position = ( this.cacheStart + this.cacheLength );
				change = true;
			}

			if( change )
			{
				this.cacheStart = this.baseStream.Position;
				this.cacheOffset = 0;
				this.cacheLength = this.baseStream.Read( this.cache, 0, this.cache.Length );
			}

			return rl;
		}

		public override int ReadByte()
		{
			if( this.cacheOffset == this.cacheLength )
			{
				this.cacheStart = ( this.cacheStart + this.cacheLength );
				this.baseStream.Position = this.cacheStart;
				this.cacheOffset = 0;
				this.cacheLength = this.baseStream.Read( this.cache, 0, this.cache.Length );
			}
			// Gives -1 only when a refill produced no bytes, at the end of the base stream.
			return this.cacheOffset < this.cacheLength ? this.cache[this.cacheOffset++] : -1;
		}

		public override void Write( byte[] buffer, int offset, int count )
		{
			// Leaves the cache fields unchanged.
			this.baseStream.Write( buffer, offset, count );
		}

		public override void WriteByte( byte value )
		{
			this.baseStream.WriteByte( value );
		}

		public override void SetLength( long value )
		{
			this.baseStream.SetLength( value );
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
					this.Position = this.baseStream.Length + offset;
					break;
			}

			return this.Position;
		}

		/// <summary>
		/// Stores bytes up to and including an LF, a lone CR or a CR LF pair, stopping also when
		/// line is full or at the end; returns the count stored.
		/// </summary>
		internal int ReadLine( byte[] line )
		{
			int offset = 0, c = 0;

			while( offset < line.Length && c != -1 )
			{
				c = this.ReadByte();

				line[offset] = (byte)c;
				offset++;

				if( c == 13 )
				{
					c = this.Peek();

					if( c == 10 && offset < line.Length )
					{
						c = this.ReadByte();

						line[offset] = (byte)c;
						offset++;
					}
					else
					{
						c = 0x0A;
					}
				}

				if( c == 0x0A )
					break;
			}

			return offset;
		}

		public override int Peek()
		{
			int l = -1;

			if( this.cacheOffset < this.cacheLength )
			{
				l = this.cache[this.cacheOffset];
			}
			else
			{
				// With the cache used up, reads one byte from the base stream and seeks back to
				// where it was.
				long p = this.baseStream.Position;

				l = this.baseStream.ReadByte();

				if( l != -1 )
				{
					this.baseStream.Position = p;
				}
			}

			return l;
		}
	}
}
