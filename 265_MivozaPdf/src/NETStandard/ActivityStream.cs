/*
 * Mutable bag of font metrics that VectorStack fills from an AFM stream and
 * PdfType1Font.CreateFontDictionary reads to build the Widths array and FontDescriptor. The
 * constructor's defaults stand for any key the AFM omits. InsertCondition derives the descriptor's
 * /Flags bits from the stored name, weight, angle and encoding scheme.
 */
using System;
using System.Collections.Generic;

namespace Mivoza.Pdf.NETStandard
{
	internal class ActivityStream
	{
		/// <summary>
		/// Bit values of the PDF FontDescriptor /Flags entry: FixedPitch bit 1, Symbolic bit 3,
		/// Nonsymbolic bit 6, Italic bit 7, SmallCap bit 18 and ForceBold bit 19.
		/// </summary>
		private const int FixedPitchFlag=1;
		private const int SymbolicFlag=4;
		private const int NonsymbolicFlag=32;
		private const int ItalicFlag=64;
		private const int SmallCapFlag=131072;
		private const int ForceBoldFlag=262144;

		private string fontName;
		private string fullName;
		private string familyName;
		private string weight;
		private double italicAngle;
		private bool isFixedPitch;
		private string characterSet;
		private double[] fontBBox;
		private double underlinePosition;
		private double underlineThickness;
		private double capHeight;
		private double xHeight;
		private double ascender;
		private double descender;
		private double stdHW;
		private double stdVW;
		/// <summary>
		/// Keyed by character code and holding only codes the parser saw, which can include -1 for
		/// unencoded glyphs. Readers must check ContainsKey before indexing.
		/// </summary>
		private Dictionary<int, double> charWidths;
		private double spaceWidth;
		private double maxWidth;
		private int firstChar;
		private int lastChar;
		/// <summary>
		/// With this default, InsertCondition sets the Symbolic flag unless the AFM declares a
		/// standard encoding scheme.
		/// </summary>
		private string encodingScheme="FontSpecific";

		/// <summary>
		/// SpaceWidth, MaxWidth, FirstChar and LastChar are not set here and stay 0 until the
		/// parser assigns them.
		/// </summary>
		internal ActivityStream()
		{
			this.encodingScheme="FontSpecific"; 
			this.ascender=800;
			this.stdVW=80;
			this.characterSet="";
			this.familyName="";
			this.fullName="";
			this.isFixedPitch=false;
			this.underlineThickness=50;
			this.italicAngle=0;
			this.capHeight=700;
			this.descender=-200;
			this.weight="";
			this.stdHW=0;
			this.xHeight=480;
			this.underlinePosition=-100;
			this.fontName="";
			this.fontBBox= new double[] { -50, -200, 1000, 900 };
			this.encodingScheme="FontSpecific";
			this.charWidths= new Dictionary<int, double>();
		}

		internal string FontName
		{
			get
			{
				return fontName;
			}
			set
			{
				fontName=value;
			}
		}

		internal string FullName
		{
			get
			{
				return fullName;
			}
			set
			{
				fullName=value;
			}
		}

		internal string FamilyName
		{
			get
			{
				return familyName;
			}
			set
			{
				familyName=value;
			}
		}

		internal string Weight
		{
			get
			{
				return weight;
			}
			set
			{
				weight=value;
			}
		}

		internal double ItalicAngle
		{
			get
			{
				return italicAngle;
			}
			set
			{
				italicAngle=value;
			}
		}

		internal bool IsFixedPitch
		{
			get
			{
				return isFixedPitch;
			}
			set
			{
				isFixedPitch=value;
			}
		}

		internal string CharacterSet
		{
			get
			{
				return characterSet;
			}
			set
			{
				characterSet=value;
			}
		}

		internal double[] FontBBox
		{
			get
			{
				return fontBBox;
			}
			set
			{
				fontBBox=value;
			}
		}

		internal double UnderlinePosition
		{
			get
			{
				return underlinePosition;
			}
			set
			{
				underlinePosition=value;
			}
		}

		internal double UnderlineThickness
		{
			get
			{
				return underlineThickness;
			}
			set
			{
				underlineThickness=value;
			}
		}

		internal string EncodingScheme
		{
			get
			{
				return encodingScheme;
			}
			set
			{
				encodingScheme=value;
			}
		}

		internal double CapHeight
		{
			get
			{
				return capHeight;
			}
			set
			{
				capHeight=value;
			}
		}

		internal double XHeight
		{
			get
			{
				return xHeight;
			}
			set
			{
				xHeight=value;
			}
		}

		internal double Ascender
		{
			get
			{
				return ascender;
			}
			set
			{
				ascender=value;
			}
		}

		internal double Descender
		{
			get
			{
				return descender;
			}
			set
			{
				descender=value;
			}
		}

		internal double StdHW
		{
			get
			{
				return stdHW;
			}
			set
			{
				stdHW=value;
			}
		}

		internal double StdVW
		{
			get
			{
				return stdVW;
			}
			set
			{
				stdVW=value;
			}
		}

		/// <summary>
		/// Returns the live dictionary rather than a copy, which is how the parser adds widths.
		/// </summary>
		internal Dictionary<int, double> QuoteDeployment
		{
			get
			{
				return charWidths;
			}
		}

		/// <summary>
		/// For example, "Times-BoldItalicSC" with Weight "Bold", ItalicAngle -15 and
		/// AdobeStandardEncoding gives 32|64|131072|262144 = 393312. The weight test is an exact,
		/// case-sensitive match on "Bold". Small caps is set when "Caps" appears anywhere in the
		/// name or the name ends in "SC". Italic is set only for a negative angle.
		/// </summary>
		internal int InsertCondition
		{
			get
			{
				int a=0;

				if(this.IsFixedPitch)
				{
					a|=FixedPitchFlag;
				}

				if(this.EncodingScheme=="AdobeStandardEncoding"||this.EncodingScheme=="StandardEncoding")
				{
					a|=NonsymbolicFlag;
				}
				else
				{
					a|=SymbolicFlag;
				}

				if(this.ItalicAngle<0)
				{
					a|=ItalicFlag;
				}

				if(this.FontName.IndexOf("Caps")>=0||this.FontName.EndsWith("SC"))
				{
					a|=SmallCapFlag;
				}

				if(this.Weight=="Bold")
				{
					a|=ForceBoldFlag;
				}

				return a;
			}
		}

		/// <summary>
		/// Width of code 32, which CreateFontDictionary uses for every code that has no metrics.
		/// </summary>
		internal double SpaceWidth
		{
			get
			{
				return spaceWidth;
			}
			set
			{
				spaceWidth=value;
			}
		}

		/// <summary>
		/// Largest WX value seen among encoded glyphs.
		/// </summary>
		internal double MaxWidth
		{
			get
			{
				return maxWidth;
			}
			set
			{
				maxWidth=value;
			}
		}

		/// <summary>
		/// Stays at the parser's start value of 999 when no encoded glyph is found, and LastChar
		/// then stays 0.
		/// </summary>
		internal int FirstChar
		{
			get
			{
				return firstChar;
			}
			set
			{
				firstChar=value;
			}
		}

		internal int LastChar
		{
			get
			{
				return lastChar;
			}
			set
			{
				lastChar=value;
			}
		}
	}
}
