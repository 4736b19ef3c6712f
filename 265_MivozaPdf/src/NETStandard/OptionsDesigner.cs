/*
 * Runs a DomainOptions codec between a caller's buffers and an underlying stream, compressing or
 * decompressing by mode. ClearQueue reads from the stream into a 16384-byte work buffer and lets
 * the codec fill the caller's buffer. ConnectGroup pushes caller bytes through the codec and
 * writes the output to the stream. AttachXmlFile drains what the codec still holds, and
 * IncreaseControl ends the codec; the codec and work buffer are created on first use and shared by
 * all of these.
 */
using System;
using System.IO;
namespace Mivoza.Pdf.NetStandard
{
	internal class OptionsDesigner
	{
		private DomainOptions codec;
		private bool endOfInput;
		private QueueLayout flushMode;
		private ActionSet mode;
		private XmlFileEventArgs level;
		private byte[] workBuffer;
		private Stream stream;
		private SymbolCollection strategy;
		private int bufferSize = 16384;
		internal OptionsDesigner(Stream stream, ActionSet mode, XmlFileEventArgs level)
		{
			flushMode = QueueLayout.captionHandle;
			this.stream = stream;
			this.mode = mode;
			this.level = level;
			// Reading Codec here creates the codec at once, which ClearQueue relies on because it
			// uses the field directly.
			Codec.availableBytesIn = 0;
		}
		private DomainOptions Codec
		{
			get
			{
				if (codec == null)
				{
					codec = new DomainOptions();
					// ActionSet.lastColor selects inflate; any other mode sets up deflate with
					// level and strategy.
					if (mode == ActionSet.lastColor)
					{
						codec.InitializeInflate(true);
					}
					else
					{
						codec.strategy = (int)strategy;
						int status = codec.InitializeDeflate(level, true);
					}
				}
				return codec;
			}
		}
		private byte[] WorkBuffer
		{
			get
			{
				if (workBuffer == null)
				{
					workBuffer = new byte[bufferSize];
				}
				return workBuffer;
			}
		}
		internal int ClearQueue(byte[] buffer, int offset, int count)
		{
			if (count == 0)
			{
				return 0;
			}
			// Once input has run out while deflating, nothing more is returned.
			if (endOfInput && (int)mode == 0)
			{
				return 0;
			}
			if (buffer == null)
			{
				throw new ArgumentNullException("buffer");
			}
			if (count < 0)
			{
				throw new ArgumentOutOfRangeException("count");
			}
			if (offset < buffer.GetLowerBound(0))
			{
				throw new ArgumentOutOfRangeException("offset");
			}
			if (offset + count > buffer.GetLength(0))
			{
				throw new ArgumentOutOfRangeException("count");
			}
			int result = 0;
			codec.outputBuffer = buffer;
			codec.nextOut = offset;
			codec.availableBytesOut = count;
			codec.inputBuffer = WorkBuffer;
			do
			{
				// The work buffer is refilled only after the codec has used all of it; a read that
				// returns 0 marks the end of input.
				if (codec.availableBytesIn == 0 && !endOfInput)
				{
					codec.nextIn = 0;
					codec.availableBytesIn = stream.Read(workBuffer, 0, workBuffer.Length);
					if (codec.availableBytesIn == 0)
					{
						endOfInput = true;
					}
				}
				result = (int)mode == 0 ? codec.Deflate(flushMode) : codec.Inflate(flushMode);
				// A status of -5 after input ends, or any status other than 0 or 1, ends the read
				// with 0 bytes.
				if (endOfInput && result == -5)
				{
					return 0;
				}
				if (result != 0 && result != 1)
				{
					return 0;
				}
				// The loop stops if input has ended or the codec returned 1 without producing any
				// output.
				if ((endOfInput || result == 1) && codec.availableBytesOut == count)
				{
					break;
				}
			} while (codec.availableBytesOut > 0 && (!endOfInput && result == 0));
			// When deflating and input has ended, a final call with QueueLayout.line writes what
			// the codec still holds into the space left.
			if (codec.availableBytesOut > 0)
			{
				if (endOfInput && (int)mode == 0)
				{
					result = codec.Deflate(QueueLayout.line);
					if (result != 0 && result != 1)
					{
						return 0;
					}
				}
			}
			// The result is the number of bytes produced; for example, count 100 with 30 bytes
			// unused gives 70.
			result = count - codec.availableBytesOut;
			return result;
		}
		/// <summary>
		/// Feeds all count bytes and writes each work buffer's output to the stream. It stops when
		/// the input is used up and the buffer was not filled, or when nothing was produced, and
		/// returns the number of input bytes left unconsumed.
		/// </summary>
		internal int ConnectGroup(byte[] buffer, int offset, int count)
		{
			if (count == 0)
			{
				return 0;
			}
			Codec.inputBuffer = buffer;
			codec.nextIn = offset;
			codec.availableBytesIn = count;
			bool done = false;
			do
			{
				codec.outputBuffer = WorkBuffer;
				codec.nextOut = 0;
				codec.availableBytesOut = workBuffer.Length;
				int status = (int)mode == 0 ? codec.Deflate(flushMode) : codec.Inflate(flushMode);
				if (status != 0 && status != 1)
				{
					return 0;
				}
				stream.Write(workBuffer, 0, workBuffer.Length - codec.availableBytesOut);
				done = ((codec.availableBytesIn == 0 && codec.availableBytesOut != 0) || workBuffer.Length - codec.availableBytesOut == 0);
			}
			while (!done);
			return codec.availableBytesIn;
		}
		/// <summary>
		/// Drains the codec with QueueLayout.line until a pass leaves the work buffer not full; it
		/// does nothing if no codec was made.
		/// </summary>
		internal void AttachXmlFile()
		{
			if (codec == null)
			{
				return;
			}
			bool done = false;
			do
			{
				codec.outputBuffer = WorkBuffer;
				codec.nextOut = 0;
				codec.availableBytesOut = workBuffer.Length;
				int status = (int)mode == 0 ? codec.Deflate(QueueLayout.line) : codec.Inflate(QueueLayout.line);
				if (status != 1 && status != 0)
				{
					return;
				}
				if (workBuffer.Length - codec.availableBytesOut > 0)
				{
					stream.Write(workBuffer, 0, workBuffer.Length - codec.availableBytesOut);
				}
				done = ((codec.availableBytesIn == 0 && codec.availableBytesOut != 0) || workBuffer.Length - codec.availableBytesOut == 0);
			}
			while (!done);
		}
		/// <summary>
		/// Ends the codec for its mode and drops it, so a later read of Codec builds a new one.
		/// </summary>
		internal void IncreaseControl()
		{
			if (Codec != null)
			{
				if ((int)mode == 0)
				{
					int status = codec.EndDeflate();
				}
				else
				{
					codec.EndInflate();
				}
				codec = null;
			}
		}
	}
}
