/*
 * Builds three static lookup tables that turn a glyph name string into an integer code from 0 to
 * 222, one for each of the fields timesBoldGlyphIndices, timesBoldItalicGlyphIndices and
 * timesItalicGlyphIndices. Each Build method works alone. It swaps a new empty dictionary into its
 * own field, then writes 223 name-code pairs in a fixed order, so the last write for a name
 * decides its code. The three methods share no state and may run in any order, and calling one
 * leaves the other two tables untouched. Their contents are identical, so a name gives the same
 * code whichever table is asked.
 */
using System.Collections.Generic;

namespace Mivoza.Pdf.Render.NetStandard
{
    internal partial class AspectAttribute : AspectQueue
    {

        /// <summary>
        /// Fills timesBoldGlyphIndices with 223 writes covering codes 0 to 222. Because two names repeat,
        /// it ends with 216 entries. The names and codes match BuildTimesBoldItalicGlyphIndices and BuildTimesItalicGlyphIndices line for
        /// line, and an edit here that is not copied there makes the three tables disagree. A glyph
        /// name not listed here has no entry at all.
        /// </summary>
        private static void BuildTimesBoldGlyphIndices()
        {
            // Entries go in through the indexer, not Add. With Add, the second "bullet" would
            // throw ArgumentException and leave the table partly filled. A fresh dictionary
            // replaces the field on every call, so calling again rebuilds the same entries instead
            // of stacking onto old ones. Any reference taken to the previous instance keeps seeing
            // that old object. The default comparer is ordinal and case-sensitive, so "A" and "a",
            // "OE" and "oe", "Eth" and "eth" are separate keys.
            timesBoldGlyphIndices = new Dictionary<string, int>();
            // From "space" to "asciitilde" the names run in ASCII order, so each code is the ASCII
            // value minus 32. For example, space is 32 - 32 = 0, "A" is 65 - 32 = 33 and "a" is 97
            // - 32 = 65. Inserting or removing a line in this run shifts every code after it.
            timesBoldGlyphIndices["space"] = 0;
            // The 16 names from "space" to "slash" take codes 0 to 15 with no gaps. Within this
            // stretch a name's code is the count of names written before it in the run, so
            // "comma", with twelve before it, gets 12.
            timesBoldGlyphIndices["exclam"] = 1;
            timesBoldGlyphIndices["quotedbl"] = 2;
            timesBoldGlyphIndices["numbersign"] = 3;
            timesBoldGlyphIndices["dollar"] = 4;
            timesBoldGlyphIndices["percent"] = 5;
            timesBoldGlyphIndices["ampersand"] = 6;
            timesBoldGlyphIndices["quotesingle"] = 7;
            timesBoldGlyphIndices["parenleft"] = 8;
            timesBoldGlyphIndices["parenright"] = 9;
            timesBoldGlyphIndices["asterisk"] = 10;
            timesBoldGlyphIndices["plus"] = 11;
            timesBoldGlyphIndices["comma"] = 12;
            // This first "hyphen" write has no lasting effect, because a later write in the same
            // method replaces it. Deleting this line leaves the final table unchanged. Deleting
            // the later write instead would leave "hyphen" at 13 and code 140 with no name.
            timesBoldGlyphIndices["hyphen"] = 13;
            timesBoldGlyphIndices["period"] = 14;
            timesBoldGlyphIndices["slash"] = 15;
            // The digits "zero" to "nine" hold 16 to 25, so a digit's code minus 16 gives its
            // numeric value, e.g. "seven" 23 - 16 = 7.
            timesBoldGlyphIndices["zero"] = 16;
            timesBoldGlyphIndices["one"] = 17;
            timesBoldGlyphIndices["two"] = 18;
            timesBoldGlyphIndices["three"] = 19;
            timesBoldGlyphIndices["four"] = 20;
            timesBoldGlyphIndices["five"] = 21;
            timesBoldGlyphIndices["six"] = 22;
            timesBoldGlyphIndices["seven"] = 23;
            timesBoldGlyphIndices["eight"] = 24;
            timesBoldGlyphIndices["nine"] = 25;
            // Codes 26 to 32 belong to the seven names between the digits and the capitals. "at"
            // closes this stretch at 32 (64 - 32), so "A" lands on 33 right after it.
            timesBoldGlyphIndices["colon"] = 26;
            timesBoldGlyphIndices["semicolon"] = 27;
            timesBoldGlyphIndices["less"] = 28;
            timesBoldGlyphIndices["equal"] = 29;
            timesBoldGlyphIndices["greater"] = 30;
            timesBoldGlyphIndices["question"] = 31;
            timesBoldGlyphIndices["at"] = 32;
            // The letters "A" to "Z" hold 33 to 58 and "a" to "z" hold 65 to 90, so each
            // lower-case letter is its capital plus 32.
            timesBoldGlyphIndices["A"] = 33;
            timesBoldGlyphIndices["B"] = 34;
            timesBoldGlyphIndices["C"] = 35;
            timesBoldGlyphIndices["D"] = 36;
            timesBoldGlyphIndices["E"] = 37;
            timesBoldGlyphIndices["F"] = 38;
            timesBoldGlyphIndices["G"] = 39;
            timesBoldGlyphIndices["H"] = 40;
            timesBoldGlyphIndices["I"] = 41;
            timesBoldGlyphIndices["J"] = 42;
            timesBoldGlyphIndices["K"] = 43;
            timesBoldGlyphIndices["L"] = 44;
            timesBoldGlyphIndices["M"] = 45;
            timesBoldGlyphIndices["N"] = 46;
            timesBoldGlyphIndices["O"] = 47;
            timesBoldGlyphIndices["P"] = 48;
            timesBoldGlyphIndices["Q"] = 49;
            timesBoldGlyphIndices["R"] = 50;
            timesBoldGlyphIndices["S"] = 51;
            timesBoldGlyphIndices["T"] = 52;
            timesBoldGlyphIndices["U"] = 53;
            timesBoldGlyphIndices["V"] = 54;
            timesBoldGlyphIndices["W"] = 55;
            timesBoldGlyphIndices["X"] = 56;
            timesBoldGlyphIndices["Y"] = 57;
            timesBoldGlyphIndices["Z"] = 58;
            // The six names "bracketleft" to "grave" take 59 to 64 and sit between "Z" at 58 and
            // "a" at 65. They are why a capital and its small letter are 32 apart and not 26.
            timesBoldGlyphIndices["bracketleft"] = 59;
            timesBoldGlyphIndices["backslash"] = 60;
            timesBoldGlyphIndices["bracketright"] = 61;
            timesBoldGlyphIndices["asciicircum"] = 62;
            timesBoldGlyphIndices["underscore"] = 63;
            // The table gives "grave" (64) and "quotesingle" (7) codes of their own, apart from
            // "quoteleft" (113) and "quoteright" (114). A lookup of one of these names never
            // yields the code of another.
            timesBoldGlyphIndices["grave"] = 64;
            timesBoldGlyphIndices["a"] = 65;
            timesBoldGlyphIndices["b"] = 66;
            timesBoldGlyphIndices["c"] = 67;
            timesBoldGlyphIndices["d"] = 68;
            timesBoldGlyphIndices["e"] = 69;
            timesBoldGlyphIndices["f"] = 70;
            timesBoldGlyphIndices["g"] = 71;
            timesBoldGlyphIndices["h"] = 72;
            timesBoldGlyphIndices["i"] = 73;
            timesBoldGlyphIndices["j"] = 74;
            timesBoldGlyphIndices["k"] = 75;
            timesBoldGlyphIndices["l"] = 76;
            timesBoldGlyphIndices["m"] = 77;
            timesBoldGlyphIndices["n"] = 78;
            timesBoldGlyphIndices["o"] = 79;
            timesBoldGlyphIndices["p"] = 80;
            timesBoldGlyphIndices["q"] = 81;
            timesBoldGlyphIndices["r"] = 82;
            timesBoldGlyphIndices["s"] = 83;
            timesBoldGlyphIndices["t"] = 84;
            timesBoldGlyphIndices["u"] = 85;
            timesBoldGlyphIndices["v"] = 86;
            timesBoldGlyphIndices["w"] = 87;
            timesBoldGlyphIndices["x"] = 88;
            timesBoldGlyphIndices["y"] = 89;
            timesBoldGlyphIndices["z"] = 90;
            // The ASCII run ends with "braceleft", "bar", "braceright" and "asciitilde" at 91 to
            // 94. The run holds 95 names for codes 0 to 94, one name per code except 13, which
            // loses its name to the later "hyphen" write.
            timesBoldGlyphIndices["braceleft"] = 91;
            timesBoldGlyphIndices["bar"] = 92;
            timesBoldGlyphIndices["braceright"] = 93;
            timesBoldGlyphIndices["asciitilde"] = 94;
            // "bullet" is written seven times in this method, with 95, 97, 109, 111, 112, 117 and
            // 125. The indexer overwrites without complaint, so only the last write survives and
            // "bullet" maps to 125. Codes 95, 97, 109, 111, 112 and 117 end up with no name
            // pointing at them. Reordering any of these lines changes which code "bullet" yields.
            timesBoldGlyphIndices["bullet"] = 95;
            // From 95 to 127 the codes follow no formula in this method, and each name's code is
            // the literal written beside it. "Euro" takes 96, between the first two "bullet"
            // writes.
            timesBoldGlyphIndices["Euro"] = 96;
            timesBoldGlyphIndices["bullet"] = 97;
            timesBoldGlyphIndices["quotesinglbase"] = 98;
            timesBoldGlyphIndices["florin"] = 99;
            timesBoldGlyphIndices["quotedblbase"] = 100;
            timesBoldGlyphIndices["ellipsis"] = 101;
            timesBoldGlyphIndices["dagger"] = 102;
            timesBoldGlyphIndices["daggerdbl"] = 103;
            // "circumflex" (104) and "asciicircum" (62) are different keys with different codes,
            // and so are "tilde" (120) and "asciitilde" (94). A caller that uses the wrong one of
            // a pair gets another code, not a failed lookup.
            timesBoldGlyphIndices["circumflex"] = 104;
            timesBoldGlyphIndices["perthousand"] = 105;
            // In this middle run a capital and its small form lie 16 apart, not 32: "Scaron" 106
            // and "scaron" 122, "OE" 108 and "oe" 124, "Zcaron" 110 and "zcaron" 126. The single
            // guillemets pair the same way, at 107 and 123.
            timesBoldGlyphIndices["Scaron"] = 106;
            timesBoldGlyphIndices["guilsinglleft"] = 107;
            timesBoldGlyphIndices["OE"] = 108;
            timesBoldGlyphIndices["bullet"] = 109;
            timesBoldGlyphIndices["Zcaron"] = 110;
            // At this point "bullet" maps to 111, the fourth of its seven values. The next write
            // moves it to 112 at once, so 111 is never the code a finished table returns.
            timesBoldGlyphIndices["bullet"] = 111;
            timesBoldGlyphIndices["bullet"] = 112;
            // The four curly quotes take the consecutive codes 113 to 116, opening before closing
            // and single before double.
            timesBoldGlyphIndices["quoteleft"] = 113;
            timesBoldGlyphIndices["quoteright"] = 114;
            timesBoldGlyphIndices["quotedblleft"] = 115;
            timesBoldGlyphIndices["quotedblright"] = 116;
            timesBoldGlyphIndices["bullet"] = 117;
            // "endash" 118 and "emdash" 119 are adjacent. Like the rest of this run they have no
            // numeric link to "hyphen", which ends up at 140.
            timesBoldGlyphIndices["endash"] = 118;
            timesBoldGlyphIndices["emdash"] = 119;
            timesBoldGlyphIndices["tilde"] = 120;
            timesBoldGlyphIndices["trademark"] = 121;
            timesBoldGlyphIndices["scaron"] = 122;
            timesBoldGlyphIndices["guilsinglright"] = 123;
            timesBoldGlyphIndices["oe"] = 124;
            timesBoldGlyphIndices["bullet"] = 125;
            timesBoldGlyphIndices["zcaron"] = 126;
            // "Ydieresis" at 127 closes the middle run and "exclamdown" takes 128 next. Together
            // the three runs write every code from 0 to 222 with none skipped: 95 + 33 + 95 = 223
            // writes.
            timesBoldGlyphIndices["Ydieresis"] = 127;
            // From "exclamdown" to "ydieresis" the names follow ISO Latin-1 order starting at 161,
            // and each code is that value minus 33. Here that is 161 - 33 = 128; "Agrave" is 192 -
            // 33 = 159 and "ydieresis" is 255 - 33 = 222. Codes 95 to 127 between the two runs
            // follow neither offset.
            timesBoldGlyphIndices["exclamdown"] = 128;
            // The Latin-1 run holds 95 names for codes 128 to 222. Its only repeated name is
            // "hyphen", which repeats a name from the ASCII run and not one from within this run.
            timesBoldGlyphIndices["cent"] = 129;
            timesBoldGlyphIndices["sterling"] = 130;
            timesBoldGlyphIndices["currency"] = 131;
            timesBoldGlyphIndices["yen"] = 132;
            timesBoldGlyphIndices["brokenbar"] = 133;
            timesBoldGlyphIndices["section"] = 134;
            timesBoldGlyphIndices["dieresis"] = 135;
            timesBoldGlyphIndices["copyright"] = 136;
            timesBoldGlyphIndices["ordfeminine"] = 137;
            timesBoldGlyphIndices["guillemotleft"] = 138;
            timesBoldGlyphIndices["logicalnot"] = 139;
            // "hyphen" already went in with 13 further up. This second write replaces it, so the
            // table ends with "hyphen" mapped to 140 and no name left for code 13. If this line
            // moved above the first one, the result would flip to 13.
            timesBoldGlyphIndices["hyphen"] = 140;
            // The minus-33 rule holds across the "hyphen" write, because 140 + 33 = 173.
            // "registered" therefore continues at 141, and every later code keeps the same offset.
            timesBoldGlyphIndices["registered"] = 141;
            timesBoldGlyphIndices["macron"] = 142;
            timesBoldGlyphIndices["degree"] = 143;
            timesBoldGlyphIndices["plusminus"] = 144;
            // The superscript digits are not in one block. "twosuperior" 145 and "threesuperior"
            // 146 are adjacent, but "onesuperior" is 152, so the digit can't be found from the
            // code by subtraction as it can for "zero" to "nine".
            timesBoldGlyphIndices["twosuperior"] = 145;
            timesBoldGlyphIndices["threesuperior"] = 146;
            timesBoldGlyphIndices["acute"] = 147;
            timesBoldGlyphIndices["mu"] = 148;
            timesBoldGlyphIndices["paragraph"] = 149;
            timesBoldGlyphIndices["periodcentered"] = 150;
            timesBoldGlyphIndices["cedilla"] = 151;
            timesBoldGlyphIndices["onesuperior"] = 152;
            timesBoldGlyphIndices["ordmasculine"] = 153;
            timesBoldGlyphIndices["guillemotright"] = 154;
            // The three fractions take the consecutive codes 155, 156 and 157, and "questiondown"
            // at 158 is the last name before the accented letters begin.
            timesBoldGlyphIndices["onequarter"] = 155;
            timesBoldGlyphIndices["onehalf"] = 156;
            timesBoldGlyphIndices["threequarters"] = 157;
            timesBoldGlyphIndices["questiondown"] = 158;
            // Accented capitals and their lower-case forms sit 32 apart. For example, "Agrave" is
            // 159 and "agrave" 191, and "Thorn" is 189 and "thorn" 221. "Ydieresis" at 127 and
            // "ydieresis" at 222 break this pattern because they lie in different runs, so case
            // can't be switched by adding 32 across the whole table.
            timesBoldGlyphIndices["Agrave"] = 159;
            timesBoldGlyphIndices["Aacute"] = 160;
            timesBoldGlyphIndices["Acircumflex"] = 161;
            timesBoldGlyphIndices["Atilde"] = 162;
            timesBoldGlyphIndices["Adieresis"] = 163;
            timesBoldGlyphIndices["Aring"] = 164;
            timesBoldGlyphIndices["AE"] = 165;
            timesBoldGlyphIndices["Ccedilla"] = 166;
            timesBoldGlyphIndices["Egrave"] = 167;
            timesBoldGlyphIndices["Eacute"] = 168;
            timesBoldGlyphIndices["Ecircumflex"] = 169;
            timesBoldGlyphIndices["Edieresis"] = 170;
            timesBoldGlyphIndices["Igrave"] = 171;
            timesBoldGlyphIndices["Iacute"] = 172;
            timesBoldGlyphIndices["Icircumflex"] = 173;
            timesBoldGlyphIndices["Idieresis"] = 174;
            timesBoldGlyphIndices["Eth"] = 175;
            timesBoldGlyphIndices["Ntilde"] = 176;
            timesBoldGlyphIndices["Ograve"] = 177;
            timesBoldGlyphIndices["Oacute"] = 178;
            timesBoldGlyphIndices["Ocircumflex"] = 179;
            timesBoldGlyphIndices["Otilde"] = 180;
            timesBoldGlyphIndices["Odieresis"] = 181;
            // "multiply" at 182 sits where a capital letter would be, and the code 32 above it,
            // 214, is "divide". Adding 32 to this code gives another symbol, not a small letter.
            timesBoldGlyphIndices["multiply"] = 182;
            timesBoldGlyphIndices["Oslash"] = 183;
            timesBoldGlyphIndices["Ugrave"] = 184;
            timesBoldGlyphIndices["Uacute"] = 185;
            timesBoldGlyphIndices["Ucircumflex"] = 186;
            timesBoldGlyphIndices["Udieresis"] = 187;
            timesBoldGlyphIndices["Yacute"] = 188;
            timesBoldGlyphIndices["Thorn"] = 189;
            // "germandbls" at 190 has no capital in the table. 190 + 32 = 222 lands on
            // "ydieresis", whose capital is at 127 instead.
            timesBoldGlyphIndices["germandbls"] = 190;
            timesBoldGlyphIndices["agrave"] = 191;
            timesBoldGlyphIndices["aacute"] = 192;
            timesBoldGlyphIndices["acircumflex"] = 193;
            timesBoldGlyphIndices["atilde"] = 194;
            timesBoldGlyphIndices["adieresis"] = 195;
            timesBoldGlyphIndices["aring"] = 196;
            timesBoldGlyphIndices["ae"] = 197;
            timesBoldGlyphIndices["ccedilla"] = 198;
            timesBoldGlyphIndices["egrave"] = 199;
            timesBoldGlyphIndices["eacute"] = 200;
            timesBoldGlyphIndices["ecircumflex"] = 201;
            timesBoldGlyphIndices["edieresis"] = 202;
            timesBoldGlyphIndices["igrave"] = 203;
            timesBoldGlyphIndices["iacute"] = 204;
            timesBoldGlyphIndices["icircumflex"] = 205;
            timesBoldGlyphIndices["idieresis"] = 206;
            timesBoldGlyphIndices["eth"] = 207;
            timesBoldGlyphIndices["ntilde"] = 208;
            timesBoldGlyphIndices["ograve"] = 209;
            timesBoldGlyphIndices["oacute"] = 210;
            timesBoldGlyphIndices["ocircumflex"] = 211;
            timesBoldGlyphIndices["otilde"] = 212;
            timesBoldGlyphIndices["odieresis"] = 213;
            timesBoldGlyphIndices["divide"] = 214;
            timesBoldGlyphIndices["oslash"] = 215;
            timesBoldGlyphIndices["ugrave"] = 216;
            timesBoldGlyphIndices["uacute"] = 217;
            timesBoldGlyphIndices["ucircumflex"] = 218;
            timesBoldGlyphIndices["udieresis"] = 219;
            timesBoldGlyphIndices["yacute"] = 220;
            timesBoldGlyphIndices["thorn"] = 221;
            // 222 is the highest code in the table and 0 the lowest; no code is negative.
            timesBoldGlyphIndices["ydieresis"] = 222;
        }


        /// <summary>
        /// Builds timesBoldItalicGlyphIndices with exactly the names and codes BuildTimesBoldGlyphIndices uses, including
        /// the repeated "bullet" and "hyphen" writes. Lookups agree between the two tables only
        /// while both lists stay identical line for line.
        /// </summary>
        private static void BuildTimesBoldItalicGlyphIndices()
        {
            // As in BuildTimesBoldGlyphIndices, a new dictionary replaces the field each call and the indexer
            // lets later writes win. The default case-sensitive comparer keeps "A" and "a" apart.
            timesBoldItalicGlyphIndices = new Dictionary<string, int>();
            // Codes from "space" up equal the ASCII value minus 32, the same as in BuildTimesBoldGlyphIndices.
            timesBoldItalicGlyphIndices["space"] = 0;
            timesBoldItalicGlyphIndices["exclam"] = 1;
            timesBoldItalicGlyphIndices["quotedbl"] = 2;
            timesBoldItalicGlyphIndices["numbersign"] = 3;
            timesBoldItalicGlyphIndices["dollar"] = 4;
            timesBoldItalicGlyphIndices["percent"] = 5;
            timesBoldItalicGlyphIndices["ampersand"] = 6;
            timesBoldItalicGlyphIndices["quotesingle"] = 7;
            timesBoldItalicGlyphIndices["parenleft"] = 8;
            timesBoldItalicGlyphIndices["parenright"] = 9;
            timesBoldItalicGlyphIndices["asterisk"] = 10;
            timesBoldItalicGlyphIndices["plus"] = 11;
            timesBoldItalicGlyphIndices["comma"] = 12;
            // A change to either "hyphen" write has to be made in all three methods. Otherwise one
            // table answers 13 for "hyphen" while another answers 140.
            timesBoldItalicGlyphIndices["hyphen"] = 13;
            timesBoldItalicGlyphIndices["period"] = 14;
            timesBoldItalicGlyphIndices["slash"] = 15;
            // Only the ten digit names have codes from 16 to 25, so in this table a code in that
            // range always belongs to a digit.
            timesBoldItalicGlyphIndices["zero"] = 16;
            timesBoldItalicGlyphIndices["one"] = 17;
            timesBoldItalicGlyphIndices["two"] = 18;
            timesBoldItalicGlyphIndices["three"] = 19;
            timesBoldItalicGlyphIndices["four"] = 20;
            timesBoldItalicGlyphIndices["five"] = 21;
            timesBoldItalicGlyphIndices["six"] = 22;
            timesBoldItalicGlyphIndices["seven"] = 23;
            timesBoldItalicGlyphIndices["eight"] = 24;
            timesBoldItalicGlyphIndices["nine"] = 25;
            timesBoldItalicGlyphIndices["colon"] = 26;
            timesBoldItalicGlyphIndices["semicolon"] = 27;
            timesBoldItalicGlyphIndices["less"] = 28;
            timesBoldItalicGlyphIndices["equal"] = 29;
            timesBoldItalicGlyphIndices["greater"] = 30;
            timesBoldItalicGlyphIndices["question"] = 31;
            timesBoldItalicGlyphIndices["at"] = 32;
            // The 26 capitals take 33 to 58 in alphabetical order, so a capital's code minus 33 is
            // its place in the alphabet counted from zero. For example, "K" is 43 - 33 = 10.
            timesBoldItalicGlyphIndices["A"] = 33;
            timesBoldItalicGlyphIndices["B"] = 34;
            timesBoldItalicGlyphIndices["C"] = 35;
            timesBoldItalicGlyphIndices["D"] = 36;
            timesBoldItalicGlyphIndices["E"] = 37;
            timesBoldItalicGlyphIndices["F"] = 38;
            timesBoldItalicGlyphIndices["G"] = 39;
            timesBoldItalicGlyphIndices["H"] = 40;
            timesBoldItalicGlyphIndices["I"] = 41;
            timesBoldItalicGlyphIndices["J"] = 42;
            timesBoldItalicGlyphIndices["K"] = 43;
            timesBoldItalicGlyphIndices["L"] = 44;
            timesBoldItalicGlyphIndices["M"] = 45;
            timesBoldItalicGlyphIndices["N"] = 46;
            timesBoldItalicGlyphIndices["O"] = 47;
            timesBoldItalicGlyphIndices["P"] = 48;
            timesBoldItalicGlyphIndices["Q"] = 49;
            timesBoldItalicGlyphIndices["R"] = 50;
            timesBoldItalicGlyphIndices["S"] = 51;
            timesBoldItalicGlyphIndices["T"] = 52;
            timesBoldItalicGlyphIndices["U"] = 53;
            timesBoldItalicGlyphIndices["V"] = 54;
            timesBoldItalicGlyphIndices["W"] = 55;
            timesBoldItalicGlyphIndices["X"] = 56;
            timesBoldItalicGlyphIndices["Y"] = 57;
            timesBoldItalicGlyphIndices["Z"] = 58;
            // "bracketleft" 59 and "braceleft" 91 differ by 32, as do "backslash" 60 and "bar" 92,
            // and "bracketright" 61 and "braceright" 93. This holds because both blocks keep ASCII
            // order with the same offset.
            timesBoldItalicGlyphIndices["bracketleft"] = 59;
            timesBoldItalicGlyphIndices["backslash"] = 60;
            timesBoldItalicGlyphIndices["bracketright"] = 61;
            timesBoldItalicGlyphIndices["asciicircum"] = 62;
            timesBoldItalicGlyphIndices["underscore"] = 63;
            timesBoldItalicGlyphIndices["grave"] = 64;
            // The small letters run from 65 to 90, so a small letter's code minus 65 gives its
            // place counted from zero. For example, "k" is 75 - 65 = 10, and 75 - 32 = 43 gives
            // "K".
            timesBoldItalicGlyphIndices["a"] = 65;
            timesBoldItalicGlyphIndices["b"] = 66;
            timesBoldItalicGlyphIndices["c"] = 67;
            timesBoldItalicGlyphIndices["d"] = 68;
            timesBoldItalicGlyphIndices["e"] = 69;
            timesBoldItalicGlyphIndices["f"] = 70;
            timesBoldItalicGlyphIndices["g"] = 71;
            timesBoldItalicGlyphIndices["h"] = 72;
            timesBoldItalicGlyphIndices["i"] = 73;
            timesBoldItalicGlyphIndices["j"] = 74;
            timesBoldItalicGlyphIndices["k"] = 75;
            timesBoldItalicGlyphIndices["l"] = 76;
            timesBoldItalicGlyphIndices["m"] = 77;
            timesBoldItalicGlyphIndices["n"] = 78;
            timesBoldItalicGlyphIndices["o"] = 79;
            timesBoldItalicGlyphIndices["p"] = 80;
            timesBoldItalicGlyphIndices["q"] = 81;
            timesBoldItalicGlyphIndices["r"] = 82;
            timesBoldItalicGlyphIndices["s"] = 83;
            timesBoldItalicGlyphIndices["t"] = 84;
            timesBoldItalicGlyphIndices["u"] = 85;
            timesBoldItalicGlyphIndices["v"] = 86;
            timesBoldItalicGlyphIndices["w"] = 87;
            timesBoldItalicGlyphIndices["x"] = 88;
            timesBoldItalicGlyphIndices["y"] = 89;
            timesBoldItalicGlyphIndices["z"] = 90;
            timesBoldItalicGlyphIndices["braceleft"] = 91;
            timesBoldItalicGlyphIndices["bar"] = 92;
            timesBoldItalicGlyphIndices["braceright"] = 93;
            timesBoldItalicGlyphIndices["asciitilde"] = 94;
            // This is the first of seven "bullet" writes here; only the last, 125, is kept,
            // leaving 95, 97, 109, 111, 112 and 117 without a name.
            timesBoldItalicGlyphIndices["bullet"] = 95;
            timesBoldItalicGlyphIndices["Euro"] = 96;
            timesBoldItalicGlyphIndices["bullet"] = 97;
            // The low quotes "quotesinglbase" 98 and "quotedblbase" 100 come well before the curly
            // quotes at 113 to 116, so the quote marks in this run don't form one block.
            timesBoldItalicGlyphIndices["quotesinglbase"] = 98;
            timesBoldItalicGlyphIndices["florin"] = 99;
            timesBoldItalicGlyphIndices["quotedblbase"] = 100;
            timesBoldItalicGlyphIndices["ellipsis"] = 101;
            timesBoldItalicGlyphIndices["dagger"] = 102;
            timesBoldItalicGlyphIndices["daggerdbl"] = 103;
            timesBoldItalicGlyphIndices["circumflex"] = 104;
            timesBoldItalicGlyphIndices["perthousand"] = 105;
            // Each code here is a literal. No check in this method stops two different names from
            // being given the same number, and the dictionary would accept both without error.
            timesBoldItalicGlyphIndices["Scaron"] = 106;
            timesBoldItalicGlyphIndices["guilsinglleft"] = 107;
            timesBoldItalicGlyphIndices["OE"] = 108;
            // This write leaves the entry count unchanged, because "bullet" is already a key and
            // the indexer only replaces its value. Only a name's first write adds an entry, which
            // is why 223 writes give 216 keys.
            timesBoldItalicGlyphIndices["bullet"] = 109;
            timesBoldItalicGlyphIndices["Zcaron"] = 110;
            timesBoldItalicGlyphIndices["bullet"] = 111;
            timesBoldItalicGlyphIndices["bullet"] = 112;
            timesBoldItalicGlyphIndices["quoteleft"] = 113;
            timesBoldItalicGlyphIndices["quoteright"] = 114;
            timesBoldItalicGlyphIndices["quotedblleft"] = 115;
            timesBoldItalicGlyphIndices["quotedblright"] = 116;
            // Code 117 sits between "quotedblright" at 116 and "endash" at 118, so in the finished
            // table the curly quotes and the dashes are separated by a code that no name keeps.
            timesBoldItalicGlyphIndices["bullet"] = 117;
            timesBoldItalicGlyphIndices["endash"] = 118;
            timesBoldItalicGlyphIndices["emdash"] = 119;
            timesBoldItalicGlyphIndices["tilde"] = 120;
            timesBoldItalicGlyphIndices["trademark"] = 121;
            timesBoldItalicGlyphIndices["scaron"] = 122;
            timesBoldItalicGlyphIndices["guilsinglright"] = 123;
            timesBoldItalicGlyphIndices["oe"] = 124;
            timesBoldItalicGlyphIndices["bullet"] = 125;
            timesBoldItalicGlyphIndices["zcaron"] = 126;
            // "Ydieresis" 127 and "ydieresis" 222 are 95 apart. No other capital and small pair in
            // the table has that gap.
            timesBoldItalicGlyphIndices["Ydieresis"] = 127;
            // From here on, codes equal the ISO Latin-1 value minus 33, e.g. "exclamdown" 161 - 33
            // = 128.
            timesBoldItalicGlyphIndices["exclamdown"] = 128;
            // The currency signs "cent", "sterling", "currency" and "yen" take 129 to 132, apart
            // from "dollar" at 4 and "Euro" at 96.
            timesBoldItalicGlyphIndices["cent"] = 129;
            timesBoldItalicGlyphIndices["sterling"] = 130;
            timesBoldItalicGlyphIndices["currency"] = 131;
            timesBoldItalicGlyphIndices["yen"] = 132;
            timesBoldItalicGlyphIndices["brokenbar"] = 133;
            timesBoldItalicGlyphIndices["section"] = 134;
            timesBoldItalicGlyphIndices["dieresis"] = 135;
            timesBoldItalicGlyphIndices["copyright"] = 136;
            timesBoldItalicGlyphIndices["ordfeminine"] = 137;
            timesBoldItalicGlyphIndices["guillemotleft"] = 138;
            timesBoldItalicGlyphIndices["logicalnot"] = 139;
            // This overwrites the "hyphen" entry made with 13, so the table maps "hyphen" to 140.
            timesBoldItalicGlyphIndices["hyphen"] = 140;
            timesBoldItalicGlyphIndices["registered"] = 141;
            timesBoldItalicGlyphIndices["macron"] = 142;
            timesBoldItalicGlyphIndices["degree"] = 143;
            timesBoldItalicGlyphIndices["plusminus"] = 144;
            timesBoldItalicGlyphIndices["twosuperior"] = 145;
            timesBoldItalicGlyphIndices["threesuperior"] = 146;
            // The standalone accents are spread over all three runs: "grave" 64, "circumflex" 104,
            // "tilde" 120, "dieresis" 135, "macron" 142, "acute" 147 and "cedilla" 151. No single
            // range test picks them all out.
            timesBoldItalicGlyphIndices["acute"] = 147;
            timesBoldItalicGlyphIndices["mu"] = 148;
            timesBoldItalicGlyphIndices["paragraph"] = 149;
            timesBoldItalicGlyphIndices["periodcentered"] = 150;
            timesBoldItalicGlyphIndices["cedilla"] = 151;
            timesBoldItalicGlyphIndices["onesuperior"] = 152;
            timesBoldItalicGlyphIndices["ordmasculine"] = 153;
            timesBoldItalicGlyphIndices["guillemotright"] = 154;
            timesBoldItalicGlyphIndices["onequarter"] = 155;
            timesBoldItalicGlyphIndices["onehalf"] = 156;
            timesBoldItalicGlyphIndices["threequarters"] = 157;
            timesBoldItalicGlyphIndices["questiondown"] = 158;
            // Accents within a letter group come in the order grave, acute, circumflex, then tilde
            // and dieresis where present, so the offset from a group's first code differs by
            // letter. "Atilde" is 159 + 3, but "Edieresis" is 167 + 3 because there is no
            // "Etilde".
            timesBoldItalicGlyphIndices["Agrave"] = 159;
            timesBoldItalicGlyphIndices["Aacute"] = 160;
            timesBoldItalicGlyphIndices["Acircumflex"] = 161;
            timesBoldItalicGlyphIndices["Atilde"] = 162;
            timesBoldItalicGlyphIndices["Adieresis"] = 163;
            timesBoldItalicGlyphIndices["Aring"] = 164;
            timesBoldItalicGlyphIndices["AE"] = 165;
            timesBoldItalicGlyphIndices["Ccedilla"] = 166;
            timesBoldItalicGlyphIndices["Egrave"] = 167;
            timesBoldItalicGlyphIndices["Eacute"] = 168;
            timesBoldItalicGlyphIndices["Ecircumflex"] = 169;
            timesBoldItalicGlyphIndices["Edieresis"] = 170;
            timesBoldItalicGlyphIndices["Igrave"] = 171;
            timesBoldItalicGlyphIndices["Iacute"] = 172;
            timesBoldItalicGlyphIndices["Icircumflex"] = 173;
            timesBoldItalicGlyphIndices["Idieresis"] = 174;
            timesBoldItalicGlyphIndices["Eth"] = 175;
            timesBoldItalicGlyphIndices["Ntilde"] = 176;
            timesBoldItalicGlyphIndices["Ograve"] = 177;
            timesBoldItalicGlyphIndices["Oacute"] = 178;
            timesBoldItalicGlyphIndices["Ocircumflex"] = 179;
            timesBoldItalicGlyphIndices["Otilde"] = 180;
            timesBoldItalicGlyphIndices["Odieresis"] = 181;
            // "multiply" 182 and "divide" 214 are the only names between 159 and 222 that are not
            // letters.
            timesBoldItalicGlyphIndices["multiply"] = 182;
            timesBoldItalicGlyphIndices["Oslash"] = 183;
            timesBoldItalicGlyphIndices["Ugrave"] = 184;
            timesBoldItalicGlyphIndices["Uacute"] = 185;
            timesBoldItalicGlyphIndices["Ucircumflex"] = 186;
            timesBoldItalicGlyphIndices["Udieresis"] = 187;
            timesBoldItalicGlyphIndices["Yacute"] = 188;
            timesBoldItalicGlyphIndices["Thorn"] = 189;
            timesBoldItalicGlyphIndices["germandbls"] = 190;
            timesBoldItalicGlyphIndices["agrave"] = 191;
            timesBoldItalicGlyphIndices["aacute"] = 192;
            timesBoldItalicGlyphIndices["acircumflex"] = 193;
            timesBoldItalicGlyphIndices["atilde"] = 194;
            timesBoldItalicGlyphIndices["adieresis"] = 195;
            timesBoldItalicGlyphIndices["aring"] = 196;
            timesBoldItalicGlyphIndices["ae"] = 197;
            timesBoldItalicGlyphIndices["ccedilla"] = 198;
            timesBoldItalicGlyphIndices["egrave"] = 199;
            timesBoldItalicGlyphIndices["eacute"] = 200;
            timesBoldItalicGlyphIndices["ecircumflex"] = 201;
            timesBoldItalicGlyphIndices["edieresis"] = 202;
            timesBoldItalicGlyphIndices["igrave"] = 203;
            timesBoldItalicGlyphIndices["iacute"] = 204;
            timesBoldItalicGlyphIndices["icircumflex"] = 205;
            timesBoldItalicGlyphIndices["idieresis"] = 206;
            timesBoldItalicGlyphIndices["eth"] = 207;
            timesBoldItalicGlyphIndices["ntilde"] = 208;
            timesBoldItalicGlyphIndices["ograve"] = 209;
            timesBoldItalicGlyphIndices["oacute"] = 210;
            timesBoldItalicGlyphIndices["ocircumflex"] = 211;
            timesBoldItalicGlyphIndices["otilde"] = 212;
            timesBoldItalicGlyphIndices["odieresis"] = 213;
            timesBoldItalicGlyphIndices["divide"] = 214;
            timesBoldItalicGlyphIndices["oslash"] = 215;
            timesBoldItalicGlyphIndices["ugrave"] = 216;
            timesBoldItalicGlyphIndices["uacute"] = 217;
            timesBoldItalicGlyphIndices["ucircumflex"] = 218;
            timesBoldItalicGlyphIndices["udieresis"] = 219;
            timesBoldItalicGlyphIndices["yacute"] = 220;
            timesBoldItalicGlyphIndices["thorn"] = 221;
            // After this final write the table holds 216 keys and names every code from 0 to 222
            // except seven. It reaches that state only when the method returns.
            timesBoldItalicGlyphIndices["ydieresis"] = 222;
        }

        /// <summary>
        /// Builds timesItalicGlyphIndices with the same names and codes as the two methods above. It ends with
        /// 216 entries out of 223 writes, because "bullet" and "hyphen" repeat.
        /// </summary>
        private static void BuildTimesItalicGlyphIndices()
        {
            // A new dictionary replaces the field on each call, and because entries go in through
            // the indexer, the repeated names don't throw. With Add, the second "bullet" would
            // raise ArgumentException partway through.
            timesItalicGlyphIndices = new Dictionary<string, int>();
            // Codes from "space" through "asciitilde" equal the ASCII value minus 32, e.g. "zero"
            // 48 - 32 = 16.
            timesItalicGlyphIndices["space"] = 0;
            timesItalicGlyphIndices["exclam"] = 1;
            timesItalicGlyphIndices["quotedbl"] = 2;
            timesItalicGlyphIndices["numbersign"] = 3;
            timesItalicGlyphIndices["dollar"] = 4;
            timesItalicGlyphIndices["percent"] = 5;
            timesItalicGlyphIndices["ampersand"] = 6;
            timesItalicGlyphIndices["quotesingle"] = 7;
            timesItalicGlyphIndices["parenleft"] = 8;
            timesItalicGlyphIndices["parenright"] = 9;
            timesItalicGlyphIndices["asterisk"] = 10;
            timesItalicGlyphIndices["plus"] = 11;
            timesItalicGlyphIndices["comma"] = 12;
            // After this write the table holds 14 keys. "hyphen" is the only name in the ASCII run
            // that a later write replaces.
            timesItalicGlyphIndices["hyphen"] = 13;
            timesItalicGlyphIndices["period"] = 14;
            timesItalicGlyphIndices["slash"] = 15;
            timesItalicGlyphIndices["zero"] = 16;
            timesItalicGlyphIndices["one"] = 17;
            timesItalicGlyphIndices["two"] = 18;
            timesItalicGlyphIndices["three"] = 19;
            timesItalicGlyphIndices["four"] = 20;
            timesItalicGlyphIndices["five"] = 21;
            timesItalicGlyphIndices["six"] = 22;
            timesItalicGlyphIndices["seven"] = 23;
            timesItalicGlyphIndices["eight"] = 24;
            timesItalicGlyphIndices["nine"] = 25;
            timesItalicGlyphIndices["colon"] = 26;
            timesItalicGlyphIndices["semicolon"] = 27;
            timesItalicGlyphIndices["less"] = 28;
            timesItalicGlyphIndices["equal"] = 29;
            timesItalicGlyphIndices["greater"] = 30;
            timesItalicGlyphIndices["question"] = 31;
            timesItalicGlyphIndices["at"] = 32;
            timesItalicGlyphIndices["A"] = 33;
            timesItalicGlyphIndices["B"] = 34;
            timesItalicGlyphIndices["C"] = 35;
            timesItalicGlyphIndices["D"] = 36;
            timesItalicGlyphIndices["E"] = 37;
            timesItalicGlyphIndices["F"] = 38;
            timesItalicGlyphIndices["G"] = 39;
            timesItalicGlyphIndices["H"] = 40;
            timesItalicGlyphIndices["I"] = 41;
            timesItalicGlyphIndices["J"] = 42;
            timesItalicGlyphIndices["K"] = 43;
            timesItalicGlyphIndices["L"] = 44;
            timesItalicGlyphIndices["M"] = 45;
            timesItalicGlyphIndices["N"] = 46;
            timesItalicGlyphIndices["O"] = 47;
            timesItalicGlyphIndices["P"] = 48;
            timesItalicGlyphIndices["Q"] = 49;
            timesItalicGlyphIndices["R"] = 50;
            timesItalicGlyphIndices["S"] = 51;
            timesItalicGlyphIndices["T"] = 52;
            timesItalicGlyphIndices["U"] = 53;
            timesItalicGlyphIndices["V"] = 54;
            timesItalicGlyphIndices["W"] = 55;
            timesItalicGlyphIndices["X"] = 56;
            timesItalicGlyphIndices["Y"] = 57;
            timesItalicGlyphIndices["Z"] = 58;
            timesItalicGlyphIndices["bracketleft"] = 59;
            timesItalicGlyphIndices["backslash"] = 60;
            timesItalicGlyphIndices["bracketright"] = 61;
            timesItalicGlyphIndices["asciicircum"] = 62;
            timesItalicGlyphIndices["underscore"] = 63;
            timesItalicGlyphIndices["grave"] = 64;
            timesItalicGlyphIndices["a"] = 65;
            timesItalicGlyphIndices["b"] = 66;
            timesItalicGlyphIndices["c"] = 67;
            timesItalicGlyphIndices["d"] = 68;
            timesItalicGlyphIndices["e"] = 69;
            timesItalicGlyphIndices["f"] = 70;
            timesItalicGlyphIndices["g"] = 71;
            timesItalicGlyphIndices["h"] = 72;
            timesItalicGlyphIndices["i"] = 73;
            timesItalicGlyphIndices["j"] = 74;
            timesItalicGlyphIndices["k"] = 75;
            timesItalicGlyphIndices["l"] = 76;
            timesItalicGlyphIndices["m"] = 77;
            timesItalicGlyphIndices["n"] = 78;
            timesItalicGlyphIndices["o"] = 79;
            timesItalicGlyphIndices["p"] = 80;
            timesItalicGlyphIndices["q"] = 81;
            timesItalicGlyphIndices["r"] = 82;
            timesItalicGlyphIndices["s"] = 83;
            timesItalicGlyphIndices["t"] = 84;
            timesItalicGlyphIndices["u"] = 85;
            timesItalicGlyphIndices["v"] = 86;
            timesItalicGlyphIndices["w"] = 87;
            timesItalicGlyphIndices["x"] = 88;
            timesItalicGlyphIndices["y"] = 89;
            timesItalicGlyphIndices["z"] = 90;
            // Similar names get codes far apart, such as "bar" 92 and "brokenbar" 133, or
            // "quotedbl" 2 and "quotedblleft" 115, so a lookup must use the full exact name.
            timesItalicGlyphIndices["braceleft"] = 91;
            timesItalicGlyphIndices["bar"] = 92;
            timesItalicGlyphIndices["braceright"] = 93;
            timesItalicGlyphIndices["asciitilde"] = 94;
            // "bullet" is written here and again with 97, 109, 111, 112, 117 and 125. Only 125 is
            // kept.
            timesItalicGlyphIndices["bullet"] = 95;
            // "Euro" is stored with a capital E. Under the case-sensitive comparer, "euro" is not
            // a key and finds nothing.
            timesItalicGlyphIndices["Euro"] = 96;
            timesItalicGlyphIndices["bullet"] = 97;
            timesItalicGlyphIndices["quotesinglbase"] = 98;
            timesItalicGlyphIndices["florin"] = 99;
            timesItalicGlyphIndices["quotedblbase"] = 100;
            timesItalicGlyphIndices["ellipsis"] = 101;
            timesItalicGlyphIndices["dagger"] = 102;
            timesItalicGlyphIndices["daggerdbl"] = 103;
            timesItalicGlyphIndices["circumflex"] = 104;
            timesItalicGlyphIndices["perthousand"] = 105;
            timesItalicGlyphIndices["Scaron"] = 106;
            timesItalicGlyphIndices["guilsinglleft"] = 107;
            timesItalicGlyphIndices["OE"] = 108;
            timesItalicGlyphIndices["bullet"] = 109;
            timesItalicGlyphIndices["Zcaron"] = 110;
            timesItalicGlyphIndices["bullet"] = 111;
            // "bullet" is written twice in a row here, with 111 and then 112 and no other name in
            // between, and neither value survives.
            timesItalicGlyphIndices["bullet"] = 112;
            timesItalicGlyphIndices["quoteleft"] = 113;
            timesItalicGlyphIndices["quoteright"] = 114;
            timesItalicGlyphIndices["quotedblleft"] = 115;
            timesItalicGlyphIndices["quotedblright"] = 116;
            timesItalicGlyphIndices["bullet"] = 117;
            timesItalicGlyphIndices["endash"] = 118;
            timesItalicGlyphIndices["emdash"] = 119;
            timesItalicGlyphIndices["tilde"] = 120;
            timesItalicGlyphIndices["trademark"] = 121;
            timesItalicGlyphIndices["scaron"] = 122;
            timesItalicGlyphIndices["guilsinglright"] = 123;
            timesItalicGlyphIndices["oe"] = 124;
            timesItalicGlyphIndices["bullet"] = 125;
            timesItalicGlyphIndices["zcaron"] = 126;
            timesItalicGlyphIndices["Ydieresis"] = 127;
            // From "exclamdown" on, codes equal the ISO Latin-1 value minus 33, e.g. "Agrave" 192
            // - 33 = 159.
            timesItalicGlyphIndices["exclamdown"] = 128;
            timesItalicGlyphIndices["cent"] = 129;
            timesItalicGlyphIndices["sterling"] = 130;
            timesItalicGlyphIndices["currency"] = 131;
            timesItalicGlyphIndices["yen"] = 132;
            timesItalicGlyphIndices["brokenbar"] = 133;
            timesItalicGlyphIndices["section"] = 134;
            timesItalicGlyphIndices["dieresis"] = 135;
            timesItalicGlyphIndices["copyright"] = 136;
            timesItalicGlyphIndices["ordfeminine"] = 137;
            timesItalicGlyphIndices["guillemotleft"] = 138;
            timesItalicGlyphIndices["logicalnot"] = 139;
            // This replaces the earlier "hyphen" entry with 13, so the table maps "hyphen" to 140
            // and code 13 has no name.
            timesItalicGlyphIndices["hyphen"] = 140;
            timesItalicGlyphIndices["registered"] = 141;
            timesItalicGlyphIndices["macron"] = 142;
            timesItalicGlyphIndices["degree"] = 143;
            timesItalicGlyphIndices["plusminus"] = 144;
            timesItalicGlyphIndices["twosuperior"] = 145;
            timesItalicGlyphIndices["threesuperior"] = 146;
            timesItalicGlyphIndices["acute"] = 147;
            timesItalicGlyphIndices["mu"] = 148;
            timesItalicGlyphIndices["paragraph"] = 149;
            timesItalicGlyphIndices["periodcentered"] = 150;
            timesItalicGlyphIndices["cedilla"] = 151;
            timesItalicGlyphIndices["onesuperior"] = 152;
            timesItalicGlyphIndices["ordmasculine"] = 153;
            timesItalicGlyphIndices["guillemotright"] = 154;
            timesItalicGlyphIndices["onequarter"] = 155;
            timesItalicGlyphIndices["onehalf"] = 156;
            timesItalicGlyphIndices["threequarters"] = 157;
            timesItalicGlyphIndices["questiondown"] = 158;
            timesItalicGlyphIndices["Agrave"] = 159;
            timesItalicGlyphIndices["Aacute"] = 160;
            timesItalicGlyphIndices["Acircumflex"] = 161;
            timesItalicGlyphIndices["Atilde"] = 162;
            timesItalicGlyphIndices["Adieresis"] = 163;
            timesItalicGlyphIndices["Aring"] = 164;
            timesItalicGlyphIndices["AE"] = 165;
            timesItalicGlyphIndices["Ccedilla"] = 166;
            timesItalicGlyphIndices["Egrave"] = 167;
            timesItalicGlyphIndices["Eacute"] = 168;
            timesItalicGlyphIndices["Ecircumflex"] = 169;
            timesItalicGlyphIndices["Edieresis"] = 170;
            timesItalicGlyphIndices["Igrave"] = 171;
            timesItalicGlyphIndices["Iacute"] = 172;
            timesItalicGlyphIndices["Icircumflex"] = 173;
            timesItalicGlyphIndices["Idieresis"] = 174;
            timesItalicGlyphIndices["Eth"] = 175;
            timesItalicGlyphIndices["Ntilde"] = 176;
            timesItalicGlyphIndices["Ograve"] = 177;
            timesItalicGlyphIndices["Oacute"] = 178;
            timesItalicGlyphIndices["Ocircumflex"] = 179;
            timesItalicGlyphIndices["Otilde"] = 180;
            timesItalicGlyphIndices["Odieresis"] = 181;
            // The O group runs from "Ograve" to "Odieresis" at 177 to 181 and resumes with
            // "Oslash" at 183, so code 182 between them is a symbol and not an O form. The small
            // letters repeat this split at 209 to 215.
            timesItalicGlyphIndices["multiply"] = 182;
            timesItalicGlyphIndices["Oslash"] = 183;
            timesItalicGlyphIndices["Ugrave"] = 184;
            timesItalicGlyphIndices["Uacute"] = 185;
            timesItalicGlyphIndices["Ucircumflex"] = 186;
            timesItalicGlyphIndices["Udieresis"] = 187;
            timesItalicGlyphIndices["Yacute"] = 188;
            timesItalicGlyphIndices["Thorn"] = 189;
            timesItalicGlyphIndices["germandbls"] = 190;
            timesItalicGlyphIndices["agrave"] = 191;
            timesItalicGlyphIndices["aacute"] = 192;
            timesItalicGlyphIndices["acircumflex"] = 193;
            timesItalicGlyphIndices["atilde"] = 194;
            timesItalicGlyphIndices["adieresis"] = 195;
            timesItalicGlyphIndices["aring"] = 196;
            timesItalicGlyphIndices["ae"] = 197;
            timesItalicGlyphIndices["ccedilla"] = 198;
            timesItalicGlyphIndices["egrave"] = 199;
            timesItalicGlyphIndices["eacute"] = 200;
            timesItalicGlyphIndices["ecircumflex"] = 201;
            timesItalicGlyphIndices["edieresis"] = 202;
            timesItalicGlyphIndices["igrave"] = 203;
            timesItalicGlyphIndices["iacute"] = 204;
            timesItalicGlyphIndices["icircumflex"] = 205;
            timesItalicGlyphIndices["idieresis"] = 206;
            timesItalicGlyphIndices["eth"] = 207;
            timesItalicGlyphIndices["ntilde"] = 208;
            timesItalicGlyphIndices["ograve"] = 209;
            timesItalicGlyphIndices["oacute"] = 210;
            timesItalicGlyphIndices["ocircumflex"] = 211;
            timesItalicGlyphIndices["otilde"] = 212;
            timesItalicGlyphIndices["odieresis"] = 213;
            timesItalicGlyphIndices["divide"] = 214;
            timesItalicGlyphIndices["oslash"] = 215;
            timesItalicGlyphIndices["ugrave"] = 216;
            timesItalicGlyphIndices["uacute"] = 217;
            timesItalicGlyphIndices["ucircumflex"] = 218;
            timesItalicGlyphIndices["udieresis"] = 219;
            timesItalicGlyphIndices["yacute"] = 220;
            timesItalicGlyphIndices["thorn"] = 221;
            // When this write finishes, the italic table matches the bold and bold italic tables
            // key for key and value for value, as long as no write has been changed in only one of
            // the methods.
            timesItalicGlyphIndices["ydieresis"] = 222;
        }
    }
}
