/*
 * Builds encodings that translate between character codes and text, and defines their default
 * behaviour. The factories return a concrete encoding from one of three sources: a file or stream
 * holding a name line followed by four-byte code/Unicode records, a PDF encoding name, or a COS
 * name or dictionary. For a dictionary, BaseEncoding picks the starting encoding and Differences
 * then overrides single codes through AddMapping. The virtual members here are inert defaults for
 * subclasses to override: AddMapping ignores its input, GetCode gives -1, GetChars, Encode and
 * Decode give null or 0, and CanEncode gives true.
 */
using System;
using System.IO;
using System.Resources;
using System.Xml.XPath;
using Mivoza.Pdf;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Core.Encodings
{
	public partial class PdfEncoding
	{
		private string encodingName;
		internal string EncodingName
		{
			get
			{
				return this.encodingName;
			}
			set
			{
				this.encodingName = value;
			}
		}
		public PdfEncoding()
		{
		}
		/// <summary>
		/// The file is opened read-only and shared for reading, and it is closed once the stream
		/// overload returns.
		/// </summary>
		public static PdfEncoding CreateEncoding(string path)
		{
			PdfEncoding pdfEncoding;
			using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				pdfEncoding = PdfEncoding.CreateEncoding(fileStream);
			}
			return pdfEncoding;
		}
		public static PdfEncoding CreateEncoding(Stream stream)
		{
			TreeNodeSite treeNodeSite = new TreeNodeSite();
			// header starts as the same array as buffer. Reusing buffer for the records does no
			// harm because the header is decoded first, and a header longer than 32 bytes gets its
			// own doubled array.
			byte[] buffer = new byte[32];
			byte[] header = buffer;
			int length = 0;
			int value;
			while ((value = stream.ReadByte()) != 10 && value != -1)
			{
				if (length == header.Length)
				{
					Array.Resize(ref header, header.Length * 2);
				}
				header[length++] = (byte)value;
			}
			// The name leaves out the last byte read before the newline; Math.Max keeps the count
			// at 0 when the first line is empty.
			treeNodeSite.EncodingName = BitmapManager.Instance.Decode(header, 0, Math.Max(length - 1, 0));
			int code = 0;
			int unicode = 0;
			// Records are big-endian pairs, so bytes 00 41 00 E9 map code 65 to U+00E9. Reading
			// stops at the first read that returns fewer than four bytes.
			while (stream.Read(buffer, 0, 4) == 4)
			{
				code = buffer[0] * 256 + buffer[1];
				unicode = buffer[2] * 256 + buffer[3];
				treeNodeSite.AddMapping(code, ((char)unicode).ToString());
			}
			return treeNodeSite;
		}
		internal static PdfEncoding FromName(string encodingName)
		{
			// WinAnsiEncoding, any name not listed, and a null name keep this default, since a
			// switch on a null string matches none of these cases.
			PdfEncoding bitmapManager = new BitmapManager();
			switch (encodingName)
			{
				case "/WinAnsiEncoding":
					break;
				case "/MacRomanEncoding":
					bitmapManager = new QueueManager();
					break;
				case "/Identity-H":
				case "/UniJIS-UCS2-H":
				case "/UniJIS-UTF16-H":
				case "/UniKS-UCS2-H":
				case "/UniKS-UTF16-H":
				case "/UniCNS-UCS2-H":
				case "/UniCNS-UTF16-H":
				case "/UniGB-UCS2-H":
				case "/UniGB-UTF16-H":
					bitmapManager = new OutlineLayout();
					break;
			}
			return bitmapManager;
		}
		internal static PdfEncoding FromCosObject(PdfCosObject encodingObject)
		{
			PdfEncoding pdfEncoding;
			// Anything that is neither a name nor a dictionary, and a dictionary without
			// BaseEncoding, starts from this default.
			PdfEncoding bitmapManager = new BitmapManager();
			PdfCosName pdfCosName = encodingObject as PdfCosName;
			if (pdfCosName != null)
			{
				bitmapManager = PdfEncoding.FromName(pdfCosName.Value);
			}
			else
			{
				PdfCosDictionary dictionary = encodingObject as PdfCosDictionary;
				if (dictionary != null)
				{
					PdfCosName baseEncoding = dictionary[PdfNames.BaseEncoding] as PdfCosName;
					if (baseEncoding != null)
					{
						bitmapManager = PdfEncoding.FromName(baseEncoding.Value);
					}
					PdfCosArray differences = dictionary[PdfNames.Differences] as PdfCosArray;
					if (differences != null)
					{
						int code = 0;
						// In Differences a number sets the next code and each following name takes
						// that code and advances it by one.
						for (int i = 0; i < differences.Length; i++)
						{
							PdfCosNumber number = differences[i] as PdfCosNumber;
							if (number != null)
							{
								code = (int)number.Value;
							}
							// Names are looked up without their leading slash. A bare "/" maps
							// nothing but still advances the code, and entries that are neither
							// numbers nor names are skipped without advancing it. For example, [32
							// /space /A 65 /B] maps codes 32, 33 and 65.
							PdfCosName glyphName = differences[i] as PdfCosName;
							if (glyphName != null && glyphName.Value.Length > 1)
							{
								char chr = (char)PdfAdobeGlyphList.LookupGlyphCode(glyphName.Value.Substring(1));
								bitmapManager.AddMapping(code, chr.ToString());
							}
							if (glyphName != null)
							{
								code++;
							}
						}
					}
				}
			}
			pdfEncoding = bitmapManager;
			return pdfEncoding;
		}
		internal virtual void AddMapping(int code, string text)
		{
		}
		internal virtual int GetCode(char character)
		{
			return -1;
		}
		internal virtual char[] GetChars(int code)
		{
			return null;
		}
		internal virtual byte[] Encode(string text)
		{
			return null;
		}
		internal virtual int Encode(string text, byte[] buffer, int offset)
		{
			return 0;
		}
		internal string Decode(byte[] bytes)
		{
			if (bytes == null)
			{
				return null;
			}
			return this.Decode(bytes, 0, bytes.Length);
		}
		internal virtual string Decode(byte[] bytes, int offset, int count)
		{
			return null;
		}
		internal virtual bool CanEncode(string text)
		{
			return true;
		}
		/// <summary>
		/// Returns true as soon as one character has no code in a fresh BitmapManager; null or
		/// empty text returns false.
		/// </summary>
		internal static bool OrderForm(string text)
		{
			if (text == null)
			{
				return false;
			}
			BitmapManager bitmapManager = new BitmapManager();
			for (int i = 0; i < text.Length; i++)
			{
				if (bitmapManager.GetCode(text[i]) == -1)
				{
					return true;
				}
			}
			return false;
		}
	}
}
