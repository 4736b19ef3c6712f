/*
 * Sets the starting limits of each new AspectAttribute and builds three static tables that map
 * glyph names to integer codes. The constructor runs after the AspectQueue base constructor and
 * overwrites UnitsPerEm and GlyphCount with fixed values. Each private static builder allocates a
 * new Dictionary<string, int>, stores it in its own static field at once, then fills it entry by
 * entry, so a table holds its full contents only after its builder returns. The three builders
 * write identical names and codes, and none reads another's field, so they can run in any order.
 */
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
			this.UnitsPerEm = 0x800;
			// GlyphCount ends as 256, so positions below it are 0 through 255. Every code written
			// by the three builders lies between 0 and 222, which is below that count, and leaves
			// 223 through 255 with no name in any table.
			GlyphCount = 0x100;
		}
		/// <summary>
		/// Builds the glyph-name table in courierGlyphIndices from scratch. Each call allocates a new
		/// dictionary and replaces the static field, so a reference taken before the call keeps
		/// pointing at the earlier instance. The entries here, in courierBoldGlyphIndices and in
		/// courierBoldObliqueGlyphIndices are the same. A change to one table has to be repeated in the other two, or
		/// the same glyph name will give different codes depending on which table is read.
		/// </summary>
		private static void BuildCourierGlyphIndices()
		{
			// The default string comparer is ordinal and case-sensitive, so "Eth" and "eth", or
			// "OE" and "oe", are separate keys and a lookup must match the case exactly. A name
			// not listed here is simply absent: the indexer throws KeyNotFoundException for it,
			// while TryGetValue returns false.
			courierGlyphIndices = new System.Collections.Generic.Dictionary<string, int>();
			// Each code is written out literally and rises by one per line in assignment order.
			// Inserting or removing a name does not renumber the lines after it; every later value
			// has to be edited by hand.
			courierGlyphIndices["space"] = 0;
			// Readers of courierGlyphIndices reach the new dictionary as soon as it is stored, and
			// until this method returns they find only the names written so far; right after this
			// line, for example, "quotedbl" and everything later is still absent. Let the build
			// finish before anything reads the table.
			courierGlyphIndices["exclam"] = 1;
			courierGlyphIndices["quotedbl"] = 2;
			courierGlyphIndices["numbersign"] = 3;
			courierGlyphIndices["dollar"] = 4;
			courierGlyphIndices["percent"] = 5;
			courierGlyphIndices["ampersand"] = 6;
			courierGlyphIndices["quotesingle"] = 7;
			courierGlyphIndices["parenleft"] = 8;
			courierGlyphIndices["parenright"] = 9;
			courierGlyphIndices["asterisk"] = 10;
			courierGlyphIndices["plus"] = 11;
			courierGlyphIndices["comma"] = 12;
			courierGlyphIndices["hyphen"] = 13;
			courierGlyphIndices["period"] = 14;
			courierGlyphIndices["slash"] = 15;
			// The ten digit names run without a gap from 16, so a digit's code is 16 plus its
			// value: "seven" is 16 + 7 = 23 and "nine" is 16 + 9 = 25. The sixteen punctuation
			// names before them fill 0 through 15.
			courierGlyphIndices["zero"] = 16;
			courierGlyphIndices["one"] = 17;
			courierGlyphIndices["two"] = 18;
			courierGlyphIndices["three"] = 19;
			courierGlyphIndices["four"] = 20;
			courierGlyphIndices["five"] = 21;
			courierGlyphIndices["six"] = 22;
			courierGlyphIndices["seven"] = 23;
			courierGlyphIndices["eight"] = 24;
			courierGlyphIndices["nine"] = 25;
			courierGlyphIndices["colon"] = 26;
			courierGlyphIndices["semicolon"] = 27;
			courierGlyphIndices["less"] = 28;
			courierGlyphIndices["equal"] = 29;
			courierGlyphIndices["greater"] = 30;
			courierGlyphIndices["question"] = 31;
			courierGlyphIndices["at"] = 32;
			// Capitals take 33 through 58 in alphabet order, so a capital's code is 33 plus its
			// zero-based position in the alphabet: "M", at position 12, gives 33 + 12 = 45, and
			// "Z", at position 25, gives 58.
			courierGlyphIndices["A"] = 33;
			courierGlyphIndices["B"] = 34;
			courierGlyphIndices["C"] = 35;
			courierGlyphIndices["D"] = 36;
			courierGlyphIndices["E"] = 37;
			courierGlyphIndices["F"] = 38;
			courierGlyphIndices["G"] = 39;
			courierGlyphIndices["H"] = 40;
			courierGlyphIndices["I"] = 41;
			courierGlyphIndices["J"] = 42;
			courierGlyphIndices["K"] = 43;
			courierGlyphIndices["L"] = 44;
			courierGlyphIndices["M"] = 45;
			courierGlyphIndices["N"] = 46;
			courierGlyphIndices["O"] = 47;
			courierGlyphIndices["P"] = 48;
			courierGlyphIndices["Q"] = 49;
			courierGlyphIndices["R"] = 50;
			courierGlyphIndices["S"] = 51;
			courierGlyphIndices["T"] = 52;
			courierGlyphIndices["U"] = 53;
			courierGlyphIndices["V"] = 54;
			courierGlyphIndices["W"] = 55;
			courierGlyphIndices["X"] = 56;
			courierGlyphIndices["Y"] = 57;
			courierGlyphIndices["Z"] = 58;
			courierGlyphIndices["bracketleft"] = 59;
			courierGlyphIndices["backslash"] = 60;
			courierGlyphIndices["bracketright"] = 61;
			courierGlyphIndices["asciicircum"] = 62;
			courierGlyphIndices["underscore"] = 63;
			courierGlyphIndices["grave"] = 64;
			// Small letters run from 65 to 90, each exactly 32 above its capital, so "m" is 45 +
			// 32 = 77. The gap of 32 is the 26 capitals plus the six names from "bracketleft" to
			// "grave" that sit between the two alphabets.
			courierGlyphIndices["a"] = 65;
			courierGlyphIndices["b"] = 66;
			courierGlyphIndices["c"] = 67;
			courierGlyphIndices["d"] = 68;
			courierGlyphIndices["e"] = 69;
			courierGlyphIndices["f"] = 70;
			courierGlyphIndices["g"] = 71;
			courierGlyphIndices["h"] = 72;
			courierGlyphIndices["i"] = 73;
			courierGlyphIndices["j"] = 74;
			courierGlyphIndices["k"] = 75;
			courierGlyphIndices["l"] = 76;
			courierGlyphIndices["m"] = 77;
			courierGlyphIndices["n"] = 78;
			courierGlyphIndices["o"] = 79;
			courierGlyphIndices["p"] = 80;
			courierGlyphIndices["q"] = 81;
			courierGlyphIndices["r"] = 82;
			courierGlyphIndices["s"] = 83;
			courierGlyphIndices["t"] = 84;
			courierGlyphIndices["u"] = 85;
			courierGlyphIndices["v"] = 86;
			courierGlyphIndices["w"] = 87;
			courierGlyphIndices["x"] = 88;
			courierGlyphIndices["y"] = 89;
			courierGlyphIndices["z"] = 90;
			// The first 95 assignments, "space" through "asciitilde", repeat no name, so in this
			// stretch a code equals the number of lines written before it: "braceleft" is the 92nd
			// assignment and gets 91. All 95 names survive as keys, although "hyphen" is given
			// another value later.
			courierGlyphIndices["braceleft"] = 91;
			courierGlyphIndices["bar"] = 92;
			courierGlyphIndices["braceright"] = 93;
			courierGlyphIndices["asciitilde"] = 94;
			// The indexer assigns rather than adds, so a repeated name replaces its earlier value
			// instead of throwing. "bullet" is set seven times (95, 97, 109, 111, 112, 117, 125),
			// and only the last, 125, stays. Turning these lines into Add calls would throw
			// ArgumentException at the second "bullet".
			courierGlyphIndices["bullet"] = 95;
			// "Euro" keeps 96 even though both neighbouring codes, 95 and 97, are written under
			// "bullet" and later replaced; every repeated line still uses up its own code, so the
			// names after it are not shifted.
			courierGlyphIndices["Euro"] = 96;
			courierGlyphIndices["bullet"] = 97;
			// From "quotesinglbase" to "Ydieresis" the run mixes punctuation with a few accented
			// letters. The 33 lines from 95 to 127 contain "bullet" seven times, so they add only
			// 27 keys: one for "bullet" and 26 for the other names.
			courierGlyphIndices["quotesinglbase"] = 98;
			courierGlyphIndices["florin"] = 99;
			courierGlyphIndices["quotedblbase"] = 100;
			courierGlyphIndices["ellipsis"] = 101;
			courierGlyphIndices["dagger"] = 102;
			courierGlyphIndices["daggerdbl"] = 103;
			// "circumflex" at 104 and "asciicircum" at 62 are different keys with different codes,
			// as are "tilde" at 120 and "asciitilde" at 94; a lookup under one of these names
			// never returns the other's code.
			courierGlyphIndices["circumflex"] = 104;
			courierGlyphIndices["perthousand"] = 105;
			// Some capital and small pairs in this run are 16 apart, not 32: "Scaron" 106 and
			// "scaron" 122, "OE" 108 and "oe" 124, "Zcaron" 110 and "zcaron" 126. Applying the
			// plus-32 rule of the plain letters here lands on a different name, since 106 + 32 =
			// 138 is "guillemotleft".
			courierGlyphIndices["Scaron"] = 106;
			courierGlyphIndices["guilsinglleft"] = 107;
			courierGlyphIndices["OE"] = 108;
			courierGlyphIndices["bullet"] = 109;
			courierGlyphIndices["Zcaron"] = 110;
			courierGlyphIndices["bullet"] = 111;
			courierGlyphIndices["bullet"] = 112;
			courierGlyphIndices["quoteleft"] = 113;
			courierGlyphIndices["quoteright"] = 114;
			courierGlyphIndices["quotedblleft"] = 115;
			courierGlyphIndices["quotedblright"] = 116;
			courierGlyphIndices["bullet"] = 117;
			courierGlyphIndices["endash"] = 118;
			courierGlyphIndices["emdash"] = 119;
			courierGlyphIndices["tilde"] = 120;
			courierGlyphIndices["trademark"] = 121;
			courierGlyphIndices["scaron"] = 122;
			courierGlyphIndices["guilsinglright"] = 123;
			courierGlyphIndices["oe"] = 124;
			courierGlyphIndices["bullet"] = 125;
			courierGlyphIndices["zcaron"] = 126;
			// "Ydieresis" at 127 and "ydieresis" at 222 are 95 apart, so this pair follows neither
			// the 32 gap of the plain and accented letters nor the 16 gap of the caron pairs.
			courierGlyphIndices["Ydieresis"] = 127;
			// The 31 lines from "exclamdown" at 128 to "questiondown" at 158 give one code each,
			// but one of them writes "hyphen", a key that already exists, so the stretch adds 30
			// keys rather than 31.
			courierGlyphIndices["exclamdown"] = 128;
			courierGlyphIndices["cent"] = 129;
			courierGlyphIndices["sterling"] = 130;
			courierGlyphIndices["currency"] = 131;
			courierGlyphIndices["yen"] = 132;
			courierGlyphIndices["brokenbar"] = 133;
			courierGlyphIndices["section"] = 134;
			courierGlyphIndices["dieresis"] = 135;
			courierGlyphIndices["copyright"] = 136;
			courierGlyphIndices["ordfeminine"] = 137;
			courierGlyphIndices["guillemotleft"] = 138;
			courierGlyphIndices["logicalnot"] = 139;
			// "hyphen" was already set to 13 above. This assignment replaces it, so "hyphen" looks
			// up as 140 and no key is left mapping to 13.
			courierGlyphIndices["hyphen"] = 140;
			courierGlyphIndices["registered"] = 141;
			courierGlyphIndices["macron"] = 142;
			courierGlyphIndices["degree"] = 143;
			courierGlyphIndices["plusminus"] = 144;
			// The superior numerals are not consecutive: "twosuperior" is 145 and "threesuperior"
			// is 146, but "onesuperior" is 152. The fractions "onequarter", "onehalf" and
			// "threequarters" do sit together at 155 to 157.
			courierGlyphIndices["twosuperior"] = 145;
			courierGlyphIndices["threesuperior"] = 146;
			courierGlyphIndices["acute"] = 147;
			courierGlyphIndices["mu"] = 148;
			courierGlyphIndices["paragraph"] = 149;
			courierGlyphIndices["periodcentered"] = 150;
			courierGlyphIndices["cedilla"] = 151;
			courierGlyphIndices["onesuperior"] = 152;
			courierGlyphIndices["ordmasculine"] = 153;
			courierGlyphIndices["guillemotright"] = 154;
			courierGlyphIndices["onequarter"] = 155;
			courierGlyphIndices["onehalf"] = 156;
			courierGlyphIndices["threequarters"] = 157;
			courierGlyphIndices["questiondown"] = 158;
			// Accented capitals start at 159, and each small form from "agrave" at 191 is 32
			// higher: "Eacute" 168 pairs with "eacute" 200. "multiply" at 182 and "divide" at 214
			// sit in matching slots, and "germandbls" at 190 has no capital counterpart.
			courierGlyphIndices["Agrave"] = 159;
			courierGlyphIndices["Aacute"] = 160;
			courierGlyphIndices["Acircumflex"] = 161;
			courierGlyphIndices["Atilde"] = 162;
			courierGlyphIndices["Adieresis"] = 163;
			courierGlyphIndices["Aring"] = 164;
			courierGlyphIndices["AE"] = 165;
			courierGlyphIndices["Ccedilla"] = 166;
			courierGlyphIndices["Egrave"] = 167;
			courierGlyphIndices["Eacute"] = 168;
			courierGlyphIndices["Ecircumflex"] = 169;
			courierGlyphIndices["Edieresis"] = 170;
			courierGlyphIndices["Igrave"] = 171;
			courierGlyphIndices["Iacute"] = 172;
			courierGlyphIndices["Icircumflex"] = 173;
			courierGlyphIndices["Idieresis"] = 174;
			courierGlyphIndices["Eth"] = 175;
			courierGlyphIndices["Ntilde"] = 176;
			courierGlyphIndices["Ograve"] = 177;
			courierGlyphIndices["Oacute"] = 178;
			courierGlyphIndices["Ocircumflex"] = 179;
			courierGlyphIndices["Otilde"] = 180;
			courierGlyphIndices["Odieresis"] = 181;
			courierGlyphIndices["multiply"] = 182;
			courierGlyphIndices["Oslash"] = 183;
			courierGlyphIndices["Ugrave"] = 184;
			courierGlyphIndices["Uacute"] = 185;
			courierGlyphIndices["Ucircumflex"] = 186;
			courierGlyphIndices["Udieresis"] = 187;
			courierGlyphIndices["Yacute"] = 188;
			courierGlyphIndices["Thorn"] = 189;
			courierGlyphIndices["germandbls"] = 190;
			// Dictionary<string, int> makes no promise about enumeration order, so code that walks
			// this table in code order has to sort by value rather than rely on the order of these
			// lines.
			courierGlyphIndices["agrave"] = 191;
			courierGlyphIndices["aacute"] = 192;
			courierGlyphIndices["acircumflex"] = 193;
			courierGlyphIndices["atilde"] = 194;
			courierGlyphIndices["adieresis"] = 195;
			courierGlyphIndices["aring"] = 196;
			courierGlyphIndices["ae"] = 197;
			courierGlyphIndices["ccedilla"] = 198;
			courierGlyphIndices["egrave"] = 199;
			courierGlyphIndices["eacute"] = 200;
			courierGlyphIndices["ecircumflex"] = 201;
			courierGlyphIndices["edieresis"] = 202;
			courierGlyphIndices["igrave"] = 203;
			courierGlyphIndices["iacute"] = 204;
			courierGlyphIndices["icircumflex"] = 205;
			courierGlyphIndices["idieresis"] = 206;
			courierGlyphIndices["eth"] = 207;
			courierGlyphIndices["ntilde"] = 208;
			courierGlyphIndices["ograve"] = 209;
			courierGlyphIndices["oacute"] = 210;
			courierGlyphIndices["ocircumflex"] = 211;
			courierGlyphIndices["otilde"] = 212;
			courierGlyphIndices["odieresis"] = 213;
			courierGlyphIndices["divide"] = 214;
			courierGlyphIndices["oslash"] = 215;
			courierGlyphIndices["ugrave"] = 216;
			courierGlyphIndices["uacute"] = 217;
			courierGlyphIndices["ucircumflex"] = 218;
			courierGlyphIndices["udieresis"] = 219;
			courierGlyphIndices["yacute"] = 220;
			// Every assignment line carries a number no other line uses, so the values that remain
			// after the overwrites are all distinct; inverting the finished table therefore gives
			// 216 code-to-name pairs without two names competing for one code.
			courierGlyphIndices["thorn"] = 221;
			// Values run from 0 to 222, which is 223 assignments. Six of the "bullet" lines and
			// one of the "hyphen" lines are overwritten, which leaves 216 distinct keys. The codes
			// 13, 95, 97, 109, 111, 112 and 117 are not the value of any key, so a code-to-name
			// map built from this table has no entry for them.
			courierGlyphIndices["ydieresis"] = 222;
		}
		/// <summary>
		/// Fills courierBoldGlyphIndices with the same entries as courierGlyphIndices. Each call replaces the
		/// field with a fresh dictionary, and repeated names overwrite their earlier values in the
		/// same way.
		/// </summary>
		private static void BuildCourierBoldGlyphIndices()
		{
			// Keys are ordinal and case-sensitive, as in courierGlyphIndices, and a missing name is
			// absent rather than mapped to a default code.
			courierBoldGlyphIndices = new System.Collections.Generic.Dictionary<string, int>();
			// Only courierBoldGlyphIndices is written here; building it leaves courierGlyphIndices
			// and courierBoldObliqueGlyphIndices as they were, whether or not their builders have
			// run. Readers of this field likewise see only the names written so far until the
			// method returns.
			courierBoldGlyphIndices["space"] = 0;
			courierBoldGlyphIndices["exclam"] = 1;
			courierBoldGlyphIndices["quotedbl"] = 2;
			courierBoldGlyphIndices["numbersign"] = 3;
			courierBoldGlyphIndices["dollar"] = 4;
			courierBoldGlyphIndices["percent"] = 5;
			courierBoldGlyphIndices["ampersand"] = 6;
			courierBoldGlyphIndices["quotesingle"] = 7;
			courierBoldGlyphIndices["parenleft"] = 8;
			courierBoldGlyphIndices["parenright"] = 9;
			courierBoldGlyphIndices["asterisk"] = 10;
			courierBoldGlyphIndices["plus"] = 11;
			courierBoldGlyphIndices["comma"] = 12;
			// "hyphen" reads 13 from this line until the assignment of 140 further down in this
			// method, so only a lookup made during the build can return 13.
			courierBoldGlyphIndices["hyphen"] = 13;
			courierBoldGlyphIndices["period"] = 14;
			courierBoldGlyphIndices["slash"] = 15;
			courierBoldGlyphIndices["zero"] = 16;
			courierBoldGlyphIndices["one"] = 17;
			courierBoldGlyphIndices["two"] = 18;
			courierBoldGlyphIndices["three"] = 19;
			courierBoldGlyphIndices["four"] = 20;
			courierBoldGlyphIndices["five"] = 21;
			courierBoldGlyphIndices["six"] = 22;
			courierBoldGlyphIndices["seven"] = 23;
			courierBoldGlyphIndices["eight"] = 24;
			courierBoldGlyphIndices["nine"] = 25;
			courierBoldGlyphIndices["colon"] = 26;
			courierBoldGlyphIndices["semicolon"] = 27;
			courierBoldGlyphIndices["less"] = 28;
			courierBoldGlyphIndices["equal"] = 29;
			courierBoldGlyphIndices["greater"] = 30;
			courierBoldGlyphIndices["question"] = 31;
			courierBoldGlyphIndices["at"] = 32;
			// The 26 capitals at 33 to 58 and the 26 small letters at 65 to 90 account for 52 of
			// the table's 216 keys; "Q" is 33 + 16 = 49 and "q" is 49 + 32 = 81.
			courierBoldGlyphIndices["A"] = 33;
			courierBoldGlyphIndices["B"] = 34;
			courierBoldGlyphIndices["C"] = 35;
			courierBoldGlyphIndices["D"] = 36;
			courierBoldGlyphIndices["E"] = 37;
			courierBoldGlyphIndices["F"] = 38;
			courierBoldGlyphIndices["G"] = 39;
			courierBoldGlyphIndices["H"] = 40;
			courierBoldGlyphIndices["I"] = 41;
			courierBoldGlyphIndices["J"] = 42;
			courierBoldGlyphIndices["K"] = 43;
			courierBoldGlyphIndices["L"] = 44;
			courierBoldGlyphIndices["M"] = 45;
			courierBoldGlyphIndices["N"] = 46;
			courierBoldGlyphIndices["O"] = 47;
			courierBoldGlyphIndices["P"] = 48;
			courierBoldGlyphIndices["Q"] = 49;
			courierBoldGlyphIndices["R"] = 50;
			courierBoldGlyphIndices["S"] = 51;
			courierBoldGlyphIndices["T"] = 52;
			courierBoldGlyphIndices["U"] = 53;
			courierBoldGlyphIndices["V"] = 54;
			courierBoldGlyphIndices["W"] = 55;
			courierBoldGlyphIndices["X"] = 56;
			courierBoldGlyphIndices["Y"] = 57;
			courierBoldGlyphIndices["Z"] = 58;
			// "bracketleft" through "grave" take 59 through 64; those six codes between "Z" at 58
			// and "a" at 65 are what place each small letter exactly 32 above its capital.
			courierBoldGlyphIndices["bracketleft"] = 59;
			courierBoldGlyphIndices["backslash"] = 60;
			courierBoldGlyphIndices["bracketright"] = 61;
			courierBoldGlyphIndices["asciicircum"] = 62;
			courierBoldGlyphIndices["underscore"] = 63;
			courierBoldGlyphIndices["grave"] = 64;
			courierBoldGlyphIndices["a"] = 65;
			courierBoldGlyphIndices["b"] = 66;
			courierBoldGlyphIndices["c"] = 67;
			courierBoldGlyphIndices["d"] = 68;
			courierBoldGlyphIndices["e"] = 69;
			courierBoldGlyphIndices["f"] = 70;
			courierBoldGlyphIndices["g"] = 71;
			courierBoldGlyphIndices["h"] = 72;
			courierBoldGlyphIndices["i"] = 73;
			courierBoldGlyphIndices["j"] = 74;
			courierBoldGlyphIndices["k"] = 75;
			courierBoldGlyphIndices["l"] = 76;
			courierBoldGlyphIndices["m"] = 77;
			courierBoldGlyphIndices["n"] = 78;
			courierBoldGlyphIndices["o"] = 79;
			courierBoldGlyphIndices["p"] = 80;
			courierBoldGlyphIndices["q"] = 81;
			courierBoldGlyphIndices["r"] = 82;
			courierBoldGlyphIndices["s"] = 83;
			courierBoldGlyphIndices["t"] = 84;
			courierBoldGlyphIndices["u"] = 85;
			courierBoldGlyphIndices["v"] = 86;
			courierBoldGlyphIndices["w"] = 87;
			courierBoldGlyphIndices["x"] = 88;
			courierBoldGlyphIndices["y"] = 89;
			courierBoldGlyphIndices["z"] = 90;
			// "braceleft", "bar", "braceright" and "asciitilde" close the run that starts at
			// "space" with 91 through 94; after "asciitilde" the codes stop matching one name
			// each, because the repeated "bullet" lines begin.
			courierBoldGlyphIndices["braceleft"] = 91;
			courierBoldGlyphIndices["bar"] = 92;
			courierBoldGlyphIndices["braceright"] = 93;
			courierBoldGlyphIndices["asciitilde"] = 94;
			// "bullet" is assigned again further down, at 97, 109, 111, 112, 117 and 125. Only the
			// last assignment survives, so "bullet" ends as 125 in this table too.
			courierBoldGlyphIndices["bullet"] = 95;
			courierBoldGlyphIndices["Euro"] = 96;
			// After this line "bullet" reads 97, and each later "bullet" line replaces the value
			// again; the dictionary never holds more than one "bullet" key, so its Count rises
			// only at the first of the seven lines.
			courierBoldGlyphIndices["bullet"] = 97;
			courierBoldGlyphIndices["quotesinglbase"] = 98;
			courierBoldGlyphIndices["florin"] = 99;
			courierBoldGlyphIndices["quotedblbase"] = 100;
			courierBoldGlyphIndices["ellipsis"] = 101;
			courierBoldGlyphIndices["dagger"] = 102;
			courierBoldGlyphIndices["daggerdbl"] = 103;
			courierBoldGlyphIndices["circumflex"] = 104;
			courierBoldGlyphIndices["perthousand"] = 105;
			courierBoldGlyphIndices["Scaron"] = 106;
			courierBoldGlyphIndices["guilsinglleft"] = 107;
			courierBoldGlyphIndices["OE"] = 108;
			courierBoldGlyphIndices["bullet"] = 109;
			courierBoldGlyphIndices["Zcaron"] = 110;
			courierBoldGlyphIndices["bullet"] = 111;
			courierBoldGlyphIndices["bullet"] = 112;
			// "quoteleft", "quoteright", "quotedblleft" and "quotedblright" take four adjacent
			// codes, 113 to 116, while "quotesinglbase" and "quotedblbase" sit apart from them at
			// 98 and 100.
			courierBoldGlyphIndices["quoteleft"] = 113;
			courierBoldGlyphIndices["quoteright"] = 114;
			courierBoldGlyphIndices["quotedblleft"] = 115;
			courierBoldGlyphIndices["quotedblright"] = 116;
			courierBoldGlyphIndices["bullet"] = 117;
			courierBoldGlyphIndices["endash"] = 118;
			courierBoldGlyphIndices["emdash"] = 119;
			courierBoldGlyphIndices["tilde"] = 120;
			courierBoldGlyphIndices["trademark"] = 121;
			courierBoldGlyphIndices["scaron"] = 122;
			courierBoldGlyphIndices["guilsinglright"] = 123;
			courierBoldGlyphIndices["oe"] = 124;
			courierBoldGlyphIndices["bullet"] = 125;
			courierBoldGlyphIndices["zcaron"] = 126;
			courierBoldGlyphIndices["Ydieresis"] = 127;
			// Every code from here to the end is 128 or greater; such values still fit in a byte,
			// whose range stops at 255, but an unchecked cast to sbyte would turn them negative.
			courierBoldGlyphIndices["exclamdown"] = 128;
			courierBoldGlyphIndices["cent"] = 129;
			courierBoldGlyphIndices["sterling"] = 130;
			courierBoldGlyphIndices["currency"] = 131;
			courierBoldGlyphIndices["yen"] = 132;
			courierBoldGlyphIndices["brokenbar"] = 133;
			courierBoldGlyphIndices["section"] = 134;
			courierBoldGlyphIndices["dieresis"] = 135;
			courierBoldGlyphIndices["copyright"] = 136;
			courierBoldGlyphIndices["ordfeminine"] = 137;
			// "guillemotleft" 138 and "guillemotright" 154 are 16 apart, the same gap as
			// "guilsinglleft" 107 and "guilsinglright" 123.
			courierBoldGlyphIndices["guillemotleft"] = 138;
			courierBoldGlyphIndices["logicalnot"] = 139;
			// This replaces the earlier "hyphen" value of 13 with 140, which keeps this table in
			// step with courierGlyphIndices and courierBoldObliqueGlyphIndices.
			courierBoldGlyphIndices["hyphen"] = 140;
			courierBoldGlyphIndices["registered"] = 141;
			courierBoldGlyphIndices["macron"] = 142;
			courierBoldGlyphIndices["degree"] = 143;
			courierBoldGlyphIndices["plusminus"] = 144;
			courierBoldGlyphIndices["twosuperior"] = 145;
			courierBoldGlyphIndices["threesuperior"] = 146;
			courierBoldGlyphIndices["acute"] = 147;
			courierBoldGlyphIndices["mu"] = 148;
			courierBoldGlyphIndices["paragraph"] = 149;
			courierBoldGlyphIndices["periodcentered"] = 150;
			courierBoldGlyphIndices["cedilla"] = 151;
			courierBoldGlyphIndices["onesuperior"] = 152;
			courierBoldGlyphIndices["ordmasculine"] = 153;
			courierBoldGlyphIndices["guillemotright"] = 154;
			courierBoldGlyphIndices["onequarter"] = 155;
			courierBoldGlyphIndices["onehalf"] = 156;
			courierBoldGlyphIndices["threequarters"] = 157;
			courierBoldGlyphIndices["questiondown"] = 158;
			// The 64 names from "Agrave" to "ydieresis" each appear once and take 159 through 222
			// in order (222 - 159 + 1 = 64), so nothing in this part of the table is overwritten.
			courierBoldGlyphIndices["Agrave"] = 159;
			courierBoldGlyphIndices["Aacute"] = 160;
			courierBoldGlyphIndices["Acircumflex"] = 161;
			courierBoldGlyphIndices["Atilde"] = 162;
			courierBoldGlyphIndices["Adieresis"] = 163;
			courierBoldGlyphIndices["Aring"] = 164;
			courierBoldGlyphIndices["AE"] = 165;
			courierBoldGlyphIndices["Ccedilla"] = 166;
			courierBoldGlyphIndices["Egrave"] = 167;
			courierBoldGlyphIndices["Eacute"] = 168;
			courierBoldGlyphIndices["Ecircumflex"] = 169;
			courierBoldGlyphIndices["Edieresis"] = 170;
			courierBoldGlyphIndices["Igrave"] = 171;
			courierBoldGlyphIndices["Iacute"] = 172;
			courierBoldGlyphIndices["Icircumflex"] = 173;
			courierBoldGlyphIndices["Idieresis"] = 174;
			courierBoldGlyphIndices["Eth"] = 175;
			courierBoldGlyphIndices["Ntilde"] = 176;
			courierBoldGlyphIndices["Ograve"] = 177;
			courierBoldGlyphIndices["Oacute"] = 178;
			courierBoldGlyphIndices["Ocircumflex"] = 179;
			courierBoldGlyphIndices["Otilde"] = 180;
			courierBoldGlyphIndices["Odieresis"] = 181;
			courierBoldGlyphIndices["multiply"] = 182;
			courierBoldGlyphIndices["Oslash"] = 183;
			courierBoldGlyphIndices["Ugrave"] = 184;
			courierBoldGlyphIndices["Uacute"] = 185;
			courierBoldGlyphIndices["Ucircumflex"] = 186;
			courierBoldGlyphIndices["Udieresis"] = 187;
			courierBoldGlyphIndices["Yacute"] = 188;
			courierBoldGlyphIndices["Thorn"] = 189;
			// In this block, 159 to 189 hold 30 accented capitals and "multiply", 191 to 221 hold
			// their 30 small forms and "divide", and the unpaired "germandbls" and "ydieresis"
			// take 190 and 222.
			courierBoldGlyphIndices["germandbls"] = 190;
			courierBoldGlyphIndices["agrave"] = 191;
			courierBoldGlyphIndices["aacute"] = 192;
			courierBoldGlyphIndices["acircumflex"] = 193;
			courierBoldGlyphIndices["atilde"] = 194;
			courierBoldGlyphIndices["adieresis"] = 195;
			courierBoldGlyphIndices["aring"] = 196;
			courierBoldGlyphIndices["ae"] = 197;
			courierBoldGlyphIndices["ccedilla"] = 198;
			courierBoldGlyphIndices["egrave"] = 199;
			courierBoldGlyphIndices["eacute"] = 200;
			courierBoldGlyphIndices["ecircumflex"] = 201;
			courierBoldGlyphIndices["edieresis"] = 202;
			courierBoldGlyphIndices["igrave"] = 203;
			courierBoldGlyphIndices["iacute"] = 204;
			courierBoldGlyphIndices["icircumflex"] = 205;
			courierBoldGlyphIndices["idieresis"] = 206;
			courierBoldGlyphIndices["eth"] = 207;
			courierBoldGlyphIndices["ntilde"] = 208;
			courierBoldGlyphIndices["ograve"] = 209;
			courierBoldGlyphIndices["oacute"] = 210;
			courierBoldGlyphIndices["ocircumflex"] = 211;
			courierBoldGlyphIndices["otilde"] = 212;
			courierBoldGlyphIndices["odieresis"] = 213;
			courierBoldGlyphIndices["divide"] = 214;
			courierBoldGlyphIndices["oslash"] = 215;
			courierBoldGlyphIndices["ugrave"] = 216;
			courierBoldGlyphIndices["uacute"] = 217;
			courierBoldGlyphIndices["ucircumflex"] = 218;
			courierBoldGlyphIndices["udieresis"] = 219;
			courierBoldGlyphIndices["yacute"] = 220;
			// After "thorn" and the "ydieresis" line below it, courierBoldGlyphIndices is complete
			// and the method returns; nothing else in this method writes the field again.
			courierBoldGlyphIndices["thorn"] = 221;
			// As in courierGlyphIndices, this leaves 216 distinct keys, and the codes 13, 95, 97, 109,
			// 111, 112 and 117 belong to no key.
			courierBoldGlyphIndices["ydieresis"] = 222;
		}
		/// <summary>
		/// Fills courierBoldObliqueGlyphIndices with the same entries as the other two tables. Each call allocates a
		/// new dictionary and replaces the static field; a reference taken before the call still
		/// sees the earlier instance.
		/// </summary>
		private static void BuildCourierBoldObliqueGlyphIndices()
		{
			// Keys are ordinal and case-sensitive here as well. Any edit to the entries below has
			// to be matched in BuildCourierGlyphIndices and BuildCourierBoldGlyphIndices, or the three tables will
			// disagree.
			courierBoldObliqueGlyphIndices = new System.Collections.Generic.Dictionary<string, int>();
			courierBoldObliqueGlyphIndices["space"] = 0;
			// The builders take no arguments and use only literals, so each call of this one
			// produces a table equal to the previous one; repeating the call changes which
			// instance the field holds, not the names or codes it contains.
			courierBoldObliqueGlyphIndices["exclam"] = 1;
			courierBoldObliqueGlyphIndices["quotedbl"] = 2;
			courierBoldObliqueGlyphIndices["numbersign"] = 3;
			courierBoldObliqueGlyphIndices["dollar"] = 4;
			courierBoldObliqueGlyphIndices["percent"] = 5;
			courierBoldObliqueGlyphIndices["ampersand"] = 6;
			courierBoldObliqueGlyphIndices["quotesingle"] = 7;
			courierBoldObliqueGlyphIndices["parenleft"] = 8;
			courierBoldObliqueGlyphIndices["parenright"] = 9;
			courierBoldObliqueGlyphIndices["asterisk"] = 10;
			courierBoldObliqueGlyphIndices["plus"] = 11;
			courierBoldObliqueGlyphIndices["comma"] = 12;
			courierBoldObliqueGlyphIndices["hyphen"] = 13;
			courierBoldObliqueGlyphIndices["period"] = 14;
			courierBoldObliqueGlyphIndices["slash"] = 15;
			// With every code written as a literal, "zero" here must read 16 exactly as in the
			// other two tables; comparing a few probe names such as "zero", "A" and "hyphen"
			// across the three dictionaries after an edit shows quickly whether they still agree.
			courierBoldObliqueGlyphIndices["zero"] = 16;
			courierBoldObliqueGlyphIndices["one"] = 17;
			courierBoldObliqueGlyphIndices["two"] = 18;
			courierBoldObliqueGlyphIndices["three"] = 19;
			courierBoldObliqueGlyphIndices["four"] = 20;
			courierBoldObliqueGlyphIndices["five"] = 21;
			courierBoldObliqueGlyphIndices["six"] = 22;
			courierBoldObliqueGlyphIndices["seven"] = 23;
			courierBoldObliqueGlyphIndices["eight"] = 24;
			courierBoldObliqueGlyphIndices["nine"] = 25;
			courierBoldObliqueGlyphIndices["colon"] = 26;
			courierBoldObliqueGlyphIndices["semicolon"] = 27;
			courierBoldObliqueGlyphIndices["less"] = 28;
			courierBoldObliqueGlyphIndices["equal"] = 29;
			courierBoldObliqueGlyphIndices["greater"] = 30;
			courierBoldObliqueGlyphIndices["question"] = 31;
			courierBoldObliqueGlyphIndices["at"] = 32;
			courierBoldObliqueGlyphIndices["A"] = 33;
			courierBoldObliqueGlyphIndices["B"] = 34;
			courierBoldObliqueGlyphIndices["C"] = 35;
			courierBoldObliqueGlyphIndices["D"] = 36;
			courierBoldObliqueGlyphIndices["E"] = 37;
			courierBoldObliqueGlyphIndices["F"] = 38;
			courierBoldObliqueGlyphIndices["G"] = 39;
			courierBoldObliqueGlyphIndices["H"] = 40;
			courierBoldObliqueGlyphIndices["I"] = 41;
			courierBoldObliqueGlyphIndices["J"] = 42;
			courierBoldObliqueGlyphIndices["K"] = 43;
			courierBoldObliqueGlyphIndices["L"] = 44;
			courierBoldObliqueGlyphIndices["M"] = 45;
			courierBoldObliqueGlyphIndices["N"] = 46;
			courierBoldObliqueGlyphIndices["O"] = 47;
			courierBoldObliqueGlyphIndices["P"] = 48;
			courierBoldObliqueGlyphIndices["Q"] = 49;
			courierBoldObliqueGlyphIndices["R"] = 50;
			courierBoldObliqueGlyphIndices["S"] = 51;
			courierBoldObliqueGlyphIndices["T"] = 52;
			courierBoldObliqueGlyphIndices["U"] = 53;
			courierBoldObliqueGlyphIndices["V"] = 54;
			courierBoldObliqueGlyphIndices["W"] = 55;
			courierBoldObliqueGlyphIndices["X"] = 56;
			courierBoldObliqueGlyphIndices["Y"] = 57;
			courierBoldObliqueGlyphIndices["Z"] = 58;
			courierBoldObliqueGlyphIndices["bracketleft"] = 59;
			courierBoldObliqueGlyphIndices["backslash"] = 60;
			courierBoldObliqueGlyphIndices["bracketright"] = 61;
			courierBoldObliqueGlyphIndices["asciicircum"] = 62;
			courierBoldObliqueGlyphIndices["underscore"] = 63;
			courierBoldObliqueGlyphIndices["grave"] = 64;
			// Each small letter's code minus its capital's is 32 in this table as well: "q" 81
			// minus "Q" 49 gives 32, and "z" 90 minus "Z" 58 gives 32.
			courierBoldObliqueGlyphIndices["a"] = 65;
			courierBoldObliqueGlyphIndices["b"] = 66;
			courierBoldObliqueGlyphIndices["c"] = 67;
			courierBoldObliqueGlyphIndices["d"] = 68;
			courierBoldObliqueGlyphIndices["e"] = 69;
			courierBoldObliqueGlyphIndices["f"] = 70;
			courierBoldObliqueGlyphIndices["g"] = 71;
			courierBoldObliqueGlyphIndices["h"] = 72;
			courierBoldObliqueGlyphIndices["i"] = 73;
			courierBoldObliqueGlyphIndices["j"] = 74;
			courierBoldObliqueGlyphIndices["k"] = 75;
			courierBoldObliqueGlyphIndices["l"] = 76;
			courierBoldObliqueGlyphIndices["m"] = 77;
			courierBoldObliqueGlyphIndices["n"] = 78;
			courierBoldObliqueGlyphIndices["o"] = 79;
			courierBoldObliqueGlyphIndices["p"] = 80;
			courierBoldObliqueGlyphIndices["q"] = 81;
			courierBoldObliqueGlyphIndices["r"] = 82;
			courierBoldObliqueGlyphIndices["s"] = 83;
			courierBoldObliqueGlyphIndices["t"] = 84;
			courierBoldObliqueGlyphIndices["u"] = 85;
			courierBoldObliqueGlyphIndices["v"] = 86;
			courierBoldObliqueGlyphIndices["w"] = 87;
			courierBoldObliqueGlyphIndices["x"] = 88;
			courierBoldObliqueGlyphIndices["y"] = 89;
			courierBoldObliqueGlyphIndices["z"] = 90;
			courierBoldObliqueGlyphIndices["braceleft"] = 91;
			courierBoldObliqueGlyphIndices["bar"] = 92;
			courierBoldObliqueGlyphIndices["braceright"] = 93;
			courierBoldObliqueGlyphIndices["asciitilde"] = 94;
			// The indexer overwrites on repeated keys. "bullet" is set seven times in this method
			// and keeps only the final value, 125.
			courierBoldObliqueGlyphIndices["bullet"] = 95;
			// "Euro" is the only key whose code, 96, lies between two codes that end up unused, 95
			// and 97; an inverted table therefore has gaps on both sides of it.
			courierBoldObliqueGlyphIndices["Euro"] = 96;
			courierBoldObliqueGlyphIndices["bullet"] = 97;
			courierBoldObliqueGlyphIndices["quotesinglbase"] = 98;
			courierBoldObliqueGlyphIndices["florin"] = 99;
			courierBoldObliqueGlyphIndices["quotedblbase"] = 100;
			courierBoldObliqueGlyphIndices["ellipsis"] = 101;
			courierBoldObliqueGlyphIndices["dagger"] = 102;
			courierBoldObliqueGlyphIndices["daggerdbl"] = 103;
			courierBoldObliqueGlyphIndices["circumflex"] = 104;
			courierBoldObliqueGlyphIndices["perthousand"] = 105;
			// Because keys are matched exactly, lowercasing "Scaron" before the lookup would land
			// on "scaron" and return 122 instead of 106.
			courierBoldObliqueGlyphIndices["Scaron"] = 106;
			courierBoldObliqueGlyphIndices["guilsinglleft"] = 107;
			courierBoldObliqueGlyphIndices["OE"] = 108;
			courierBoldObliqueGlyphIndices["bullet"] = 109;
			courierBoldObliqueGlyphIndices["Zcaron"] = 110;
			courierBoldObliqueGlyphIndices["bullet"] = 111;
			courierBoldObliqueGlyphIndices["bullet"] = 112;
			courierBoldObliqueGlyphIndices["quoteleft"] = 113;
			courierBoldObliqueGlyphIndices["quoteright"] = 114;
			courierBoldObliqueGlyphIndices["quotedblleft"] = 115;
			courierBoldObliqueGlyphIndices["quotedblright"] = 116;
			courierBoldObliqueGlyphIndices["bullet"] = 117;
			courierBoldObliqueGlyphIndices["endash"] = 118;
			// "endash" 118 and "emdash" 119 are keys separate from "hyphen", which ends as 140;
			// none of the three dash names shares a code with another.
			courierBoldObliqueGlyphIndices["emdash"] = 119;
			courierBoldObliqueGlyphIndices["tilde"] = 120;
			courierBoldObliqueGlyphIndices["trademark"] = 121;
			courierBoldObliqueGlyphIndices["scaron"] = 122;
			courierBoldObliqueGlyphIndices["guilsinglright"] = 123;
			courierBoldObliqueGlyphIndices["oe"] = 124;
			courierBoldObliqueGlyphIndices["bullet"] = 125;
			courierBoldObliqueGlyphIndices["zcaron"] = 126;
			courierBoldObliqueGlyphIndices["Ydieresis"] = 127;
			// Names between here and "questiondown" include standalone accent names such as
			// "dieresis" 135, "macron" 142, "acute" 147 and "cedilla" 151, which are keys distinct
			// from "grave" at 64 and from the accented letters that follow.
			courierBoldObliqueGlyphIndices["exclamdown"] = 128;
			courierBoldObliqueGlyphIndices["cent"] = 129;
			courierBoldObliqueGlyphIndices["sterling"] = 130;
			courierBoldObliqueGlyphIndices["currency"] = 131;
			courierBoldObliqueGlyphIndices["yen"] = 132;
			courierBoldObliqueGlyphIndices["brokenbar"] = 133;
			courierBoldObliqueGlyphIndices["section"] = 134;
			courierBoldObliqueGlyphIndices["dieresis"] = 135;
			courierBoldObliqueGlyphIndices["copyright"] = 136;
			courierBoldObliqueGlyphIndices["ordfeminine"] = 137;
			courierBoldObliqueGlyphIndices["guillemotleft"] = 138;
			courierBoldObliqueGlyphIndices["logicalnot"] = 139;
			// "hyphen" was set to 13 earlier in this method. This line replaces it, so the lookup
			// gives 140.
			courierBoldObliqueGlyphIndices["hyphen"] = 140;
			// From "registered" on, codes again rise one per line with no repeated name, up to
			// "questiondown" at 158.
			courierBoldObliqueGlyphIndices["registered"] = 141;
			courierBoldObliqueGlyphIndices["macron"] = 142;
			courierBoldObliqueGlyphIndices["degree"] = 143;
			courierBoldObliqueGlyphIndices["plusminus"] = 144;
			courierBoldObliqueGlyphIndices["twosuperior"] = 145;
			courierBoldObliqueGlyphIndices["threesuperior"] = 146;
			courierBoldObliqueGlyphIndices["acute"] = 147;
			courierBoldObliqueGlyphIndices["mu"] = 148;
			courierBoldObliqueGlyphIndices["paragraph"] = 149;
			courierBoldObliqueGlyphIndices["periodcentered"] = 150;
			courierBoldObliqueGlyphIndices["cedilla"] = 151;
			courierBoldObliqueGlyphIndices["onesuperior"] = 152;
			courierBoldObliqueGlyphIndices["ordmasculine"] = 153;
			courierBoldObliqueGlyphIndices["guillemotright"] = 154;
			courierBoldObliqueGlyphIndices["onequarter"] = 155;
			courierBoldObliqueGlyphIndices["onehalf"] = 156;
			courierBoldObliqueGlyphIndices["threequarters"] = 157;
			courierBoldObliqueGlyphIndices["questiondown"] = 158;
			// "Agrave" 159 and "agrave" 191 are separate keys, and the two accented alphabets keep
			// the 32 gap used by the plain letters, so "Ntilde" 176 pairs with "ntilde" 208.
			courierBoldObliqueGlyphIndices["Agrave"] = 159;
			courierBoldObliqueGlyphIndices["Aacute"] = 160;
			courierBoldObliqueGlyphIndices["Acircumflex"] = 161;
			courierBoldObliqueGlyphIndices["Atilde"] = 162;
			courierBoldObliqueGlyphIndices["Adieresis"] = 163;
			courierBoldObliqueGlyphIndices["Aring"] = 164;
			courierBoldObliqueGlyphIndices["AE"] = 165;
			courierBoldObliqueGlyphIndices["Ccedilla"] = 166;
			courierBoldObliqueGlyphIndices["Egrave"] = 167;
			courierBoldObliqueGlyphIndices["Eacute"] = 168;
			courierBoldObliqueGlyphIndices["Ecircumflex"] = 169;
			courierBoldObliqueGlyphIndices["Edieresis"] = 170;
			courierBoldObliqueGlyphIndices["Igrave"] = 171;
			courierBoldObliqueGlyphIndices["Iacute"] = 172;
			courierBoldObliqueGlyphIndices["Icircumflex"] = 173;
			courierBoldObliqueGlyphIndices["Idieresis"] = 174;
			courierBoldObliqueGlyphIndices["Eth"] = 175;
			courierBoldObliqueGlyphIndices["Ntilde"] = 176;
			courierBoldObliqueGlyphIndices["Ograve"] = 177;
			courierBoldObliqueGlyphIndices["Oacute"] = 178;
			courierBoldObliqueGlyphIndices["Ocircumflex"] = 179;
			courierBoldObliqueGlyphIndices["Otilde"] = 180;
			courierBoldObliqueGlyphIndices["Odieresis"] = 181;
			courierBoldObliqueGlyphIndices["multiply"] = 182;
			// "Oslash" 183 comes right after "multiply" 182, and its small form "oslash" 215 comes
			// right after "divide" 214, which keeps both halves of the accented block aligned.
			courierBoldObliqueGlyphIndices["Oslash"] = 183;
			courierBoldObliqueGlyphIndices["Ugrave"] = 184;
			courierBoldObliqueGlyphIndices["Uacute"] = 185;
			courierBoldObliqueGlyphIndices["Ucircumflex"] = 186;
			courierBoldObliqueGlyphIndices["Udieresis"] = 187;
			courierBoldObliqueGlyphIndices["Yacute"] = 188;
			courierBoldObliqueGlyphIndices["Thorn"] = 189;
			courierBoldObliqueGlyphIndices["germandbls"] = 190;
			courierBoldObliqueGlyphIndices["agrave"] = 191;
			courierBoldObliqueGlyphIndices["aacute"] = 192;
			courierBoldObliqueGlyphIndices["acircumflex"] = 193;
			courierBoldObliqueGlyphIndices["atilde"] = 194;
			courierBoldObliqueGlyphIndices["adieresis"] = 195;
			courierBoldObliqueGlyphIndices["aring"] = 196;
			courierBoldObliqueGlyphIndices["ae"] = 197;
			courierBoldObliqueGlyphIndices["ccedilla"] = 198;
			courierBoldObliqueGlyphIndices["egrave"] = 199;
			courierBoldObliqueGlyphIndices["eacute"] = 200;
			courierBoldObliqueGlyphIndices["ecircumflex"] = 201;
			courierBoldObliqueGlyphIndices["edieresis"] = 202;
			courierBoldObliqueGlyphIndices["igrave"] = 203;
			courierBoldObliqueGlyphIndices["iacute"] = 204;
			courierBoldObliqueGlyphIndices["icircumflex"] = 205;
			courierBoldObliqueGlyphIndices["idieresis"] = 206;
			courierBoldObliqueGlyphIndices["eth"] = 207;
			courierBoldObliqueGlyphIndices["ntilde"] = 208;
			courierBoldObliqueGlyphIndices["ograve"] = 209;
			courierBoldObliqueGlyphIndices["oacute"] = 210;
			courierBoldObliqueGlyphIndices["ocircumflex"] = 211;
			courierBoldObliqueGlyphIndices["otilde"] = 212;
			courierBoldObliqueGlyphIndices["odieresis"] = 213;
			courierBoldObliqueGlyphIndices["divide"] = 214;
			courierBoldObliqueGlyphIndices["oslash"] = 215;
			courierBoldObliqueGlyphIndices["ugrave"] = 216;
			courierBoldObliqueGlyphIndices["uacute"] = 217;
			courierBoldObliqueGlyphIndices["ucircumflex"] = 218;
			courierBoldObliqueGlyphIndices["udieresis"] = 219;
			courierBoldObliqueGlyphIndices["yacute"] = 220;
			// Once this line and the next have run, the method returns and
			// courierBoldObliqueGlyphIndices holds its complete table; any lookup after that sees
			// all 216 keys.
			courierBoldObliqueGlyphIndices["thorn"] = 221;
			// The last code is 222. The highest value and the number of keys differ (222 against
			// 216) because of the overwritten "bullet" and "hyphen" lines.
			courierBoldObliqueGlyphIndices["ydieresis"] = 222;
		}
	}
}
