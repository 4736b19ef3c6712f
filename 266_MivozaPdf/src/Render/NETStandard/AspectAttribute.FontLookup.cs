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
		/// Returns the record array built by SplitPath, so it reflects the last family loaded.
		/// </summary>
		internal override OtfEncodingRecordTable[] ShowSolution
		{
			get
			{
				return generatorID;
			}
		}

		internal void SplitPath(string captionHandle)
		{
			// The first character is dropped as the leading slash of a PDF name, so an empty
			// string throws. ViewStore then turns aliases into a family name and falls back to
			// Helvetica.
			captionHandle = ViewStore(captionHandle.Substring(1));

			if (captionHandle == "Helvetica")
			{
                optionsCollection = nodeAvailable;
                idInstance = messageInitialized;
            }
			else if (captionHandle == "Helvetica-Bold")
			{
				optionsCollection = activePropStore;
				idInstance = wrapperID;
			}
			else if (captionHandle == "Helvetica-BoldOblique")
			{
				optionsCollection = parentLog;
				idInstance = variableCount;
			}
			else if (captionHandle == "Helvetica-Oblique")
			{
				optionsCollection = sessionHandle;
				idInstance = previousCancel;
			}
			else if (captionHandle == "Courier")
			{
				optionsCollection = managerHandle;
				idInstance = nameToken;
			}
			else if (captionHandle == "Courier-Bold")
			{
				optionsCollection = colorCollection;
				idInstance = urlPosition;
			}
			else if (captionHandle == "Courier-BoldOblique")
			{
				optionsCollection = variableList;
				idInstance = lastUserData;
			}
			else if (captionHandle == "Courier-Oblique")
			{
				optionsCollection = previousOptions;
				idInstance = activeFilter;
			}
			else if (captionHandle == "Times-Roman")
			{
				optionsCollection = parentTimer;
				idInstance = windowPosition;
			}
			else if (captionHandle == "Times-Bold")
			{
				optionsCollection = nodeCollection;
				idInstance = filterHandle;
			}
			else if (captionHandle == "Times-BoldItalic")
			{
				optionsCollection = versionCollection;
				idInstance = firstPath;
			}
			else if (captionHandle == "Times-Italic")
			{
				optionsCollection = windowLength;
				idInstance = lastReason;
			}
			else if (captionHandle == "Symbol")
			{
				optionsCollection = variableCache;
				idInstance = rootOutput;
				// Symbol and ZapfDingbats are the only families that also set EnableMemory and
				// NavigateDomain. The other twelve leave both as they were.
				EnableMemory = 4;
				NavigateDomain = "Symbol";
			}
			else if (captionHandle == "ZapfDingbats")
			{
				optionsCollection = previousFilter;
				idInstance = nextLine;
				EnableMemory = 4;
				NavigateDomain = "ZapfDingbats";
			}

			// Whichever family was chosen, the box and a single encoding record are rebuilt on
			// every call.
			logMap = new BoundingBox(0, 0, 1, 1);
			generatorID = new OtfEncodingRecordTable[1];
			OtfEncodingRecordTable encoding = new OtfEncodingRecordTable();
			// Platform 3 with encoding 1 is the Windows Unicode BMP cmap pairing in OpenType.
			// ShowSolution and syncObjectToken both refer to this one record.
			encoding.PlatformID = 3;
			encoding.EncodingID = 1;
			encoding.Encoding = PdfFontEncoding.Unicode;
			generatorID[0] = encoding;
			syncObjectToken = encoding;
		}

		internal override int NavigateOptions(int captionHandle)
		{
			// Maps the Unicode typographic quotes and the en dash to their Windows-1252 codes 145
			// to 150; for example, 8216 becomes 145. 8218, 8219 and every other value pass through
			// unchanged.
			switch (captionHandle)
			{
				case 8216:
					captionHandle = 145; break; //quoteleft
				case 8217:
					captionHandle = 146; break; //quoteright
				case 8220:
					captionHandle = 147; break; //quotedblleft
				case 8221:
					captionHandle = 148; break; //quotedblright
				case 8211:
					captionHandle = 150; break; //endash;
				case 8218:
					break; //quotesinglbase
				case 8219:
					break; //quotereversed
			}

			return captionHandle;
		}

		protected override GlyphDefinition OpenStub(int captionHandle)
		{
			// A new AssemblyStack bound to this font is built on every call.
			AssemblyStack state = new AssemblyStack(this);
			return state.GetGlyph(captionHandle);
		}

		internal byte[] InsertStream(int captionHandle)
		{
			byte[] glyphBuffer = null;
			// Codes 256 and above return null, and a negative code throws on the array index.
			// optionsCollection and idInstance hold the family chosen by the last SplitPath call.
			if (captionHandle < 256)
			{
				string glyphName = null;
				glyphName = pathToken[captionHandle];
				// Null is also returned for a code with no glyph name, or with a name absent from
				// the family table.
				if (glyphName != null)
				{
					int index = 0;
					if (optionsCollection.TryGetValue(glyphName, out index))
					{
						glyphBuffer = idInstance[index];
					}
				}
			}

			return glyphBuffer;
		}

		internal override int CleanWindow(string captionHandle)
		{
			int code = 0;

			// The first match wins. A name not in pathToken also yields 0, which cannot be told
			// apart from a real match at code 0.
			for (int i = 0; i < pathToken.Length; i++)
			{
				if (pathToken[i] == captionHandle)
				{
					code = i;
					break;
				}
			}

			return code;
		}

		/// <summary>
		/// Builds a width table for a 256-code encoding, where lastColor gives the glyph name for
		/// each code. It is static, so it reads only the shared tables and never the instance
		/// fields set by SplitPath.
		/// </summary>
		internal static int[] PrintNetwork(string captionHandle, string[] lastColor)
		{
			int[] cityPath = pathLength;
			int[] optionsMap = null;
			Dictionary<string, int> optionsCollection = nodeAvailable;

			// Same resolution as SplitPath: the first character is dropped, so the name must be
			// non-empty. Names in no alias list fall back to Helvetica.
			captionHandle = ViewStore(captionHandle.Substring(1));

			if (captionHandle == "Helvetica")
			{
                cityPath = pathLength;
                optionsCollection = nodeAvailable;
            }
			else if (captionHandle == "Helvetica-Bold")
			{
				cityPath = categorySet;
				optionsCollection = activePropStore;
			}
			else if (captionHandle == "Helvetica-BoldOblique")
			{
				cityPath = propStoreMap;
				optionsCollection = parentLog;
			}
			else if (captionHandle == "Helvetica-Oblique")
			{
				cityPath = wrapperMap;
				optionsCollection = sessionHandle;
			}
			else if (captionHandle == "Courier")
			{
				cityPath = filterDisposed;
				optionsCollection = managerHandle;
			}
			else if (captionHandle == "Courier-Bold")
			{
				cityPath = lastGenerator;
				optionsCollection = colorCollection;
			}
			else if (captionHandle == "Courier-BoldOblique")
			{
				cityPath = timerHeader;
				optionsCollection = variableList;
			}
			else if (captionHandle == "Courier-Oblique")
			{
				cityPath = lockPosition;
				optionsCollection = previousOptions;
			}
			else if (captionHandle == "Times-Roman")
			{
				cityPath = lockList;
				optionsCollection = parentTimer;
			}
			else if (captionHandle == "Times-Bold")
			{
				cityPath = namesID;
				optionsCollection = nodeCollection;
			}
			else if (captionHandle == "Times-BoldItalic")
			{
				cityPath = wrapperInitialized;
				optionsCollection = versionCollection;
			}
			else if (captionHandle == "Times-Italic")
			{
				cityPath = versionInstance;
				optionsCollection = windowLength;
			}
			else if (captionHandle == "Symbol")
			{
				cityPath = propStoreEnabled;
				optionsCollection = variableCache;
			}
			else if (captionHandle == "ZapfDingbats")
			{
				cityPath = colorHandle;
				optionsCollection = previousFilter;
			}

			double width = 0;
			if (cityPath != null)
			{
				// Three ints per code for all 256 codes: first code, last code and width, so 3 *
				// 256 = 768. For code 65 mapped to "A" in Helvetica, entries 195, 196 and 197
				// become 65, 65 and the width at index 33.
				optionsMap = new int[768];

				for (int i = 0; i < 256; i++)
				{
					// Reset for each code so that a code with no name or no table entry gets width
					// 0 rather than the previous code's width.
					width = 0;
					// lastColor must hold at least 256 entries. A null entry leaves the width at
					// 0.
					string glyphName = lastColor[i];
					if (glyphName != null)
					{
						int index = 0;
						if (optionsCollection.TryGetValue(glyphName, out index))
						{
							width = cityPath[index];
						}
					}

					optionsMap[3 * i] = i;
					optionsMap[3 * i + 1] = i;
					optionsMap[3 * i + 2] = (int)width;
				}
			}

			return optionsMap;
		}

		internal static bool PrintMenuItem(string captionHandle)
		{
			// The slash is optional here, unlike in SplitPath and PrintNetwork, which always drop
			// the first character.
			if (captionHandle.StartsWith("/"))
			{
				captionHandle = captionHandle.Substring(1);
			}

			// Spaces are removed before matching, so a name written with spaces still matches an
			// alias without them. Matching is otherwise exact and case-sensitive.
			captionHandle = captionHandle.Replace(" ", "");

			for (int i = 0; i < childReason.Length; i++)
			{
				if (Array.IndexOf<string>(childReason[i], captionHandle) != -1)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Resolves a font name or alias to the first entry of its alias list in childReason.
		/// Unknown names return "Helvetica" rather than the input.
		/// </summary>
		internal static string ViewStore(string captionHandle)
		{
			string baseFontName = captionHandle;
			captionHandle = captionHandle.Replace(" ", "");

			bool found = false;
			for (int i = 0; i < childReason.Length; i++)
			{
				if (Array.IndexOf<string>(childReason[i], captionHandle) != -1)
				{
					// Index 0 of each alias list is the family name that the SplitPath and
					// PrintNetwork branches compare against.
					baseFontName = childReason[i][0];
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

		private static void ExitEditor()
		{
			// Helvetica name-to-index table. Each index selects the entry at the same position in
			// the matching width array and glyph array, so the order must stay in step with those
			// arrays. PrintNetwork also falls back to this table when no branch matches.
			nodeAvailable = new Dictionary<string, int>();
			nodeAvailable["space"] = 0;
			nodeAvailable["exclam"] = 1;
			nodeAvailable["quotedbl"] = 2;
			nodeAvailable["numbersign"] = 3;
			nodeAvailable["dollar"] = 4;
			nodeAvailable["percent"] = 5;
			nodeAvailable["ampersand"] = 6;
			nodeAvailable["quotesingle"] = 7;
			nodeAvailable["parenleft"] = 8;
			nodeAvailable["parenright"] = 9;
			nodeAvailable["asterisk"] = 10;
			nodeAvailable["plus"] = 11;
			nodeAvailable["comma"] = 12;
			nodeAvailable["hyphen"] = 13;
			nodeAvailable["period"] = 14;
			nodeAvailable["slash"] = 15;
			nodeAvailable["zero"] = 16;
			nodeAvailable["one"] = 17;
			nodeAvailable["two"] = 18;
			nodeAvailable["three"] = 19;
			nodeAvailable["four"] = 20;
			nodeAvailable["five"] = 21;
			nodeAvailable["six"] = 22;
			nodeAvailable["seven"] = 23;
			nodeAvailable["eight"] = 24;
			nodeAvailable["nine"] = 25;
			nodeAvailable["colon"] = 26;
			nodeAvailable["semicolon"] = 27;
			nodeAvailable["less"] = 28;
			nodeAvailable["equal"] = 29;
			nodeAvailable["greater"] = 30;
			nodeAvailable["question"] = 31;
			nodeAvailable["at"] = 32;
			nodeAvailable["A"] = 33;
			nodeAvailable["B"] = 34;
			nodeAvailable["C"] = 35;
			nodeAvailable["D"] = 36;
			nodeAvailable["E"] = 37;
			nodeAvailable["F"] = 38;
			nodeAvailable["G"] = 39;
			nodeAvailable["H"] = 40;
			nodeAvailable["I"] = 41;
			nodeAvailable["J"] = 42;
			nodeAvailable["K"] = 43;
			nodeAvailable["L"] = 44;
			nodeAvailable["M"] = 45;
			nodeAvailable["N"] = 46;
			nodeAvailable["O"] = 47;
			nodeAvailable["P"] = 48;
			nodeAvailable["Q"] = 49;
			nodeAvailable["R"] = 50;
			nodeAvailable["S"] = 51;
			nodeAvailable["T"] = 52;
			nodeAvailable["U"] = 53;
			nodeAvailable["V"] = 54;
			nodeAvailable["W"] = 55;
			nodeAvailable["X"] = 56;
			nodeAvailable["Y"] = 57;
			nodeAvailable["Z"] = 58;
			nodeAvailable["bracketleft"] = 59;
			nodeAvailable["backslash"] = 60;
			nodeAvailable["bracketright"] = 61;
			nodeAvailable["asciicircum"] = 62;
			nodeAvailable["underscore"] = 63;
			nodeAvailable["grave"] = 64;
			nodeAvailable["a"] = 65;
			nodeAvailable["b"] = 66;
			nodeAvailable["c"] = 67;
			nodeAvailable["d"] = 68;
			nodeAvailable["e"] = 69;
			nodeAvailable["f"] = 70;
			nodeAvailable["g"] = 71;
			nodeAvailable["h"] = 72;
			nodeAvailable["i"] = 73;
			nodeAvailable["j"] = 74;
			nodeAvailable["k"] = 75;
			nodeAvailable["l"] = 76;
			nodeAvailable["m"] = 77;
			nodeAvailable["n"] = 78;
			nodeAvailable["o"] = 79;
			nodeAvailable["p"] = 80;
			nodeAvailable["q"] = 81;
			nodeAvailable["r"] = 82;
			nodeAvailable["s"] = 83;
			nodeAvailable["t"] = 84;
			nodeAvailable["u"] = 85;
			nodeAvailable["v"] = 86;
			nodeAvailable["w"] = 87;
			nodeAvailable["x"] = 88;
			nodeAvailable["y"] = 89;
			nodeAvailable["z"] = 90;
			nodeAvailable["braceleft"] = 91;
			nodeAvailable["bar"] = 92;
			nodeAvailable["braceright"] = 93;
			nodeAvailable["asciitilde"] = 94;
			nodeAvailable["bullet"] = 95;
			nodeAvailable["Euro"] = 96;
			// The indexer overwrites rather than throws on a repeated key, so "bullet" is set
			// several times and ends at 125, its last assignment. Indexes 95, 97, 109, 111, 112
			// and 117 are then reached by no name.
			nodeAvailable["bullet"] = 97;
			nodeAvailable["quotesinglbase"] = 98;
			nodeAvailable["florin"] = 99;
			nodeAvailable["quotedblbase"] = 100;
			nodeAvailable["ellipsis"] = 101;
			nodeAvailable["dagger"] = 102;
			nodeAvailable["daggerdbl"] = 103;
			nodeAvailable["circumflex"] = 104;
			nodeAvailable["perthousand"] = 105;
			nodeAvailable["Scaron"] = 106;
			nodeAvailable["guilsinglleft"] = 107;
			nodeAvailable["OE"] = 108;
			nodeAvailable["bullet"] = 109;
			nodeAvailable["Zcaron"] = 110;
			nodeAvailable["bullet"] = 111;
			nodeAvailable["bullet"] = 112;
			nodeAvailable["quoteleft"] = 113;
			nodeAvailable["quoteright"] = 114;
			nodeAvailable["quotedblleft"] = 115;
			nodeAvailable["quotedblright"] = 116;
			nodeAvailable["bullet"] = 117;
			nodeAvailable["endash"] = 118;
			nodeAvailable["emdash"] = 119;
			nodeAvailable["tilde"] = 120;
			nodeAvailable["trademark"] = 121;
			nodeAvailable["scaron"] = 122;
			nodeAvailable["guilsinglright"] = 123;
			nodeAvailable["oe"] = 124;
			nodeAvailable["bullet"] = 125;
			nodeAvailable["zcaron"] = 126;
			nodeAvailable["Ydieresis"] = 127;
			nodeAvailable["exclamdown"] = 128;
			nodeAvailable["cent"] = 129;
			nodeAvailable["sterling"] = 130;
			nodeAvailable["currency"] = 131;
			nodeAvailable["yen"] = 132;
			nodeAvailable["brokenbar"] = 133;
			nodeAvailable["section"] = 134;
			nodeAvailable["dieresis"] = 135;
			nodeAvailable["copyright"] = 136;
			nodeAvailable["ordfeminine"] = 137;
			nodeAvailable["guillemotleft"] = 138;
			nodeAvailable["logicalnot"] = 139;
			// "hyphen" was already set to 13. This later assignment wins, so hyphen lookups
			// resolve to 140.
			nodeAvailable["hyphen"] = 140;
			nodeAvailable["registered"] = 141;
			nodeAvailable["macron"] = 142;
			nodeAvailable["degree"] = 143;
			nodeAvailable["plusminus"] = 144;
			nodeAvailable["twosuperior"] = 145;
			nodeAvailable["threesuperior"] = 146;
			nodeAvailable["acute"] = 147;
			nodeAvailable["mu"] = 148;
			nodeAvailable["paragraph"] = 149;
			nodeAvailable["periodcentered"] = 150;
			nodeAvailable["cedilla"] = 151;
			nodeAvailable["onesuperior"] = 152;
			nodeAvailable["ordmasculine"] = 153;
			nodeAvailable["guillemotright"] = 154;
			nodeAvailable["onequarter"] = 155;
			nodeAvailable["onehalf"] = 156;
			nodeAvailable["threequarters"] = 157;
			nodeAvailable["questiondown"] = 158;
			nodeAvailable["Agrave"] = 159;
			nodeAvailable["Aacute"] = 160;
			nodeAvailable["Acircumflex"] = 161;
			nodeAvailable["Atilde"] = 162;
			nodeAvailable["Adieresis"] = 163;
			nodeAvailable["Aring"] = 164;
			nodeAvailable["AE"] = 165;
			nodeAvailable["Ccedilla"] = 166;
			nodeAvailable["Egrave"] = 167;
			nodeAvailable["Eacute"] = 168;
			nodeAvailable["Ecircumflex"] = 169;
			nodeAvailable["Edieresis"] = 170;
			nodeAvailable["Igrave"] = 171;
			nodeAvailable["Iacute"] = 172;
			nodeAvailable["Icircumflex"] = 173;
			nodeAvailable["Idieresis"] = 174;
			nodeAvailable["Eth"] = 175;
			nodeAvailable["Ntilde"] = 176;
			nodeAvailable["Ograve"] = 177;
			nodeAvailable["Oacute"] = 178;
			nodeAvailable["Ocircumflex"] = 179;
			nodeAvailable["Otilde"] = 180;
			nodeAvailable["Odieresis"] = 181;
			nodeAvailable["multiply"] = 182;
			nodeAvailable["Oslash"] = 183;
			nodeAvailable["Ugrave"] = 184;
			nodeAvailable["Uacute"] = 185;
			nodeAvailable["Ucircumflex"] = 186;
			nodeAvailable["Udieresis"] = 187;
			nodeAvailable["Yacute"] = 188;
			nodeAvailable["Thorn"] = 189;
			nodeAvailable["germandbls"] = 190;
			nodeAvailable["agrave"] = 191;
			nodeAvailable["aacute"] = 192;
			nodeAvailable["acircumflex"] = 193;
			nodeAvailable["atilde"] = 194;
			nodeAvailable["adieresis"] = 195;
			nodeAvailable["aring"] = 196;
			nodeAvailable["ae"] = 197;
			nodeAvailable["ccedilla"] = 198;
			nodeAvailable["egrave"] = 199;
			nodeAvailable["eacute"] = 200;
			nodeAvailable["ecircumflex"] = 201;
			nodeAvailable["edieresis"] = 202;
			nodeAvailable["igrave"] = 203;
			nodeAvailable["iacute"] = 204;
			nodeAvailable["icircumflex"] = 205;
			nodeAvailable["idieresis"] = 206;
			nodeAvailable["eth"] = 207;
			nodeAvailable["ntilde"] = 208;
			nodeAvailable["ograve"] = 209;
			nodeAvailable["oacute"] = 210;
			nodeAvailable["ocircumflex"] = 211;
			nodeAvailable["otilde"] = 212;
			nodeAvailable["odieresis"] = 213;
			nodeAvailable["divide"] = 214;
			nodeAvailable["oslash"] = 215;
			nodeAvailable["ugrave"] = 216;
			nodeAvailable["uacute"] = 217;
			nodeAvailable["ucircumflex"] = 218;
			nodeAvailable["udieresis"] = 219;
			nodeAvailable["yacute"] = 220;
			nodeAvailable["thorn"] = 221;
			nodeAvailable["ydieresis"] = 222;
			nodeAvailable["minus"] = 223;
		}

		private static void DisposeActivator()
		{
			// Courier-Oblique name-to-index table, with indexes 0 to 222. A name missing here
			// gives width 0 in PrintNetwork and no glyph in InsertStream.
			previousOptions = new Dictionary<string, int>();
			previousOptions["space"] = 0;
			previousOptions["exclam"] = 1;
			previousOptions["quotedbl"] = 2;
			previousOptions["numbersign"] = 3;
			previousOptions["dollar"] = 4;
			previousOptions["percent"] = 5;
			previousOptions["ampersand"] = 6;
			previousOptions["quotesingle"] = 7;
			previousOptions["parenleft"] = 8;
			previousOptions["parenright"] = 9;
			previousOptions["asterisk"] = 10;
			previousOptions["plus"] = 11;
			previousOptions["comma"] = 12;
			previousOptions["hyphen"] = 13;
			previousOptions["period"] = 14;
			previousOptions["slash"] = 15;
			previousOptions["zero"] = 16;
			previousOptions["one"] = 17;
			previousOptions["two"] = 18;
			previousOptions["three"] = 19;
			previousOptions["four"] = 20;
			previousOptions["five"] = 21;
			previousOptions["six"] = 22;
			previousOptions["seven"] = 23;
			previousOptions["eight"] = 24;
			previousOptions["nine"] = 25;
			previousOptions["colon"] = 26;
			previousOptions["semicolon"] = 27;
			previousOptions["less"] = 28;
			previousOptions["equal"] = 29;
			previousOptions["greater"] = 30;
			previousOptions["question"] = 31;
			previousOptions["at"] = 32;
			previousOptions["A"] = 33;
			previousOptions["B"] = 34;
			previousOptions["C"] = 35;
			previousOptions["D"] = 36;
			previousOptions["E"] = 37;
			previousOptions["F"] = 38;
			previousOptions["G"] = 39;
			previousOptions["H"] = 40;
			previousOptions["I"] = 41;
			previousOptions["J"] = 42;
			previousOptions["K"] = 43;
			previousOptions["L"] = 44;
			previousOptions["M"] = 45;
			previousOptions["N"] = 46;
			previousOptions["O"] = 47;
			previousOptions["P"] = 48;
			previousOptions["Q"] = 49;
			previousOptions["R"] = 50;
			previousOptions["S"] = 51;
			previousOptions["T"] = 52;
			previousOptions["U"] = 53;
			previousOptions["V"] = 54;
			previousOptions["W"] = 55;
			previousOptions["X"] = 56;
			previousOptions["Y"] = 57;
			previousOptions["Z"] = 58;
			previousOptions["bracketleft"] = 59;
			previousOptions["backslash"] = 60;
			previousOptions["bracketright"] = 61;
			previousOptions["asciicircum"] = 62;
			previousOptions["underscore"] = 63;
			previousOptions["grave"] = 64;
			previousOptions["a"] = 65;
			previousOptions["b"] = 66;
			previousOptions["c"] = 67;
			previousOptions["d"] = 68;
			previousOptions["e"] = 69;
			previousOptions["f"] = 70;
			previousOptions["g"] = 71;
			previousOptions["h"] = 72;
			previousOptions["i"] = 73;
			previousOptions["j"] = 74;
			previousOptions["k"] = 75;
			previousOptions["l"] = 76;
			previousOptions["m"] = 77;
			previousOptions["n"] = 78;
			previousOptions["o"] = 79;
			previousOptions["p"] = 80;
			previousOptions["q"] = 81;
			previousOptions["r"] = 82;
			previousOptions["s"] = 83;
			previousOptions["t"] = 84;
			previousOptions["u"] = 85;
			previousOptions["v"] = 86;
			previousOptions["w"] = 87;
			previousOptions["x"] = 88;
			previousOptions["y"] = 89;
			previousOptions["z"] = 90;
			previousOptions["braceleft"] = 91;
			previousOptions["bar"] = 92;
			previousOptions["braceright"] = 93;
			previousOptions["asciitilde"] = 94;
			previousOptions["bullet"] = 95;
			previousOptions["Euro"] = 96;
			// As in the Helvetica table, only the last assignment to a key survives, so "bullet"
			// ends at 125 and "hyphen" at 140.
			previousOptions["bullet"] = 97;
			previousOptions["quotesinglbase"] = 98;
			previousOptions["florin"] = 99;
			previousOptions["quotedblbase"] = 100;
			previousOptions["ellipsis"] = 101;
			previousOptions["dagger"] = 102;
			previousOptions["daggerdbl"] = 103;
			previousOptions["circumflex"] = 104;
			previousOptions["perthousand"] = 105;
			previousOptions["Scaron"] = 106;
			previousOptions["guilsinglleft"] = 107;
			previousOptions["OE"] = 108;
			previousOptions["bullet"] = 109;
			previousOptions["Zcaron"] = 110;
			previousOptions["bullet"] = 111;
			previousOptions["bullet"] = 112;
			previousOptions["quoteleft"] = 113;
			previousOptions["quoteright"] = 114;
			previousOptions["quotedblleft"] = 115;
			previousOptions["quotedblright"] = 116;
			previousOptions["bullet"] = 117;
			previousOptions["endash"] = 118;
			previousOptions["emdash"] = 119;
			previousOptions["tilde"] = 120;
			previousOptions["trademark"] = 121;
			previousOptions["scaron"] = 122;
			previousOptions["guilsinglright"] = 123;
			previousOptions["oe"] = 124;
			previousOptions["bullet"] = 125;
			previousOptions["zcaron"] = 126;
			previousOptions["Ydieresis"] = 127;
			previousOptions["exclamdown"] = 128;
			previousOptions["cent"] = 129;
			previousOptions["sterling"] = 130;
			previousOptions["currency"] = 131;
			previousOptions["yen"] = 132;
			previousOptions["brokenbar"] = 133;
			previousOptions["section"] = 134;
			previousOptions["dieresis"] = 135;
			previousOptions["copyright"] = 136;
			previousOptions["ordfeminine"] = 137;
			previousOptions["guillemotleft"] = 138;
			previousOptions["logicalnot"] = 139;
			previousOptions["hyphen"] = 140;
			previousOptions["registered"] = 141;
			previousOptions["macron"] = 142;
			previousOptions["degree"] = 143;
			previousOptions["plusminus"] = 144;
			previousOptions["twosuperior"] = 145;
			previousOptions["threesuperior"] = 146;
			previousOptions["acute"] = 147;
			previousOptions["mu"] = 148;
			previousOptions["paragraph"] = 149;
			previousOptions["periodcentered"] = 150;
			previousOptions["cedilla"] = 151;
			previousOptions["onesuperior"] = 152;
			previousOptions["ordmasculine"] = 153;
			previousOptions["guillemotright"] = 154;
			previousOptions["onequarter"] = 155;
			previousOptions["onehalf"] = 156;
			previousOptions["threequarters"] = 157;
			previousOptions["questiondown"] = 158;
			previousOptions["Agrave"] = 159;
			previousOptions["Aacute"] = 160;
			previousOptions["Acircumflex"] = 161;
			previousOptions["Atilde"] = 162;
			previousOptions["Adieresis"] = 163;
			previousOptions["Aring"] = 164;
			previousOptions["AE"] = 165;
			previousOptions["Ccedilla"] = 166;
			previousOptions["Egrave"] = 167;
			previousOptions["Eacute"] = 168;
			previousOptions["Ecircumflex"] = 169;
			previousOptions["Edieresis"] = 170;
			previousOptions["Igrave"] = 171;
			previousOptions["Iacute"] = 172;
			previousOptions["Icircumflex"] = 173;
			previousOptions["Idieresis"] = 174;
			previousOptions["Eth"] = 175;
			previousOptions["Ntilde"] = 176;
			previousOptions["Ograve"] = 177;
			previousOptions["Oacute"] = 178;
			previousOptions["Ocircumflex"] = 179;
			previousOptions["Otilde"] = 180;
			previousOptions["Odieresis"] = 181;
			previousOptions["multiply"] = 182;
			previousOptions["Oslash"] = 183;
			previousOptions["Ugrave"] = 184;
			previousOptions["Uacute"] = 185;
			previousOptions["Ucircumflex"] = 186;
			previousOptions["Udieresis"] = 187;
			previousOptions["Yacute"] = 188;
			previousOptions["Thorn"] = 189;
			previousOptions["germandbls"] = 190;
			previousOptions["agrave"] = 191;
			previousOptions["aacute"] = 192;
			previousOptions["acircumflex"] = 193;
			previousOptions["atilde"] = 194;
			previousOptions["adieresis"] = 195;
			previousOptions["aring"] = 196;
			previousOptions["ae"] = 197;
			previousOptions["ccedilla"] = 198;
			previousOptions["egrave"] = 199;
			previousOptions["eacute"] = 200;
			previousOptions["ecircumflex"] = 201;
			previousOptions["edieresis"] = 202;
			previousOptions["igrave"] = 203;
			previousOptions["iacute"] = 204;
			previousOptions["icircumflex"] = 205;
			previousOptions["idieresis"] = 206;
			previousOptions["eth"] = 207;
			previousOptions["ntilde"] = 208;
			previousOptions["ograve"] = 209;
			previousOptions["oacute"] = 210;
			previousOptions["ocircumflex"] = 211;
			previousOptions["otilde"] = 212;
			previousOptions["odieresis"] = 213;
			previousOptions["divide"] = 214;
			previousOptions["oslash"] = 215;
			previousOptions["ugrave"] = 216;
			previousOptions["uacute"] = 217;
			previousOptions["ucircumflex"] = 218;
			previousOptions["udieresis"] = 219;
			previousOptions["yacute"] = 220;
			previousOptions["thorn"] = 221;
			previousOptions["ydieresis"] = 222;
		}
	}
}
