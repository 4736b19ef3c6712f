/*
 * Models a CalGray colour space as a COS array whose first element is the CalGray name and whose
 * second is a parameter dictionary; the white point, black point and gamma properties all read and
 * write that dictionary at index 1. For display, the single component is rounded to an index from
 * 0 to 255 and looked up in a static table of packed 32-bit values, which is either split into RGB
 * bytes or averaged into a gray fraction. CreateColor builds PdfCalGrayColor instances tied to
 * this space, whose one component matches ColorComponentCount.
 */
using System.ComponentModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents CalGray colorspace have a single component, G, representing a gray level.
	/// </summary>
	public class PdfCalGrayColorSpace : PdfColorSpace
	{
		/// <summary>
		/// Wraps an existing array without adding entries, so the properties below work only if
		/// element 1 of that array is a dictionary; otherwise the cast gives null and indexing it
		/// throws NullReferenceException.
		/// </summary>
		internal PdfCalGrayColorSpace(PdfCosArray colorSpaceArray) : base(colorSpaceArray)
		{
			type = PdfColorSpaceType.CalGray;
		}

		/// <summary>
		/// Initializes a new instance of PdfCalGrayColorSpace class.
		/// </summary>
		public PdfCalGrayColorSpace() : base(new PdfCosArray())
		{
			// Order matters: the name must sit at index 0 and the dictionary at index 1 before
			// WhitePoint and Gamma are assigned, because their setters write into CosArray[1].
			CosArray.Add(PdfNames.CalGray);
			CosArray.Add(new PdfCosDictionary());
			WhitePoint = new [] { 0.9505, 1.0000, 1.0890 };
			Gamma = 1.0000;
			type = PdfColorSpaceType.CalGray;
		}

		/// <summary>
		/// Returns null when the underlying colour space object is not an array, in which case
		/// every property here fails.
		/// </summary>
		internal PdfCosArray CosArray
		{
			get
			{
				return CosColorSpace as PdfCosArray;
			}
		}

		/// <summary>
		/// Gets or sets WhitePoint array of numbers specifying the tristimulus value, in the CIE 1931 XYZ space
		/// </summary>
		public double[] WhitePoint
		{
			get
			{
				double[] result = null;

				PdfCosArray pointArray = (CosArray[1] as PdfCosDictionary)[PdfNames.WhitePoint] as PdfCosArray;

				// A missing WhitePoint key and a non-array value both leave the result null rather
				// than throwing.
				if (pointArray != null)
				{
					result = pointArray.UnregisterDirectory();
				}

				return result;
			}
			set
			{
				// Unlike BlackPoint, null is rejected here, so a white point can be replaced but
				// not removed through this setter.
				if (value == null || value.Length != 3)
				{
					throw new System.ArgumentOutOfRangeException("WhitePoint", "WhitePoint array must have 3 elements.");
				}

				(CosArray[1] as PdfCosDictionary)[PdfNames.WhitePoint] = new PdfCosArray(value);
			}
		}

		/// <summary>
		/// Gets or sets BlackPoint array of numbers specifying the tristimulus value, in the CIE 1931 XYZ space
		/// </summary>
		public double[] BlackPoint
		{
			get
			{
				double[] result = null;

				PdfCosArray pointArray = (CosArray[1] as PdfCosDictionary)[PdfNames.BlackPoint] as PdfCosArray;

				if (pointArray != null)
				{
					result = pointArray.UnregisterDirectory();
				}

				return result;
			}
			set
			{
				// Null passes this check and is stored as null under the BlackPoint key below; a
				// non-null array must hold exactly three numbers.
				if (value != null && value.Length != 3)
				{
					throw new System.ArgumentOutOfRangeException("BlackPoint", "BlackPoint array must have 3 elements.");
				}

				PdfCosDictionary dictionary = CosArray[1] as PdfCosDictionary;

				if (value != null)
				{
					dictionary[PdfNames.BlackPoint] = new PdfCosArray(value);
				}
				else
				{
					dictionary[PdfNames.BlackPoint] = null;
				}
			}
		}

		/// <summary>
		/// Gets or sets gamma is a number specifying the gamma for the Gray (A) component.
		/// </summary>
		public double Gamma
		{
			get
			{
				// The default passed here, 1.0000, matches the gamma the public constructor
				// writes.
				return (CosArray[1] as PdfCosDictionary).ToggleOptions("/Gamma", 1.0000);
			}
			set
			{
				(CosArray[1] as PdfCosDictionary)[PdfNames.Gamma] = new PdfCosNumber(value);
			}
		}

		/// <summary>
		/// Gets the number of components in the color space.
		/// </summary>
		public override int ColorComponentCount
		{
			get
			{
				// One component, matching PdfCalGrayColor.WriteComponents, which writes one value
				// and returns 1.
				return 1;
			}
		}

		internal override PdfColorSpaceType NavigateWindow
		{
			get
			{
				return PdfColorSpaceType.Gray;
			}
		}

		/// <summary>
		/// Lookup table indexed from 0 to 255 by the rounded gray component; the conversions below
		/// read the low three bytes of each entry.
		/// </summary>
		private static uint[] grayToRgbTable = new uint[] { 0xFF000000, 0xFF0D0D0D, 0xFF161616, 0xFF1C1C1C, 0xFF222222, 0xFF262626, 0xFF2A2A2A, 0xFF2E2E2E, 0xFF323232, 0xFF353535, 0xFF383838, 0xFF3B3B3B, 0xFF3D3D3D, 0xFF404040, 0xFF424242, 0xFF454545, 0xFF474747, 0xFF494949, 0xFF4B4B4B, 0xFF4D4D4D, 0xFF4F4F4F, 0xFF515151, 0xFF535353, 0xFF555555, 0xFF565656, 0xFF585858, 0xFF5A5A5A, 0xFF5C5C5C, 0xFF5D5D5D, 0xFF5F5F5F, 0xFF606060, 0xFF626262, 0xFF636363, 0xFF656565, 0xFF666666, 0xFF686868, 0xFF696969, 0xFF6A6A6A, 0xFF6C6C6C, 0xFF6D6D6D, 0xFF6E6E6E, 0xFF707070, 0xFF717171, 0xFF727272, 0xFF737373, 0xFF757575, 0xFF767676, 0xFF777777, 0xFF787878, 0xFF797979, 0xFF7A7A7A, 0xFF7C7C7C, 0xFF7D7D7D, 0xFF7E7E7E, 0xFF7F7F7F, 0xFF808080, 0xFF818181, 0xFF828282, 0xFF838383, 0xFF848484, 0xFF858585, 0xFF868686, 0xFF878787, 0xFF888888, 0xFF898989, 0xFF8A8A8A, 0xFF8B8B8B, 0xFF8C8C8C, 0xFF8D8D8D, 0xFF8E8E8E, 0xFF8F8F8F, 0xFF909090, 0xFF919191, 0xFF929292, 0xFF939393, 0xFF949494, 0xFF949494, 0xFF959595, 0xFF969696, 0xFF979797, 0xFF989898, 0xFF999999, 0xFF9A9A9A, 0xFF9B9B9B, 0xFF9B9B9B, 0xFF9C9C9C, 0xFF9D9D9D, 0xFF9E9E9E, 0xFF9F9F9F, 0xFF9F9F9F, 0xFFA0A0A0, 0xFFA1A1A1, 0xFFA2A2A2, 0xFFA3A3A3, 0xFFA3A3A3, 0xFFA4A4A4, 0xFFA5A5A5, 0xFFA6A6A6, 0xFFA7A7A7, 0xFFA7A7A7, 0xFFA8A8A8, 0xFFA9A9A9, 0xFFAAAAAA, 0xFFAAAAAA, 0xFFABABAB, 0xFFACACAC, 0xFFADADAD, 0xFFADADAD, 0xFFAEAEAE, 0xFFAFAFAF, 0xFFAFAFAF, 0xFFB0B0B0, 0xFFB1B1B1, 0xFFB2B2B2, 0xFFB2B2B2, 0xFFB3B3B3, 0xFFB4B4B4, 0xFFB4B4B4, 0xFFB5B5B5, 0xFFB6B6B6, 0xFFB6B6B6, 0xFFB7B7B7, 0xFFB8B8B8, 0xFFB9B9B9, 0xFFB9B9B9, 0xFFBABABA, 0xFFBBBBBB, 0xFFBBBBBB, 0xFFBCBCBC, 0xFFBDBDBD, 0xFFBDBDBD, 0xFFBEBEBE, 0xFFBEBEBE, 0xFFBFBFBF, 0xFFC0C0C0, 0xFFC0C0C0, 0xFFC1C1C1, 0xFFC2C2C2, 0xFFC2C2C2, 0xFFC3C3C3, 0xFFC4C4C4, 0xFFC4C4C4, 0xFFC5C5C5, 0xFFC5C5C5, 0xFFC6C6C6, 0xFFC7C7C7, 0xFFC7C7C7, 0xFFC8C8C8, 0xFFC8C8C8, 0xFFC9C9C9, 0xFFCACACA, 0xFFCACACA, 0xFFCBCBCB, 0xFFCBCBCB, 0xFFCCCCCC, 0xFFCDCDCD, 0xFFCDCDCD, 0xFFCECECE, 0xFFCECECE, 0xFFCFCFCF, 0xFFD0D0D0, 0xFFD0D0D0, 0xFFD1D1D1, 0xFFD1D1D1, 0xFFD2D2D2, 0xFFD2D2D2, 0xFFD3D3D3, 0xFFD4D4D4, 0xFFD4D4D4, 0xFFD5D5D5, 0xFFD5D5D5, 0xFFD6D6D6, 0xFFD6D6D6, 0xFFD7D7D7, 0xFFD7D7D7, 0xFFD8D8D8, 0xFFD8D8D8, 0xFFD9D9D9, 0xFFDADADA, 0xFFDADADA, 0xFFDBDBDB, 0xFFDBDBDB, 0xFFDCDCDC, 0xFFDCDCDC, 0xFFDDDDDD, 0xFFDDDDDD, 0xFFDEDEDE, 0xFFDEDEDE, 0xFFDFDFDF, 0xFFDFDFDF, 0xFFE0E0E0, 0xFFE0E0E0, 0xFFE1E1E1, 0xFFE2E2E2, 0xFFE2E2E2, 0xFFE3E3E3, 0xFFE3E3E3, 0xFFE4E4E4, 0xFFE4E4E4, 0xFFE5E5E5, 0xFFE5E5E5, 0xFFE6E6E6, 0xFFE6E6E6, 0xFFE7E7E7, 0xFFE7E7E7, 0xFFE8E8E8, 0xFFE8E8E8, 0xFFE9E9E9, 0xFFE9E9E9, 0xFFEAEAEA, 0xFFEAEAEA, 0xFFEBEBEB, 0xFFEBEBEB, 0xFFECECEC, 0xFFECECEC, 0xFFEDEDED, 0xFFEDEDED, 0xFFEEEEEE, 0xFFEEEEEE, 0xFFEEEEEE, 0xFFEFEFEF, 0xFFEFEFEF, 0xFFF0F0F0, 0xFFF0F0F0, 0xFFF1F1F1, 0xFFF1F1F1, 0xFFF2F2F2, 0xFFF2F2F2, 0xFFF3F3F3, 0xFFF3F3F3, 0xFFF4F4F4, 0xFFF4F4F4, 0xFFF5F5F5, 0xFFF5F5F5, 0xFFF6F6F6, 0xFFF6F6F6, 0xFFF6F6F6, 0xFFF7F7F7, 0xFFF7F7F7, 0xFFF8F8F8, 0xFFF8F8F8, 0xFFF9F9F9, 0xFFF9F9F9, 0xFFFAFAFA, 0xFFFAFAFA, 0xFFFBFBFB, 0xFFFBFBFB, 0xFFFBFBFB, 0xFFFCFCFC, 0xFFFCFCFC, 0xFFFDFDFD, 0xFFFDFDFD, 0xFFFEFEFE, 0xFFFEFEFE, 0xFFFFFFFF, 0xFFFFFFFF };

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void ConvertToRgb(double[] color, int colorOffset, byte[] rgb, int rgbOffset)
		{
			// Adding 0.5 before the cast rounds non-negative input to nearest: 0.5 gives 128.0,
			// index 128. Out-of-range input is clamped: 1.2 gives 306, clamped to 255; -0.1 gives
			// -25 because the cast truncates toward zero, then clamped to 0.
			int index = (int)(color[colorOffset] * 255 + 0.5);
            
			if (index > 255)
			{
				index = 255;
			}

			if (index < 0)
			{
				index = 0;
			}

			// Bits 16 to 23 go to red, 8 to 15 to green and 0 to 7 to blue; the top byte is
			// ignored.
			rgb[rgbOffset] = (byte)((grayToRgbTable[index] >> 16) & 0xFF);
			rgb[rgbOffset + 1] = (byte)((grayToRgbTable[index] >> 8) & 0xFF);
			rgb[rgbOffset + 2] = (byte)(grayToRgbTable[index] & 0xFF);
		}

		internal override void UncheckTreeNode(double[] color, int colorOffset, double[] gray, int grayOffset)
		{
			// Same rounding and clamping as ConvertToRgb, so both conversions pick the same table
			// entry for a given input.
			int index = (int)(color[colorOffset] * 255 + 0.5);
            
			if (index > 255)
			{
				index = 255;
			}

			if (index < 0)
			{
				index = 0;
			}

			// Sums the three bytes, divides by 3 with integer division, which truncates, then by
			// 255.0 to get a fraction in [0,1]; when the three bytes are equal the result is that
			// byte over 255.
			gray[grayOffset] = (((int)grayToRgbTable[index] >> 16 & 0xFF) + ((int)grayToRgbTable[index] >> 8 & 0xFF) + ((int)grayToRgbTable[index] & 0xFF)) / 3 / 255.0;
		}

		internal override PdfColor CreateColor(double[] color)
		{
			// Only color[0] is read; the Gray setter throws ArgumentOutOfRangeException if it lies
			// outside [0,1], so unlike the conversions above this path does not clamp.
			return new PdfCalGrayColor(this) { Gray = color[0] };
		}
	}
}
