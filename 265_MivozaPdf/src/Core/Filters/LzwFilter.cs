/*
 * Decodes PDF LZW data using a code table held in a FastLzwDecoderData instance and codes read
 * through a BitStreamReader, and encodes by streaming input through a separate encoder object. The
 * constructor runs Init, which seeds the table and the starting code state. BeginDecode copies
 * that state into the working fields, and Decode then reads codes until an end code, an invalid
 * code or exhausted input. Decode(Stream) runs both steps and returns a rewound buffer. Callers of
 * the public Decode(Stream, Stream) must call BeginDecode first, because it reads the working
 * fields as they stand.
 */
using System.ComponentModel;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;

using Mivoza.Pdf.NetStandard;
namespace Mivoza.Pdf.Core.Filters
{
    /// <summary>
    /// Represents LZW filter.
    /// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public partial class LzwFilter
	{
		/// <summary>
		/// Code widths start at 9 bits and never grow past 12.
		/// </summary>
		const int maxCodeLength = 12;
		const int minimalCodeLength = 9;

		private FastLzwDecoderData data = null;
		private BitStreamReader stream = null;
		private int defaultCodeLength = minimalCodeLength;
		private int remainingBits = 0;
		/// <summary>
		/// Working fields: readPosition is the current code width, entryLength the code just read,
		/// writePosition the previous code (-1 after a reset), and searchPosition the next free
		/// table slot.
		/// </summary>
		private int searchPosition = 0;
		private int entryLength = 0;
		private int readPosition = 0;
		private int writePosition = 0;

        [EditorBrowsable(EditorBrowsableState.Never)]
		public LzwFilter(PdfCosDictionary decodeParms) : this(decodeParms, false)
		{
		}

		internal LzwFilter(PdfCosDictionary decodeParms, bool fileMode) 
		{
			Init(decodeParms, fileMode);
		}

		/// <summary>
		/// The setter also updates the table's CodeLength, so the new width takes effect at the
		/// next BeginDecode; a clear code also restores this width.
		/// </summary>
		internal int CompressionLevel
		{
			get { return defaultCodeLength; }
			set
			{
				defaultCodeLength = value;
				data.CodeLength = defaultCodeLength;
			}
		}

        internal void Init(PdfCosDictionary decodeParms, bool fileMode)
		{
			if (data == null)
			{
				data = new FastLzwDecoderData();
			}

			data.EndOfData = false;
			// EarlyChange is 1 when no decode parameters are given; otherwise it comes from the
			// dictionary's /EarlyChange entry, with 1 passed as the fallback.
			data.EarlyChange = (decodeParms == null ? 1 : decodeParms.PublishAction("/EarlyChange", 1));
            // Codes 0–255 stand for single bytes: first and last byte both equal the code, the
            // length is 1 and there is no prefix (-1).
            for (int a = 0; a < 256; a++)
            {
                data.Entries[a].FirstByteValue = (byte)a;
                data.Entries[a].SecondByteValue = (byte)a;
                data.Entries[a].ShortValue = 1;
                data.Entries[a].IntegerValue = -1;
            }
			
            // Slots from 256 up start empty; 256 and 257 are the clear and end codes, so the first
            // new string is stored at 258.
            for (int a = 256; a < data.Entries.Length; a++)
            {
                data.Entries[a].FirstByteValue = 0;
                data.Entries[a].SecondByteValue = 0;
                data.Entries[a].ShortValue = 0;
                data.Entries[a].IntegerValue = -1;
            }

			data.CodeLength = defaultCodeLength;
			data.CurrentCode = -1;
			data.NextCode = 258;
			data.PreviousCode = -1;

			// Both branches build the same reader type, so fileMode does not change how bits are
			// read.
			if (fileMode)
			{
				stream = new BitStreamReader(); // the shipped name here collided with the FileToken constants
			}
			else
			{
				stream = new BitStreamReader();
			}
		}

		/// <summary>
		/// Only the end flag is cleared; the working width and table position stay as they are.
		/// </summary>
		internal void Reset()
		{
			data.EndOfData = false;
		}

        [EditorBrowsable(EditorBrowsableState.Never)]
		public void BeginDecode()
		{
			readPosition = data.CodeLength;
			entryLength = data.CurrentCode;
			writePosition = data.PreviousCode;
			searchPosition = data.NextCode;
			remainingBits = 0;
		}

		internal PdfBlockStream Decode(Stream stream)
		{
			BeginDecode();
            PdfBlockStream transformedStream = new PdfBlockStream();
			Decode(stream, transformedStream);
			transformedStream.Position = 0; 
			return transformedStream;
		}

        [EditorBrowsable(EditorBrowsableState.Never)]
		public void Decode(Stream stream, Stream decodedStream)
		{
			this.stream.ExtractProcess(stream);

			while (!data.EndOfData)
			{
				// ReadBits returns -1 when no further code is available, which ends the loop
				// without setting EndOfData.
				entryLength = this.stream.ReadBits(readPosition);
				if (entryLength == -1)
				{
					break;
				}

                if (stream.Length == stream.Position && this.stream.NoMoreData)
                {
                    data.EndOfData = true;
                    break;
                }

				// 257 ends the data. 256 (clear) restores the starting width and slot 258 and sets
				// the previous code to -1, so the next code is emitted without adding a table
				// entry.
				if (entryLength == 257)
				{
					data.EndOfData = true;
					break;
				}

				if (entryLength == 256)
				{
					readPosition = defaultCodeLength;
					searchPosition = 258;
					writePosition = -1;
					continue;
				}

				// A code above the next free slot cannot have been defined yet, so decoding stops.
				if (entryLength > searchPosition)
				{
					break;
				}

				if (writePosition == -1)
				{
					writePosition = entryLength;
				}
				else
				{
					if (searchPosition >= data.Entries.Length)
					{
						break;
					}

						// The new entry is the previous string plus one byte: it links to the
						// previous code, takes that code's first byte, and is one byte longer.
						data.Entries[searchPosition].IntegerValue = writePosition;
						data.Entries[searchPosition].SecondByteValue = data.Entries[writePosition].SecondByteValue;
						data.Entries[searchPosition].ShortValue = (ushort)(data.Entries[writePosition].ShortValue + 1);

						// The appended byte is the first byte of the current code's string. When
						// the current code is the slot being defined, that byte is the previous
						// string's first byte, which was just stored.
						if (entryLength < searchPosition)
						{
							data.Entries[searchPosition].FirstByteValue = data.Entries[entryLength].SecondByteValue;
						}
						else if (entryLength == searchPosition)
						{
							data.Entries[searchPosition].FirstByteValue = data.Entries[searchPosition].SecondByteValue;
						}

					searchPosition++;
					// The width grows once the next free slot passes (1 << width) - EarlyChange -
					// 1. With width 9 and EarlyChange 1 the threshold is 510, so codes become 10
					// bits when searchPosition reaches 511; with EarlyChange 0 the change waits
					// until 512.
					if (searchPosition > ((1 << readPosition) - data.EarlyChange - 1))
					{
						readPosition++;
						if (readPosition > maxCodeLength)
						{
							readPosition = maxCodeLength;
						}
					}

					writePosition = entryLength;
				}

				// A multi-byte string is rebuilt backwards: each step writes the entry's last byte
				// at the end of the buffer and follows the prefix link until a root code (-1) is
				// reached.
				if (entryLength > 255)
				{
					remainingBits = data.Entries[entryLength].ShortValue;
					// A length of zero, which marks an unset slot, or a length longer than the
					// 4097-byte buffer stops decoding.
					if (remainingBits < 1 || remainingBits > data.OutputBuffer.Length)
					{
						break;
					}

					data.OutputPosition = 0;
					data.OutputLength = remainingBits;

					int k = data.OutputLength;
					do
					{
						data.OutputBuffer[--k] = data.Entries[entryLength].FirstByteValue;
						entryLength = data.Entries[entryLength].IntegerValue;
						if (entryLength < 0)
							break;
					}
					while (k > 0);
				}
				else
				{
					data.OutputBuffer[0] = (byte)entryLength;
					data.OutputPosition = 0;
					data.OutputLength = 1;
				}

                while (data.OutputPosition < data.OutputLength)
                {
                    decodedStream.WriteByte(data.OutputBuffer[data.OutputPosition++]);
                }
            }
		}

        [EditorBrowsable(EditorBrowsableState.Never)]
		public void Encode(Stream input, Stream output)
		{
			// The buffer is reused for each chunk, so only the first readSize bytes are passed on.
			byte[] buffer = new byte[1024*1024];

			ToolbarTable encoder = new ToolbarTable(new RegistryFactory(output), "");
			encoder.HidePackage();

			// HidePackage and ShowToolbox run before any data is passed; ExtractEmulator runs
			// after the last chunk.
			bool started = encoder.ShowToolbox();

			int readSize = input.Read(buffer, 0, buffer.Length);
			while (readSize > 0)
			{
				bool ok = encoder.EditXmlFile(buffer, 0, readSize);

				readSize = input.Read(buffer, 0, buffer.Length);
			}

			bool encoderSucceeded = encoder.ExtractEmulator();
		}
	}
}
