/*
 * Parses a fixed-order record of font metrics and classification values from the stream's current
 * position and stores each one in a field exposed through a plain property. Read consumes the
 * fields strictly in record order, passing the shared isValid flag by reference on each read, and
 * derives typoLeading from three of them. The version value read first decides whether two 32-bit
 * range fields and two 16-bit height fields follow. When the height fields are absent, a cap
 * height is estimated from unitsPerEm. Only the typographic and Windows ascent, descent and
 * leading values are public.
 */
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.IO;

namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public partial class OtfOS2Table : OtfTable
	{
		/// <summary>
		/// Read compares this with 0 and 1 to decide how many trailing fields exist, and it is the
		/// first value consumed.
		/// </summary>
		private ushort version;

		private short xAvgCharWidth;

		private ushort usWeightClass;

		private ushort usWidthClass;

		private ushort fsType;

		private short ySubscriptXSize;

		private short ySubscriptYSize;

		private short ySubscriptXOffset;

		private short ySubscriptYOffset;

		private short ySuperscriptXSize;

		private short ySuperscriptYSize;

		private short ySuperscriptXOffset;

		private short ySuperscriptYOffset;

		private short yStrikeoutSize;

		private short yStrikeoutPosition;

		private short sFamilyClass;

		/// <summary>
		/// Read allocates exactly 10 bytes for this before handing it to NavigateProcess.
		/// </summary>
		private byte[] panose;

		private uint ulUnicodeRange1;

		private uint ulUnicodeRange2;

		private uint ulUnicodeRange3;

		private uint ulUnicodeRange4;

		/// <summary>
		/// The four bytes are kept packed in one uint rather than as characters.
		/// </summary>
		private uint achVendId;

		private ushort fsSelection;

		private ushort usFirstCharIndex;

		private ushort usLastCharIndex;

		private short sTypoAscender;

		private short sTypoDescender;

		private short sTypoLineGap;

		/// <summary>
		/// Not read from the stream: Read computes it from the typo ascender, descender and line
		/// gap.
		/// </summary>
		private short typoLeading;

		private ushort usWinAscent;

		private ushort usWinDescent;

		/// <summary>
		/// Zero unless version is at least 1, and stored as int after an unsigned 32-bit value is
		/// read.
		/// </summary>
		private int ulCodePageRange1;

		private int ulCodePageRange2;

		/// <summary>
		/// Stays 0 when version is 0 or 1, since only sCapHeight gets an estimate in that case.
		/// </summary>
		private short sxHeight;

		/// <summary>
		/// Read from the stream for version 2 and above, and otherwise estimated as 70 percent of
		/// unitsPerEm.
		/// </summary>
		private short sCapHeight;

		internal OtfOS2Table()
		{
			tag = unchecked((int)1330851634u);
		}

		internal ushort Version
		{
			get
			{
				return version;
			}
			set
			{
				version = value;
			}
		}

		internal short XAvgCharWidth
		{
			get
			{
				return xAvgCharWidth;
			}
			set
			{
				xAvgCharWidth = value;
			}
		}

		internal ushort UsWeightClass
		{
			get
			{
				return usWeightClass;
			}
			set
			{
				usWeightClass = value;
			}
		}

		internal ushort UsWidthClass
		{
			get
			{
				return usWidthClass;
			}
			set
			{
				usWidthClass = value;
			}
		}

		internal ushort FsType
		{
			get
			{
				return fsType;
			}
			set
			{
				fsType = value;
			}
		}

		internal short YSubscriptXSize
		{
			get
			{
				return ySubscriptXSize;
			}
			set
			{
				ySubscriptXSize = value;
			}
		}

		internal short YSubscriptYSize
		{
			get
			{
				return ySubscriptYSize;
			}
			set
			{
				ySubscriptYSize = value;
			}
		}

		internal short YSubscriptXOffset
		{
			get
			{
				return ySubscriptXOffset;
			}
			set
			{
				ySubscriptXOffset = value;
			}
		}

		internal short YSubscriptYOffset
		{
			get
			{
				return ySubscriptYOffset;
			}
			set
			{
				ySubscriptYOffset = value;
			}
		}

		internal short YSuperscriptXSize
		{
			get
			{
				return ySuperscriptXSize;
			}
			set
			{
				ySuperscriptXSize = value;
			}
		}

		internal short YSuperscriptYSize
		{
			get
			{
				return ySuperscriptYSize;
			}
			set
			{
				ySuperscriptYSize = value;
			}
		}

		internal short YSuperscriptXOffset
		{
			get
			{
				return ySuperscriptXOffset;
			}
			set
			{
				ySuperscriptXOffset = value;
			}
		}

		internal short YSuperscriptYOffset
		{
			get
			{
				return ySuperscriptYOffset;
			}
			set
			{
				ySuperscriptYOffset = value;
			}
		}

		internal short YStrikeoutSize
		{
			get
			{
				return yStrikeoutSize;
			}
			set
			{
				yStrikeoutSize = value;
			}
		}

		internal short YStrikeoutPosition
		{
			get
			{
				return yStrikeoutPosition;
			}
			set
			{
				yStrikeoutPosition = value;
			}
		}

		internal short SFamilyClass
		{
			get
			{
				return sFamilyClass;
			}
			set
			{
				sFamilyClass = value;
			}
		}

		internal byte[] Panose
		{
			get
			{
				return panose;
			}
			set
			{
				panose = value;
			}
		}

		internal uint UlUnicodeRange1
		{
			get
			{
				return ulUnicodeRange1;
			}
			set
			{
				ulUnicodeRange1 = value;
			}
		}

		internal uint UlUnicodeRange2
		{
			get
			{
				return ulUnicodeRange2;
			}
			set
			{
				ulUnicodeRange2 = value;
			}
		}

		internal uint UlUnicodeRange3
		{
			get
			{
				return ulUnicodeRange3;
			}
			set
			{
				ulUnicodeRange3 = value;
			}
		}

		internal uint UlUnicodeRange4
		{
			get
			{
				return ulUnicodeRange4;
			}
			set
			{
				ulUnicodeRange4 = value;
			}
		}

		internal uint AchVendId
		{
			get
			{
				return achVendId;
			}
			set
			{
				achVendId = value;
			}
		}

		internal ushort FsSelection
		{
			get
			{
				return fsSelection;
			}
			set
			{
				fsSelection = value;
			}
		}

		internal ushort UsFirstCharIndex
		{
			get
			{
				return usFirstCharIndex;
			}
			set
			{
				usFirstCharIndex = value;
			}
		}

		internal ushort UsLastCharIndex
		{
			get
			{
				return usLastCharIndex;
			}
			set
			{
				usLastCharIndex = value;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public short STypoAscender
		{
			get
			{
				return sTypoAscender;
			}
			set
			{
				sTypoAscender = value;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public short STypoDescender
		{
			get
			{
				return sTypoDescender;
			}
			set
			{
				sTypoDescender = value;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public short STypoLineGap
		{
			get
			{
				return sTypoLineGap;
			}
			set
			{
				sTypoLineGap = value;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public short TypoLeading
		{
			get
			{
				return typoLeading;
			}
			set
			{
				typoLeading = value;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public ushort UsWinAscent
		{
			get
			{
				return usWinAscent;
			}
			set
			{
				usWinAscent = value;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public ushort UsWinDescent
		{
			get
			{
				return usWinDescent;
			}
			set
			{
				usWinDescent = value;
			}
		}

		internal int UlCodePageRange1
		{
			get
			{
				return ulCodePageRange1;
			}
			set
			{
				ulCodePageRange1 = value;
			}
		}

		internal int UlCodePageRange2
		{
			get
			{
				return ulCodePageRange2;
			}
			set
			{
				ulCodePageRange2 = value;
			}
		}

		internal short SxHeight
		{
			get
			{
				return sxHeight;
			}
			set
			{
				sxHeight = value;
			}
		}

		internal short SCapHeight
		{
			get
			{
				return sCapHeight;
			}
			set
			{
				sCapHeight = value;
			}
		}

		/// <summary>
		/// Starts at the stream's current position and leaves the stream just after the last field
		/// it consumed. tableLength only drives the bounds check, so bytes beyond the
		/// version-dependent fields are not skipped. unitsPerEm is used only for the cap height
		/// estimate.
		/// </summary>
		internal static OtfOS2Table Read(Stream stream, uint tableLength, int unitsPerEm)
		{
			long position = stream.Position;
			OtfOS2Table otfOS2Table = new OtfOS2Table();
			// With tableLength 0 no bounds check is made and IsValid is left untouched.
			if (tableLength > 0)
			{
				otfOS2Table.IsValid = position + tableLength <= stream.Length;
			}
			// The reads below must stay in this order because each one takes the next bytes of the
			// stream. Moving or dropping one shifts every later field.
			otfOS2Table.version = ReadUInt16(stream, ref otfOS2Table.isValid);
			otfOS2Table.xAvgCharWidth = ReadInt16(stream, ref otfOS2Table.isValid);
			otfOS2Table.usWeightClass = ReadUInt16(stream, ref otfOS2Table.isValid);
			otfOS2Table.usWidthClass = ReadUInt16(stream, ref otfOS2Table.isValid);
			otfOS2Table.fsType = ReadUInt16(stream, ref otfOS2Table.isValid);
			otfOS2Table.ySubscriptXSize = ReadInt16(stream, ref otfOS2Table.isValid);
			otfOS2Table.ySubscriptYSize = ReadInt16(stream, ref otfOS2Table.isValid);
			otfOS2Table.ySubscriptXOffset = ReadInt16(stream, ref otfOS2Table.isValid);
			otfOS2Table.ySubscriptYOffset = ReadInt16(stream, ref otfOS2Table.isValid);
			otfOS2Table.ySuperscriptXSize = ReadInt16(stream, ref otfOS2Table.isValid);
			otfOS2Table.ySuperscriptYSize = ReadInt16(stream, ref otfOS2Table.isValid);
			otfOS2Table.ySuperscriptXOffset = ReadInt16(stream, ref otfOS2Table.isValid);
			otfOS2Table.ySuperscriptYOffset = ReadInt16(stream, ref otfOS2Table.isValid);
			otfOS2Table.yStrikeoutSize = ReadInt16(stream, ref otfOS2Table.isValid);
			otfOS2Table.yStrikeoutPosition = ReadInt16(stream, ref otfOS2Table.isValid);
			otfOS2Table.sFamilyClass = ReadInt16(stream, ref otfOS2Table.isValid);
			// A fresh 10-byte array is created on each call before NavigateProcess is given it
			// together with the validity flag.
			otfOS2Table.panose = new byte[10];
			NavigateProcess(stream, otfOS2Table.panose, ref otfOS2Table.isValid);
			otfOS2Table.ulUnicodeRange1 = ReadUInt32(stream, ref otfOS2Table.isValid);
			otfOS2Table.ulUnicodeRange2 = ReadUInt32(stream, ref otfOS2Table.isValid);
			otfOS2Table.ulUnicodeRange3 = ReadUInt32(stream, ref otfOS2Table.isValid);
			otfOS2Table.ulUnicodeRange4 = ReadUInt32(stream, ref otfOS2Table.isValid);
			otfOS2Table.achVendId = ReadUInt32(stream, ref otfOS2Table.isValid);
			otfOS2Table.fsSelection = ReadUInt16(stream, ref otfOS2Table.isValid);
			otfOS2Table.usFirstCharIndex = ReadUInt16(stream, ref otfOS2Table.isValid);
			otfOS2Table.usLastCharIndex = ReadUInt16(stream, ref otfOS2Table.isValid);
			otfOS2Table.sTypoAscender = ReadInt16(stream, ref otfOS2Table.isValid);
			otfOS2Table.sTypoDescender = ReadInt16(stream, ref otfOS2Table.isValid);
			otfOS2Table.sTypoLineGap = ReadInt16(stream, ref otfOS2Table.isValid);
			// Uses values just read, so it must come after the three typo reads. The sum is
			// computed in int and cast to short; for example, ascender 800, descender -200 and gap
			// 90 give 800 + 200 + 90 = 1090.
			otfOS2Table.typoLeading = (short)(otfOS2Table.STypoAscender - otfOS2Table.STypoDescender + otfOS2Table.STypoLineGap);
			otfOS2Table.usWinAscent = ReadUInt16(stream, ref otfOS2Table.isValid);
			otfOS2Table.usWinDescent = ReadUInt16(stream, ref otfOS2Table.isValid);
			// Set explicitly so that version 0 records report zero ranges.
			otfOS2Table.ulCodePageRange1 = 0;
			otfOS2Table.ulCodePageRange2 = 0;
			if (otfOS2Table.version > 0)
			{
				// In the default unchecked context the uint-to-int cast keeps the bit pattern, so
				// a value with the top bit set becomes negative.
				otfOS2Table.ulCodePageRange1 = (int)ReadUInt32(stream, ref otfOS2Table.isValid);
				otfOS2Table.ulCodePageRange2 = (int)ReadUInt32(stream, ref otfOS2Table.isValid);
			}
			// Versions 2 and above carry the two height fields after the range fields, which are
			// read first whenever version > 0.
			if (otfOS2Table.version > 1)
			{
				otfOS2Table.sxHeight = ReadInt16(stream, ref otfOS2Table.isValid);
				otfOS2Table.sCapHeight = ReadInt16(stream, ref otfOS2Table.isValid);
			}
			else
			{
				// The cast truncates the double product toward zero; for example, unitsPerEm 1000
				// gives 700, and 2048 gives 1433 from 1433.6.
				otfOS2Table.sCapHeight = (short)(0.7 * (double)unitsPerEm);
			}
			return otfOS2Table;
		}
	}
}
