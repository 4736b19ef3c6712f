namespace Mivoza.Pdf.Render.NetStandard
{
	internal partial class AspectAttribute : AspectQueue
	{
		/// <summary>
		/// Sets the two limits for each new instance. The constructor body runs after the
		/// AspectQueue base constructor and after any field initializers, so whatever those left in
		/// these two members is replaced here.
		/// </summary>
		internal AspectAttribute()
		{
			// 0x800 is 2048 and the 0x100 on the next line is 256, so the first limit is eight
			// times the second.
			this.currentUrl = 0x800;
			IncreaseRegistry = 0x100;
		}
		/// <summary>
		/// Builds the glyph-name table in managerHandle from scratch. Each call allocates a new
		/// dictionary and replaces the static field, so a reference taken before the call keeps
		/// pointing at the earlier instance. The entries here, in colorCollection and in
		/// variableList are the same. A change to one table has to be repeated in the other two, or
		/// the same glyph name will give different codes depending on which table is read.
		/// </summary>
		private static void BatchBuildDeployment()
		{
			// The default string comparer is ordinal and case-sensitive, so "Eth" and "eth", or
			// "OE" and "oe", are separate keys and a lookup must match the case exactly. A name
			// not listed here is simply absent: the indexer throws KeyNotFoundException for it,
			// while TryGetValue returns false.
			managerHandle = new System.Collections.Generic.Dictionary<string, int>();
			// Each code is written out literally and rises by one per line in assignment order.
			// Inserting or removing a name does not renumber the lines after it; every later value
			// has to be edited by hand.
			managerHandle["space"] = 0;
			managerHandle["exclam"] = 1;
			managerHandle["quotedbl"] = 2;
			managerHandle["numbersign"] = 3;
			managerHandle["dollar"] = 4;
			managerHandle["percent"] = 5;
			managerHandle["ampersand"] = 6;
			managerHandle["quotesingle"] = 7;
			managerHandle["parenleft"] = 8;
			managerHandle["parenright"] = 9;
			managerHandle["asterisk"] = 10;
			managerHandle["plus"] = 11;
			managerHandle["comma"] = 12;
			managerHandle["hyphen"] = 13;
			managerHandle["period"] = 14;
			managerHandle["slash"] = 15;
			managerHandle["zero"] = 16;
			managerHandle["one"] = 17;
			managerHandle["two"] = 18;
			managerHandle["three"] = 19;
			managerHandle["four"] = 20;
			managerHandle["five"] = 21;
			managerHandle["six"] = 22;
			managerHandle["seven"] = 23;
			managerHandle["eight"] = 24;
			managerHandle["nine"] = 25;
			managerHandle["colon"] = 26;
			managerHandle["semicolon"] = 27;
			managerHandle["less"] = 28;
			managerHandle["equal"] = 29;
			managerHandle["greater"] = 30;
			managerHandle["question"] = 31;
			managerHandle["at"] = 32;
			managerHandle["A"] = 33;
			managerHandle["B"] = 34;
			managerHandle["C"] = 35;
			managerHandle["D"] = 36;
			managerHandle["E"] = 37;
			managerHandle["F"] = 38;
			managerHandle["G"] = 39;
			managerHandle["H"] = 40;
			managerHandle["I"] = 41;
			managerHandle["J"] = 42;
			managerHandle["K"] = 43;
			managerHandle["L"] = 44;
			managerHandle["M"] = 45;
			managerHandle["N"] = 46;
			managerHandle["O"] = 47;
			managerHandle["P"] = 48;
			managerHandle["Q"] = 49;
			managerHandle["R"] = 50;
			managerHandle["S"] = 51;
			managerHandle["T"] = 52;
			managerHandle["U"] = 53;
			managerHandle["V"] = 54;
			managerHandle["W"] = 55;
			managerHandle["X"] = 56;
			managerHandle["Y"] = 57;
			managerHandle["Z"] = 58;
			managerHandle["bracketleft"] = 59;
			managerHandle["backslash"] = 60;
			managerHandle["bracketright"] = 61;
			managerHandle["asciicircum"] = 62;
			managerHandle["underscore"] = 63;
			managerHandle["grave"] = 64;
			managerHandle["a"] = 65;
			managerHandle["b"] = 66;
			managerHandle["c"] = 67;
			managerHandle["d"] = 68;
			managerHandle["e"] = 69;
			managerHandle["f"] = 70;
			managerHandle["g"] = 71;
			managerHandle["h"] = 72;
			managerHandle["i"] = 73;
			managerHandle["j"] = 74;
			managerHandle["k"] = 75;
			managerHandle["l"] = 76;
			managerHandle["m"] = 77;
			managerHandle["n"] = 78;
			managerHandle["o"] = 79;
			managerHandle["p"] = 80;
			managerHandle["q"] = 81;
			managerHandle["r"] = 82;
			managerHandle["s"] = 83;
			managerHandle["t"] = 84;
			managerHandle["u"] = 85;
			managerHandle["v"] = 86;
			managerHandle["w"] = 87;
			managerHandle["x"] = 88;
			managerHandle["y"] = 89;
			managerHandle["z"] = 90;
			managerHandle["braceleft"] = 91;
			managerHandle["bar"] = 92;
			managerHandle["braceright"] = 93;
			managerHandle["asciitilde"] = 94;
			// The indexer assigns rather than adds, so a repeated name replaces its earlier value
			// instead of throwing. "bullet" is set seven times (95, 97, 109, 111, 112, 117, 125),
			// and only the last, 125, stays. Turning these lines into Add calls would throw
			// ArgumentException at the second "bullet".
			managerHandle["bullet"] = 95;
			managerHandle["Euro"] = 96;
			managerHandle["bullet"] = 97;
			managerHandle["quotesinglbase"] = 98;
			managerHandle["florin"] = 99;
			managerHandle["quotedblbase"] = 100;
			managerHandle["ellipsis"] = 101;
			managerHandle["dagger"] = 102;
			managerHandle["daggerdbl"] = 103;
			managerHandle["circumflex"] = 104;
			managerHandle["perthousand"] = 105;
			managerHandle["Scaron"] = 106;
			managerHandle["guilsinglleft"] = 107;
			managerHandle["OE"] = 108;
			managerHandle["bullet"] = 109;
			managerHandle["Zcaron"] = 110;
			managerHandle["bullet"] = 111;
			managerHandle["bullet"] = 112;
			managerHandle["quoteleft"] = 113;
			managerHandle["quoteright"] = 114;
			managerHandle["quotedblleft"] = 115;
			managerHandle["quotedblright"] = 116;
			managerHandle["bullet"] = 117;
			managerHandle["endash"] = 118;
			managerHandle["emdash"] = 119;
			managerHandle["tilde"] = 120;
			managerHandle["trademark"] = 121;
			managerHandle["scaron"] = 122;
			managerHandle["guilsinglright"] = 123;
			managerHandle["oe"] = 124;
			managerHandle["bullet"] = 125;
			managerHandle["zcaron"] = 126;
			managerHandle["Ydieresis"] = 127;
			managerHandle["exclamdown"] = 128;
			managerHandle["cent"] = 129;
			managerHandle["sterling"] = 130;
			managerHandle["currency"] = 131;
			managerHandle["yen"] = 132;
			managerHandle["brokenbar"] = 133;
			managerHandle["section"] = 134;
			managerHandle["dieresis"] = 135;
			managerHandle["copyright"] = 136;
			managerHandle["ordfeminine"] = 137;
			managerHandle["guillemotleft"] = 138;
			managerHandle["logicalnot"] = 139;
			// "hyphen" was already set to 13 above. This assignment replaces it, so "hyphen" looks
			// up as 140 and no key is left mapping to 13.
			managerHandle["hyphen"] = 140;
			managerHandle["registered"] = 141;
			managerHandle["macron"] = 142;
			managerHandle["degree"] = 143;
			managerHandle["plusminus"] = 144;
			managerHandle["twosuperior"] = 145;
			managerHandle["threesuperior"] = 146;
			managerHandle["acute"] = 147;
			managerHandle["mu"] = 148;
			managerHandle["paragraph"] = 149;
			managerHandle["periodcentered"] = 150;
			managerHandle["cedilla"] = 151;
			managerHandle["onesuperior"] = 152;
			managerHandle["ordmasculine"] = 153;
			managerHandle["guillemotright"] = 154;
			managerHandle["onequarter"] = 155;
			managerHandle["onehalf"] = 156;
			managerHandle["threequarters"] = 157;
			managerHandle["questiondown"] = 158;
			managerHandle["Agrave"] = 159;
			managerHandle["Aacute"] = 160;
			managerHandle["Acircumflex"] = 161;
			managerHandle["Atilde"] = 162;
			managerHandle["Adieresis"] = 163;
			managerHandle["Aring"] = 164;
			managerHandle["AE"] = 165;
			managerHandle["Ccedilla"] = 166;
			managerHandle["Egrave"] = 167;
			managerHandle["Eacute"] = 168;
			managerHandle["Ecircumflex"] = 169;
			managerHandle["Edieresis"] = 170;
			managerHandle["Igrave"] = 171;
			managerHandle["Iacute"] = 172;
			managerHandle["Icircumflex"] = 173;
			managerHandle["Idieresis"] = 174;
			managerHandle["Eth"] = 175;
			managerHandle["Ntilde"] = 176;
			managerHandle["Ograve"] = 177;
			managerHandle["Oacute"] = 178;
			managerHandle["Ocircumflex"] = 179;
			managerHandle["Otilde"] = 180;
			managerHandle["Odieresis"] = 181;
			managerHandle["multiply"] = 182;
			managerHandle["Oslash"] = 183;
			managerHandle["Ugrave"] = 184;
			managerHandle["Uacute"] = 185;
			managerHandle["Ucircumflex"] = 186;
			managerHandle["Udieresis"] = 187;
			managerHandle["Yacute"] = 188;
			managerHandle["Thorn"] = 189;
			managerHandle["germandbls"] = 190;
			managerHandle["agrave"] = 191;
			managerHandle["aacute"] = 192;
			managerHandle["acircumflex"] = 193;
			managerHandle["atilde"] = 194;
			managerHandle["adieresis"] = 195;
			managerHandle["aring"] = 196;
			managerHandle["ae"] = 197;
			managerHandle["ccedilla"] = 198;
			managerHandle["egrave"] = 199;
			managerHandle["eacute"] = 200;
			managerHandle["ecircumflex"] = 201;
			managerHandle["edieresis"] = 202;
			managerHandle["igrave"] = 203;
			managerHandle["iacute"] = 204;
			managerHandle["icircumflex"] = 205;
			managerHandle["idieresis"] = 206;
			managerHandle["eth"] = 207;
			managerHandle["ntilde"] = 208;
			managerHandle["ograve"] = 209;
			managerHandle["oacute"] = 210;
			managerHandle["ocircumflex"] = 211;
			managerHandle["otilde"] = 212;
			managerHandle["odieresis"] = 213;
			managerHandle["divide"] = 214;
			managerHandle["oslash"] = 215;
			managerHandle["ugrave"] = 216;
			managerHandle["uacute"] = 217;
			managerHandle["ucircumflex"] = 218;
			managerHandle["udieresis"] = 219;
			managerHandle["yacute"] = 220;
			managerHandle["thorn"] = 221;
			// Values run from 0 to 222, which is 223 assignments. Six of the "bullet" lines and
			// one of the "hyphen" lines are overwritten, which leaves 216 distinct keys. The codes
			// 13, 95, 97, 109, 111, 112 and 117 are not the value of any key, so a code-to-name
			// map built from this table has no entry for them.
			managerHandle["ydieresis"] = 222;
		}
		/// <summary>
		/// Fills colorCollection with the same entries as managerHandle. Each call replaces the
		/// field with a fresh dictionary, and repeated names overwrite their earlier values in the
		/// same way.
		/// </summary>
		private static void ReplaceOutline()
		{
			// Keys are ordinal and case-sensitive, as in managerHandle, and a missing name is
			// absent rather than mapped to a default code.
			colorCollection = new System.Collections.Generic.Dictionary<string, int>();
			colorCollection["space"] = 0;
			colorCollection["exclam"] = 1;
			colorCollection["quotedbl"] = 2;
			colorCollection["numbersign"] = 3;
			colorCollection["dollar"] = 4;
			colorCollection["percent"] = 5;
			colorCollection["ampersand"] = 6;
			colorCollection["quotesingle"] = 7;
			colorCollection["parenleft"] = 8;
			colorCollection["parenright"] = 9;
			colorCollection["asterisk"] = 10;
			colorCollection["plus"] = 11;
			colorCollection["comma"] = 12;
			colorCollection["hyphen"] = 13;
			colorCollection["period"] = 14;
			colorCollection["slash"] = 15;
			colorCollection["zero"] = 16;
			colorCollection["one"] = 17;
			colorCollection["two"] = 18;
			colorCollection["three"] = 19;
			colorCollection["four"] = 20;
			colorCollection["five"] = 21;
			colorCollection["six"] = 22;
			colorCollection["seven"] = 23;
			colorCollection["eight"] = 24;
			colorCollection["nine"] = 25;
			colorCollection["colon"] = 26;
			colorCollection["semicolon"] = 27;
			colorCollection["less"] = 28;
			colorCollection["equal"] = 29;
			colorCollection["greater"] = 30;
			colorCollection["question"] = 31;
			colorCollection["at"] = 32;
			colorCollection["A"] = 33;
			colorCollection["B"] = 34;
			colorCollection["C"] = 35;
			colorCollection["D"] = 36;
			colorCollection["E"] = 37;
			colorCollection["F"] = 38;
			colorCollection["G"] = 39;
			colorCollection["H"] = 40;
			colorCollection["I"] = 41;
			colorCollection["J"] = 42;
			colorCollection["K"] = 43;
			colorCollection["L"] = 44;
			colorCollection["M"] = 45;
			colorCollection["N"] = 46;
			colorCollection["O"] = 47;
			colorCollection["P"] = 48;
			colorCollection["Q"] = 49;
			colorCollection["R"] = 50;
			colorCollection["S"] = 51;
			colorCollection["T"] = 52;
			colorCollection["U"] = 53;
			colorCollection["V"] = 54;
			colorCollection["W"] = 55;
			colorCollection["X"] = 56;
			colorCollection["Y"] = 57;
			colorCollection["Z"] = 58;
			colorCollection["bracketleft"] = 59;
			colorCollection["backslash"] = 60;
			colorCollection["bracketright"] = 61;
			colorCollection["asciicircum"] = 62;
			colorCollection["underscore"] = 63;
			colorCollection["grave"] = 64;
			colorCollection["a"] = 65;
			colorCollection["b"] = 66;
			colorCollection["c"] = 67;
			colorCollection["d"] = 68;
			colorCollection["e"] = 69;
			colorCollection["f"] = 70;
			colorCollection["g"] = 71;
			colorCollection["h"] = 72;
			colorCollection["i"] = 73;
			colorCollection["j"] = 74;
			colorCollection["k"] = 75;
			colorCollection["l"] = 76;
			colorCollection["m"] = 77;
			colorCollection["n"] = 78;
			colorCollection["o"] = 79;
			colorCollection["p"] = 80;
			colorCollection["q"] = 81;
			colorCollection["r"] = 82;
			colorCollection["s"] = 83;
			colorCollection["t"] = 84;
			colorCollection["u"] = 85;
			colorCollection["v"] = 86;
			colorCollection["w"] = 87;
			colorCollection["x"] = 88;
			colorCollection["y"] = 89;
			colorCollection["z"] = 90;
			colorCollection["braceleft"] = 91;
			colorCollection["bar"] = 92;
			colorCollection["braceright"] = 93;
			colorCollection["asciitilde"] = 94;
			// "bullet" is assigned again further down, at 97, 109, 111, 112, 117 and 125. Only the
			// last assignment survives, so "bullet" ends as 125 in this table too.
			colorCollection["bullet"] = 95;
			colorCollection["Euro"] = 96;
			colorCollection["bullet"] = 97;
			colorCollection["quotesinglbase"] = 98;
			colorCollection["florin"] = 99;
			colorCollection["quotedblbase"] = 100;
			colorCollection["ellipsis"] = 101;
			colorCollection["dagger"] = 102;
			colorCollection["daggerdbl"] = 103;
			colorCollection["circumflex"] = 104;
			colorCollection["perthousand"] = 105;
			colorCollection["Scaron"] = 106;
			colorCollection["guilsinglleft"] = 107;
			colorCollection["OE"] = 108;
			colorCollection["bullet"] = 109;
			colorCollection["Zcaron"] = 110;
			colorCollection["bullet"] = 111;
			colorCollection["bullet"] = 112;
			colorCollection["quoteleft"] = 113;
			colorCollection["quoteright"] = 114;
			colorCollection["quotedblleft"] = 115;
			colorCollection["quotedblright"] = 116;
			colorCollection["bullet"] = 117;
			colorCollection["endash"] = 118;
			colorCollection["emdash"] = 119;
			colorCollection["tilde"] = 120;
			colorCollection["trademark"] = 121;
			colorCollection["scaron"] = 122;
			colorCollection["guilsinglright"] = 123;
			colorCollection["oe"] = 124;
			colorCollection["bullet"] = 125;
			colorCollection["zcaron"] = 126;
			colorCollection["Ydieresis"] = 127;
			colorCollection["exclamdown"] = 128;
			colorCollection["cent"] = 129;
			colorCollection["sterling"] = 130;
			colorCollection["currency"] = 131;
			colorCollection["yen"] = 132;
			colorCollection["brokenbar"] = 133;
			colorCollection["section"] = 134;
			colorCollection["dieresis"] = 135;
			colorCollection["copyright"] = 136;
			colorCollection["ordfeminine"] = 137;
			colorCollection["guillemotleft"] = 138;
			colorCollection["logicalnot"] = 139;
			// This replaces the earlier "hyphen" value of 13 with 140, which keeps this table in
			// step with managerHandle and variableList.
			colorCollection["hyphen"] = 140;
			colorCollection["registered"] = 141;
			colorCollection["macron"] = 142;
			colorCollection["degree"] = 143;
			colorCollection["plusminus"] = 144;
			colorCollection["twosuperior"] = 145;
			colorCollection["threesuperior"] = 146;
			colorCollection["acute"] = 147;
			colorCollection["mu"] = 148;
			colorCollection["paragraph"] = 149;
			colorCollection["periodcentered"] = 150;
			colorCollection["cedilla"] = 151;
			colorCollection["onesuperior"] = 152;
			colorCollection["ordmasculine"] = 153;
			colorCollection["guillemotright"] = 154;
			colorCollection["onequarter"] = 155;
			colorCollection["onehalf"] = 156;
			colorCollection["threequarters"] = 157;
			colorCollection["questiondown"] = 158;
			colorCollection["Agrave"] = 159;
			colorCollection["Aacute"] = 160;
			colorCollection["Acircumflex"] = 161;
			colorCollection["Atilde"] = 162;
			colorCollection["Adieresis"] = 163;
			colorCollection["Aring"] = 164;
			colorCollection["AE"] = 165;
			colorCollection["Ccedilla"] = 166;
			colorCollection["Egrave"] = 167;
			colorCollection["Eacute"] = 168;
			colorCollection["Ecircumflex"] = 169;
			colorCollection["Edieresis"] = 170;
			colorCollection["Igrave"] = 171;
			colorCollection["Iacute"] = 172;
			colorCollection["Icircumflex"] = 173;
			colorCollection["Idieresis"] = 174;
			colorCollection["Eth"] = 175;
			colorCollection["Ntilde"] = 176;
			colorCollection["Ograve"] = 177;
			colorCollection["Oacute"] = 178;
			colorCollection["Ocircumflex"] = 179;
			colorCollection["Otilde"] = 180;
			colorCollection["Odieresis"] = 181;
			colorCollection["multiply"] = 182;
			colorCollection["Oslash"] = 183;
			colorCollection["Ugrave"] = 184;
			colorCollection["Uacute"] = 185;
			colorCollection["Ucircumflex"] = 186;
			colorCollection["Udieresis"] = 187;
			colorCollection["Yacute"] = 188;
			colorCollection["Thorn"] = 189;
			colorCollection["germandbls"] = 190;
			colorCollection["agrave"] = 191;
			colorCollection["aacute"] = 192;
			colorCollection["acircumflex"] = 193;
			colorCollection["atilde"] = 194;
			colorCollection["adieresis"] = 195;
			colorCollection["aring"] = 196;
			colorCollection["ae"] = 197;
			colorCollection["ccedilla"] = 198;
			colorCollection["egrave"] = 199;
			colorCollection["eacute"] = 200;
			colorCollection["ecircumflex"] = 201;
			colorCollection["edieresis"] = 202;
			colorCollection["igrave"] = 203;
			colorCollection["iacute"] = 204;
			colorCollection["icircumflex"] = 205;
			colorCollection["idieresis"] = 206;
			colorCollection["eth"] = 207;
			colorCollection["ntilde"] = 208;
			colorCollection["ograve"] = 209;
			colorCollection["oacute"] = 210;
			colorCollection["ocircumflex"] = 211;
			colorCollection["otilde"] = 212;
			colorCollection["odieresis"] = 213;
			colorCollection["divide"] = 214;
			colorCollection["oslash"] = 215;
			colorCollection["ugrave"] = 216;
			colorCollection["uacute"] = 217;
			colorCollection["ucircumflex"] = 218;
			colorCollection["udieresis"] = 219;
			colorCollection["yacute"] = 220;
			colorCollection["thorn"] = 221;
			// As in managerHandle, this leaves 216 distinct keys, and the codes 13, 95, 97, 109,
			// 111, 112 and 117 belong to no key.
			colorCollection["ydieresis"] = 222;
		}
		/// <summary>
		/// Fills variableList with the same entries as the other two tables. Each call allocates a
		/// new dictionary and replaces the static field; a reference taken before the call still
		/// sees the earlier instance.
		/// </summary>
		private static void IncreaseServer()
		{
			// Keys are ordinal and case-sensitive here as well. Any edit to the entries below has
			// to be matched in BatchBuildDeployment and ReplaceOutline, or the three tables will
			// disagree.
			variableList = new System.Collections.Generic.Dictionary<string, int>();
			variableList["space"] = 0;
			variableList["exclam"] = 1;
			variableList["quotedbl"] = 2;
			variableList["numbersign"] = 3;
			variableList["dollar"] = 4;
			variableList["percent"] = 5;
			variableList["ampersand"] = 6;
			variableList["quotesingle"] = 7;
			variableList["parenleft"] = 8;
			variableList["parenright"] = 9;
			variableList["asterisk"] = 10;
			variableList["plus"] = 11;
			variableList["comma"] = 12;
			variableList["hyphen"] = 13;
			variableList["period"] = 14;
			variableList["slash"] = 15;
			variableList["zero"] = 16;
			variableList["one"] = 17;
			variableList["two"] = 18;
			variableList["three"] = 19;
			variableList["four"] = 20;
			variableList["five"] = 21;
			variableList["six"] = 22;
			variableList["seven"] = 23;
			variableList["eight"] = 24;
			variableList["nine"] = 25;
			variableList["colon"] = 26;
			variableList["semicolon"] = 27;
			variableList["less"] = 28;
			variableList["equal"] = 29;
			variableList["greater"] = 30;
			variableList["question"] = 31;
			variableList["at"] = 32;
			variableList["A"] = 33;
			variableList["B"] = 34;
			variableList["C"] = 35;
			variableList["D"] = 36;
			variableList["E"] = 37;
			variableList["F"] = 38;
			variableList["G"] = 39;
			variableList["H"] = 40;
			variableList["I"] = 41;
			variableList["J"] = 42;
			variableList["K"] = 43;
			variableList["L"] = 44;
			variableList["M"] = 45;
			variableList["N"] = 46;
			variableList["O"] = 47;
			variableList["P"] = 48;
			variableList["Q"] = 49;
			variableList["R"] = 50;
			variableList["S"] = 51;
			variableList["T"] = 52;
			variableList["U"] = 53;
			variableList["V"] = 54;
			variableList["W"] = 55;
			variableList["X"] = 56;
			variableList["Y"] = 57;
			variableList["Z"] = 58;
			variableList["bracketleft"] = 59;
			variableList["backslash"] = 60;
			variableList["bracketright"] = 61;
			variableList["asciicircum"] = 62;
			variableList["underscore"] = 63;
			variableList["grave"] = 64;
			variableList["a"] = 65;
			variableList["b"] = 66;
			variableList["c"] = 67;
			variableList["d"] = 68;
			variableList["e"] = 69;
			variableList["f"] = 70;
			variableList["g"] = 71;
			variableList["h"] = 72;
			variableList["i"] = 73;
			variableList["j"] = 74;
			variableList["k"] = 75;
			variableList["l"] = 76;
			variableList["m"] = 77;
			variableList["n"] = 78;
			variableList["o"] = 79;
			variableList["p"] = 80;
			variableList["q"] = 81;
			variableList["r"] = 82;
			variableList["s"] = 83;
			variableList["t"] = 84;
			variableList["u"] = 85;
			variableList["v"] = 86;
			variableList["w"] = 87;
			variableList["x"] = 88;
			variableList["y"] = 89;
			variableList["z"] = 90;
			variableList["braceleft"] = 91;
			variableList["bar"] = 92;
			variableList["braceright"] = 93;
			variableList["asciitilde"] = 94;
			// The indexer overwrites on repeated keys. "bullet" is set seven times in this method
			// and keeps only the final value, 125.
			variableList["bullet"] = 95;
			variableList["Euro"] = 96;
			variableList["bullet"] = 97;
			variableList["quotesinglbase"] = 98;
			variableList["florin"] = 99;
			variableList["quotedblbase"] = 100;
			variableList["ellipsis"] = 101;
			variableList["dagger"] = 102;
			variableList["daggerdbl"] = 103;
			variableList["circumflex"] = 104;
			variableList["perthousand"] = 105;
			variableList["Scaron"] = 106;
			variableList["guilsinglleft"] = 107;
			variableList["OE"] = 108;
			variableList["bullet"] = 109;
			variableList["Zcaron"] = 110;
			variableList["bullet"] = 111;
			variableList["bullet"] = 112;
			variableList["quoteleft"] = 113;
			variableList["quoteright"] = 114;
			variableList["quotedblleft"] = 115;
			variableList["quotedblright"] = 116;
			variableList["bullet"] = 117;
			variableList["endash"] = 118;
			variableList["emdash"] = 119;
			variableList["tilde"] = 120;
			variableList["trademark"] = 121;
			variableList["scaron"] = 122;
			variableList["guilsinglright"] = 123;
			variableList["oe"] = 124;
			variableList["bullet"] = 125;
			variableList["zcaron"] = 126;
			variableList["Ydieresis"] = 127;
			variableList["exclamdown"] = 128;
			variableList["cent"] = 129;
			variableList["sterling"] = 130;
			variableList["currency"] = 131;
			variableList["yen"] = 132;
			variableList["brokenbar"] = 133;
			variableList["section"] = 134;
			variableList["dieresis"] = 135;
			variableList["copyright"] = 136;
			variableList["ordfeminine"] = 137;
			variableList["guillemotleft"] = 138;
			variableList["logicalnot"] = 139;
			// "hyphen" was set to 13 earlier in this method. This line replaces it, so the lookup
			// gives 140.
			variableList["hyphen"] = 140;
			variableList["registered"] = 141;
			variableList["macron"] = 142;
			variableList["degree"] = 143;
			variableList["plusminus"] = 144;
			variableList["twosuperior"] = 145;
			variableList["threesuperior"] = 146;
			variableList["acute"] = 147;
			variableList["mu"] = 148;
			variableList["paragraph"] = 149;
			variableList["periodcentered"] = 150;
			variableList["cedilla"] = 151;
			variableList["onesuperior"] = 152;
			variableList["ordmasculine"] = 153;
			variableList["guillemotright"] = 154;
			variableList["onequarter"] = 155;
			variableList["onehalf"] = 156;
			variableList["threequarters"] = 157;
			variableList["questiondown"] = 158;
			variableList["Agrave"] = 159;
			variableList["Aacute"] = 160;
			variableList["Acircumflex"] = 161;
			variableList["Atilde"] = 162;
			variableList["Adieresis"] = 163;
			variableList["Aring"] = 164;
			variableList["AE"] = 165;
			variableList["Ccedilla"] = 166;
			variableList["Egrave"] = 167;
			variableList["Eacute"] = 168;
			variableList["Ecircumflex"] = 169;
			variableList["Edieresis"] = 170;
			variableList["Igrave"] = 171;
			variableList["Iacute"] = 172;
			variableList["Icircumflex"] = 173;
			variableList["Idieresis"] = 174;
			variableList["Eth"] = 175;
			variableList["Ntilde"] = 176;
			variableList["Ograve"] = 177;
			variableList["Oacute"] = 178;
			variableList["Ocircumflex"] = 179;
			variableList["Otilde"] = 180;
			variableList["Odieresis"] = 181;
			variableList["multiply"] = 182;
			variableList["Oslash"] = 183;
			variableList["Ugrave"] = 184;
			variableList["Uacute"] = 185;
			variableList["Ucircumflex"] = 186;
			variableList["Udieresis"] = 187;
			variableList["Yacute"] = 188;
			variableList["Thorn"] = 189;
			variableList["germandbls"] = 190;
			variableList["agrave"] = 191;
			variableList["aacute"] = 192;
			variableList["acircumflex"] = 193;
			variableList["atilde"] = 194;
			variableList["adieresis"] = 195;
			variableList["aring"] = 196;
			variableList["ae"] = 197;
			variableList["ccedilla"] = 198;
			variableList["egrave"] = 199;
			variableList["eacute"] = 200;
			variableList["ecircumflex"] = 201;
			variableList["edieresis"] = 202;
			variableList["igrave"] = 203;
			variableList["iacute"] = 204;
			variableList["icircumflex"] = 205;
			variableList["idieresis"] = 206;
			variableList["eth"] = 207;
			variableList["ntilde"] = 208;
			variableList["ograve"] = 209;
			variableList["oacute"] = 210;
			variableList["ocircumflex"] = 211;
			variableList["otilde"] = 212;
			variableList["odieresis"] = 213;
			variableList["divide"] = 214;
			variableList["oslash"] = 215;
			variableList["ugrave"] = 216;
			variableList["uacute"] = 217;
			variableList["ucircumflex"] = 218;
			variableList["udieresis"] = 219;
			variableList["yacute"] = 220;
			variableList["thorn"] = 221;
			// The last code is 222. The highest value and the number of keys differ (222 against
			// 216) because of the overwritten "bullet" and "hyphen" lines.
			variableList["ydieresis"] = 222;
		}
	}
}
