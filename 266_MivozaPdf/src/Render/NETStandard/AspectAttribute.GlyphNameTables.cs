using System.Collections.Generic;

namespace Mivoza.Pdf.Render.NetStandard
{
    internal partial class AspectAttribute : AspectQueue
    {

        /// <summary>
        /// Fills nodeCollection with 223 writes covering codes 0 to 222. Because two names repeat,
        /// it ends with 216 entries. The names and codes match SearchIcon and ExtractDisk line for
        /// line, and an edit here that is not copied there makes the three tables disagree. A glyph
        /// name not listed here has no entry at all.
        /// </summary>
        private static void InsertEmulator()
        {
            // Entries go in through the indexer, not Add. With Add, the second "bullet" would
            // throw ArgumentException and leave the table partly filled. A fresh dictionary
            // replaces the field on every call, so calling again rebuilds the same entries instead
            // of stacking onto old ones. Any reference taken to the previous instance keeps seeing
            // that old object. The default comparer is ordinal and case-sensitive, so "A" and "a",
            // "OE" and "oe", "Eth" and "eth" are separate keys.
            nodeCollection = new Dictionary<string, int>();
            // From "space" to "asciitilde" the names run in ASCII order, so each code is the ASCII
            // value minus 32. For example, space is 32 - 32 = 0, "A" is 65 - 32 = 33 and "a" is 97
            // - 32 = 65. Inserting or removing a line in this run shifts every code after it.
            nodeCollection["space"] = 0;
            nodeCollection["exclam"] = 1;
            nodeCollection["quotedbl"] = 2;
            nodeCollection["numbersign"] = 3;
            nodeCollection["dollar"] = 4;
            nodeCollection["percent"] = 5;
            nodeCollection["ampersand"] = 6;
            nodeCollection["quotesingle"] = 7;
            nodeCollection["parenleft"] = 8;
            nodeCollection["parenright"] = 9;
            nodeCollection["asterisk"] = 10;
            nodeCollection["plus"] = 11;
            nodeCollection["comma"] = 12;
            nodeCollection["hyphen"] = 13;
            nodeCollection["period"] = 14;
            nodeCollection["slash"] = 15;
            // The digits "zero" to "nine" hold 16 to 25, so a digit's code minus 16 gives its
            // numeric value, e.g. "seven" 23 - 16 = 7.
            nodeCollection["zero"] = 16;
            nodeCollection["one"] = 17;
            nodeCollection["two"] = 18;
            nodeCollection["three"] = 19;
            nodeCollection["four"] = 20;
            nodeCollection["five"] = 21;
            nodeCollection["six"] = 22;
            nodeCollection["seven"] = 23;
            nodeCollection["eight"] = 24;
            nodeCollection["nine"] = 25;
            nodeCollection["colon"] = 26;
            nodeCollection["semicolon"] = 27;
            nodeCollection["less"] = 28;
            nodeCollection["equal"] = 29;
            nodeCollection["greater"] = 30;
            nodeCollection["question"] = 31;
            nodeCollection["at"] = 32;
            // The letters "A" to "Z" hold 33 to 58 and "a" to "z" hold 65 to 90, so each
            // lower-case letter is its capital plus 32.
            nodeCollection["A"] = 33;
            nodeCollection["B"] = 34;
            nodeCollection["C"] = 35;
            nodeCollection["D"] = 36;
            nodeCollection["E"] = 37;
            nodeCollection["F"] = 38;
            nodeCollection["G"] = 39;
            nodeCollection["H"] = 40;
            nodeCollection["I"] = 41;
            nodeCollection["J"] = 42;
            nodeCollection["K"] = 43;
            nodeCollection["L"] = 44;
            nodeCollection["M"] = 45;
            nodeCollection["N"] = 46;
            nodeCollection["O"] = 47;
            nodeCollection["P"] = 48;
            nodeCollection["Q"] = 49;
            nodeCollection["R"] = 50;
            nodeCollection["S"] = 51;
            nodeCollection["T"] = 52;
            nodeCollection["U"] = 53;
            nodeCollection["V"] = 54;
            nodeCollection["W"] = 55;
            nodeCollection["X"] = 56;
            nodeCollection["Y"] = 57;
            nodeCollection["Z"] = 58;
            nodeCollection["bracketleft"] = 59;
            nodeCollection["backslash"] = 60;
            nodeCollection["bracketright"] = 61;
            nodeCollection["asciicircum"] = 62;
            nodeCollection["underscore"] = 63;
            nodeCollection["grave"] = 64;
            nodeCollection["a"] = 65;
            nodeCollection["b"] = 66;
            nodeCollection["c"] = 67;
            nodeCollection["d"] = 68;
            nodeCollection["e"] = 69;
            nodeCollection["f"] = 70;
            nodeCollection["g"] = 71;
            nodeCollection["h"] = 72;
            nodeCollection["i"] = 73;
            nodeCollection["j"] = 74;
            nodeCollection["k"] = 75;
            nodeCollection["l"] = 76;
            nodeCollection["m"] = 77;
            nodeCollection["n"] = 78;
            nodeCollection["o"] = 79;
            nodeCollection["p"] = 80;
            nodeCollection["q"] = 81;
            nodeCollection["r"] = 82;
            nodeCollection["s"] = 83;
            nodeCollection["t"] = 84;
            nodeCollection["u"] = 85;
            nodeCollection["v"] = 86;
            nodeCollection["w"] = 87;
            nodeCollection["x"] = 88;
            nodeCollection["y"] = 89;
            nodeCollection["z"] = 90;
            nodeCollection["braceleft"] = 91;
            nodeCollection["bar"] = 92;
            nodeCollection["braceright"] = 93;
            nodeCollection["asciitilde"] = 94;
            // "bullet" is written seven times in this method, with 95, 97, 109, 111, 112, 117 and
            // 125. The indexer overwrites without complaint, so only the last write survives and
            // "bullet" maps to 125. Codes 95, 97, 109, 111, 112 and 117 end up with no name
            // pointing at them. Reordering any of these lines changes which code "bullet" yields.
            nodeCollection["bullet"] = 95;
            nodeCollection["Euro"] = 96;
            nodeCollection["bullet"] = 97;
            nodeCollection["quotesinglbase"] = 98;
            nodeCollection["florin"] = 99;
            nodeCollection["quotedblbase"] = 100;
            nodeCollection["ellipsis"] = 101;
            nodeCollection["dagger"] = 102;
            nodeCollection["daggerdbl"] = 103;
            nodeCollection["circumflex"] = 104;
            nodeCollection["perthousand"] = 105;
            nodeCollection["Scaron"] = 106;
            nodeCollection["guilsinglleft"] = 107;
            nodeCollection["OE"] = 108;
            nodeCollection["bullet"] = 109;
            nodeCollection["Zcaron"] = 110;
            nodeCollection["bullet"] = 111;
            nodeCollection["bullet"] = 112;
            nodeCollection["quoteleft"] = 113;
            nodeCollection["quoteright"] = 114;
            nodeCollection["quotedblleft"] = 115;
            nodeCollection["quotedblright"] = 116;
            nodeCollection["bullet"] = 117;
            nodeCollection["endash"] = 118;
            nodeCollection["emdash"] = 119;
            nodeCollection["tilde"] = 120;
            nodeCollection["trademark"] = 121;
            nodeCollection["scaron"] = 122;
            nodeCollection["guilsinglright"] = 123;
            nodeCollection["oe"] = 124;
            nodeCollection["bullet"] = 125;
            nodeCollection["zcaron"] = 126;
            nodeCollection["Ydieresis"] = 127;
            // From "exclamdown" to "ydieresis" the names follow ISO Latin-1 order starting at 161,
            // and each code is that value minus 33. Here that is 161 - 33 = 128; "Agrave" is 192 -
            // 33 = 159 and "ydieresis" is 255 - 33 = 222. Codes 95 to 127 between the two runs
            // follow neither offset.
            nodeCollection["exclamdown"] = 128;
            nodeCollection["cent"] = 129;
            nodeCollection["sterling"] = 130;
            nodeCollection["currency"] = 131;
            nodeCollection["yen"] = 132;
            nodeCollection["brokenbar"] = 133;
            nodeCollection["section"] = 134;
            nodeCollection["dieresis"] = 135;
            nodeCollection["copyright"] = 136;
            nodeCollection["ordfeminine"] = 137;
            nodeCollection["guillemotleft"] = 138;
            nodeCollection["logicalnot"] = 139;
            // "hyphen" already went in with 13 further up. This second write replaces it, so the
            // table ends with "hyphen" mapped to 140 and no name left for code 13. If this line
            // moved above the first one, the result would flip to 13.
            nodeCollection["hyphen"] = 140;
            nodeCollection["registered"] = 141;
            nodeCollection["macron"] = 142;
            nodeCollection["degree"] = 143;
            nodeCollection["plusminus"] = 144;
            nodeCollection["twosuperior"] = 145;
            nodeCollection["threesuperior"] = 146;
            nodeCollection["acute"] = 147;
            nodeCollection["mu"] = 148;
            nodeCollection["paragraph"] = 149;
            nodeCollection["periodcentered"] = 150;
            nodeCollection["cedilla"] = 151;
            nodeCollection["onesuperior"] = 152;
            nodeCollection["ordmasculine"] = 153;
            nodeCollection["guillemotright"] = 154;
            nodeCollection["onequarter"] = 155;
            nodeCollection["onehalf"] = 156;
            nodeCollection["threequarters"] = 157;
            nodeCollection["questiondown"] = 158;
            // Accented capitals and their lower-case forms sit 32 apart. For example, "Agrave" is
            // 159 and "agrave" 191, and "Thorn" is 189 and "thorn" 221. "Ydieresis" at 127 and
            // "ydieresis" at 222 break this pattern because they lie in different runs, so case
            // can't be switched by adding 32 across the whole table.
            nodeCollection["Agrave"] = 159;
            nodeCollection["Aacute"] = 160;
            nodeCollection["Acircumflex"] = 161;
            nodeCollection["Atilde"] = 162;
            nodeCollection["Adieresis"] = 163;
            nodeCollection["Aring"] = 164;
            nodeCollection["AE"] = 165;
            nodeCollection["Ccedilla"] = 166;
            nodeCollection["Egrave"] = 167;
            nodeCollection["Eacute"] = 168;
            nodeCollection["Ecircumflex"] = 169;
            nodeCollection["Edieresis"] = 170;
            nodeCollection["Igrave"] = 171;
            nodeCollection["Iacute"] = 172;
            nodeCollection["Icircumflex"] = 173;
            nodeCollection["Idieresis"] = 174;
            nodeCollection["Eth"] = 175;
            nodeCollection["Ntilde"] = 176;
            nodeCollection["Ograve"] = 177;
            nodeCollection["Oacute"] = 178;
            nodeCollection["Ocircumflex"] = 179;
            nodeCollection["Otilde"] = 180;
            nodeCollection["Odieresis"] = 181;
            nodeCollection["multiply"] = 182;
            nodeCollection["Oslash"] = 183;
            nodeCollection["Ugrave"] = 184;
            nodeCollection["Uacute"] = 185;
            nodeCollection["Ucircumflex"] = 186;
            nodeCollection["Udieresis"] = 187;
            nodeCollection["Yacute"] = 188;
            nodeCollection["Thorn"] = 189;
            nodeCollection["germandbls"] = 190;
            nodeCollection["agrave"] = 191;
            nodeCollection["aacute"] = 192;
            nodeCollection["acircumflex"] = 193;
            nodeCollection["atilde"] = 194;
            nodeCollection["adieresis"] = 195;
            nodeCollection["aring"] = 196;
            nodeCollection["ae"] = 197;
            nodeCollection["ccedilla"] = 198;
            nodeCollection["egrave"] = 199;
            nodeCollection["eacute"] = 200;
            nodeCollection["ecircumflex"] = 201;
            nodeCollection["edieresis"] = 202;
            nodeCollection["igrave"] = 203;
            nodeCollection["iacute"] = 204;
            nodeCollection["icircumflex"] = 205;
            nodeCollection["idieresis"] = 206;
            nodeCollection["eth"] = 207;
            nodeCollection["ntilde"] = 208;
            nodeCollection["ograve"] = 209;
            nodeCollection["oacute"] = 210;
            nodeCollection["ocircumflex"] = 211;
            nodeCollection["otilde"] = 212;
            nodeCollection["odieresis"] = 213;
            nodeCollection["divide"] = 214;
            nodeCollection["oslash"] = 215;
            nodeCollection["ugrave"] = 216;
            nodeCollection["uacute"] = 217;
            nodeCollection["ucircumflex"] = 218;
            nodeCollection["udieresis"] = 219;
            nodeCollection["yacute"] = 220;
            nodeCollection["thorn"] = 221;
            // 222 is the highest code in the table and 0 the lowest; no code is negative.
            nodeCollection["ydieresis"] = 222;
        }


        /// <summary>
        /// Builds versionCollection with exactly the names and codes InsertEmulator uses, including
        /// the repeated "bullet" and "hyphen" writes. Lookups agree between the two tables only
        /// while both lists stay identical line for line.
        /// </summary>
        private static void SearchIcon()
        {
            // As in InsertEmulator, a new dictionary replaces the field each call and the indexer
            // lets later writes win. The default case-sensitive comparer keeps "A" and "a" apart.
            versionCollection = new Dictionary<string, int>();
            // Codes from "space" up equal the ASCII value minus 32, the same as in InsertEmulator.
            versionCollection["space"] = 0;
            versionCollection["exclam"] = 1;
            versionCollection["quotedbl"] = 2;
            versionCollection["numbersign"] = 3;
            versionCollection["dollar"] = 4;
            versionCollection["percent"] = 5;
            versionCollection["ampersand"] = 6;
            versionCollection["quotesingle"] = 7;
            versionCollection["parenleft"] = 8;
            versionCollection["parenright"] = 9;
            versionCollection["asterisk"] = 10;
            versionCollection["plus"] = 11;
            versionCollection["comma"] = 12;
            versionCollection["hyphen"] = 13;
            versionCollection["period"] = 14;
            versionCollection["slash"] = 15;
            versionCollection["zero"] = 16;
            versionCollection["one"] = 17;
            versionCollection["two"] = 18;
            versionCollection["three"] = 19;
            versionCollection["four"] = 20;
            versionCollection["five"] = 21;
            versionCollection["six"] = 22;
            versionCollection["seven"] = 23;
            versionCollection["eight"] = 24;
            versionCollection["nine"] = 25;
            versionCollection["colon"] = 26;
            versionCollection["semicolon"] = 27;
            versionCollection["less"] = 28;
            versionCollection["equal"] = 29;
            versionCollection["greater"] = 30;
            versionCollection["question"] = 31;
            versionCollection["at"] = 32;
            versionCollection["A"] = 33;
            versionCollection["B"] = 34;
            versionCollection["C"] = 35;
            versionCollection["D"] = 36;
            versionCollection["E"] = 37;
            versionCollection["F"] = 38;
            versionCollection["G"] = 39;
            versionCollection["H"] = 40;
            versionCollection["I"] = 41;
            versionCollection["J"] = 42;
            versionCollection["K"] = 43;
            versionCollection["L"] = 44;
            versionCollection["M"] = 45;
            versionCollection["N"] = 46;
            versionCollection["O"] = 47;
            versionCollection["P"] = 48;
            versionCollection["Q"] = 49;
            versionCollection["R"] = 50;
            versionCollection["S"] = 51;
            versionCollection["T"] = 52;
            versionCollection["U"] = 53;
            versionCollection["V"] = 54;
            versionCollection["W"] = 55;
            versionCollection["X"] = 56;
            versionCollection["Y"] = 57;
            versionCollection["Z"] = 58;
            versionCollection["bracketleft"] = 59;
            versionCollection["backslash"] = 60;
            versionCollection["bracketright"] = 61;
            versionCollection["asciicircum"] = 62;
            versionCollection["underscore"] = 63;
            versionCollection["grave"] = 64;
            versionCollection["a"] = 65;
            versionCollection["b"] = 66;
            versionCollection["c"] = 67;
            versionCollection["d"] = 68;
            versionCollection["e"] = 69;
            versionCollection["f"] = 70;
            versionCollection["g"] = 71;
            versionCollection["h"] = 72;
            versionCollection["i"] = 73;
            versionCollection["j"] = 74;
            versionCollection["k"] = 75;
            versionCollection["l"] = 76;
            versionCollection["m"] = 77;
            versionCollection["n"] = 78;
            versionCollection["o"] = 79;
            versionCollection["p"] = 80;
            versionCollection["q"] = 81;
            versionCollection["r"] = 82;
            versionCollection["s"] = 83;
            versionCollection["t"] = 84;
            versionCollection["u"] = 85;
            versionCollection["v"] = 86;
            versionCollection["w"] = 87;
            versionCollection["x"] = 88;
            versionCollection["y"] = 89;
            versionCollection["z"] = 90;
            versionCollection["braceleft"] = 91;
            versionCollection["bar"] = 92;
            versionCollection["braceright"] = 93;
            versionCollection["asciitilde"] = 94;
            // This is the first of seven "bullet" writes here; only the last, 125, is kept,
            // leaving 95, 97, 109, 111, 112 and 117 without a name.
            versionCollection["bullet"] = 95;
            versionCollection["Euro"] = 96;
            versionCollection["bullet"] = 97;
            versionCollection["quotesinglbase"] = 98;
            versionCollection["florin"] = 99;
            versionCollection["quotedblbase"] = 100;
            versionCollection["ellipsis"] = 101;
            versionCollection["dagger"] = 102;
            versionCollection["daggerdbl"] = 103;
            versionCollection["circumflex"] = 104;
            versionCollection["perthousand"] = 105;
            versionCollection["Scaron"] = 106;
            versionCollection["guilsinglleft"] = 107;
            versionCollection["OE"] = 108;
            versionCollection["bullet"] = 109;
            versionCollection["Zcaron"] = 110;
            versionCollection["bullet"] = 111;
            versionCollection["bullet"] = 112;
            versionCollection["quoteleft"] = 113;
            versionCollection["quoteright"] = 114;
            versionCollection["quotedblleft"] = 115;
            versionCollection["quotedblright"] = 116;
            versionCollection["bullet"] = 117;
            versionCollection["endash"] = 118;
            versionCollection["emdash"] = 119;
            versionCollection["tilde"] = 120;
            versionCollection["trademark"] = 121;
            versionCollection["scaron"] = 122;
            versionCollection["guilsinglright"] = 123;
            versionCollection["oe"] = 124;
            versionCollection["bullet"] = 125;
            versionCollection["zcaron"] = 126;
            versionCollection["Ydieresis"] = 127;
            // From here on, codes equal the ISO Latin-1 value minus 33, e.g. "exclamdown" 161 - 33
            // = 128.
            versionCollection["exclamdown"] = 128;
            versionCollection["cent"] = 129;
            versionCollection["sterling"] = 130;
            versionCollection["currency"] = 131;
            versionCollection["yen"] = 132;
            versionCollection["brokenbar"] = 133;
            versionCollection["section"] = 134;
            versionCollection["dieresis"] = 135;
            versionCollection["copyright"] = 136;
            versionCollection["ordfeminine"] = 137;
            versionCollection["guillemotleft"] = 138;
            versionCollection["logicalnot"] = 139;
            // This overwrites the "hyphen" entry made with 13, so the table maps "hyphen" to 140.
            versionCollection["hyphen"] = 140;
            versionCollection["registered"] = 141;
            versionCollection["macron"] = 142;
            versionCollection["degree"] = 143;
            versionCollection["plusminus"] = 144;
            versionCollection["twosuperior"] = 145;
            versionCollection["threesuperior"] = 146;
            versionCollection["acute"] = 147;
            versionCollection["mu"] = 148;
            versionCollection["paragraph"] = 149;
            versionCollection["periodcentered"] = 150;
            versionCollection["cedilla"] = 151;
            versionCollection["onesuperior"] = 152;
            versionCollection["ordmasculine"] = 153;
            versionCollection["guillemotright"] = 154;
            versionCollection["onequarter"] = 155;
            versionCollection["onehalf"] = 156;
            versionCollection["threequarters"] = 157;
            versionCollection["questiondown"] = 158;
            versionCollection["Agrave"] = 159;
            versionCollection["Aacute"] = 160;
            versionCollection["Acircumflex"] = 161;
            versionCollection["Atilde"] = 162;
            versionCollection["Adieresis"] = 163;
            versionCollection["Aring"] = 164;
            versionCollection["AE"] = 165;
            versionCollection["Ccedilla"] = 166;
            versionCollection["Egrave"] = 167;
            versionCollection["Eacute"] = 168;
            versionCollection["Ecircumflex"] = 169;
            versionCollection["Edieresis"] = 170;
            versionCollection["Igrave"] = 171;
            versionCollection["Iacute"] = 172;
            versionCollection["Icircumflex"] = 173;
            versionCollection["Idieresis"] = 174;
            versionCollection["Eth"] = 175;
            versionCollection["Ntilde"] = 176;
            versionCollection["Ograve"] = 177;
            versionCollection["Oacute"] = 178;
            versionCollection["Ocircumflex"] = 179;
            versionCollection["Otilde"] = 180;
            versionCollection["Odieresis"] = 181;
            versionCollection["multiply"] = 182;
            versionCollection["Oslash"] = 183;
            versionCollection["Ugrave"] = 184;
            versionCollection["Uacute"] = 185;
            versionCollection["Ucircumflex"] = 186;
            versionCollection["Udieresis"] = 187;
            versionCollection["Yacute"] = 188;
            versionCollection["Thorn"] = 189;
            versionCollection["germandbls"] = 190;
            versionCollection["agrave"] = 191;
            versionCollection["aacute"] = 192;
            versionCollection["acircumflex"] = 193;
            versionCollection["atilde"] = 194;
            versionCollection["adieresis"] = 195;
            versionCollection["aring"] = 196;
            versionCollection["ae"] = 197;
            versionCollection["ccedilla"] = 198;
            versionCollection["egrave"] = 199;
            versionCollection["eacute"] = 200;
            versionCollection["ecircumflex"] = 201;
            versionCollection["edieresis"] = 202;
            versionCollection["igrave"] = 203;
            versionCollection["iacute"] = 204;
            versionCollection["icircumflex"] = 205;
            versionCollection["idieresis"] = 206;
            versionCollection["eth"] = 207;
            versionCollection["ntilde"] = 208;
            versionCollection["ograve"] = 209;
            versionCollection["oacute"] = 210;
            versionCollection["ocircumflex"] = 211;
            versionCollection["otilde"] = 212;
            versionCollection["odieresis"] = 213;
            versionCollection["divide"] = 214;
            versionCollection["oslash"] = 215;
            versionCollection["ugrave"] = 216;
            versionCollection["uacute"] = 217;
            versionCollection["ucircumflex"] = 218;
            versionCollection["udieresis"] = 219;
            versionCollection["yacute"] = 220;
            versionCollection["thorn"] = 221;
            versionCollection["ydieresis"] = 222;
        }

        /// <summary>
        /// Builds windowLength with the same names and codes as the two methods above. It ends with
        /// 216 entries out of 223 writes, because "bullet" and "hyphen" repeat.
        /// </summary>
        private static void ExtractDisk()
        {
            // A new dictionary replaces the field on each call, and because entries go in through
            // the indexer, the repeated names don't throw. With Add, the second "bullet" would
            // raise ArgumentException partway through.
            windowLength = new Dictionary<string, int>();
            // Codes from "space" through "asciitilde" equal the ASCII value minus 32, e.g. "zero"
            // 48 - 32 = 16.
            windowLength["space"] = 0;
            windowLength["exclam"] = 1;
            windowLength["quotedbl"] = 2;
            windowLength["numbersign"] = 3;
            windowLength["dollar"] = 4;
            windowLength["percent"] = 5;
            windowLength["ampersand"] = 6;
            windowLength["quotesingle"] = 7;
            windowLength["parenleft"] = 8;
            windowLength["parenright"] = 9;
            windowLength["asterisk"] = 10;
            windowLength["plus"] = 11;
            windowLength["comma"] = 12;
            windowLength["hyphen"] = 13;
            windowLength["period"] = 14;
            windowLength["slash"] = 15;
            windowLength["zero"] = 16;
            windowLength["one"] = 17;
            windowLength["two"] = 18;
            windowLength["three"] = 19;
            windowLength["four"] = 20;
            windowLength["five"] = 21;
            windowLength["six"] = 22;
            windowLength["seven"] = 23;
            windowLength["eight"] = 24;
            windowLength["nine"] = 25;
            windowLength["colon"] = 26;
            windowLength["semicolon"] = 27;
            windowLength["less"] = 28;
            windowLength["equal"] = 29;
            windowLength["greater"] = 30;
            windowLength["question"] = 31;
            windowLength["at"] = 32;
            windowLength["A"] = 33;
            windowLength["B"] = 34;
            windowLength["C"] = 35;
            windowLength["D"] = 36;
            windowLength["E"] = 37;
            windowLength["F"] = 38;
            windowLength["G"] = 39;
            windowLength["H"] = 40;
            windowLength["I"] = 41;
            windowLength["J"] = 42;
            windowLength["K"] = 43;
            windowLength["L"] = 44;
            windowLength["M"] = 45;
            windowLength["N"] = 46;
            windowLength["O"] = 47;
            windowLength["P"] = 48;
            windowLength["Q"] = 49;
            windowLength["R"] = 50;
            windowLength["S"] = 51;
            windowLength["T"] = 52;
            windowLength["U"] = 53;
            windowLength["V"] = 54;
            windowLength["W"] = 55;
            windowLength["X"] = 56;
            windowLength["Y"] = 57;
            windowLength["Z"] = 58;
            windowLength["bracketleft"] = 59;
            windowLength["backslash"] = 60;
            windowLength["bracketright"] = 61;
            windowLength["asciicircum"] = 62;
            windowLength["underscore"] = 63;
            windowLength["grave"] = 64;
            windowLength["a"] = 65;
            windowLength["b"] = 66;
            windowLength["c"] = 67;
            windowLength["d"] = 68;
            windowLength["e"] = 69;
            windowLength["f"] = 70;
            windowLength["g"] = 71;
            windowLength["h"] = 72;
            windowLength["i"] = 73;
            windowLength["j"] = 74;
            windowLength["k"] = 75;
            windowLength["l"] = 76;
            windowLength["m"] = 77;
            windowLength["n"] = 78;
            windowLength["o"] = 79;
            windowLength["p"] = 80;
            windowLength["q"] = 81;
            windowLength["r"] = 82;
            windowLength["s"] = 83;
            windowLength["t"] = 84;
            windowLength["u"] = 85;
            windowLength["v"] = 86;
            windowLength["w"] = 87;
            windowLength["x"] = 88;
            windowLength["y"] = 89;
            windowLength["z"] = 90;
            windowLength["braceleft"] = 91;
            windowLength["bar"] = 92;
            windowLength["braceright"] = 93;
            windowLength["asciitilde"] = 94;
            // "bullet" is written here and again with 97, 109, 111, 112, 117 and 125. Only 125 is
            // kept.
            windowLength["bullet"] = 95;
            windowLength["Euro"] = 96;
            windowLength["bullet"] = 97;
            windowLength["quotesinglbase"] = 98;
            windowLength["florin"] = 99;
            windowLength["quotedblbase"] = 100;
            windowLength["ellipsis"] = 101;
            windowLength["dagger"] = 102;
            windowLength["daggerdbl"] = 103;
            windowLength["circumflex"] = 104;
            windowLength["perthousand"] = 105;
            windowLength["Scaron"] = 106;
            windowLength["guilsinglleft"] = 107;
            windowLength["OE"] = 108;
            windowLength["bullet"] = 109;
            windowLength["Zcaron"] = 110;
            windowLength["bullet"] = 111;
            windowLength["bullet"] = 112;
            windowLength["quoteleft"] = 113;
            windowLength["quoteright"] = 114;
            windowLength["quotedblleft"] = 115;
            windowLength["quotedblright"] = 116;
            windowLength["bullet"] = 117;
            windowLength["endash"] = 118;
            windowLength["emdash"] = 119;
            windowLength["tilde"] = 120;
            windowLength["trademark"] = 121;
            windowLength["scaron"] = 122;
            windowLength["guilsinglright"] = 123;
            windowLength["oe"] = 124;
            windowLength["bullet"] = 125;
            windowLength["zcaron"] = 126;
            windowLength["Ydieresis"] = 127;
            // From "exclamdown" on, codes equal the ISO Latin-1 value minus 33, e.g. "Agrave" 192
            // - 33 = 159.
            windowLength["exclamdown"] = 128;
            windowLength["cent"] = 129;
            windowLength["sterling"] = 130;
            windowLength["currency"] = 131;
            windowLength["yen"] = 132;
            windowLength["brokenbar"] = 133;
            windowLength["section"] = 134;
            windowLength["dieresis"] = 135;
            windowLength["copyright"] = 136;
            windowLength["ordfeminine"] = 137;
            windowLength["guillemotleft"] = 138;
            windowLength["logicalnot"] = 139;
            // This replaces the earlier "hyphen" entry with 13, so the table maps "hyphen" to 140
            // and code 13 has no name.
            windowLength["hyphen"] = 140;
            windowLength["registered"] = 141;
            windowLength["macron"] = 142;
            windowLength["degree"] = 143;
            windowLength["plusminus"] = 144;
            windowLength["twosuperior"] = 145;
            windowLength["threesuperior"] = 146;
            windowLength["acute"] = 147;
            windowLength["mu"] = 148;
            windowLength["paragraph"] = 149;
            windowLength["periodcentered"] = 150;
            windowLength["cedilla"] = 151;
            windowLength["onesuperior"] = 152;
            windowLength["ordmasculine"] = 153;
            windowLength["guillemotright"] = 154;
            windowLength["onequarter"] = 155;
            windowLength["onehalf"] = 156;
            windowLength["threequarters"] = 157;
            windowLength["questiondown"] = 158;
            windowLength["Agrave"] = 159;
            windowLength["Aacute"] = 160;
            windowLength["Acircumflex"] = 161;
            windowLength["Atilde"] = 162;
            windowLength["Adieresis"] = 163;
            windowLength["Aring"] = 164;
            windowLength["AE"] = 165;
            windowLength["Ccedilla"] = 166;
            windowLength["Egrave"] = 167;
            windowLength["Eacute"] = 168;
            windowLength["Ecircumflex"] = 169;
            windowLength["Edieresis"] = 170;
            windowLength["Igrave"] = 171;
            windowLength["Iacute"] = 172;
            windowLength["Icircumflex"] = 173;
            windowLength["Idieresis"] = 174;
            windowLength["Eth"] = 175;
            windowLength["Ntilde"] = 176;
            windowLength["Ograve"] = 177;
            windowLength["Oacute"] = 178;
            windowLength["Ocircumflex"] = 179;
            windowLength["Otilde"] = 180;
            windowLength["Odieresis"] = 181;
            windowLength["multiply"] = 182;
            windowLength["Oslash"] = 183;
            windowLength["Ugrave"] = 184;
            windowLength["Uacute"] = 185;
            windowLength["Ucircumflex"] = 186;
            windowLength["Udieresis"] = 187;
            windowLength["Yacute"] = 188;
            windowLength["Thorn"] = 189;
            windowLength["germandbls"] = 190;
            windowLength["agrave"] = 191;
            windowLength["aacute"] = 192;
            windowLength["acircumflex"] = 193;
            windowLength["atilde"] = 194;
            windowLength["adieresis"] = 195;
            windowLength["aring"] = 196;
            windowLength["ae"] = 197;
            windowLength["ccedilla"] = 198;
            windowLength["egrave"] = 199;
            windowLength["eacute"] = 200;
            windowLength["ecircumflex"] = 201;
            windowLength["edieresis"] = 202;
            windowLength["igrave"] = 203;
            windowLength["iacute"] = 204;
            windowLength["icircumflex"] = 205;
            windowLength["idieresis"] = 206;
            windowLength["eth"] = 207;
            windowLength["ntilde"] = 208;
            windowLength["ograve"] = 209;
            windowLength["oacute"] = 210;
            windowLength["ocircumflex"] = 211;
            windowLength["otilde"] = 212;
            windowLength["odieresis"] = 213;
            windowLength["divide"] = 214;
            windowLength["oslash"] = 215;
            windowLength["ugrave"] = 216;
            windowLength["uacute"] = 217;
            windowLength["ucircumflex"] = 218;
            windowLength["udieresis"] = 219;
            windowLength["yacute"] = 220;
            windowLength["thorn"] = 221;
            windowLength["ydieresis"] = 222;
        }
    }
}
