/*
 * Parses an AFM text stream in three passes. First it reads header keys until StartCharMetrics,
 * then it reads per-character widths until EndCharMetrics, then it skips ahead to EndFontMetrics.
 * Each missing marker throws. The filled ActivityStream feeds PdfType1Font, which reads its
 * widths, space width and descriptor values.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace Mivoza.Pdf.NETStandard
{
	internal class VectorStack
	{
		internal static ActivityStream AllocatePath(Stream stream)
		{
			// The reader is never disposed, so the caller's stream stays open.
			var reader=new StreamReader(stream, Encoding.UTF8);

			string line=reader.ReadLine();

			if(line==null)
			{
				throw new Exception("The AFM stream is empty.");
			}

			if(!line.StartsWith("StartFontMetrics"))
			{
				throw new Exception("The AFM Stream is not valid because it does not starts with StartFontMetrics tag.");
			}

			var fontMetrics=new ActivityStream();

			var foundStartCharMetrics=false;

			while(true)
			{
				line=reader.ReadLine();

				if(line==null)
				{
					break;
				}

				// Lines are split on spaces only, so a key is recognised only when followed by a
				// value. A bare "StartCharMetrics" with no count is skipped, and multi-word names
				// keep only their first word.
				var tokens=line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

				if(tokens.Length>1)
				{
					var command=tokens[0];

					switch(command)
					{
						case "FontName":
						{
							fontMetrics.FontName=tokens[1];

							break;
						}
						case "FamilyName":
						{
							fontMetrics.FamilyName=tokens[1];

							break;
						}
						case "FullName":
						{
							fontMetrics.FullName=tokens[1];

							break;
						}
						case "Weight":
						{
							fontMetrics.Weight=tokens[1];

							break;
						}
						case "FontBBox":
						{
							// Needs four numbers after the key and parses them with the invariant
							// culture.
							fontMetrics.FontBBox= new double[] { double.Parse(tokens[1], CultureInfo.InvariantCulture), double.Parse(tokens[2], CultureInfo.InvariantCulture), double.Parse(tokens[3], CultureInfo.InvariantCulture), double.Parse(tokens[4], CultureInfo.InvariantCulture)};

							break;
						}
						case "EncodingScheme":
						{
							fontMetrics.EncodingScheme=tokens[1];

							break;
						}
						case "CharacterSet":
						{
							fontMetrics.CharacterSet=tokens[1];

							break;
						}
						case "CapHeight":
						{
							fontMetrics.CapHeight=double.Parse(tokens[1], CultureInfo.InvariantCulture);

							break;
						}
						case "XHeight":
						{
							fontMetrics.XHeight=double.Parse(tokens[1], CultureInfo.InvariantCulture);

							break;
						}
						case "Ascender":
						{
							fontMetrics.Ascender=double.Parse(tokens[1], CultureInfo.InvariantCulture);

							break;
						}
						case "Descender":
						{
							fontMetrics.Descender=double.Parse(tokens[1], CultureInfo.InvariantCulture);

							break;
						}
						case "ItalicAngle":
						{
							fontMetrics.ItalicAngle=double.Parse(tokens[1], CultureInfo.InvariantCulture);

							break;
						}
						case "IsFixedPitch":
						{
							// Only the exact lowercase token "true" sets fixed pitch.
							fontMetrics.IsFixedPitch=(tokens[1]=="true");

							break;
						}
						case "UnderlinePosition":
						{
							fontMetrics.UnderlinePosition=double.Parse(tokens[1], CultureInfo.InvariantCulture);

							break;
						}
						case "UnderlineThickness":
						{
							fontMetrics.UnderlineThickness=double.Parse(tokens[1], CultureInfo.InvariantCulture);

							break;
						}
						case "StdHW":
						{
							fontMetrics.StdHW=double.Parse(tokens[1], CultureInfo.InvariantCulture);

							break;
						}
						case "StdVW":
						{
							fontMetrics.StdVW=double.Parse(tokens[1], CultureInfo.InvariantCulture);

							break;
						}
						case "StartCharMetrics":
						{
							foundStartCharMetrics=true;

							break;
						}
					}
				}

				if(foundStartCharMetrics)
				{
					break;
				}
			}

			if(!foundStartCharMetrics)
			{
				throw new Exception("The StartCharMetrics section is missing in AFM stream.");
			}

			var foundEndCharMetrics=false;

			double spaceWidth=0;
			double position=0;
			int firstChar=999;
			int lastChar=0;

			while(true)
			{
				line=reader.ReadLine();

				if(line==null)
				{
					break;
				}	

				if(line.StartsWith("EndCharMetrics"))
				{
					foundEndCharMetrics=true;

					break;
				}

				// A line such as "C 65 ; WX 722 ; N A ; B 15 0 706 674 ;" splits into C, 65, WX,
				// 722 and so on. The loop records the code at C, stores the width at WX and stops,
				// so anything after WX is ignored.
				var tokens=line.Split(new char[] { ' ', ';' }, StringSplitOptions.RemoveEmptyEntries);

				int glyphCode=0;

				for(int i=0; i<tokens.Length; i++)
				{
					bool exitFor=false;

					string command=tokens[i];

					switch(command)
					{
						case "C":
						{
							glyphCode=int.Parse(tokens[i+1]);

							break;
						}
						case "WX":
						{
							fontMetrics.QuoteDeployment[glyphCode]=double.Parse(tokens[i+1], CultureInfo.InvariantCulture);

							exitFor=true;

							break;
						}
					}

					if(exitFor)
					{
						break;
					}
				}

				// Unencoded glyphs (C -1) are left out of the space width, the code range and the
				// maximum width. Their widths still land under key -1, which CreateFontDictionary
				// never reads.
				if(glyphCode!=-1)
				{
					if(glyphCode==32)
					{
						spaceWidth=fontMetrics.QuoteDeployment[glyphCode];
					}

					if(glyphCode<firstChar)
					{
						firstChar=glyphCode;
					}

					if(glyphCode>lastChar)
					{
						lastChar=glyphCode;
					}

					if(fontMetrics.QuoteDeployment[glyphCode]>position)
					{
						position=fontMetrics.QuoteDeployment[glyphCode];
					}
				}
			}

			// Assigned before the EndCharMetrics check, so these values are set even when that
			// check throws.
			fontMetrics.SpaceWidth=spaceWidth;
			fontMetrics.FirstChar=firstChar;
			fontMetrics.LastChar=lastChar;
			fontMetrics.MaxWidth=position;

			if(!foundEndCharMetrics)
			{
				throw new Exception("The EndCharMetrics section is missing in AFM stream.");
			}

			var foundFontMetrics=false;

			// Kerning and composite sections are skipped; only the EndFontMetrics marker is looked
			// for.
			while(true)
			{
				line=reader.ReadLine();

				if(line==null)
				{
					break;
				}	
				
				if(line.StartsWith("EndFontMetrics"))
				{
					foundFontMetrics=true;

					break;
				}
			}

			if(!foundFontMetrics)
			{
				throw new Exception("The EndFontMetrics section is missing in AFM stream.");
			}

			return fontMetrics;
		}
	}
}
