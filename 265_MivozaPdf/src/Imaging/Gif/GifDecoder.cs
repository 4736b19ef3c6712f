/*
 * Reads a GIF stream's signature, logical screen descriptor and optional global color table, then
 * walks the block sequence until the trailer or end of stream. Each image descriptor becomes a
 * DeploymentHelper built from bkColorIndex, the global table and the transparency index of the
 * graphic control extension just before it, and these collect in frames, exposed through
 * DeployDatabase. Reads go both through reader and directly through the stream, so the code relies
 * on both advancing one shared position.
 */
using System.IO;
using System.Collections.Generic;

using Mivoza.Pdf.NETStandard;


namespace Mivoza.Pdf.Imaging.Gif
{
	/// <summary>
	/// Decodes images stored using GIF format.
	/// </summary>
	public class GifDecoder
	{
		byte[] buffer;
		ConnectionLayout reader;
		int width;
		int height;
		/// <summary>
		/// Global color table as RGB triples. It stays null when the screen descriptor's flag is
		/// clear, and Decode then reads no table.
		/// </summary>
		byte[] gct;
		byte bkColorIndex;
        List<DeploymentHelper> frames;

		
		/// <summary>
		/// Initializes a new instance of the GifDecoder class.
		/// </summary>
		public GifDecoder()
		{
            buffer = new byte[1024];
            frames = new List<DeploymentHelper>();
        }

        internal List<DeploymentHelper> DeployDatabase
        {
            get
            {
                return frames;
            }
        }
		
		/// <summary>
		/// Decodes an image.
		/// </summary>
		/// <param name="input">Stream that contains image to decode.</param>
		public void Decode(Stream input)
		{
			reader = new ConnectionLayout(input);

			if (!IsGif(input))
			{
				throw new GifDecodeException("Invalif GIF signature");
			}

			ReadScreenDescriptor(reader);


			// Read the global color table.
			if (gct != null)
			{
				if (input.Read(gct, 0, gct.Length) != gct.Length)
				{
					throw new GifDecodeException("Invalid Global Color Table.");
				}
			}

			// The transparency index applies to the next image only, and -1 means none. It is
			// reset after every image descriptor and plain text extension, so a graphic control
			// extension never carries over.
			int transparencyIndex = -1;

			bool done = true;
			while (done)
			{
				// ReadByte returns -1 at end of stream, which the -1 case turns into a normal
				// stop. A byte matching no case is passed over, and the loop reads the next byte.
				int blockType = input.ReadByte();
				switch (blockType)
				{
					// Image Descriptor
					case 0x2C:
                        DeploymentHelper meta = new DeploymentHelper(bkColorIndex, transparencyIndex, gct);
                        if (meta.ConnectDatabase(input))
                        {
                            frames.Add(meta);
                        }
                        else
                        {
                            done = false;
                        }
                        transparencyIndex = -1;
						break;

					// extension block
					case 0x21:
						blockType = input.ReadByte();
						switch (blockType)
						{
							// Graphic Control Extension
							case 0xF9:
								input.ReadByte(); // block size
								// Bit 0 of the packed field is the transparent color flag. When it
								// is clear, the index byte just read is discarded.
								int packed = input.ReadByte();
								int delay = input.ReadByte();
								int delay2 = input.ReadByte();
								transparencyIndex = input.ReadByte();
								if ((packed & 0x01) != 0x01)
								{
									transparencyIndex = -1;
								}
								input.ReadByte(); // block terminator
								break;

							// Plain Text Extension
							case 0x01:
								transparencyIndex = -1;
								SkipSubBlocks(input);
								break;

							// Comment Extension
							case 0xFE:

							// Application Extension
							case 0xFF:

							default:
								SkipSubBlocks(input);
								break;
						}
						break;

					// trailer
					case 0x3B:
						done = false;
						break;

					// end of stream
					case -1:
						done = false;
						break;
				}
			}
		}

		/// <summary>
		/// Sub-blocks are a size byte followed by that many bytes, ended by a zero size. A -1 from
		/// ReadByte, or a read returning nothing, also ends the skip.
		/// </summary>
		private void SkipSubBlocks(Stream input)
		{
			int size;
			while ((size = input.ReadByte()) > 0)
			{
				while (size > 0)
				{
					int n = input.Read(buffer, 0, size);
					if (n <= 0)
					{
						return;
					}
					size -= n;
				}
			}
		}

		/// <summary>
		/// determines whether stream include GIF
		/// </summary>
		/// <param name="input">stream that contains image</param>
		internal static bool IsGif(Stream input)
		{
			byte[] header = new byte[6];

			// The six bytes are consumed even on failure, so a following Decode step starts at the
			// logical screen descriptor.
			int n = input.Read(header, 0, 6);
			if (header[0] == (byte)0x47)
			{
				if (header[1] == 0x49 && header[2] == 0x46 && header[3] == 0x38)
				{
					if (header[4] == 0x37 || header[4] == 0x39 && header[5] == 0x61)
					{
						return true;
					}
				}
			}
			return false;
		}

		void ReadScreenDescriptor(ConnectionLayout reader)
		{
			width = reader.ExtractProcess();
			height = reader.ExtractProcess();

			byte packed = (byte)reader.SortGroup();
			bool gctFlag = (packed & 0x80) == 0x80;
			// The table holds 2^(n+1) entries for the low three bits n. For example, packed 0xF7
			// sets the flag with n = 7, giving 256 entries and a 768-byte table.
			int gctsize = 1 << ((packed & 0x07) + 1);

			if (gctFlag)
			{
				gct = new byte[3 * gctsize];
			}

			// For packed 0xF7, (0xF7 >> 4) & 7 is 7, so bkColorIndex becomes 8.
			bkColorIndex = (byte)(((packed >> 4) & 0x07) + 1);
			int backgroundColorIndex = reader.SortGroup();
			int pixelAspectRatio = reader.SortGroup();
		}
	}
}
