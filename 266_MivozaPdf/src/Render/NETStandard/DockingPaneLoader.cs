/*
 * Turns PDF font dictionaries into SolutionContext objects that pair a loaded font program with
 * the tables needed to draw text: a code-to-glyph array, an encoding CMap and width runs. There
 * are three entry points. One handles non-composite fonts, one handles Type0 fonts through their
 * first descendant CIDFont, and one handles Type3 fonts. Simple and CID fonts both go through
 * LoadFromDescriptor, which picks a program from forced substitution, the embedded FontFile
 * stream, name or default substitution, or a built-in standard font. BuildEncoding and LoadWidths
 * read the loaded program's FontReader, so they must run after a program is loaded. The
 * substitution object's LoadedFonts dictionary is shared across calls and caches loaded contexts
 * by key.
 */
using PdfFontSubstitution = Mivoza.Pdf.Render.NetStandard.PdfFontSubstitution;
using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Fonts.Otf;
using Mivoza.Pdf.Rendering;
using Mivoza.Pdf.Services;

namespace Mivoza.Pdf.Render.NETStandard
{
	/// <summary>
	/// Stateless holder of static loading routines; every piece of state lives in the
	/// SolutionContext being filled or in the caller's substitution object.
	/// </summary>
	class DockingPaneLoader
	{
		internal static SolutionContext LoadSimpleFont(PdfCosDictionary fontDictionary, PdfFontSubstitution substitution)
		{
			// font name
			string fontName = fontDictionary.GetKeyValueAsString(PdfNames.BaseFont,
				"");

			string subtype = fontDictionary.GetKeyValueAsString(PdfNames.Subtype, "");
			// True when Encoding is missing or is a name rather than a dictionary. It is passed to
			// LoadStandardFont as useBuiltInEncoding, so a standard font then keeps its own
			// built-in encoding.
			bool embeddedEncoding = ((fontDictionary[PdfNames.Encoding]) as PdfCosDictionary) == null;

			SolutionContext menuInfo = new SolutionContext();

			// get font descriptor
			PdfCosDictionary fontDescriptor = (fontDictionary[PdfNames.FontDescriptor]) as PdfCosDictionary;
			if (fontDescriptor != null)
			{
				// get font from font descriptor
				LoadFromDescriptor(menuInfo, fontDescriptor, fontName, subtype, false, substitution);
			}
		    else 
		    {
                // ZapfDingbats always uses its built-in encoding, even when the dictionary
                // supplies an Encoding dictionary.
                if (fontName == "/ZapfDingbats")
                {
                    embeddedEncoding = true;
                } 
				LoadStandardFont(menuInfo, fontName, false, embeddedEncoding);
			}

			// A font whose program could not be read yields null rather than a partly built
			// context, because BuildEncoding and LoadWidths below both dereference FontReader.
			if (menuInfo.FontProgram.FontReader == null)
				return null;

			// Encoding must be built before widths: when there is no Widths array, LoadWidths
			// looks up standard metrics by the glyph names that BuildEncoding stores in
			// BuildBitmap.
			BuildEncoding(menuInfo, fontDictionary);

			LoadWidths(menuInfo, fontDictionary);

			return menuInfo;
		}

		internal static SolutionContext LoadType0Font(PdfCosDictionary fontDictionary, PdfFontSubstitution substitution)
		{
			//Type0 Font Dictionary 
			PdfCosArray descendantFonts = (fontDictionary[PdfNames.DescendantFonts]) as PdfCosArray;
			// Only the first DescendantFonts entry is used; a missing or empty array makes the
			// whole Type0 font unloadable.
			if (descendantFonts == null || descendantFonts.Length == 0)
				return null;

			//CIDFont Dictionary
			PdfCosDictionary cidFont = (descendantFonts[0]) as PdfCosDictionary;
			if (cidFont == null)
				return null;
			string fontSubtype = cidFont.GetKeyValueAsString(PdfNames.Subtype,
				"");
			// Only the two CIDFont subtypes are accepted; any other subtype returns null.
			if (fontSubtype != "/CIDFontType0" && fontSubtype != "/CIDFontType2")
				return null;

			//CMap
			PdfCosObject cmap = fontDictionary[PdfNames.Encoding];

			//ToUnicode
			PdfCosStream toUnicode = (fontDictionary[PdfNames.ToUnicode]) as PdfCosStream;

			//BaseFont
			string type0BaseFont = fontDictionary.GetKeyValueAsString(PdfNames.BaseFont,
				"");
			string cidBaseFont = cidFont.GetKeyValueAsString(PdfNames.BaseFont, "");

			// Copies the Type0 BaseFont into the descendant dictionary itself, which changes the
			// document object. LoadCidFont then looks the font up, and keys substitution, by the
			// Type0 name.
			if (type0BaseFont != cidBaseFont)
			{
				cidFont[PdfNames.BaseFont] = new PdfCosName(type0BaseFont);
			}

			// finally try to resolve embedded font
			return LoadCidFont(cidFont, cmap, toUnicode, substitution);
		}

		/// <summary>
		/// Fills metrics from the descriptor, then loads a program into font. The search order is:
		/// forced default substitution, forced per-name substitution, the embedded stream, per-name
		/// mapping, default mapping, and finally a standard or substitute font. isCidFont blocks
		/// the standard-14 route and the Courier fallback at the end.
		/// </summary>
		static void LoadFromDescriptor(SolutionContext font, PdfCosDictionary fontDescriptor, string fontName, string subtype, bool isCidFont, PdfFontSubstitution substitution)
		{
			string fileName = fontName;
			// When BaseFont is absent, the descriptor's FontName is used for the program name and
			// the standard-14 test. The substitution keys below still use fontName, which stays
			// empty in that case.
			if (fileName == "")
				fileName = fontDescriptor.GetKeyValueAsString(PdfNames.FontName, "");


			// Missing descriptor entries default to 0. The Flags value later decides symbolic
			// handling in BuildEncoding, and MissingWidth becomes the default width in LoadWidths.
			font.Flags = (int)fontDescriptor.GetKeyValueAsNumber(PdfNames.Flags, 0);
			font.ItalicAngle = fontDescriptor.GetKeyValueAsNumber(PdfNames.ItalicAngle,
				0);
			font.Ascent = fontDescriptor.GetKeyValueAsNumber(PdfNames.Ascent, 0);
			font.Descent = fontDescriptor.GetKeyValueAsNumber(PdfNames.Descent,
				0);
			font.CapHeight = fontDescriptor.GetKeyValueAsNumber(PdfNames.CapHeight, 0);
			font.XHeight = fontDescriptor.GetKeyValueAsNumber(PdfNames.XHeight,
				0);
			font.MissingWidth = fontDescriptor.GetKeyValueAsNumber(PdfNames.MissingWidth,
				0);


			PdfCosStream fontFile = (fontDescriptor[PdfNames.FontFile]) as PdfCosStream;
			PdfCosStream fontFile2 = (fontDescriptor[PdfNames.FontFile2]) as PdfCosStream;
			PdfCosStream fontFile3 = (fontDescriptor[PdfNames.FontFile3]) as PdfCosStream;

			// When more than one embedded stream is present, FontFile wins over FontFile2, which
			// wins over FontFile3.
			PdfCosStream activeValue = fontFile != null ? fontFile : (fontFile2 != null ? fontFile2 : fontFile3);

            font.IsEmbedded = activeValue != null;

            // Every substitution branch follows one pattern. The first font to need a key loads
            // the mapped entry and is stored whole in LoadedFonts. Later fonts with the same key
            // only borrow its FontProgram, and IsEmbedded is cleared because the program is not
            // the document's own.
            if (substitution != null)
            {
                // A forced default mapping overrides everything, embedded programs included, so
                // all fonts with a descriptor share one program.
                if (substitution.Mappings.ContainsKey("/Default;forcesubstitution"))
                {
                    if (!substitution.LoadedFonts.ContainsKey("/Default;forcesubstitution"))
                    {
                        // Six arguments select the Stream overload with handlerLength false, so
                        // the loaded program is not marked as embedded.
                        bool done = LoadEmbeddedFont(font, fileName, subtype, substitution.Mappings["/Default;forcesubstitution"], false, isCidFont);
                        substitution.LoadedFonts["/Default;forcesubstitution"] = font;
                    }

                    font.FontProgram = substitution.LoadedFonts["/Default;forcesubstitution"].FontProgram;
                    font.IsEmbedded = false;
                }
                else if (substitution.Mappings.ContainsKey(fontName + ";forcesubstitution"))
                {
                    if (!substitution.LoadedFonts.ContainsKey(fontName + ";forcesubstitution"))
                    {
                        bool done = LoadEmbeddedFont(font, fileName, subtype, substitution.Mappings[fontName + ";forcesubstitution"], false, isCidFont);
                        substitution.LoadedFonts[fontName + ";forcesubstitution"] = font;
                    }

                    font.FontProgram = substitution.LoadedFonts[fontName + ";forcesubstitution"].FontProgram;
                    font.IsEmbedded = false;
                }
                else if (activeValue != null)
                {
                    LoadEmbeddedFont(font, fileName, subtype, activeValue, isCidFont);
                }
                else if (substitution.Mappings.ContainsKey(fontName))
                {
                    if (!substitution.LoadedFonts.ContainsKey(fontName))
                    {
                        LoadEmbeddedFont(font, fileName, subtype, substitution.Mappings[fontName], false, isCidFont);
                        substitution.LoadedFonts[fontName] = font;
                    }

                    font.FontProgram = substitution.LoadedFonts[fontName].FontProgram;
                    font.IsEmbedded = false;
                }
                else if (substitution.Mappings.ContainsKey("/Default"))
                {
                    if (!substitution.LoadedFonts.ContainsKey("/Default"))
                    {
                        LoadEmbeddedFont(font, fileName, subtype, substitution.Mappings["/Default"], false, isCidFont);
                        substitution.LoadedFonts["/Default"] = font;
                    }

                    font.FontProgram = substitution.LoadedFonts["/Default"].FontProgram;
                    font.IsEmbedded = false;
                }
                else
                {
                    // Fonts whose name is recognized here, unless they are TrueType, are loaded
                    // through LoadStandardFont. This path does not run for CID fonts.
                    if (!isCidFont && DatabaseOptions.IsStandard14Font(fileName) && subtype != "/TrueType")
                        LoadStandardFont(font, fontName, true, false);
                    else
                        LoadSubstituteFont(font, fontName, subtype, true, isCidFont);
                }
            }
            else if (activeValue != null)
            {
                // Without a substitution object, only the embedded stream, a standard font or a
                // loader-chosen substitute is tried.
                LoadEmbeddedFont(font, fileName, subtype, activeValue, isCidFont);
            }
            else
            {
                if (!isCidFont && DatabaseOptions.IsStandard14Font(fileName) && subtype != "/TrueType")
                    LoadStandardFont(font, fontName, true, false);
                else
                    LoadSubstituteFont(font, fontName, subtype, true, isCidFont);
            }

			// For simple fonts with no readable program, /CourierNew is loaded as a last resort.
			// CID fonts are left as they are, and LoadCidFont then returns null.
			if (font.FontProgram == null || font.FontProgram.FontReader == null)
			{
				if (!isCidFont)
					LoadStandardFont(font, "/CourierNew", false, false);
			}
		}

		/// <summary>
		/// Loads a named built-in font with no stream and marks it non-embedded. Flags are replaced
		/// by the reader's BatchBuildServer value, so that value, not the descriptor's Flags,
		/// decides later symbolic handling.
		/// </summary>
		static void LoadStandardFont(SolutionContext font, string fontName, bool activeSyncObject, bool useBuiltInEncoding)
		{
			font.IsEmbedded = false;
			font.FontProgram = DiskToken.Load(null, "", fontName, 0, true,
				false, useBuiltInEncoding);

			if (font.FontProgram.FontReader != null)
				font.Flags = font.FontProgram.FontReader.BatchBuildServer;
		}

		/// <summary>
		/// Asks the loader for a substitute by name, subtype and CID-ness, with no stream supplied.
		/// </summary>
		static void LoadSubstituteFont(SolutionContext font, string fontName, string subtype, bool previousValues, bool isCidFont)
		{
			font.IsEmbedded = false;
			font.FontProgram = DiskToken.Load(null,
				subtype, fontName, 0, true, isCidFont, false);
		}

		/// <summary>
		/// Reads the embedded stream's own Subtype, if present, in place of the font subtype. The
		/// decoded data is then always loaded as embedded (true), and handlerLength is forwarded as
		/// the loader's sixth argument; callers pass isCidFont there.
		/// </summary>
		static bool LoadEmbeddedFont(SolutionContext font, string fontName, string subtype,
			PdfCosStream stream, bool handlerLength)
		{
			subtype = stream.GetKeyValueAsString(PdfNames.Subtype, subtype);

			Stream ro = stream.DecodedStream;
			return LoadEmbeddedFont(font, fontName, subtype, ro, true, handlerLength);
		}

		static bool LoadEmbeddedFont(SolutionContext font, string fontName, string subtype, Stream stream,
			bool handlerLength, bool outputCache)
		{
			// The stream position is saved and restored around the load, so a stream that is
			// loaded again, such as a shared substitution entry, is read from the same place.
			long position = stream.Position;
			font.IsEmbedded = handlerLength;
			font.FontProgram = DiskToken.Load(stream, subtype,
				fontName, 0, true, outputCache, false);
			stream.Position = position;
			// Success means only that a FontProgram object came back; callers check FontReader
			// separately.
			return font.FontProgram != null;
		}

		/// <summary>
		/// Builds the 256-entry code-to-glyph table for a single-byte font and records glyph names
		/// in FontReader.BuildBitmap. It does this in four steps: choose a cmap subtable, derive
		/// glyph names from Encoding, map names to glyphs according to the font kind, then fill in
		/// names for mapped codes that have none.
		/// </summary>
		static void BuildEncoding(SolutionContext font, PdfCosDictionary fontDictionary)
		{
			DomainContext dockingFont = font.FontProgram.FontReader;

			int i;

			// Flag bit 3 (value 4) is the PDF Symbolic flag; for example Flags 32 gives false and
			// Flags 36 gives true.
			bool symbolic = (font.Flags & 4) == 4;

			OtfEncodingRecordTable cmap = null;
			if (dockingFont.EncodingRecords != null)
			{
				if (dockingFont.EncodingRecords.Length != 0)
				{
					// The first encoding record is the default; the loop below may replace it.
					cmap = dockingFont.EncodingRecords[0];
				}
			}

			SymbolStream activeValue = dockingFont.ReplaceAssembly;
			if (dockingFont.EncodingRecords != null)
			{
				// Records are scanned without stopping, so when several match, the last one in
				// record order wins. For example, records (1,0) then (3,1) leave (3,1) selected.
				for (i = 0; i < dockingFont.EncodingRecords.Length; i++)
				{
					OtfEncodingRecordTable map = dockingFont.EncodingRecords[i];
					if (activeValue == SymbolStream.activeWrapper)
					{
						if (map.PlatformID == 7)
						{
							cmap = map;
						}
						else if (map.PlatformID == 3)
						{
							if (map.EncodingID == 1)
							{
								cmap = map;
							}
						}
					}
					else if (activeValue == SymbolStream.addressPosition)
					{
						// For this kind, (1,0) and (3,1) are taken, and (3,0) is considered only
						// for symbolic fonts.
						if (map.PlatformID == 1)
						{
							if (map.EncodingID == 0)
							{
								cmap = map;
								continue;
							}
						}
						if (map.PlatformID == 3)
						{
							if (map.EncodingID == 1)
							{
								cmap = map;
								continue;
							}
						}
						if (symbolic)
						{
							if (map.PlatformID == 3)
							{
								if (map.EncodingID == 0)
								{
									cmap = map;
								}
							}
						}
					}
				}
			}
			if (cmap != null)
			{
				// The chosen subtable is stored on the reader only if one was found; otherwise any
				// earlier BatchBuildClient stays in place.
				dockingFont.BatchBuildClient = cmap;
			}
			int code = 0;
			ushort[] cmap_codes = new ushort[256];
			string[] glyph_names = new string[256];
			PdfCosName cosEncoding = (fontDictionary[PdfNames.Encoding]) as PdfCosName;
			if (cosEncoding != null)
			{
				// A named Encoding selects a whole predefined table, and no Differences are
				// applied.
				glyph_names = AddinDesigner.GetGlyphNames(cosEncoding.Value);
			}
			else
			{
				PdfCosDictionary encoding = (fontDictionary[PdfNames.Encoding]) as PdfCosDictionary;
				if (encoding != null)
				{
					PdfCosName baseEncoding = encoding[PdfNames.BaseEncoding] as PdfCosName;
					if (baseEncoding != null)
					{
						glyph_names = AddinDesigner.GetGlyphNames(baseEncoding.Value);
					}
					else if (!font.IsEmbedded && !symbolic)
					{
						glyph_names = AddinDesigner.GetGlyphNames("/StandardEncoding");
					}
					PdfCosArray differences = encoding[PdfNames.Differences] as PdfCosArray;
					if (differences != null)
					{
						// glyph name can start with a digit,
						// so we rely on type of objects in Differences array
						for (i = 0; i < differences.Length; i++)
						{
							PdfCosNumber num = differences[i] as PdfCosNumber;
							if (num != null)
								code = (int)num.Value;
							PdfCosName name = differences[i] as PdfCosName;
							if (name != null)
							{
								if (code >= 0 && code < glyph_names.Length)
								{
									// Substring(1) drops the leading slash. A bare "/" is skipped
									// without advancing the code, and codes outside 0..255 are
									// ignored.
									if (name.Value.Length > 1)
									{
										glyph_names[code++] = name.Value.Substring(1);
									}
								}
							}
						}
					}
				}
				else
				{
					// An embedded font of this kind with no Encoding entry keeps the names from
					// its own program.
					if (font.IsEmbedded &&
						font.FontProgram.FontReader.ReplaceAssembly == SymbolStream.activeWrapper)
					{
						glyph_names = (font.FontProgram.FontReader as BookmarkInfo).BuildBitmap;
					}
					else if (!font.IsEmbedded && !symbolic)
					{
						glyph_names = AddinDesigner.GetGlyphNames("/StandardEncoding");
					}
					else if (font.FontProgram.FontReader.DeploySelection == "Symbol")
					{
						glyph_names = AddinDesigner.GetGlyphNames("/Symbol");
					}
					else if (font.FontProgram.FontReader.DeploySelection ==
							"ZapfDingbats")
					{
						glyph_names = AddinDesigner.GetGlyphNames("/ZapfDingbats");
					}
				}
			}
			
			// Names are stored on the reader before the first mapping pass, which treats each code
			// itself as the character to look up.
			dockingFont.BuildBitmap = glyph_names;
			for (i = 0; i < 256; i++)
			{
				cmap_codes[i] = (ushort)dockingFont.GetGlyphIndexWithFallbacks(i);
			}
			string subtype = fontDictionary.GetKeyValueAsString(PdfNames.Subtype, "");
			// The PDF subtype overrides the reader's kind that was used for cmap selection. Type1
			// fonts use name lookup unless the reader is a WindowResolver, whose BuildToolbox
			// decides, or a QueueCollection. TrueType uses name lookup only for DatabaseOptions or
			// PluginDictionary readers.
			switch (subtype)
			{
				case "/Type1":
					activeValue = SymbolStream.activeWrapper;
					if (dockingFont is WindowResolver)
						activeValue = (dockingFont as WindowResolver).BuildToolbox;
					if (dockingFont is QueueCollection)
						activeValue = SymbolStream.addressPosition;
					break;
				case "/MMType1":
					activeValue = SymbolStream.activeWrapper;
					if (dockingFont is WindowResolver)
						activeValue = (dockingFont as WindowResolver).BuildToolbox;
					if (dockingFont is QueueCollection)
						activeValue = SymbolStream.addressPosition;
					break;
				case "/TrueType":
					if (dockingFont is DatabaseOptions ||
						dockingFont is PluginDictionary)
						activeValue = SymbolStream.activeWrapper;
					else
						activeValue = SymbolStream.addressPosition;
					break;
				case "/CIDFontType0":
					activeValue = SymbolStream.activeWrapper;
					break;
				case "/CIDFontType2":
					activeValue = SymbolStream.addressPosition;
					break;
			}
			// Name-based kind: each code that has a glyph name is mapped through the font's
			// glyph-name lookup, replacing the first-pass result.
			if (activeValue == SymbolStream.activeWrapper)
			{
				for (i = 0; i < 256; i++)
				{
					if (glyph_names[i] != null)
					{
						cmap_codes[i] = (ushort)dockingFont.GetGlyphIndexByName(glyph_names[i]);
					}
				}
			}
			else if (activeValue == SymbolStream.addressPosition)
			{
				// With a Windows subtable on a non-symbolic font, each name is turned into a
				// Unicode value through the Adobe Glyph List. An unknown name (0) maps the code to
				// glyph 0.
				if (!symbolic && dockingFont.BatchBuildClient != null && dockingFont.BatchBuildClient.PlatformID == 3)
				{
					for (i = 0; i < 256; i++)
					{
						if (glyph_names[i] != null)
						{
							int cp = PdfAdobeGlyphList.LookupGlyphCode(glyph_names[i]);
							if (0 == cp)
								cmap_codes[i] = 0;
							else
								cmap_codes[i] = (ushort)dockingFont.GetGlyphIndexWithFallbacks(cp);
						}
					}
				}
				else if (!symbolic && dockingFont.BatchBuildClient != null && dockingFont.BatchBuildClient.PlatformID == 1)
				{
					// With a Mac subtable, a name's index in the Mac Roman name list is used as
					// the character code. Index 0, or a name not in the list, falls back to lookup
					// by name.
					for (i = 0; i < 256; i++)
					{
						if (glyph_names[i] != null)
						{
							int gl = Array.IndexOf(AddinDesigner.MacRomanGlyphNames, glyph_names[i]);
							if (gl > 0)
							{
								cmap_codes[i] = (ushort)dockingFont.GetGlyphIndexWithFallbacks(gl);
							}
							else
							{
								cmap_codes[i] = (ushort)dockingFont.GetGlyphIndexByName(glyph_names[i]);
							}
						}
					}
				}
				else if (dockingFont.BatchBuildClient == null ||
						 dockingFont.BatchBuildClient.Encoding != PdfFontEncoding.MicrosoftUnicode)
				{
					for (i = 0; i < 256; i++)
					{
						if (glyph_names[i] != null)
						{
							cmap_codes[i] = (ushort)dockingFont.GetGlyphIndexByName(glyph_names[i]);
							if (cmap_codes[i] == 0)
								cmap_codes[i] = (ushort)dockingFont.GetGlyphIndexWithFallbacks(i);
						}
					}

				}
			}

			// create associated glyph names for remaining glyphs - this must be run after
			// all symbol codes are resolved
			for (i = 0; i < 256; i++)
			{
				// Only codes that resolved to a nonzero glyph get a name. The font's own name
				// wins, then the WinAnsi name at the same position, so names follow the final
				// mapping.
				if (cmap_codes[i] != 0)
				{
					if (glyph_names[i] == null)
					{
						// first try to get glyph names from font itself
						if (dockingFont.BuildBitmap != null)
						{
							if (dockingFont.BuildBitmap[i] != null)
							{
								glyph_names[i] = dockingFont.BuildBitmap[i];
								continue;
							}
						}
						glyph_names[i] = AddinDesigner.WinAnsiGlyphNames[i];
					}
				}
			}
			dockingFont.BuildBitmap = glyph_names;

			font.CodeToGlyphIndex = cmap_codes;

			// Simple fonts always read one byte per code through an identity horizontal CMap. A
			// named encoding is kept only as the CMap's Name.
			font.EncodingCMap = FormLayout.CreateIdentity(true, 1);
			if (cosEncoding != null)
				font.EncodingCMap.Name = cosEncoding.Value;
		}

		/// <summary>
		/// Unscaled widths, as used for simple fonts.
		/// </summary>
		static void LoadWidths(SolutionContext font, PdfCosDictionary fontDictionary)
		{
			LoadWidths(font, fontDictionary, 1.0);
		}

		/// <summary>
		/// Produces width runs as triples [firstCode, lastCode, width]. For example, FirstChar 32,
		/// LastChar 34 and Widths [250 333 408] give [32,32,250, 33,33,333, 34,34,408]. widthScale
		/// multiplies each width before truncation to int.
		/// </summary>
		static void LoadWidths(SolutionContext font, PdfCosDictionary fontDictionary, double widthScale)
		{
			// Writes into the existing DefaultWidth array, so that array must already hold at
			// least three items. The else branch replaces it, so MissingWidth takes effect only
			// when a Widths array is present.
			font.DefaultWidth[2] = (ushort)font.MissingWidth;

			PdfCosArray widthsArray = (fontDictionary[PdfNames.Widths]) as PdfCosArray;
			if (widthsArray != null)
			{
				int firstChar = (int)fontDictionary.GetKeyValueAsNumber(PdfNames.FirstChar, 0);
				int lastChar = (int)fontDictionary.GetKeyValueAsNumber(PdfNames.LastChar, 0);
				// A range that is negative, above 255 or reversed collapses to code 0 alone,
				// giving one triple.
				if (firstChar < 0 || lastChar > 255 || firstChar > lastChar)
					firstChar = lastChar = 0;

				int width = 0;
				font.Widths = new int[3 * (lastChar - firstChar + 1)];
				int len = lastChar - firstChar + 1;
				// A Widths array shorter than the range fills only its own length, leaving the
				// remaining triples as zeros.
				if (len > widthsArray.Length) len = widthsArray.Length;
				for (int i = 0; i < len; i++)
				{
					width = (int)(widthsArray.GetElementAsNumber(i) * widthScale);
					font.Widths[3 * i] = (ushort)(i + firstChar);
					font.Widths[3 * i + 1] = (ushort)(i + firstChar);
					font.Widths[3 * i + 2] = width;
				}
			}
			else
			{
				// Without Widths, every code from 0 to 0xffff defaults to 1000, and the runs come
				// from standard-14 metrics looked up by BuildBitmap names, using Helvetica when
				// BaseFont is absent.
				font.DefaultWidth = new int[] { 0, 0xffff, 1000 };
				string baseFont = fontDictionary.GetKeyValueAsString(PdfNames.BaseFont, "");
				if (baseFont == "")
					baseFont = "/Helvetica";

				font.Widths = DatabaseOptions.GetStandard14Widths(baseFont,
				  font.FontProgram.FontReader.BuildBitmap);
			}
		}

		/// <summary>
		/// Builds a composite font in this order: CMap from Encoding, program via
		/// LoadFromDescriptor, CID-to-glyph map or Unicode CMap, writing direction, then W and W2
		/// metrics. A missing descriptor or unreadable program returns null.
		/// </summary>
		static SolutionContext LoadCidFont(PdfCosDictionary cidFont, PdfCosObject encoding,
												   PdfCosStream toUnicode, PdfFontSubstitution substitution)
		{
			SolutionContext menuInfo = new SolutionContext();
			// get font descriptor
			PdfCosDictionary fontDescriptor = (cidFont[PdfNames.FontDescriptor]) as PdfCosDictionary;
			if (fontDescriptor == null)
				return null;

			// Stays empty when CIDSystemInfo is absent, in which case no Unicode CMap is chosen
			// below.
			string registry = "";

			PdfCosDictionary cidSystemInfo = (cidFont[PdfNames.CIDSystemInfo]) as PdfCosDictionary;
			if (cidSystemInfo != null)
			{
				string reg = cidSystemInfo.GetKeyValueAsString(PdfNames.Registry,
					"");
				string ordering = cidSystemInfo.GetKeyValueAsString(PdfNames.Ordering,
					"");
				registry = reg + "-" + ordering;
			}


			PdfCosName cmapName = encoding as PdfCosName;
			if (cmapName != null)
			{
				// Identity-H and Identity-V are two-byte identity CMaps; the first argument
				// selects horizontal or vertical writing.
				if (cmapName.Value == "/Identity-H")
				{
					menuInfo.EncodingCMap = FormLayout.CreateIdentity(true, 2);
				}
				else if (cmapName.Value == "/Identity-V")
				{
					menuInfo.EncodingCMap = FormLayout.CreateIdentity(false, 2);
				}
				else
				{
					menuInfo.EncodingCMap = FormLayout.GetPredefined(cmapName.Value);
				}
			}
			else if (encoding is PdfCosStream)
			{
				PdfCosName enc = ((encoding as PdfCosStream))[PdfNames.CMapName] as PdfCosName;
				if (enc != null)
				{
					// GB-EUC-H is served by the predefined GBK-EUC-H CMap, and DLIdent-H by a
					// two-byte identity CMap.
					if (enc.Value == "/GB-EUC-H")
					{
						menuInfo.EncodingCMap = FormLayout.GetPredefined("/GBK-EUC-H");
					}
					else if (enc.Value == "/DLIdent-H")
					{
						menuInfo.EncodingCMap = FormLayout.CreateIdentity(true, 2);
					}
				}

				// Any other embedded CMap stream is parsed from its contents.
				if (menuInfo.EncodingCMap == null)
				{
					menuInfo.EncodingCMap = FormLayout.Parse(encoding as PdfCosStream);
				}
			}

			string subtype = cidFont.GetKeyValueAsString(PdfNames.Subtype, "");
			LoadFromDescriptor(menuInfo, fontDescriptor,
				cidFont.GetKeyValueAsString(PdfNames.BaseFont,
					""),
				subtype, true, substitution);

			DomainContext font = menuInfo.FontProgram.FontReader;
			if (font == null)
				return null;

			SymbolStream symbolic = font.ReplaceAssembly;

			PdfCosStream cidToGidMap = (cidFont[PdfNames.CIDToGIDMap]) as PdfCosStream;
			// Each CID takes two big-endian bytes, read high byte first because C# evaluates
			// operands left to right; for example, bytes 00 05 map that CID to glyph 5. The table
			// is capped at 65536 entries.
			if (cidToGidMap != null)
			{
				Stream s1 = cidToGidMap.DecodedStream;
				menuInfo.CodeToGlyphIndex = new ushort[Math.Min(s1.Length / 2, 0x10000)];
				for (int i = 0; i < menuInfo.CodeToGlyphIndex.Length; i++)
				{
					menuInfo.CodeToGlyphIndex[i] = (ushort)((s1.ReadByte() << 8) + s1.ReadByte());
				}
			}
			else if (!menuInfo.IsEmbedded)
			{
				// if we are here then it is not integral OpenType font

				font.SelectEncodingTable();

				// Without a CIDToGIDMap, a non-embedded font gets a Unicode CMap only for the five
				// registry-ordering pairs listed; any other pair leaves UnicodeCMap unset.
				switch (registry)
				{
					case "Adobe-CNS1":
						menuInfo.UnicodeCMap = FormLayout.GetPredefined("/Adobe-CNS1-UCS2");
						break;
					case "Adobe-GB1":
						menuInfo.UnicodeCMap = FormLayout.GetPredefined("/Adobe-GB1-UCS2");
						break;
					case "Adobe-Japan1":
						menuInfo.UnicodeCMap = FormLayout.GetPredefined("/Adobe-Japan1-UCS2");
						break;
					case "Adobe-Japan2":
						menuInfo.UnicodeCMap = FormLayout.GetPredefined("/Adobe-Japan2-UCS2");
						break;
					case "Adobe-Korea1":
						menuInfo.UnicodeCMap = FormLayout.GetPredefined("/Adobe-Korea1-UCS2");
						break;
				}
			}
			// This dereferences EncodingCMap, which is set only when Encoding is a name or a
			// stream.
			menuInfo.Horizontal = menuInfo.EncodingCMap.Horizontal;

			//9. For CIDFontType2 fonts, the CIDToGIDMap entry in the CIDFont dictionary shall be 
			//examined
			if (symbolic == SymbolStream.addressPosition || symbolic == SymbolStream.activeSyncObject)
			{
				// for true type CID keyed fonts we should read CIDToGIDMap
				PdfCosStream map = (cidFont[PdfNames.CIDToGIDMap]) as PdfCosStream;
				// For these reader kinds the map is decoded again with PdfNumberReader, replacing
				// the array built above.
				if (map != null)
				{
					byte[] data = new byte[64];
					Stream s1 = map.DecodedStream;
					menuInfo.CodeToGlyphIndex = new ushort[Math.Min(s1.Length / 2, 0x10000)];
					for (int i = 0; i < menuInfo.CodeToGlyphIndex.Length; i++)
					{
						menuInfo.CodeToGlyphIndex[i] = PdfNumberReader.ReadUShort(s1, data);
					}
				}
			}

			// get Dw  i.e. default width
			ushort DW = (ushort)cidFont.GetKeyValueAsNumber(PdfNames.DW, 1000);
			// The default triple covers CIDs 0 to 0xffff with DW, which is 1000 when absent.
			menuInfo.DefaultWidth = new int[] { 0, 0xffff, DW };

			// W is turned into sorted triples [firstCID, lastCID, width]. "c [w1 w2 ...]" gives
			// one triple per CID, and "cfirst clast w" gives one triple. For example, [1 [500 600]
			// 10 20 1000] gives [1,1,500, 2,2,600, 10,20,1000].
			PdfCosArray widthsArray = (cidFont[PdfNames.W]) as PdfCosArray;
			if (widthsArray != null)
			{
				int i, code, cid, widths;
				PdfCosArray array = null;
				List<int> widthsList = new List<int>();

				int j = 0;
				int wlen = widthsArray.Length;
				for (int pos = 0; pos < wlen;)
				{
					// An incomplete trailing entry stops parsing, and triples already collected
					// are kept.
					if (pos + 1 >= wlen)
						break;
					cid = (ushort)widthsArray.GetElementAsNumber(pos);
					array = widthsArray[pos + 1] as PdfCosArray;

					// efficient way to insert values in sorted list
					j = widthsList.Count;
					// Scans triples backwards from the end and inserts the new run after the last
					// one whose start is at or below cid, so out-of-order input still ends up
					// sorted.
					for (i = widthsList.Count - 3; i >= 0; i -= 3)
					{
						if (cid >= widthsList[i])
							break;
						j = i;
					}

					if (array != null)
					{
						int len = array.Length;
						for (i = 0; i < len; i++)
						{
							widths = (int)array.GetElementAsNumber(i);
							widthsList.Insert(j++, (ushort)(cid + i));
							widthsList.Insert(j++, (ushort)(cid + i));
							widthsList.Insert(j++, widths);
						}
						pos += 2;
					}
					else
					{
						if (pos + 2 >= wlen)
							break;
						code = (int)widthsArray.GetElementAsNumber(pos + 1);
						widths = (int)widthsArray.GetElementAsNumber(pos + 2);

						widthsList.Insert(j++, cid);
						widthsList.Insert(j++, code);
						widthsList.Insert(j++, widths);
						pos += 3;
					}
				}

				// A leading [0,0,0] triple is added whenever the first run does not start at CID
				// 0.
				if (widthsList.Count > 0 && widthsList[0] != 0)
				{
					widthsList.InsertRange(0, new int[] { 0, 0, 0 });
				}
				menuInfo.Widths = widthsList.ToArray();
			}

			// get W2
			PdfCosArray widths2 = (cidFont[PdfNames.W2]) as PdfCosArray;
			// W2 is turned into sorted five-tuples [firstCID, lastCID, w1y, vx, vy]. The array
			// form reads groups of three per CID and ignores leftover elements; the range form
			// reads cfirst clast w1y vx vy.
			if (widths2 != null)
			{
				int j = 0;
				int i, code, cid, widths, vx, vy;
				PdfCosArray array = null;
				List<int> widthsList = new List<int>();

				int wlen = widths2.Length;
				for (int pos = 0; pos < wlen;)
				{
					if (pos + 1 >= wlen)
						break;
					cid = (ushort)widths2.GetElementAsNumber(pos);
					array = widths2[pos + 1] as PdfCosArray;

					// efficient way to insert values in sorted list
					j = widthsList.Count;
					// Same backward insertion search as for W, stepping five values at a time.
					for (i = widthsList.Count - 5; i >= 0; i -= 5)
					{
						if (cid >= widthsList[i])
							break;
						j = i;
					}

					if (array != null)
					{
						int arrlen = array.Length / 3;
						for (int c = 0; c < arrlen; c++)
						{
							code = (int)array.GetElementAsNumber(3 * c);
							vx = (int)array.GetElementAsNumber(3 * c + 1);
							vy = (int)array.GetElementAsNumber(3 * c + 2);
							widthsList.Insert(j++, (ushort)(cid + c));
							widthsList.Insert(j++, (ushort)(cid + c));
							widthsList.Insert(j++, code);
							widthsList.Insert(j++, vx);
							widthsList.Insert(j++, vy);
						}
						pos += 2;
					}
					else
					{
						if (pos + 4 >= wlen)
							break;
						widths = (int)widths2.GetElementAsNumber(pos + 1);
						code = (int)widths2.GetElementAsNumber(pos + 2);
						vx = (int)widths2.GetElementAsNumber(pos + 3);
						vy = (int)widths2.GetElementAsNumber(pos + 4);

						widthsList.Insert(j++, cid);
						widthsList.Insert(j++, widths);
						widthsList.Insert(j++, code);
						widthsList.Insert(j++, vx);
						widthsList.Insert(j++, vy);
						pos += 5;
					}
				}

				// A leading tuple of five zeros is added whenever the first run does not start at
				// CID 0.
				if (widthsList.Count > 0 && widthsList[0] != 0)
				{
					widthsList.InsertRange(0, new int[] { 0, 0, 0, 0, 0 });
				}
				menuInfo.VerticalMetrics = widthsList.ToArray();
			}
			return menuInfo;
		}


		/// <summary>
		/// Type3 glyphs are content streams rather than a font file. The loader is asked for a
		/// /Type3 program with no stream, and its reader is used as an EmulatorLoader to receive
		/// the matrix, bounding box and CharProcs.
		/// </summary>
		internal static SolutionContext LoadType3Font(PdfCosDictionary fontDictionary)
		{
			// try to get BaseFont name
			string baseFont = fontDictionary.GetKeyValueAsString(PdfNames.BaseFont, "");

			// create font instance which wraps embedded Type3 font program
			SolutionContext menuInfo = new SolutionContext
			{
				FontProgram = DiskToken.Load(null, "/Type3", "", 0, false,
					false, false)
			};

			EmulatorLoader type3Font = (menuInfo.FontProgram.FontReader as EmulatorLoader);

			PdfCosArray fontMatrix = (fontDictionary[PdfNames.FontMatrix]) as PdfCosArray;
			if (fontMatrix != null)
			{
				// A FontMatrix or FontBBox entry is used only when it has exactly six or four
				// elements respectively; otherwise the reader's existing values stay.
				if (fontMatrix.Length == 6)
				{
					double[] mx = AssistantToken.SortCommand(fontMatrix);
					type3Font.FontMatrix = new PdfMatrix(mx[0], mx[1], mx[2], mx[3], mx[4], mx[5]);
				}
			}

			// get font bounding box
			PdfCosArray fontBBox = (fontDictionary[PdfNames.FontBBox]) as PdfCosArray;
			if (fontBBox != null)
			{
				if (fontBBox.Length == 4)
				{
					type3Font.FontBBox = AssistantToken.SortCommand(fontBBox);
				}
			}

			// transform font bounding box with font matrix to get it in the text space
			type3Font.FontBBox = type3Font.FontMatrix.TransformRectangle(type3Font.FontBBox[0], type3Font.FontBBox[1],
				type3Font.FontBBox[2], type3Font.FontBBox[3]);

			// create symbol to glyph code mapping
			BuildEncoding(menuInfo, fontDictionary);
			// Widths are in glyph space, so they are scaled by M11 times 1000. For example, M11
			// 0.001 leaves them unchanged, while M11 0.01 turns a width of 50 into 500.
			LoadWidths(menuInfo, fontDictionary, type3Font.FontMatrix.M11 * 1000);

			PdfCosDictionary charProcs =
				(fontDictionary[PdfNames.CharProcs]) as PdfCosDictionary;
			if (charProcs != null)
			{
				// Glyph procedures are attached last, after the encoding has assigned glyph names
				// to codes.
				type3Font.LoadGlyphStreams(charProcs);
			}

			return menuInfo;
		}
	}
}
