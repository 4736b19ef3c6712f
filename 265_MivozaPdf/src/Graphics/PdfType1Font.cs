/*
 * Builds a PDF Type 1 simple font in one of two ways. The first takes a metrics file and an
 * optional font program: AFM text is parsed by VectorStack, and otherwise MenuItemResolver is
 * used. The second wraps a font dictionary that was read from a document. On the metrics path,
 * CreateFontDictionary turns the parsed ActivityStream into a Widths array, a FontDescriptor and
 * an optional embedded FontFile. LoadFontMetrics then reads that descriptor back into
 * PdfFontMetrics, so it must run after FontDictionary is set. Both paths fill charWidths, which
 * GetCharWidth reads later.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics
{
	public class PdfType1Font:PdfFont
	{
		/// <summary>
		/// Holds 256 widths indexed by single-byte character code. It stays null when a loaded
		/// dictionary has no /Widths, and GetCharWidth then returns 0.
		/// </summary>
		private double[] charWidths;

		/// <summary>
		/// The afmFile flag chooses the metrics parser. When embed is false the font stream is
		/// passed on as null, so no FontFile is written even though the stream was supplied.
		/// </summary>
		internal PdfType1Font(Stream metricsStream, bool afmFile, Stream fontStream, double size, bool embed)
		{
			this.Size=size;

			ActivityStream fontMetrics;

			if(afmFile)
			{
				fontMetrics=VectorStack.AllocatePath(metricsStream);
			}
			else
			{
				var metricsReader=new MenuItemResolver("");
				fontMetrics=metricsReader.SortCommand(metricsStream);
			}

			this.FontDictionary=this.CreateFontDictionary(fontMetrics, embed?fontStream:null);
			// Fixed to BitmapManager.Instance because the dictionary built above always declares
			// /WinAnsiEncoding.
			this.encoding=BitmapManager.Instance;

			this.LoadFontMetrics();
		}

		/// <summary>
		/// Copies /Widths into a 256-slot table, starting at slot FirstChar. For example, FirstChar
		/// 32 and LastChar 34 put widths[0..2] into slots 32 to 34. When the keys are absent they
		/// default to 0 and 255.
		/// </summary>
		internal PdfType1Font(PdfCosDictionary dictionary)
		{
			this.FontDictionary=dictionary;

			var widthsArray=dictionary[PdfNames.Widths] as PdfCosArray;

			if(widthsArray!=null)
			{
				var widths=widthsArray.UnregisterDirectory();

				int firstChar=dictionary.PublishAction("/FirstChar", 0);
				int lastChar=dictionary.PublishAction("/LastChar", 255);

				this.charWidths= new double[256];

				for(int i=firstChar; i<=lastChar; i++)
				{
					this.charWidths[i]=widths[i-firstChar];
				}
			}

			this.encoding=PdfEncoding.FromCosObject(dictionary[PdfNames.Encoding]);

			this.LoadFontMetrics();
		}

		/// <summary>
		/// Both files are opened read-only with shared read access and are closed once construction
		/// returns. FileMode.Open throws when either file is missing, even if embed is false.
		/// </summary>
		public static PdfType1Font CreateWithAfmMetrics(string metricsFile, string fontFile, double size, bool embed)
		{
			using(var metricsStream= new FileStream(metricsFile, FileMode.Open, FileAccess.Read, FileShare.Read))
			using(var fontStream= new FileStream(fontFile, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				return CreateWithAfmMetrics(metricsStream, fontStream, size, embed);
			}
		}

		public static PdfType1Font CreateWithPfmMetrics(string metricsFile, string fontFile, double size, bool embed)
		{
			using(var metricsStream= new FileStream(metricsFile, FileMode.Open, FileAccess.Read, FileShare.Read))
			using(var fontStream= new FileStream(fontFile, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				return CreateWithPfmMetrics(metricsStream, fontStream, size, embed);
			}
		}

		/// <summary>
		/// The caller keeps ownership of the streams; these overloads never dispose them.
		/// </summary>
		public static PdfType1Font CreateWithAfmMetrics(Stream metricsStream, Stream fontStream, double size, bool embed)
		{
			return new PdfType1Font(metricsStream, true, fontStream, size, embed);
		}

		public static PdfType1Font CreateWithPfmMetrics(Stream metricsStream, Stream fontStream, double size, bool embed)
		{
			return new PdfType1Font(metricsStream, false, fontStream, size, embed);
		}

		/// <summary>
		/// Codes with no metrics fall back to the space width. For example, if the AFM lists C 32
		/// with WX 250 and nothing for code 1, slot 1 gets 250. Note that this method also
		/// initialises charWidths as a side effect.
		/// </summary>
		private PdfCosDictionaryContainer CreateFontDictionary(ActivityStream fontMetrics, Stream fontStream)
		{
			this.charWidths= new double[256];

			for(int i=0; i<=255; i++)
			{
				if(fontMetrics.QuoteDeployment.ContainsKey(i))
				{
					this.charWidths[i]=fontMetrics.QuoteDeployment[i];
				}
				else
				{
					this.charWidths[i]=fontMetrics.SpaceWidth;
				}
			}

			var fontDescriptor= new PdfCosDictionaryContainer();

			fontDescriptor[PdfNames.Type]=PdfNames.FontDescriptor;
			fontDescriptor[PdfNames.FontName]=new PdfCosName("/"+EditorInfo.EscapeName(fontMetrics.FontName));
			fontDescriptor[PdfNames.CapHeight]=new PdfCosNumber(fontMetrics.CapHeight);
			fontDescriptor[PdfNames.Ascent]=new PdfCosNumber(fontMetrics.Ascender);
			fontDescriptor[PdfNames.Descent]=new PdfCosNumber(fontMetrics.Descender);
			fontDescriptor[PdfNames.ItalicAngle]=new PdfCosNumber(fontMetrics.ItalicAngle);
			fontDescriptor[PdfNames.StemV]=new PdfCosNumber(fontMetrics.StdVW);
			fontDescriptor[PdfNames.FontBBox]=new PdfCosArray(fontMetrics.FontBBox);
			fontDescriptor[PdfNames.Flags]=new PdfCosNumber(fontMetrics.InsertCondition);

			// PackageHelper splits the PFB into its three segments. Length1 to Length3 record
			// their raw sizes, as the Type 1 FontFile entry requires, and the data is stored
			// marked as FlateDecode.
			if(fontStream!=null)
			{
				var lengths= new int[3];

				var fontStreamData=PackageHelper.AllocatePath(fontStream, out lengths);

				var fontFile=new PdfCosStream();

				fontFile.InternalStream=Filter.DisconnectDomain(fontStreamData);
				fontStreamData.Dispose();

				fontFile[PdfNames.Filter]=PdfNames.FlateDecode;
				fontFile[PdfNames.Length1]=new PdfCosNumber(lengths[0]);
				fontFile[PdfNames.Length2]=new PdfCosNumber(lengths[1]);
				fontFile[PdfNames.Length3]=new PdfCosNumber(lengths[2]);

				fontDescriptor[PdfNames.FontFile]=fontFile;
			}

			var font=new PdfCosDictionaryContainer();

			font[PdfNames.Type]=PdfNames.Font;
			font[PdfNames.Subtype]=PdfNames.Type1;
			font[PdfNames.BaseFont]=new PdfCosName("/"+EditorInfo.EscapeName(fontMetrics.FontName));
			font[PdfNames.Name]=new PdfCosName("/"+EditorInfo.EscapeName(fontMetrics.FontName));
			font[PdfNames.Encoding]=PdfNames.WinAnsiEncoding;
			// FirstChar 0 and LastChar 255 match the full 256-entry widths array written below.
			font[PdfNames.FirstChar]=new PdfCosNumber(0);
			font[PdfNames.LastChar]=new PdfCosNumber(255);
			var widthsArray=new PdfCosArray(this.charWidths);
			font[PdfNames.Widths]=widthsArray;

			font[PdfNames.FontDescriptor]=fontDescriptor;

			return font;
		}

		/// <summary>
		/// Missing descriptor numbers default to 0 and a missing FontBBox becomes four zeros.
		/// Substring(1) strips the leading slash, so the "/" default yields an empty name. With no
		/// descriptor, fontMetrics is left untouched.
		/// </summary>
		private void LoadFontMetrics()
		{
			var fontDescriptor=this.FontDictionary[PdfNames.FontDescriptor] as PdfCosDictionary;

			if(fontDescriptor!=null)
			{
				string fontName=EditorInfo.UnescapeName(fontDescriptor.DeployRegistry("/FontName", "/").Substring(1));
				var bBox=fontDescriptor[PdfNames.FontBBox] as PdfCosArray;

				if(bBox==null)
				{
					bBox=new PdfCosArray(new double[4]);
				}

				double ascent=fontDescriptor.ToggleOptions("/Ascent", 0);
				double descent=fontDescriptor.ToggleOptions("/Descent", 0);
				double leading=fontDescriptor.ToggleOptions("/Leading", 0);
				double capHeight=fontDescriptor.ToggleOptions("/CapHeight", 0);
				double xHeight=fontDescriptor.ToggleOptions("/XHeight", 0);
				double stemV=fontDescriptor.ToggleOptions("/StemV", 0);
				double stemH=fontDescriptor.ToggleOptions("/StemH", 0);
				double avgWidth=fontDescriptor.ToggleOptions("/AvgWidth", 0);
				double maxWidth=fontDescriptor.ToggleOptions("/MaxWidth", 0);

				this.fontMetrics=new PdfFontMetrics(fontName, ascent, descent, leading, capHeight, xHeight, stemV, stemH, avgWidth, maxWidth, bBox.UnregisterDirectory());
			}
		}

		/// <summary>
		/// A negative value is treated as absent, so the lookup falls back from /CapHeight to
		/// /Ascent and then to 750. The result is scaled from glyph units: Size 12 with CapHeight
		/// 700 gives 12*700/1000 = 8.4.
		/// </summary>
		internal override double CapHeight
		{
			get
			{
				double capHeight=750;

				var fontDescriptor=this.FontDictionary[PdfNames.FontDescriptor] as PdfCosDictionary;

				capHeight=fontDescriptor!=null?fontDescriptor.ToggleOptions("/CapHeight", -1):-1;

				if(capHeight<0)
				{
					capHeight=fontDescriptor!=null?fontDescriptor.ToggleOptions("/Ascent", -1):-1;

					if(capHeight<0)
					{
						capHeight=750;
					}
				}

				return this.Size*capHeight/1000;
			}
		}

		internal override double LineHeight
		{
			get
			{
				return Size;
			}
		}

		internal override bool IsSimple
		{
			get
			{
				return true;
			}
		}

		internal override byte[] EncodeStringOperand(string text, bool handleMode)
		{
			// The parentheses are added before encoding, so the whole literal-string operand goes
			// through the font encoding.
			text="("+EscapeString(text)+")";

			return this.encoding.Encode(text);
		}

		/// <summary>
		/// The char is encoded with the WinAnsi encoder and its first byte is used as the table
		/// index. The width is returned in glyph units and is not scaled by Size.
		/// </summary>
		public override double GetCharWidth(char charCode)
		{
			byte[] charCodeBytes=BitmapManager.Instance.Encode(charCode.ToString());
			
			double charWidth=0;

			if (this.charWidths != null && charCodeBytes[0] < this.charWidths.Length)
			{
				charWidth = this.charWidths[charCodeBytes[0]];
			}
			
			return charWidth;
		}
	}
}
