/*
 * Picks one of fourteen built-in font families by PDF font name, then serves that family's glyph
 * data, per-code widths and a single Unicode encoding record from static tables. A character code
 * goes through pathToken to a glyph name, then through the family's name-to-index dictionary to
 * the entry at that index in the family's glyph or width array. SelectFamily stores the chosen
 * dictionary and glyph array in instance fields, so it must run before GetGlyphData returns
 * anything for the intended family. GetStandard14Widths, IsStandard14Font and GetFamilyName are
 * static, share only the aliases lists and the per-family tables, and resolve names the same way.
 */
namespace Mivoza.Pdf.Render.NetStandard
{
	using Mivoza.Pdf.Core.Encodings;
	using Mivoza.Pdf.Graphics.Fonts.Otf;
	using Mivoza.Pdf.Rendering.Core;
	using Mivoza.Pdf.Rendering.Core.Fonts;
	using System;
	using System.Collections.Generic;
	internal partial class AspectAttribute : AspectQueue 
	{
		/// <summary>
		/// Returns the record array built by SelectFamily, so it reflects the last family loaded.
		/// </summary>
		internal override OtfEncodingRecordTable[] ShowSolution
		{
			get
			{
				// The field is returned directly. Each SelectFamily call allocates a new array, so
				// later reads of this property see the new record while arrays read earlier keep
				// the old one.
				return encodingRecords;
			}
		}

		/// <summary>
		/// Chooses the family tables for this instance. Afterwards glyphIndices and glyphs refer to
		/// the shared static tables of the resolved family, and a later call simply replaces those
		/// references. A null name throws on Substring before any field is touched.
		/// </summary>
		internal void SelectFamily(string fontName)
		{
			// The first character is dropped as the leading slash of a PDF name, so an empty
			// string throws. GetFamilyName then turns aliases into a family name and falls back to
			// Helvetica.
			fontName = GetFamilyName(fontName.Substring(1));

			// The comparisons are exact, case-sensitive matches against what GetFamilyName
			// returns. A resolved name that matches none of the fourteen branches leaves
			// glyphIndices and glyphs unchanged, while the box and encoding record below are still
			// rebuilt.
			if (fontName == "Helvetica")
			{
                // The fields receive references to the static tables, not copies, so every
                // instance set to the same family shares them. Writing into glyphs or glyphIndices
                // would change that family for all of those instances.
                glyphIndices = helveticaGlyphIndices;
                glyphs = helveticaGlyphs;
            }
			else if (fontName == "Helvetica-Bold")
			{
				glyphIndices = helveticaBoldGlyphIndices;
				glyphs = helveticaBoldGlyphs;
			}
			else if (fontName == "Helvetica-BoldOblique")
			{
				glyphIndices = helveticaBoldObliqueGlyphIndices;
				glyphs = helveticaBoldObliqueGlyphs;
			}
			else if (fontName == "Helvetica-Oblique")
			{
				glyphIndices = helveticaObliqueGlyphIndices;
				glyphs = helveticaObliqueGlyphs;
			}
			else if (fontName == "Courier")
			{
				glyphIndices = courierGlyphIndices;
				glyphs = courierGlyphs;
			}
			else if (fontName == "Courier-Bold")
			{
				glyphIndices = courierBoldGlyphIndices;
				glyphs = courierBoldGlyphs;
			}
			else if (fontName == "Courier-BoldOblique")
			{
				glyphIndices = courierBoldObliqueGlyphIndices;
				glyphs = courierBoldObliqueGlyphs;
			}
			else if (fontName == "Courier-Oblique")
			{
				glyphIndices = courierObliqueGlyphIndices;
				glyphs = courierObliqueGlyphs;
			}
			else if (fontName == "Times-Roman")
			{
				glyphIndices = timesRomanGlyphIndices;
				glyphs = timesRomanGlyphs;
			}
			else if (fontName == "Times-Bold")
			{
				glyphIndices = timesBoldGlyphIndices;
				glyphs = timesBoldGlyphs;
			}
			else if (fontName == "Times-BoldItalic")
			{
				glyphIndices = timesBoldItalicGlyphIndices;
				glyphs = timesBoldItalicGlyphs;
			}
			else if (fontName == "Times-Italic")
			{
				glyphIndices = timesItalicGlyphIndices;
				glyphs = timesItalicGlyphs;
			}
			else if (fontName == "Symbol")
			{
				glyphIndices = symbolGlyphIndices;
				glyphs = symbolGlyphs;
				// Symbol and ZapfDingbats are the only families that also set EnableMemory and
				// NavigateDomain. The other twelve leave both as they were.
				EnableMemory = 4;
				NavigateDomain = "Symbol";
			}
			else if (fontName == "ZapfDingbats")
			{
				glyphIndices = zapfDingbatsGlyphIndices;
				glyphs = zapfDingbatsGlyphs;
				EnableMemory = 4;
				NavigateDomain = "ZapfDingbats";
			}

			// Whichever family was chosen, the box and a single encoding record are rebuilt on
			// every call.
			FontBBox = new BoundingBox(0, 0, 1, 1);
			// A new one-element array replaces the previous one on each call, so an array obtained
			// earlier through ShowSolution still holds the previous record rather than this one.
			encodingRecords = new OtfEncodingRecordTable[1];
			// The record is created fresh each time, so after every call encodingRecords[0] and
			// syncObjectToken are both set from the same new record.
			OtfEncodingRecordTable encoding = new OtfEncodingRecordTable();
			// Platform 3 with encoding 1 is the Windows Unicode BMP cmap pairing in OpenType.
			// ShowSolution and syncObjectToken both refer to this one record.
			encoding.PlatformID = 3;
			encoding.EncodingID = 1;
			// Unicode is set for every family, Symbol and ZapfDingbats included, because this part
			// of the method has no branch.
			encoding.Encoding = PdfFontEncoding.Unicode;
			encodingRecords[0] = encoding;
			syncObjectToken = encoding;
		}

		/// <summary>
		/// The result has no range check. An unmapped value such as 8212 comes back as 8212, and
		/// GetGlyphData returns null for it because it is not below 256.
		/// </summary>
		internal override int NavigateOptions(int charCode)
		{
			// Maps the Unicode typographic quotes and the en dash to their Windows-1252 codes 145
			// to 150; for example, 8216 becomes 145. 8218, 8219 and every other value pass through
			// unchanged.
			switch (charCode)
			{
				// After the mapping, 145 is below 256 and can index pathToken in GetGlyphData,
				// which the original 8216 never could.
				case 8216:
					charCode = 145; break; //quoteleft
				case 8217:
					charCode = 146; break; //quoteright
				case 8220:
					charCode = 147; break; //quotedblleft
				case 8221:
					charCode = 148; break; //quotedblright
				case 8211:
					charCode = 150; break; //endash;
				// These two cases leave the value as it came in, the same result as having no case
				// for them.
				case 8218:
					break; //quotesinglbase
				case 8219:
					break; //quotereversed
			}

			return charCode;
		}

		/// <summary>
		/// Glyph lookup for a code is handed to a fresh AssemblyStack, and whatever GetGlyph
		/// returns is passed back unchanged, with no caching here.
		/// </summary>
		protected override GlyphDefinition OpenStub(int charCode)
		{
			// A new AssemblyStack bound to this font is built on every call.
			AssemblyStack state = new AssemblyStack(this);
			return state.GetGlyph(charCode);
		}

		/// <summary>
		/// Returns the raw bytes for a code by chaining pathToken, glyphIndices and glyphs. For
		/// example, if pathToken[65] is "A" and Helvetica is selected, the name maps to index 33
		/// and the method returns the array stored at helveticaGlyphs[33] itself, not a copy.
		/// </summary>
		internal byte[] GetGlyphData(int code)
		{
			byte[] glyphBuffer = null;
			// Codes 256 and above return null, and a negative code throws on the array index.
			// glyphIndices and glyphs hold the family chosen by the last SelectFamily call.
			if (code < 256)
			{
				string glyphName = null;
				// pathToken must have an entry for every code that gets past the check above; if
				// it is shorter than the code, the index throws IndexOutOfRangeException.
				glyphName = pathToken[code];
				// Null is also returned for a code with no glyph name, or with a name absent from
				// the family table.
				if (glyphName != null)
				{
					int index = 0;
					// The null check above matters here, since Dictionary.TryGetValue throws
					// ArgumentNullException on a null key.
					if (glyphIndices.TryGetValue(glyphName, out index))
					{
						// glyphs must be longer than the largest index the dictionary can return.
						// A null entry at that index is returned as null, which looks the same as
						// a missing name.
						glyphBuffer = glyphs[index];
					}
				}
			}

			return glyphBuffer;
		}

		/// <summary>
		/// Reverse of the pathToken lookup in GetGlyphData: it finds the code whose glyph name
		/// equals glyphName by scanning pathToken from the start. If pathToken[65] is "A",
		/// CleanWindow("A") returns 65 after 66 comparisons.
		/// </summary>
		internal override int CleanWindow(string glyphName)
		{
			int code = 0;

			// The first match wins. A name not in pathToken also yields 0, which cannot be told
			// apart from a real match at code 0.
			for (int i = 0; i < pathToken.Length; i++)
			{
				// String == is ordinal and case-sensitive, so "a" never matches "A". A null
				// glyphName matches the first null entry in pathToken.
				if (pathToken[i] == glyphName)
				{
					code = i;
					break;
				}
			}

			return code;
		}

		/// <summary>
		/// Builds a width table for a 256-code encoding, where glyphNames gives the glyph name for
		/// each code. It is static, so it reads only the shared tables and never the instance
		/// fields set by SelectFamily.
		/// </summary>
		internal static int[] GetStandard14Widths(string fontName, string[] glyphNames)
		{
			// The start values are the Helvetica tables, and they stay in force when the resolved
			// name matches no branch below. SelectFamily instead keeps its previous family in that
			// case.
			int[] widthTable = helveticaWidths;
			int[] widths = null;
			// This local has the same name as the instance field, but the method is static, so
			// every use below reads the local.
			Dictionary<string, int> glyphIndices = helveticaGlyphIndices;

			// Same resolution as SelectFamily: the first character is dropped, so the name must be
			// non-empty. Names in no alias list fall back to Helvetica.
			fontName = GetFamilyName(fontName.Substring(1));

			// Branch names and pairings mirror SelectFamily, so for any name that reaches a
			// branch, the widths here and the glyphs there come from the same family.
			if (fontName == "Helvetica")
			{
                widthTable = helveticaWidths;
                glyphIndices = helveticaGlyphIndices;
            }
			else if (fontName == "Helvetica-Bold")
			{
				widthTable = helveticaBoldWidths;
				glyphIndices = helveticaBoldGlyphIndices;
			}
			else if (fontName == "Helvetica-BoldOblique")
			{
				widthTable = helveticaBoldObliqueWidths;
				glyphIndices = helveticaBoldObliqueGlyphIndices;
			}
			else if (fontName == "Helvetica-Oblique")
			{
				widthTable = helveticaObliqueWidths;
				glyphIndices = helveticaObliqueGlyphIndices;
			}
			else if (fontName == "Courier")
			{
				widthTable = courierWidths;
				glyphIndices = courierGlyphIndices;
			}
			else if (fontName == "Courier-Bold")
			{
				widthTable = courierBoldWidths;
				glyphIndices = courierBoldGlyphIndices;
			}
			else if (fontName == "Courier-BoldOblique")
			{
				widthTable = courierBoldObliqueWidths;
				glyphIndices = courierBoldObliqueGlyphIndices;
			}
			else if (fontName == "Courier-Oblique")
			{
				widthTable = courierObliqueWidths;
				glyphIndices = courierObliqueGlyphIndices;
			}
			else if (fontName == "Times-Roman")
			{
				widthTable = timesRomanWidths;
				glyphIndices = timesRomanGlyphIndices;
			}
			else if (fontName == "Times-Bold")
			{
				widthTable = timesBoldWidths;
				glyphIndices = timesBoldGlyphIndices;
			}
			else if (fontName == "Times-BoldItalic")
			{
				widthTable = timesBoldItalicWidths;
				glyphIndices = timesBoldItalicGlyphIndices;
			}
			else if (fontName == "Times-Italic")
			{
				widthTable = timesItalicWidths;
				glyphIndices = timesItalicGlyphIndices;
			}
			else if (fontName == "Symbol")
			{
				widthTable = symbolWidths;
				glyphIndices = symbolGlyphIndices;
			}
			else if (fontName == "ZapfDingbats")
			{
				widthTable = zapfDingbatsWidths;
				glyphIndices = zapfDingbatsGlyphIndices;
			}

			// The variable is a double, but every value assigned to it comes from an int array, so
			// the cast back to int loses nothing.
			double width = 0;
			// If the chosen width array is null, no table is built and the method returns null, so
			// callers get null instead of an array.
			if (widthTable != null)
			{
				// Three ints per code for all 256 codes: first code, last code and width, so 3 *
				// 256 = 768. For code 65 mapped to "A" in Helvetica, entries 195, 196 and 197
				// become 65, 65 and the width at index 33.
				widths = new int[768];

				for (int i = 0; i < 256; i++)
				{
					// Reset for each code so that a code with no name or no table entry gets width
					// 0 rather than the previous code's width.
					width = 0;
					// glyphNames must hold at least 256 entries. A null entry leaves the width at
					// 0.
					string glyphName = glyphNames[i];
					if (glyphName != null)
					{
						int index = 0;
						if (glyphIndices.TryGetValue(glyphName, out index))
						{
							// The dictionary and width array are chosen as a pair and must line up
							// position for position. For code 45 named "hyphen" in Helvetica, the
							// later assignment gives index 140, so the width is
							// helveticaWidths[140], not helveticaWidths[13].
							width = widthTable[index];
						}
					}

					// Each code gets a one-code range from i to i with its width, so all 256 codes
					// appear even when the width is 0.
					widths[3 * i] = i;
					widths[3 * i + 1] = i;
					widths[3 * i + 2] = (int)width;
				}
			}

			return widths;
		}

		/// <summary>
		/// Reports whether a name appears in any alias list. Unlike GetFamilyName it never falls
		/// back to Helvetica, so an unknown name gives false. A null name throws on StartsWith.
		/// </summary>
		internal static bool IsStandard14Font(string fontName)
		{
			// The slash is optional here, unlike in SelectFamily and GetStandard14Widths, which always drop
			// the first character.
			if (fontName.StartsWith("/"))
			{
				fontName = fontName.Substring(1);
			}

			// Spaces are removed before matching, so a name written with spaces still matches an
			// alias without them. Matching is otherwise exact and case-sensitive.
			fontName = fontName.Replace(" ", "");

			// This is the same scan as in GetFamilyName. A slash-free name that returns true here
			// is one that GetFamilyName resolves from its alias list rather than through the
			// Helvetica fallback. For example, "/Courier Bold" is searched for as "CourierBold".
			for (int i = 0; i < aliases.Length; i++)
			{
				// The searched name has had its spaces removed, so an alias entry that itself
				// contains a space can never match.
				if (Array.IndexOf<string>(aliases[i], fontName) != -1)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Resolves a font name or alias to the first entry of its alias list in aliases.
		/// Unknown names return "Helvetica" rather than the input.
		/// </summary>
		internal static string GetFamilyName(string fontName)
		{
			// No leading slash is removed here, unlike in IsStandard14Font. A name passed with its
			// slash matches only an alias spelled with that slash, and otherwise resolves to
			// Helvetica.
			string baseFontName = fontName;
			fontName = fontName.Replace(" ", "");

			bool found = false;
			// Lists are searched in order and the loop stops at the first list holding the name,
			// so a name found in two lists resolves to the earlier list's first entry. For
			// example, "Times Bold" is searched for as "TimesBold".
			for (int i = 0; i < aliases.Length; i++)
			{
				if (Array.IndexOf<string>(aliases[i], fontName) != -1)
				{
					// Index 0 of each alias list is the family name that the SelectFamily and
					// GetStandard14Widths branches compare against.
					baseFontName = aliases[i][0];
					found = true;
					break;
				}
			}

			if (!found)
			{
				baseFontName = "Helvetica";
			}

			return baseFontName;
		}

		private static void BuildHelveticaGlyphIndices()
		{
			// Helvetica name-to-index table. Each index selects the entry at the same position in
			// the matching width array and glyph array, so the order must stay in step with those
			// arrays. GetStandard14Widths also falls back to this table when no branch matches.
			helveticaGlyphIndices = new Dictionary<string, int>();
			// Indexes 0 to 94 run through the printable ASCII characters in code order, so each
			// index is the character code minus 32: "A" at 33 is code 65, and "z" at 90 is code
			// 122.
			helveticaGlyphIndices["space"] = 0;
			helveticaGlyphIndices["exclam"] = 1;
			helveticaGlyphIndices["quotedbl"] = 2;
			helveticaGlyphIndices["numbersign"] = 3;
			helveticaGlyphIndices["dollar"] = 4;
			helveticaGlyphIndices["percent"] = 5;
			helveticaGlyphIndices["ampersand"] = 6;
			helveticaGlyphIndices["quotesingle"] = 7;
			helveticaGlyphIndices["parenleft"] = 8;
			helveticaGlyphIndices["parenright"] = 9;
			helveticaGlyphIndices["asterisk"] = 10;
			helveticaGlyphIndices["plus"] = 11;
			helveticaGlyphIndices["comma"] = 12;
			helveticaGlyphIndices["hyphen"] = 13;
			helveticaGlyphIndices["period"] = 14;
			helveticaGlyphIndices["slash"] = 15;
			helveticaGlyphIndices["zero"] = 16;
			helveticaGlyphIndices["one"] = 17;
			helveticaGlyphIndices["two"] = 18;
			helveticaGlyphIndices["three"] = 19;
			helveticaGlyphIndices["four"] = 20;
			helveticaGlyphIndices["five"] = 21;
			helveticaGlyphIndices["six"] = 22;
			helveticaGlyphIndices["seven"] = 23;
			helveticaGlyphIndices["eight"] = 24;
			helveticaGlyphIndices["nine"] = 25;
			helveticaGlyphIndices["colon"] = 26;
			helveticaGlyphIndices["semicolon"] = 27;
			helveticaGlyphIndices["less"] = 28;
			helveticaGlyphIndices["equal"] = 29;
			helveticaGlyphIndices["greater"] = 30;
			helveticaGlyphIndices["question"] = 31;
			helveticaGlyphIndices["at"] = 32;
			helveticaGlyphIndices["A"] = 33;
			helveticaGlyphIndices["B"] = 34;
			helveticaGlyphIndices["C"] = 35;
			helveticaGlyphIndices["D"] = 36;
			helveticaGlyphIndices["E"] = 37;
			helveticaGlyphIndices["F"] = 38;
			helveticaGlyphIndices["G"] = 39;
			helveticaGlyphIndices["H"] = 40;
			helveticaGlyphIndices["I"] = 41;
			helveticaGlyphIndices["J"] = 42;
			helveticaGlyphIndices["K"] = 43;
			helveticaGlyphIndices["L"] = 44;
			helveticaGlyphIndices["M"] = 45;
			helveticaGlyphIndices["N"] = 46;
			helveticaGlyphIndices["O"] = 47;
			helveticaGlyphIndices["P"] = 48;
			helveticaGlyphIndices["Q"] = 49;
			helveticaGlyphIndices["R"] = 50;
			helveticaGlyphIndices["S"] = 51;
			helveticaGlyphIndices["T"] = 52;
			helveticaGlyphIndices["U"] = 53;
			helveticaGlyphIndices["V"] = 54;
			helveticaGlyphIndices["W"] = 55;
			helveticaGlyphIndices["X"] = 56;
			helveticaGlyphIndices["Y"] = 57;
			helveticaGlyphIndices["Z"] = 58;
			helveticaGlyphIndices["bracketleft"] = 59;
			helveticaGlyphIndices["backslash"] = 60;
			helveticaGlyphIndices["bracketright"] = 61;
			helveticaGlyphIndices["asciicircum"] = 62;
			helveticaGlyphIndices["underscore"] = 63;
			helveticaGlyphIndices["grave"] = 64;
			helveticaGlyphIndices["a"] = 65;
			helveticaGlyphIndices["b"] = 66;
			helveticaGlyphIndices["c"] = 67;
			helveticaGlyphIndices["d"] = 68;
			helveticaGlyphIndices["e"] = 69;
			helveticaGlyphIndices["f"] = 70;
			helveticaGlyphIndices["g"] = 71;
			helveticaGlyphIndices["h"] = 72;
			helveticaGlyphIndices["i"] = 73;
			helveticaGlyphIndices["j"] = 74;
			helveticaGlyphIndices["k"] = 75;
			helveticaGlyphIndices["l"] = 76;
			helveticaGlyphIndices["m"] = 77;
			helveticaGlyphIndices["n"] = 78;
			helveticaGlyphIndices["o"] = 79;
			helveticaGlyphIndices["p"] = 80;
			helveticaGlyphIndices["q"] = 81;
			helveticaGlyphIndices["r"] = 82;
			helveticaGlyphIndices["s"] = 83;
			helveticaGlyphIndices["t"] = 84;
			helveticaGlyphIndices["u"] = 85;
			helveticaGlyphIndices["v"] = 86;
			helveticaGlyphIndices["w"] = 87;
			helveticaGlyphIndices["x"] = 88;
			helveticaGlyphIndices["y"] = 89;
			helveticaGlyphIndices["z"] = 90;
			helveticaGlyphIndices["braceleft"] = 91;
			helveticaGlyphIndices["bar"] = 92;
			helveticaGlyphIndices["braceright"] = 93;
			helveticaGlyphIndices["asciitilde"] = 94;
			helveticaGlyphIndices["bullet"] = 95;
			// From here the order follows the Windows-1252 upper range, still at code minus 32:
			// "Euro" at 96 is code 128, and the "bullet" at 95 sits where code 127 would be.
			helveticaGlyphIndices["Euro"] = 96;
			// The indexer overwrites rather than throws on a repeated key, so "bullet" is set
			// several times and ends at 125, its last assignment. Indexes 95, 97, 109, 111, 112
			// and 117 are then reached by no name.
			helveticaGlyphIndices["bullet"] = 97;
			helveticaGlyphIndices["quotesinglbase"] = 98;
			helveticaGlyphIndices["florin"] = 99;
			helveticaGlyphIndices["quotedblbase"] = 100;
			helveticaGlyphIndices["ellipsis"] = 101;
			helveticaGlyphIndices["dagger"] = 102;
			helveticaGlyphIndices["daggerdbl"] = 103;
			helveticaGlyphIndices["circumflex"] = 104;
			helveticaGlyphIndices["perthousand"] = 105;
			helveticaGlyphIndices["Scaron"] = 106;
			helveticaGlyphIndices["guilsinglleft"] = 107;
			helveticaGlyphIndices["OE"] = 108;
			helveticaGlyphIndices["bullet"] = 109;
			helveticaGlyphIndices["Zcaron"] = 110;
			helveticaGlyphIndices["bullet"] = 111;
			helveticaGlyphIndices["bullet"] = 112;
			helveticaGlyphIndices["quoteleft"] = 113;
			helveticaGlyphIndices["quoteright"] = 114;
			helveticaGlyphIndices["quotedblleft"] = 115;
			helveticaGlyphIndices["quotedblright"] = 116;
			helveticaGlyphIndices["bullet"] = 117;
			helveticaGlyphIndices["endash"] = 118;
			helveticaGlyphIndices["emdash"] = 119;
			helveticaGlyphIndices["tilde"] = 120;
			helveticaGlyphIndices["trademark"] = 121;
			helveticaGlyphIndices["scaron"] = 122;
			helveticaGlyphIndices["guilsinglright"] = 123;
			helveticaGlyphIndices["oe"] = 124;
			helveticaGlyphIndices["bullet"] = 125;
			helveticaGlyphIndices["zcaron"] = 126;
			helveticaGlyphIndices["Ydieresis"] = 127;
			// After "Ydieresis" at 127 (code 159), the offset becomes 33 because code 160 gets no
			// entry. "exclamdown" at 128 is code 161, the later "hyphen" at 140 is code 173, and
			// "ydieresis" at 222 is code 255.
			helveticaGlyphIndices["exclamdown"] = 128;
			helveticaGlyphIndices["cent"] = 129;
			helveticaGlyphIndices["sterling"] = 130;
			helveticaGlyphIndices["currency"] = 131;
			helveticaGlyphIndices["yen"] = 132;
			helveticaGlyphIndices["brokenbar"] = 133;
			helveticaGlyphIndices["section"] = 134;
			helveticaGlyphIndices["dieresis"] = 135;
			helveticaGlyphIndices["copyright"] = 136;
			helveticaGlyphIndices["ordfeminine"] = 137;
			helveticaGlyphIndices["guillemotleft"] = 138;
			helveticaGlyphIndices["logicalnot"] = 139;
			// "hyphen" was already set to 13. This later assignment wins, so hyphen lookups
			// resolve to 140.
			helveticaGlyphIndices["hyphen"] = 140;
			helveticaGlyphIndices["registered"] = 141;
			helveticaGlyphIndices["macron"] = 142;
			helveticaGlyphIndices["degree"] = 143;
			helveticaGlyphIndices["plusminus"] = 144;
			helveticaGlyphIndices["twosuperior"] = 145;
			helveticaGlyphIndices["threesuperior"] = 146;
			helveticaGlyphIndices["acute"] = 147;
			helveticaGlyphIndices["mu"] = 148;
			helveticaGlyphIndices["paragraph"] = 149;
			helveticaGlyphIndices["periodcentered"] = 150;
			helveticaGlyphIndices["cedilla"] = 151;
			helveticaGlyphIndices["onesuperior"] = 152;
			helveticaGlyphIndices["ordmasculine"] = 153;
			helveticaGlyphIndices["guillemotright"] = 154;
			helveticaGlyphIndices["onequarter"] = 155;
			helveticaGlyphIndices["onehalf"] = 156;
			helveticaGlyphIndices["threequarters"] = 157;
			helveticaGlyphIndices["questiondown"] = 158;
			helveticaGlyphIndices["Agrave"] = 159;
			helveticaGlyphIndices["Aacute"] = 160;
			helveticaGlyphIndices["Acircumflex"] = 161;
			helveticaGlyphIndices["Atilde"] = 162;
			helveticaGlyphIndices["Adieresis"] = 163;
			helveticaGlyphIndices["Aring"] = 164;
			helveticaGlyphIndices["AE"] = 165;
			helveticaGlyphIndices["Ccedilla"] = 166;
			helveticaGlyphIndices["Egrave"] = 167;
			helveticaGlyphIndices["Eacute"] = 168;
			helveticaGlyphIndices["Ecircumflex"] = 169;
			helveticaGlyphIndices["Edieresis"] = 170;
			helveticaGlyphIndices["Igrave"] = 171;
			helveticaGlyphIndices["Iacute"] = 172;
			helveticaGlyphIndices["Icircumflex"] = 173;
			helveticaGlyphIndices["Idieresis"] = 174;
			helveticaGlyphIndices["Eth"] = 175;
			helveticaGlyphIndices["Ntilde"] = 176;
			helveticaGlyphIndices["Ograve"] = 177;
			helveticaGlyphIndices["Oacute"] = 178;
			helveticaGlyphIndices["Ocircumflex"] = 179;
			helveticaGlyphIndices["Otilde"] = 180;
			helveticaGlyphIndices["Odieresis"] = 181;
			helveticaGlyphIndices["multiply"] = 182;
			helveticaGlyphIndices["Oslash"] = 183;
			helveticaGlyphIndices["Ugrave"] = 184;
			helveticaGlyphIndices["Uacute"] = 185;
			helveticaGlyphIndices["Ucircumflex"] = 186;
			helveticaGlyphIndices["Udieresis"] = 187;
			helveticaGlyphIndices["Yacute"] = 188;
			helveticaGlyphIndices["Thorn"] = 189;
			helveticaGlyphIndices["germandbls"] = 190;
			helveticaGlyphIndices["agrave"] = 191;
			helveticaGlyphIndices["aacute"] = 192;
			helveticaGlyphIndices["acircumflex"] = 193;
			helveticaGlyphIndices["atilde"] = 194;
			helveticaGlyphIndices["adieresis"] = 195;
			helveticaGlyphIndices["aring"] = 196;
			helveticaGlyphIndices["ae"] = 197;
			helveticaGlyphIndices["ccedilla"] = 198;
			helveticaGlyphIndices["egrave"] = 199;
			helveticaGlyphIndices["eacute"] = 200;
			helveticaGlyphIndices["ecircumflex"] = 201;
			helveticaGlyphIndices["edieresis"] = 202;
			helveticaGlyphIndices["igrave"] = 203;
			helveticaGlyphIndices["iacute"] = 204;
			helveticaGlyphIndices["icircumflex"] = 205;
			helveticaGlyphIndices["idieresis"] = 206;
			helveticaGlyphIndices["eth"] = 207;
			helveticaGlyphIndices["ntilde"] = 208;
			helveticaGlyphIndices["ograve"] = 209;
			helveticaGlyphIndices["oacute"] = 210;
			helveticaGlyphIndices["ocircumflex"] = 211;
			helveticaGlyphIndices["otilde"] = 212;
			helveticaGlyphIndices["odieresis"] = 213;
			helveticaGlyphIndices["divide"] = 214;
			helveticaGlyphIndices["oslash"] = 215;
			helveticaGlyphIndices["ugrave"] = 216;
			helveticaGlyphIndices["uacute"] = 217;
			helveticaGlyphIndices["ucircumflex"] = 218;
			helveticaGlyphIndices["udieresis"] = 219;
			helveticaGlyphIndices["yacute"] = 220;
			helveticaGlyphIndices["thorn"] = 221;
			helveticaGlyphIndices["ydieresis"] = 222;
			// "minus" takes index 223, after the last Windows-1252 position. The Helvetica width
			// and glyph arrays therefore need 224 entries for every name here to resolve without
			// an out-of-range index.
			helveticaGlyphIndices["minus"] = 223;
		}

		/// <summary>
		/// Built entry for entry like the Helvetica table up to "ydieresis", so a given glyph name
		/// maps to the same index in both tables.
		/// </summary>
		private static void BuildCourierObliqueGlyphIndices()
		{
			// Courier-Oblique name-to-index table, with indexes 0 to 222. A name missing here
			// gives width 0 in GetStandard14Widths and no glyph in GetGlyphData.
			courierObliqueGlyphIndices = new Dictionary<string, int>();
			courierObliqueGlyphIndices["space"] = 0;
			courierObliqueGlyphIndices["exclam"] = 1;
			courierObliqueGlyphIndices["quotedbl"] = 2;
			courierObliqueGlyphIndices["numbersign"] = 3;
			courierObliqueGlyphIndices["dollar"] = 4;
			courierObliqueGlyphIndices["percent"] = 5;
			courierObliqueGlyphIndices["ampersand"] = 6;
			courierObliqueGlyphIndices["quotesingle"] = 7;
			courierObliqueGlyphIndices["parenleft"] = 8;
			courierObliqueGlyphIndices["parenright"] = 9;
			courierObliqueGlyphIndices["asterisk"] = 10;
			courierObliqueGlyphIndices["plus"] = 11;
			courierObliqueGlyphIndices["comma"] = 12;
			courierObliqueGlyphIndices["hyphen"] = 13;
			courierObliqueGlyphIndices["period"] = 14;
			courierObliqueGlyphIndices["slash"] = 15;
			courierObliqueGlyphIndices["zero"] = 16;
			courierObliqueGlyphIndices["one"] = 17;
			courierObliqueGlyphIndices["two"] = 18;
			courierObliqueGlyphIndices["three"] = 19;
			courierObliqueGlyphIndices["four"] = 20;
			courierObliqueGlyphIndices["five"] = 21;
			courierObliqueGlyphIndices["six"] = 22;
			courierObliqueGlyphIndices["seven"] = 23;
			courierObliqueGlyphIndices["eight"] = 24;
			courierObliqueGlyphIndices["nine"] = 25;
			courierObliqueGlyphIndices["colon"] = 26;
			courierObliqueGlyphIndices["semicolon"] = 27;
			courierObliqueGlyphIndices["less"] = 28;
			courierObliqueGlyphIndices["equal"] = 29;
			courierObliqueGlyphIndices["greater"] = 30;
			courierObliqueGlyphIndices["question"] = 31;
			courierObliqueGlyphIndices["at"] = 32;
			courierObliqueGlyphIndices["A"] = 33;
			courierObliqueGlyphIndices["B"] = 34;
			courierObliqueGlyphIndices["C"] = 35;
			courierObliqueGlyphIndices["D"] = 36;
			courierObliqueGlyphIndices["E"] = 37;
			courierObliqueGlyphIndices["F"] = 38;
			courierObliqueGlyphIndices["G"] = 39;
			courierObliqueGlyphIndices["H"] = 40;
			courierObliqueGlyphIndices["I"] = 41;
			courierObliqueGlyphIndices["J"] = 42;
			courierObliqueGlyphIndices["K"] = 43;
			courierObliqueGlyphIndices["L"] = 44;
			courierObliqueGlyphIndices["M"] = 45;
			courierObliqueGlyphIndices["N"] = 46;
			courierObliqueGlyphIndices["O"] = 47;
			courierObliqueGlyphIndices["P"] = 48;
			courierObliqueGlyphIndices["Q"] = 49;
			courierObliqueGlyphIndices["R"] = 50;
			courierObliqueGlyphIndices["S"] = 51;
			courierObliqueGlyphIndices["T"] = 52;
			courierObliqueGlyphIndices["U"] = 53;
			courierObliqueGlyphIndices["V"] = 54;
			courierObliqueGlyphIndices["W"] = 55;
			courierObliqueGlyphIndices["X"] = 56;
			courierObliqueGlyphIndices["Y"] = 57;
			courierObliqueGlyphIndices["Z"] = 58;
			courierObliqueGlyphIndices["bracketleft"] = 59;
			courierObliqueGlyphIndices["backslash"] = 60;
			courierObliqueGlyphIndices["bracketright"] = 61;
			courierObliqueGlyphIndices["asciicircum"] = 62;
			courierObliqueGlyphIndices["underscore"] = 63;
			courierObliqueGlyphIndices["grave"] = 64;
			courierObliqueGlyphIndices["a"] = 65;
			courierObliqueGlyphIndices["b"] = 66;
			courierObliqueGlyphIndices["c"] = 67;
			courierObliqueGlyphIndices["d"] = 68;
			courierObliqueGlyphIndices["e"] = 69;
			courierObliqueGlyphIndices["f"] = 70;
			courierObliqueGlyphIndices["g"] = 71;
			courierObliqueGlyphIndices["h"] = 72;
			courierObliqueGlyphIndices["i"] = 73;
			courierObliqueGlyphIndices["j"] = 74;
			courierObliqueGlyphIndices["k"] = 75;
			courierObliqueGlyphIndices["l"] = 76;
			courierObliqueGlyphIndices["m"] = 77;
			courierObliqueGlyphIndices["n"] = 78;
			courierObliqueGlyphIndices["o"] = 79;
			courierObliqueGlyphIndices["p"] = 80;
			courierObliqueGlyphIndices["q"] = 81;
			courierObliqueGlyphIndices["r"] = 82;
			courierObliqueGlyphIndices["s"] = 83;
			courierObliqueGlyphIndices["t"] = 84;
			courierObliqueGlyphIndices["u"] = 85;
			courierObliqueGlyphIndices["v"] = 86;
			courierObliqueGlyphIndices["w"] = 87;
			courierObliqueGlyphIndices["x"] = 88;
			courierObliqueGlyphIndices["y"] = 89;
			courierObliqueGlyphIndices["z"] = 90;
			courierObliqueGlyphIndices["braceleft"] = 91;
			courierObliqueGlyphIndices["bar"] = 92;
			courierObliqueGlyphIndices["braceright"] = 93;
			courierObliqueGlyphIndices["asciitilde"] = 94;
			courierObliqueGlyphIndices["bullet"] = 95;
			courierObliqueGlyphIndices["Euro"] = 96;
			// As in the Helvetica table, only the last assignment to a key survives, so "bullet"
			// ends at 125 and "hyphen" at 140.
			courierObliqueGlyphIndices["bullet"] = 97;
			courierObliqueGlyphIndices["quotesinglbase"] = 98;
			courierObliqueGlyphIndices["florin"] = 99;
			courierObliqueGlyphIndices["quotedblbase"] = 100;
			courierObliqueGlyphIndices["ellipsis"] = 101;
			courierObliqueGlyphIndices["dagger"] = 102;
			courierObliqueGlyphIndices["daggerdbl"] = 103;
			courierObliqueGlyphIndices["circumflex"] = 104;
			courierObliqueGlyphIndices["perthousand"] = 105;
			courierObliqueGlyphIndices["Scaron"] = 106;
			courierObliqueGlyphIndices["guilsinglleft"] = 107;
			courierObliqueGlyphIndices["OE"] = 108;
			courierObliqueGlyphIndices["bullet"] = 109;
			courierObliqueGlyphIndices["Zcaron"] = 110;
			courierObliqueGlyphIndices["bullet"] = 111;
			courierObliqueGlyphIndices["bullet"] = 112;
			courierObliqueGlyphIndices["quoteleft"] = 113;
			courierObliqueGlyphIndices["quoteright"] = 114;
			courierObliqueGlyphIndices["quotedblleft"] = 115;
			courierObliqueGlyphIndices["quotedblright"] = 116;
			courierObliqueGlyphIndices["bullet"] = 117;
			courierObliqueGlyphIndices["endash"] = 118;
			courierObliqueGlyphIndices["emdash"] = 119;
			courierObliqueGlyphIndices["tilde"] = 120;
			courierObliqueGlyphIndices["trademark"] = 121;
			courierObliqueGlyphIndices["scaron"] = 122;
			courierObliqueGlyphIndices["guilsinglright"] = 123;
			courierObliqueGlyphIndices["oe"] = 124;
			courierObliqueGlyphIndices["bullet"] = 125;
			courierObliqueGlyphIndices["zcaron"] = 126;
			courierObliqueGlyphIndices["Ydieresis"] = 127;
			// The same shift from code minus 32 to code minus 33 happens here after "Ydieresis",
			// so "exclamdown" at 128 stands for code 161.
			courierObliqueGlyphIndices["exclamdown"] = 128;
			courierObliqueGlyphIndices["cent"] = 129;
			courierObliqueGlyphIndices["sterling"] = 130;
			courierObliqueGlyphIndices["currency"] = 131;
			courierObliqueGlyphIndices["yen"] = 132;
			courierObliqueGlyphIndices["brokenbar"] = 133;
			courierObliqueGlyphIndices["section"] = 134;
			courierObliqueGlyphIndices["dieresis"] = 135;
			courierObliqueGlyphIndices["copyright"] = 136;
			courierObliqueGlyphIndices["ordfeminine"] = 137;
			courierObliqueGlyphIndices["guillemotleft"] = 138;
			courierObliqueGlyphIndices["logicalnot"] = 139;
			courierObliqueGlyphIndices["hyphen"] = 140;
			courierObliqueGlyphIndices["registered"] = 141;
			courierObliqueGlyphIndices["macron"] = 142;
			courierObliqueGlyphIndices["degree"] = 143;
			courierObliqueGlyphIndices["plusminus"] = 144;
			courierObliqueGlyphIndices["twosuperior"] = 145;
			courierObliqueGlyphIndices["threesuperior"] = 146;
			courierObliqueGlyphIndices["acute"] = 147;
			courierObliqueGlyphIndices["mu"] = 148;
			courierObliqueGlyphIndices["paragraph"] = 149;
			courierObliqueGlyphIndices["periodcentered"] = 150;
			courierObliqueGlyphIndices["cedilla"] = 151;
			courierObliqueGlyphIndices["onesuperior"] = 152;
			courierObliqueGlyphIndices["ordmasculine"] = 153;
			courierObliqueGlyphIndices["guillemotright"] = 154;
			courierObliqueGlyphIndices["onequarter"] = 155;
			courierObliqueGlyphIndices["onehalf"] = 156;
			courierObliqueGlyphIndices["threequarters"] = 157;
			courierObliqueGlyphIndices["questiondown"] = 158;
			courierObliqueGlyphIndices["Agrave"] = 159;
			courierObliqueGlyphIndices["Aacute"] = 160;
			courierObliqueGlyphIndices["Acircumflex"] = 161;
			courierObliqueGlyphIndices["Atilde"] = 162;
			courierObliqueGlyphIndices["Adieresis"] = 163;
			courierObliqueGlyphIndices["Aring"] = 164;
			courierObliqueGlyphIndices["AE"] = 165;
			courierObliqueGlyphIndices["Ccedilla"] = 166;
			courierObliqueGlyphIndices["Egrave"] = 167;
			courierObliqueGlyphIndices["Eacute"] = 168;
			courierObliqueGlyphIndices["Ecircumflex"] = 169;
			courierObliqueGlyphIndices["Edieresis"] = 170;
			courierObliqueGlyphIndices["Igrave"] = 171;
			courierObliqueGlyphIndices["Iacute"] = 172;
			courierObliqueGlyphIndices["Icircumflex"] = 173;
			courierObliqueGlyphIndices["Idieresis"] = 174;
			courierObliqueGlyphIndices["Eth"] = 175;
			courierObliqueGlyphIndices["Ntilde"] = 176;
			courierObliqueGlyphIndices["Ograve"] = 177;
			courierObliqueGlyphIndices["Oacute"] = 178;
			courierObliqueGlyphIndices["Ocircumflex"] = 179;
			courierObliqueGlyphIndices["Otilde"] = 180;
			courierObliqueGlyphIndices["Odieresis"] = 181;
			courierObliqueGlyphIndices["multiply"] = 182;
			courierObliqueGlyphIndices["Oslash"] = 183;
			courierObliqueGlyphIndices["Ugrave"] = 184;
			courierObliqueGlyphIndices["Uacute"] = 185;
			courierObliqueGlyphIndices["Ucircumflex"] = 186;
			courierObliqueGlyphIndices["Udieresis"] = 187;
			courierObliqueGlyphIndices["Yacute"] = 188;
			courierObliqueGlyphIndices["Thorn"] = 189;
			courierObliqueGlyphIndices["germandbls"] = 190;
			courierObliqueGlyphIndices["agrave"] = 191;
			courierObliqueGlyphIndices["aacute"] = 192;
			courierObliqueGlyphIndices["acircumflex"] = 193;
			courierObliqueGlyphIndices["atilde"] = 194;
			courierObliqueGlyphIndices["adieresis"] = 195;
			courierObliqueGlyphIndices["aring"] = 196;
			courierObliqueGlyphIndices["ae"] = 197;
			courierObliqueGlyphIndices["ccedilla"] = 198;
			courierObliqueGlyphIndices["egrave"] = 199;
			courierObliqueGlyphIndices["eacute"] = 200;
			courierObliqueGlyphIndices["ecircumflex"] = 201;
			courierObliqueGlyphIndices["edieresis"] = 202;
			courierObliqueGlyphIndices["igrave"] = 203;
			courierObliqueGlyphIndices["iacute"] = 204;
			courierObliqueGlyphIndices["icircumflex"] = 205;
			courierObliqueGlyphIndices["idieresis"] = 206;
			courierObliqueGlyphIndices["eth"] = 207;
			courierObliqueGlyphIndices["ntilde"] = 208;
			courierObliqueGlyphIndices["ograve"] = 209;
			courierObliqueGlyphIndices["oacute"] = 210;
			courierObliqueGlyphIndices["ocircumflex"] = 211;
			courierObliqueGlyphIndices["otilde"] = 212;
			courierObliqueGlyphIndices["odieresis"] = 213;
			courierObliqueGlyphIndices["divide"] = 214;
			courierObliqueGlyphIndices["oslash"] = 215;
			courierObliqueGlyphIndices["ugrave"] = 216;
			courierObliqueGlyphIndices["uacute"] = 217;
			courierObliqueGlyphIndices["ucircumflex"] = 218;
			courierObliqueGlyphIndices["udieresis"] = 219;
			courierObliqueGlyphIndices["yacute"] = 220;
			courierObliqueGlyphIndices["thorn"] = 221;
			// The table stops at "ydieresis" with no "minus" entry. In GetStandard14Widths, a code
			// named "minus" therefore gets width 0 under Courier-Oblique, while Helvetica gives it
			// helveticaWidths[223].
			courierObliqueGlyphIndices["ydieresis"] = 222;
		}
	}
}
