/*
 * Fills two static dictionaries that map a glyph name to an integer code, so callers can turn a
 * name into a code with a single lookup. BuildSymbolGlyphIndices fills symbolGlyphIndices, where
 * most codes carry a symbol name and a Latin name and nothing maps to 95 through 128.
 * BuildTimesRomanGlyphIndices fills timesRomanGlyphIndices, which has one Latin name per code. The
 * two methods share no state and neither reads the other's table, so they can run in either order,
 * but each must return before its own table is read. Where a key is written twice, the later line
 * wins, so the order of lines inside each method decides several results.
 */
#region using directives

using System.Collections.Generic;

#endregion using directives

namespace Mivoza.Pdf.Render.NetStandard
{
    partial class AspectAttribute : AspectQueue
    {
        /// <summary>
        /// Builds the combined table in symbolGlyphIndices, mapping glyph names to character codes. Most
        /// codes carry two names, a symbol name and a Latin name, so looking up a name gives one
        /// code, but a code does not lead back to a single name. Keys use the default string
        /// comparer, so lookups are case-sensitive and must match the name exactly. A name with no
        /// entry is not mapped to any code: the indexer throws KeyNotFoundException for it, and
        /// TryGetValue returns false.
        /// </summary>
        static void BuildSymbolGlyphIndices()
        {
            // A new dictionary replaces the field before the first entry is added. Each call
            // therefore drops the previous table and rebuilds it from nothing. Any read of the
            // field while this method is still running sees a table that is only partly filled, so
            // use the table only after the method returns.
            AspectAttribute.symbolGlyphIndices = new Dictionary<string, int>();
            // Both tables start at 0 with "space". Every name in 0 to 94 that both tables hold
            // gets the same code in each, except "hyphen" and "minus". A lookup of "space", "zero"
            // or "a" therefore returns the same number from either table.
            AspectAttribute.symbolGlyphIndices["space"] = 0;
            // Not every code below 95 is shared. "exclam" at 1 has no symbol partner, and neither
            // do 0, 3, 5, 6, 8, 9, 11, 12 and 14 through 31. A one-name code like these can be
            // mapped back to a name without ambiguity.
            AspectAttribute.symbolGlyphIndices["exclam"] = 1;
            // From here on, many codes get two keys. Both names stay in the table, because adding
            // a second key with the same value leaves the first key untouched.
            AspectAttribute.symbolGlyphIndices["universal"] = 2;
            // "universal" and "quotedbl" both return 2. The dictionary records nothing about which
            // name came first or what kind of name each is. Dictionary<string, int> also gives no
            // guaranteed enumeration order, so searching the entries for the value 2 can yield
            // either key.
            AspectAttribute.symbolGlyphIndices["quotedbl"] = 2;
            // "numbersign" at 3 is one of the single-name codes; there is no symbol key with the
            // value 3.
            AspectAttribute.symbolGlyphIndices["numbersign"] = 3;
            AspectAttribute.symbolGlyphIndices["existential"] = 4;
            // Code 4 has two keys, "existential" and "dollar". The Latin name of each pair is the
            // one that also appears in the Times table, with the same value in this range.
            AspectAttribute.symbolGlyphIndices["dollar"] = 4;
            AspectAttribute.symbolGlyphIndices["percent"] = 5;
            AspectAttribute.symbolGlyphIndices["ampersand"] = 6;
            AspectAttribute.symbolGlyphIndices["suchthat"] = 7;
            // "quotesingle" shares 7 with "suchthat". Only "quotesingle" exists in the Times
            // table, where it is also 7.
            AspectAttribute.symbolGlyphIndices["quotesingle"] = 7;
            AspectAttribute.symbolGlyphIndices["parenleft"] = 8;
            AspectAttribute.symbolGlyphIndices["parenright"] = 9;
            AspectAttribute.symbolGlyphIndices["asteriskmath"] = 10;
            // "asterisk" shares 10 with "asteriskmath". "asteriskmath" has no entry in the Times
            // table, so looking it up there fails.
            AspectAttribute.symbolGlyphIndices["asterisk"] = 10;
            AspectAttribute.symbolGlyphIndices["plus"] = 11;
            AspectAttribute.symbolGlyphIndices["comma"] = 12;
            // The same name "minus" gives 13 here and 140 in the Times table. Code that switches
            // between the two tables cannot reuse a code looked up in the other one for this name.
            AspectAttribute.symbolGlyphIndices["minus"] = 13;
            // "hyphen" is assigned again further down, with 141. The indexer keeps the last value
            // written, so "hyphen" looks up as 141 once the method returns. "minus" keeps 13.
            // Moving either "hyphen" line changes which code the name resolves to.
            AspectAttribute.symbolGlyphIndices["hyphen"] = 13;
            // Codes 14 through 31, from "period" to "question", each carry one name and match the
            // Times table one for one.
            AspectAttribute.symbolGlyphIndices["period"] = 14;
            AspectAttribute.symbolGlyphIndices["slash"] = 15;
            // The ten digit names run from 16 to 25 in order, in both tables. For example, "five"
            // is 16 + 5 = 21.
            AspectAttribute.symbolGlyphIndices["zero"] = 16;
            AspectAttribute.symbolGlyphIndices["one"] = 17;
            AspectAttribute.symbolGlyphIndices["two"] = 18;
            AspectAttribute.symbolGlyphIndices["three"] = 19;
            AspectAttribute.symbolGlyphIndices["four"] = 20;
            AspectAttribute.symbolGlyphIndices["five"] = 21;
            AspectAttribute.symbolGlyphIndices["six"] = 22;
            AspectAttribute.symbolGlyphIndices["seven"] = 23;
            AspectAttribute.symbolGlyphIndices["eight"] = 24;
            AspectAttribute.symbolGlyphIndices["nine"] = 25;
            AspectAttribute.symbolGlyphIndices["colon"] = 26;
            AspectAttribute.symbolGlyphIndices["semicolon"] = 27;
            AspectAttribute.symbolGlyphIndices["less"] = 28;
            AspectAttribute.symbolGlyphIndices["equal"] = 29;
            AspectAttribute.symbolGlyphIndices["greater"] = 30;
            AspectAttribute.symbolGlyphIndices["question"] = 31;
            AspectAttribute.symbolGlyphIndices["congruent"] = 32;
            // "at" shares 32 with "congruent". The next code, 33, starts the paired capital
            // letters.
            AspectAttribute.symbolGlyphIndices["at"] = 32;
            // "Alpha" and "alpha" are separate keys because the comparer is case-sensitive. Here
            // they get 33 and 65, the same codes as "A" and "a".
            AspectAttribute.symbolGlyphIndices["Alpha"] = 33;
            // The single capital letters run from 33 to 58 in alphabetical order, so "Z" is 33 +
            // 25 = 58. The symbol names paired with them do not follow that order, for example
            // "Chi" goes with "C" and "Phi" with "F". A symbol name's code therefore cannot be
            // worked out from its spelling.
            AspectAttribute.symbolGlyphIndices["A"] = 33;
            AspectAttribute.symbolGlyphIndices["Beta"] = 34;
            AspectAttribute.symbolGlyphIndices["B"] = 34;
            AspectAttribute.symbolGlyphIndices["Chi"] = 35;
            AspectAttribute.symbolGlyphIndices["C"] = 35;
            AspectAttribute.symbolGlyphIndices["Delta"] = 36;
            AspectAttribute.symbolGlyphIndices["D"] = 36;
            AspectAttribute.symbolGlyphIndices["Epsilon"] = 37;
            AspectAttribute.symbolGlyphIndices["E"] = 37;
            AspectAttribute.symbolGlyphIndices["Phi"] = 38;
            AspectAttribute.symbolGlyphIndices["F"] = 38;
            AspectAttribute.symbolGlyphIndices["Gamma"] = 39;
            AspectAttribute.symbolGlyphIndices["G"] = 39;
            AspectAttribute.symbolGlyphIndices["Eta"] = 40;
            AspectAttribute.symbolGlyphIndices["H"] = 40;
            AspectAttribute.symbolGlyphIndices["Iota"] = 41;
            AspectAttribute.symbolGlyphIndices["I"] = 41;
            // "theta1" is paired with "J" at 42, "Theta" with "Q" at 49, and "theta" with "q" at
            // 81. The three keys differ by case or suffix, so each resolves to its own code.
            AspectAttribute.symbolGlyphIndices["theta1"] = 42;
            AspectAttribute.symbolGlyphIndices["J"] = 42;
            AspectAttribute.symbolGlyphIndices["Kappa"] = 43;
            AspectAttribute.symbolGlyphIndices["K"] = 43;
            AspectAttribute.symbolGlyphIndices["Lambda"] = 44;
            AspectAttribute.symbolGlyphIndices["L"] = 44;
            AspectAttribute.symbolGlyphIndices["Mu"] = 45;
            AspectAttribute.symbolGlyphIndices["M"] = 45;
            AspectAttribute.symbolGlyphIndices["Nu"] = 46;
            AspectAttribute.symbolGlyphIndices["N"] = 46;
            AspectAttribute.symbolGlyphIndices["Omicron"] = 47;
            AspectAttribute.symbolGlyphIndices["O"] = 47;
            AspectAttribute.symbolGlyphIndices["Pi"] = 48;
            AspectAttribute.symbolGlyphIndices["P"] = 48;
            AspectAttribute.symbolGlyphIndices["Theta"] = 49;
            AspectAttribute.symbolGlyphIndices["Q"] = 49;
            AspectAttribute.symbolGlyphIndices["Rho"] = 50;
            AspectAttribute.symbolGlyphIndices["R"] = 50;
            AspectAttribute.symbolGlyphIndices["Sigma"] = 51;
            AspectAttribute.symbolGlyphIndices["S"] = 51;
            AspectAttribute.symbolGlyphIndices["Tau"] = 52;
            AspectAttribute.symbolGlyphIndices["T"] = 52;
            AspectAttribute.symbolGlyphIndices["Upsilon"] = 53;
            AspectAttribute.symbolGlyphIndices["U"] = 53;
            // "sigma1" goes with "V" at 54, separate from "Sigma" at 51 and "sigma" at 83.
            AspectAttribute.symbolGlyphIndices["sigma1"] = 54;
            AspectAttribute.symbolGlyphIndices["V"] = 54;
            AspectAttribute.symbolGlyphIndices["Omega"] = 55;
            AspectAttribute.symbolGlyphIndices["W"] = 55;
            AspectAttribute.symbolGlyphIndices["Xi"] = 56;
            AspectAttribute.symbolGlyphIndices["X"] = 56;
            AspectAttribute.symbolGlyphIndices["Psi"] = 57;
            AspectAttribute.symbolGlyphIndices["Y"] = 57;
            AspectAttribute.symbolGlyphIndices["Zeta"] = 58;
            AspectAttribute.symbolGlyphIndices["Z"] = 58;
            // Codes 59, 61 and 63 carry one name each, while 60, 62 and 64 each pair a symbol name
            // with a Latin one.
            AspectAttribute.symbolGlyphIndices["bracketleft"] = 59;
            AspectAttribute.symbolGlyphIndices["therefore"] = 60;
            AspectAttribute.symbolGlyphIndices["backslash"] = 60;
            AspectAttribute.symbolGlyphIndices["bracketright"] = 61;
            AspectAttribute.symbolGlyphIndices["perpendicular"] = 62;
            AspectAttribute.symbolGlyphIndices["asciicircum"] = 62;
            AspectAttribute.symbolGlyphIndices["underscore"] = 63;
            AspectAttribute.symbolGlyphIndices["radicalex"] = 64;
            AspectAttribute.symbolGlyphIndices["grave"] = 64;
            // The single lowercase letters run from 65 to 90, each exactly 32 above its capital.
            // For example, "m" is 45 + 32 = 77, and "z" is 58 + 32 = 90.
            AspectAttribute.symbolGlyphIndices["alpha"] = 65;
            AspectAttribute.symbolGlyphIndices["a"] = 65;
            AspectAttribute.symbolGlyphIndices["beta"] = 66;
            AspectAttribute.symbolGlyphIndices["b"] = 66;
            AspectAttribute.symbolGlyphIndices["chi"] = 67;
            AspectAttribute.symbolGlyphIndices["c"] = 67;
            AspectAttribute.symbolGlyphIndices["delta"] = 68;
            AspectAttribute.symbolGlyphIndices["d"] = 68;
            AspectAttribute.symbolGlyphIndices["epsilon"] = 69;
            AspectAttribute.symbolGlyphIndices["e"] = 69;
            AspectAttribute.symbolGlyphIndices["phi"] = 70;
            AspectAttribute.symbolGlyphIndices["f"] = 70;
            AspectAttribute.symbolGlyphIndices["gamma"] = 71;
            AspectAttribute.symbolGlyphIndices["g"] = 71;
            AspectAttribute.symbolGlyphIndices["eta"] = 72;
            AspectAttribute.symbolGlyphIndices["h"] = 72;
            AspectAttribute.symbolGlyphIndices["iota"] = 73;
            AspectAttribute.symbolGlyphIndices["i"] = 73;
            // "phi1" goes with "j" at 74, while "phi" goes with "f" at 70. The suffixed names sit
            // at codes unrelated to the plain ones.
            AspectAttribute.symbolGlyphIndices["phi1"] = 74;
            AspectAttribute.symbolGlyphIndices["j"] = 74;
            AspectAttribute.symbolGlyphIndices["kappa"] = 75;
            AspectAttribute.symbolGlyphIndices["k"] = 75;
            AspectAttribute.symbolGlyphIndices["lambda"] = 76;
            AspectAttribute.symbolGlyphIndices["l"] = 76;
            // "mu" is reassigned later, with 149, and that later value is the one kept. After the
            // build, 77 is reached only through "m".
            AspectAttribute.symbolGlyphIndices["mu"] = 77;
            // "m" keeps 77 because it is written only once. It is the only key left at 77 after
            // the build.
            AspectAttribute.symbolGlyphIndices["m"] = 77;
            AspectAttribute.symbolGlyphIndices["nu"] = 78;
            AspectAttribute.symbolGlyphIndices["n"] = 78;
            AspectAttribute.symbolGlyphIndices["omicron"] = 79;
            AspectAttribute.symbolGlyphIndices["o"] = 79;
            AspectAttribute.symbolGlyphIndices["pi"] = 80;
            AspectAttribute.symbolGlyphIndices["p"] = 80;
            AspectAttribute.symbolGlyphIndices["theta"] = 81;
            AspectAttribute.symbolGlyphIndices["q"] = 81;
            AspectAttribute.symbolGlyphIndices["rho"] = 82;
            AspectAttribute.symbolGlyphIndices["r"] = 82;
            AspectAttribute.symbolGlyphIndices["sigma"] = 83;
            AspectAttribute.symbolGlyphIndices["s"] = 83;
            AspectAttribute.symbolGlyphIndices["tau"] = 84;
            AspectAttribute.symbolGlyphIndices["t"] = 84;
            AspectAttribute.symbolGlyphIndices["upsilon"] = 85;
            AspectAttribute.symbolGlyphIndices["u"] = 85;
            // "omega1" pairs with "v" at 86, and "omega" pairs with "w" at 87.
            AspectAttribute.symbolGlyphIndices["omega1"] = 86;
            AspectAttribute.symbolGlyphIndices["v"] = 86;
            AspectAttribute.symbolGlyphIndices["omega"] = 87;
            AspectAttribute.symbolGlyphIndices["w"] = 87;
            AspectAttribute.symbolGlyphIndices["xi"] = 88;
            AspectAttribute.symbolGlyphIndices["x"] = 88;
            AspectAttribute.symbolGlyphIndices["psi"] = 89;
            AspectAttribute.symbolGlyphIndices["y"] = 89;
            AspectAttribute.symbolGlyphIndices["zeta"] = 90;
            AspectAttribute.symbolGlyphIndices["z"] = 90;
            // "braceleft", "bar" and "braceright" take 91, 92 and 93 with no symbol partners. They
            // have the same values in the Times table.
            AspectAttribute.symbolGlyphIndices["braceleft"] = 91;
            AspectAttribute.symbolGlyphIndices["bar"] = 92;
            AspectAttribute.symbolGlyphIndices["braceright"] = 93;
            AspectAttribute.symbolGlyphIndices["similar"] = 94;
            // "asciitilde" and "similar" at 94 are the last entries below the gap. "tilde" is a
            // different key and appears only in the Times table.
            AspectAttribute.symbolGlyphIndices["asciitilde"] = 94;
            // No name in this table maps to codes 95 through 128, so the codes jump straight from
            // 94 to 129. From here on, each Latin name sits one code higher than the same name in
            // the table built by BuildTimesRomanGlyphIndices. For example, "exclamdown" is 129 here and 128
            // there, and "thorn" is 222 here and 221 there.
            AspectAttribute.symbolGlyphIndices["Upsilon1"] = 129;
            // "Upsilon1" at 129 and "Upsilon" at 53 are separate keys with unrelated codes.
            AspectAttribute.symbolGlyphIndices["exclamdown"] = 129;
            AspectAttribute.symbolGlyphIndices["minute"] = 130;
            // "cent" is 130 here and 129 in the Times table, following the one-code difference.
            AspectAttribute.symbolGlyphIndices["cent"] = 130;
            AspectAttribute.symbolGlyphIndices["lessequal"] = 131;
            AspectAttribute.symbolGlyphIndices["sterling"] = 131;
            AspectAttribute.symbolGlyphIndices["fraction"] = 132;
            AspectAttribute.symbolGlyphIndices["currency"] = 132;
            AspectAttribute.symbolGlyphIndices["infinity"] = 133;
            AspectAttribute.symbolGlyphIndices["yen"] = 133;
            // "florin" shares 134 with "brokenbar". In the Times table "florin" is 99 and
            // "brokenbar" is 133, so of these two names only "brokenbar" differs by one between
            // the tables.
            AspectAttribute.symbolGlyphIndices["florin"] = 134;
            AspectAttribute.symbolGlyphIndices["brokenbar"] = 134;
            AspectAttribute.symbolGlyphIndices["club"] = 135;
            AspectAttribute.symbolGlyphIndices["section"] = 135;
            AspectAttribute.symbolGlyphIndices["diamond"] = 136;
            // "dieresis" at 136 here is 135 in the Times table.
            AspectAttribute.symbolGlyphIndices["dieresis"] = 136;
            AspectAttribute.symbolGlyphIndices["heart"] = 137;
            AspectAttribute.symbolGlyphIndices["copyright"] = 137;
            AspectAttribute.symbolGlyphIndices["spade"] = 138;
            AspectAttribute.symbolGlyphIndices["ordfeminine"] = 138;
            AspectAttribute.symbolGlyphIndices["arrowboth"] = 139;
            AspectAttribute.symbolGlyphIndices["guillemotleft"] = 139;
            // "arrowleft" at 140 is written only once. After the build it is the only name at 140.
            AspectAttribute.symbolGlyphIndices["arrowleft"] = 140;
            // "logicalnot" is reassigned later, with 184. After the build, 140 is reached only
            // through "arrowleft".
            AspectAttribute.symbolGlyphIndices["logicalnot"] = 140;
            // "arrowup" is the only symbol name at 141. It is joined there by "hyphen", which is
            // reassigned from 13.
            AspectAttribute.symbolGlyphIndices["arrowup"] = 141;
            // This second assignment to "hyphen" replaces the 13 set earlier. It is the value
            // lookups return.
            AspectAttribute.symbolGlyphIndices["hyphen"] = 141;
            AspectAttribute.symbolGlyphIndices["arrowright"] = 142;
            // "registered" is 142 here and 141 in the Times table. "registerserif" and
            // "registersans" are further keys at 178 and 194, each a separate lookup.
            AspectAttribute.symbolGlyphIndices["registered"] = 142;
            AspectAttribute.symbolGlyphIndices["arrowdown"] = 143;
            AspectAttribute.symbolGlyphIndices["macron"] = 143;
            // "degree" at 144 and "plusminus" at 145 each have a single name, unlike their
            // neighbours. In the Times table they are 143 and 144.
            AspectAttribute.symbolGlyphIndices["degree"] = 144;
            AspectAttribute.symbolGlyphIndices["plusminus"] = 145;
            AspectAttribute.symbolGlyphIndices["second"] = 146;
            AspectAttribute.symbolGlyphIndices["twosuperior"] = 146;
            AspectAttribute.symbolGlyphIndices["greaterequal"] = 147;
            AspectAttribute.symbolGlyphIndices["threesuperior"] = 147;
            // "multiply" is reassigned later, with 183. After the build, 148 is reached only
            // through "acute".
            AspectAttribute.symbolGlyphIndices["multiply"] = 148;
            // "acute" keeps 148 to itself once "multiply" moves to 183. In the Times table "acute"
            // is 147.
            AspectAttribute.symbolGlyphIndices["acute"] = 148;
            AspectAttribute.symbolGlyphIndices["proportional"] = 149;
            // This replaces the 77 given to "mu" earlier, so "mu" ends at 149.
            AspectAttribute.symbolGlyphIndices["mu"] = 149;
            AspectAttribute.symbolGlyphIndices["partialdiff"] = 150;
            AspectAttribute.symbolGlyphIndices["paragraph"] = 150;
            // "bullet" is 151 here but 125 in the Times table. "periodcentered" shares 151 and is
            // 150 there, so the two names that share a code here do not shift together.
            AspectAttribute.symbolGlyphIndices["bullet"] = 151;
            AspectAttribute.symbolGlyphIndices["periodcentered"] = 151;
            // "divide" is reassigned later, with 215. After the build, 152 is reached only through
            // "cedilla".
            AspectAttribute.symbolGlyphIndices["divide"] = 152;
            AspectAttribute.symbolGlyphIndices["cedilla"] = 152;
            AspectAttribute.symbolGlyphIndices["notequal"] = 153;
            AspectAttribute.symbolGlyphIndices["onesuperior"] = 153;
            AspectAttribute.symbolGlyphIndices["equivalence"] = 154;
            AspectAttribute.symbolGlyphIndices["ordmasculine"] = 154;
            AspectAttribute.symbolGlyphIndices["approxequal"] = 155;
            AspectAttribute.symbolGlyphIndices["guillemotright"] = 155;
            // "ellipsis" shares 156 with "onequarter". "onequarter" is 155 in the Times table, but
            // "ellipsis" is 101 there.
            AspectAttribute.symbolGlyphIndices["ellipsis"] = 156;
            AspectAttribute.symbolGlyphIndices["onequarter"] = 156;
            AspectAttribute.symbolGlyphIndices["arrowvertex"] = 157;
            AspectAttribute.symbolGlyphIndices["onehalf"] = 157;
            AspectAttribute.symbolGlyphIndices["arrowhorizex"] = 158;
            AspectAttribute.symbolGlyphIndices["threequarters"] = 158;
            AspectAttribute.symbolGlyphIndices["carriagereturn"] = 159;
            AspectAttribute.symbolGlyphIndices["questiondown"] = 159;
            AspectAttribute.symbolGlyphIndices["aleph"] = 160;
            // The accented capitals run here from "Agrave" at 160 to "germandbls" at 191, each
            // paired with a symbol name. In the Times table the same run is 159 to 190.
            AspectAttribute.symbolGlyphIndices["Agrave"] = 160;
            AspectAttribute.symbolGlyphIndices["Ifraktur"] = 161;
            AspectAttribute.symbolGlyphIndices["Aacute"] = 161;
            AspectAttribute.symbolGlyphIndices["Rfraktur"] = 162;
            AspectAttribute.symbolGlyphIndices["Acircumflex"] = 162;
            AspectAttribute.symbolGlyphIndices["weierstrass"] = 163;
            AspectAttribute.symbolGlyphIndices["Atilde"] = 163;
            AspectAttribute.symbolGlyphIndices["circlemultiply"] = 164;
            AspectAttribute.symbolGlyphIndices["Adieresis"] = 164;
            AspectAttribute.symbolGlyphIndices["circleplus"] = 165;
            AspectAttribute.symbolGlyphIndices["Aring"] = 165;
            AspectAttribute.symbolGlyphIndices["emptyset"] = 166;
            AspectAttribute.symbolGlyphIndices["AE"] = 166;
            AspectAttribute.symbolGlyphIndices["intersection"] = 167;
            AspectAttribute.symbolGlyphIndices["Ccedilla"] = 167;
            AspectAttribute.symbolGlyphIndices["union"] = 168;
            AspectAttribute.symbolGlyphIndices["Egrave"] = 168;
            AspectAttribute.symbolGlyphIndices["propersuperset"] = 169;
            AspectAttribute.symbolGlyphIndices["Eacute"] = 169;
            AspectAttribute.symbolGlyphIndices["reflexsuperset"] = 170;
            AspectAttribute.symbolGlyphIndices["Ecircumflex"] = 170;
            AspectAttribute.symbolGlyphIndices["notsubset"] = 171;
            AspectAttribute.symbolGlyphIndices["Edieresis"] = 171;
            AspectAttribute.symbolGlyphIndices["propersubset"] = 172;
            AspectAttribute.symbolGlyphIndices["Igrave"] = 172;
            AspectAttribute.symbolGlyphIndices["reflexsubset"] = 173;
            AspectAttribute.symbolGlyphIndices["Iacute"] = 173;
            AspectAttribute.symbolGlyphIndices["element"] = 174;
            AspectAttribute.symbolGlyphIndices["Icircumflex"] = 174;
            AspectAttribute.symbolGlyphIndices["notelement"] = 175;
            AspectAttribute.symbolGlyphIndices["Idieresis"] = 175;
            AspectAttribute.symbolGlyphIndices["angle"] = 176;
            AspectAttribute.symbolGlyphIndices["Eth"] = 176;
            AspectAttribute.symbolGlyphIndices["gradient"] = 177;
            AspectAttribute.symbolGlyphIndices["Ntilde"] = 177;
            AspectAttribute.symbolGlyphIndices["registerserif"] = 178;
            AspectAttribute.symbolGlyphIndices["Ograve"] = 178;
            AspectAttribute.symbolGlyphIndices["copyrightserif"] = 179;
            AspectAttribute.symbolGlyphIndices["Oacute"] = 179;
            // Only "trademarkserif" and "trademarksans" exist here. A lookup of plain "trademark"
            // fails in this table and succeeds only in the Times table, at 121.
            AspectAttribute.symbolGlyphIndices["trademarkserif"] = 180;
            AspectAttribute.symbolGlyphIndices["Ocircumflex"] = 180;
            AspectAttribute.symbolGlyphIndices["product"] = 181;
            AspectAttribute.symbolGlyphIndices["Otilde"] = 181;
            AspectAttribute.symbolGlyphIndices["radical"] = 182;
            AspectAttribute.symbolGlyphIndices["Odieresis"] = 182;
            // "dotmath" is the first name written at 183, and "multiply" is added to the same code
            // two lines later.
            AspectAttribute.symbolGlyphIndices["dotmath"] = 183;
            // This replaces the 148 given to "multiply" earlier. Code 183 now has "dotmath" and
            // "multiply".
            AspectAttribute.symbolGlyphIndices["multiply"] = 183;
            // This replaces the 140 given to "logicalnot" earlier, so "logicalnot" ends at 184
            // next to "Oslash".
            AspectAttribute.symbolGlyphIndices["logicalnot"] = 184;
            // "Oslash" at 184 is 183 in the Times table. The lowercase "oslash" is 216 here, which
            // is 184 + 32.
            AspectAttribute.symbolGlyphIndices["Oslash"] = 184;
            AspectAttribute.symbolGlyphIndices["logicaland"] = 185;
            AspectAttribute.symbolGlyphIndices["Ugrave"] = 185;
            AspectAttribute.symbolGlyphIndices["logicalor"] = 186;
            AspectAttribute.symbolGlyphIndices["Uacute"] = 186;
            AspectAttribute.symbolGlyphIndices["arrowdblboth"] = 187;
            AspectAttribute.symbolGlyphIndices["Ucircumflex"] = 187;
            AspectAttribute.symbolGlyphIndices["arrowdblleft"] = 188;
            AspectAttribute.symbolGlyphIndices["Udieresis"] = 188;
            AspectAttribute.symbolGlyphIndices["arrowdblup"] = 189;
            AspectAttribute.symbolGlyphIndices["Yacute"] = 189;
            AspectAttribute.symbolGlyphIndices["arrowdblright"] = 190;
            AspectAttribute.symbolGlyphIndices["Thorn"] = 190;
            AspectAttribute.symbolGlyphIndices["arrowdbldown"] = 191;
            AspectAttribute.symbolGlyphIndices["germandbls"] = 191;
            AspectAttribute.symbolGlyphIndices["lozenge"] = 192;
            // The lowercase accented letters start here at 192 with "agrave". Each sits 32 above
            // its capital, for example "Agrave" 160 + 32 = 192.
            AspectAttribute.symbolGlyphIndices["agrave"] = 192;
            AspectAttribute.symbolGlyphIndices["angleleft"] = 193;
            AspectAttribute.symbolGlyphIndices["aacute"] = 193;
            AspectAttribute.symbolGlyphIndices["registersans"] = 194;
            AspectAttribute.symbolGlyphIndices["acircumflex"] = 194;
            AspectAttribute.symbolGlyphIndices["copyrightsans"] = 195;
            AspectAttribute.symbolGlyphIndices["atilde"] = 195;
            AspectAttribute.symbolGlyphIndices["trademarksans"] = 196;
            AspectAttribute.symbolGlyphIndices["adieresis"] = 196;
            AspectAttribute.symbolGlyphIndices["summation"] = 197;
            AspectAttribute.symbolGlyphIndices["aring"] = 197;
            // "parenlefttp", "parenleftex" and "parenleftbt" take three consecutive codes, 198 to
            // 200. The bracket, brace and integral groups that follow use the same consecutive
            // layout.
            AspectAttribute.symbolGlyphIndices["parenlefttp"] = 198;
            AspectAttribute.symbolGlyphIndices["ae"] = 198;
            AspectAttribute.symbolGlyphIndices["parenleftex"] = 199;
            AspectAttribute.symbolGlyphIndices["ccedilla"] = 199;
            AspectAttribute.symbolGlyphIndices["parenleftbt"] = 200;
            AspectAttribute.symbolGlyphIndices["egrave"] = 200;
            AspectAttribute.symbolGlyphIndices["bracketlefttp"] = 201;
            AspectAttribute.symbolGlyphIndices["eacute"] = 201;
            AspectAttribute.symbolGlyphIndices["bracketleftex"] = 202;
            AspectAttribute.symbolGlyphIndices["ecircumflex"] = 202;
            AspectAttribute.symbolGlyphIndices["bracketleftbt"] = 203;
            AspectAttribute.symbolGlyphIndices["edieresis"] = 203;
            AspectAttribute.symbolGlyphIndices["bracelefttp"] = 204;
            AspectAttribute.symbolGlyphIndices["igrave"] = 204;
            AspectAttribute.symbolGlyphIndices["braceleftmid"] = 205;
            AspectAttribute.symbolGlyphIndices["iacute"] = 205;
            AspectAttribute.symbolGlyphIndices["braceleftbt"] = 206;
            AspectAttribute.symbolGlyphIndices["icircumflex"] = 206;
            // "braceex" at 207 has no "tp" or "bt" partner. The next code, 208, is held only by
            // "eth".
            AspectAttribute.symbolGlyphIndices["braceex"] = 207;
            AspectAttribute.symbolGlyphIndices["idieresis"] = 207;
            // Code 208 has only one name in this table; no symbol name shares it.
            AspectAttribute.symbolGlyphIndices["eth"] = 208;
            // "angleright" at 209 is far from "angleleft" at 193, so the two names cannot be found
            // from each other by a fixed offset.
            AspectAttribute.symbolGlyphIndices["angleright"] = 209;
            AspectAttribute.symbolGlyphIndices["ntilde"] = 209;
            // "integral" at 210 is followed by "integraltp", "integralex" and "integralbt" at 211
            // to 213.
            AspectAttribute.symbolGlyphIndices["integral"] = 210;
            AspectAttribute.symbolGlyphIndices["ograve"] = 210;
            AspectAttribute.symbolGlyphIndices["integraltp"] = 211;
            AspectAttribute.symbolGlyphIndices["oacute"] = 211;
            AspectAttribute.symbolGlyphIndices["integralex"] = 212;
            AspectAttribute.symbolGlyphIndices["ocircumflex"] = 212;
            AspectAttribute.symbolGlyphIndices["integralbt"] = 213;
            AspectAttribute.symbolGlyphIndices["otilde"] = 213;
            AspectAttribute.symbolGlyphIndices["parenrighttp"] = 214;
            AspectAttribute.symbolGlyphIndices["odieresis"] = 214;
            AspectAttribute.symbolGlyphIndices["parenrightex"] = 215;
            // This replaces the 152 given to "divide" earlier, so "divide" ends at 215 next to
            // "parenrightex".
            AspectAttribute.symbolGlyphIndices["divide"] = 215;
            AspectAttribute.symbolGlyphIndices["parenrightbt"] = 216;
            AspectAttribute.symbolGlyphIndices["oslash"] = 216;
            AspectAttribute.symbolGlyphIndices["bracketrighttp"] = 217;
            AspectAttribute.symbolGlyphIndices["ugrave"] = 217;
            AspectAttribute.symbolGlyphIndices["bracketrightex"] = 218;
            AspectAttribute.symbolGlyphIndices["uacute"] = 218;
            AspectAttribute.symbolGlyphIndices["bracketrightbt"] = 219;
            AspectAttribute.symbolGlyphIndices["ucircumflex"] = 219;
            AspectAttribute.symbolGlyphIndices["bracerighttp"] = 220;
            AspectAttribute.symbolGlyphIndices["udieresis"] = 220;
            AspectAttribute.symbolGlyphIndices["bracerightmid"] = 221;
            AspectAttribute.symbolGlyphIndices["yacute"] = 221;
            // "bracerightbt" completes the right-brace group, "bracerighttp", "bracerightmid" and
            // "bracerightbt", at 220 to 222.
            AspectAttribute.symbolGlyphIndices["bracerightbt"] = 222;
            // 222 is the highest code in this table. The table built by BuildTimesRomanGlyphIndices also ends
            // at 222.
            AspectAttribute.symbolGlyphIndices["thorn"] = 222;
        }

        /// <summary>
        /// Builds the Windows-style Latin table in timesRomanGlyphIndices. It has one name per code, and the
        /// codes run without a gap from 0 to 222. The one exception is "bullet", which is written
        /// at several codes; only its last write stays. Lookups are case-sensitive, as in the
        /// combined table. A name with no entry throws KeyNotFoundException through the indexer,
        /// and TryGetValue returns false for it.
        /// </summary>
        static void BuildTimesRomanGlyphIndices()
        {
            // A new dictionary replaces the field before the first entry is added. Each call
            // therefore rebuilds the table from nothing. A read of the field while the method is
            // still running sees a partly filled table.
            AspectAttribute.timesRomanGlyphIndices = new Dictionary<string, int>();
            // This table is separate from the combined one. Filling it neither reads nor changes
            // symbolGlyphIndices, and the same name can hold different values in the two.
            AspectAttribute.timesRomanGlyphIndices["space"] = 0;
            AspectAttribute.timesRomanGlyphIndices["exclam"] = 1;
            // Only "quotedbl" is written at 2 here; "universal" has no entry in this table. Each
            // code below 95 in this method carries exactly one name.
            AspectAttribute.timesRomanGlyphIndices["quotedbl"] = 2;
            AspectAttribute.timesRomanGlyphIndices["numbersign"] = 3;
            AspectAttribute.timesRomanGlyphIndices["dollar"] = 4;
            AspectAttribute.timesRomanGlyphIndices["percent"] = 5;
            AspectAttribute.timesRomanGlyphIndices["ampersand"] = 6;
            AspectAttribute.timesRomanGlyphIndices["quotesingle"] = 7;
            AspectAttribute.timesRomanGlyphIndices["parenleft"] = 8;
            AspectAttribute.timesRomanGlyphIndices["parenright"] = 9;
            // "asterisk" is 10, as in the combined table. "asteriskmath" is absent, so TryGetValue
            // returns false for it here.
            AspectAttribute.timesRomanGlyphIndices["asterisk"] = 10;
            AspectAttribute.timesRomanGlyphIndices["plus"] = 11;
            AspectAttribute.timesRomanGlyphIndices["comma"] = 12;
            // In this table "hyphen" and "minus" are separate names, at 13 and 140. Unlike the
            // combined table, neither name is written twice, so neither value is replaced later.
            AspectAttribute.timesRomanGlyphIndices["hyphen"] = 13;
            AspectAttribute.timesRomanGlyphIndices["period"] = 14;
            AspectAttribute.timesRomanGlyphIndices["slash"] = 15;
            AspectAttribute.timesRomanGlyphIndices["zero"] = 16;
            AspectAttribute.timesRomanGlyphIndices["one"] = 17;
            AspectAttribute.timesRomanGlyphIndices["two"] = 18;
            AspectAttribute.timesRomanGlyphIndices["three"] = 19;
            AspectAttribute.timesRomanGlyphIndices["four"] = 20;
            AspectAttribute.timesRomanGlyphIndices["five"] = 21;
            AspectAttribute.timesRomanGlyphIndices["six"] = 22;
            AspectAttribute.timesRomanGlyphIndices["seven"] = 23;
            AspectAttribute.timesRomanGlyphIndices["eight"] = 24;
            AspectAttribute.timesRomanGlyphIndices["nine"] = 25;
            AspectAttribute.timesRomanGlyphIndices["colon"] = 26;
            AspectAttribute.timesRomanGlyphIndices["semicolon"] = 27;
            AspectAttribute.timesRomanGlyphIndices["less"] = 28;
            AspectAttribute.timesRomanGlyphIndices["equal"] = 29;
            AspectAttribute.timesRomanGlyphIndices["greater"] = 30;
            AspectAttribute.timesRomanGlyphIndices["question"] = 31;
            // "at" at 32 has no "congruent" partner here. A symbol name that resolves in the
            // combined table is not found in this one.
            AspectAttribute.timesRomanGlyphIndices["at"] = 32;
            // Capitals run from 33 to 58 as in the combined table. "Alpha" is absent here, so the
            // indexer throws KeyNotFoundException for it in this table even though it resolves to
            // 33 in the other.
            AspectAttribute.timesRomanGlyphIndices["A"] = 33;
            AspectAttribute.timesRomanGlyphIndices["B"] = 34;
            AspectAttribute.timesRomanGlyphIndices["C"] = 35;
            AspectAttribute.timesRomanGlyphIndices["D"] = 36;
            AspectAttribute.timesRomanGlyphIndices["E"] = 37;
            AspectAttribute.timesRomanGlyphIndices["F"] = 38;
            AspectAttribute.timesRomanGlyphIndices["G"] = 39;
            AspectAttribute.timesRomanGlyphIndices["H"] = 40;
            AspectAttribute.timesRomanGlyphIndices["I"] = 41;
            AspectAttribute.timesRomanGlyphIndices["J"] = 42;
            AspectAttribute.timesRomanGlyphIndices["K"] = 43;
            AspectAttribute.timesRomanGlyphIndices["L"] = 44;
            AspectAttribute.timesRomanGlyphIndices["M"] = 45;
            AspectAttribute.timesRomanGlyphIndices["N"] = 46;
            AspectAttribute.timesRomanGlyphIndices["O"] = 47;
            AspectAttribute.timesRomanGlyphIndices["P"] = 48;
            AspectAttribute.timesRomanGlyphIndices["Q"] = 49;
            AspectAttribute.timesRomanGlyphIndices["R"] = 50;
            AspectAttribute.timesRomanGlyphIndices["S"] = 51;
            AspectAttribute.timesRomanGlyphIndices["T"] = 52;
            AspectAttribute.timesRomanGlyphIndices["U"] = 53;
            AspectAttribute.timesRomanGlyphIndices["V"] = 54;
            AspectAttribute.timesRomanGlyphIndices["W"] = 55;
            AspectAttribute.timesRomanGlyphIndices["X"] = 56;
            AspectAttribute.timesRomanGlyphIndices["Y"] = 57;
            AspectAttribute.timesRomanGlyphIndices["Z"] = 58;
            AspectAttribute.timesRomanGlyphIndices["bracketleft"] = 59;
            AspectAttribute.timesRomanGlyphIndices["backslash"] = 60;
            AspectAttribute.timesRomanGlyphIndices["bracketright"] = 61;
            AspectAttribute.timesRomanGlyphIndices["asciicircum"] = 62;
            AspectAttribute.timesRomanGlyphIndices["underscore"] = 63;
            AspectAttribute.timesRomanGlyphIndices["grave"] = 64;
            // Lowercase letters run from 65 to 90, each 32 above its capital, for example "q" is
            // 49 + 32 = 81.
            AspectAttribute.timesRomanGlyphIndices["a"] = 65;
            AspectAttribute.timesRomanGlyphIndices["b"] = 66;
            AspectAttribute.timesRomanGlyphIndices["c"] = 67;
            AspectAttribute.timesRomanGlyphIndices["d"] = 68;
            AspectAttribute.timesRomanGlyphIndices["e"] = 69;
            AspectAttribute.timesRomanGlyphIndices["f"] = 70;
            AspectAttribute.timesRomanGlyphIndices["g"] = 71;
            AspectAttribute.timesRomanGlyphIndices["h"] = 72;
            AspectAttribute.timesRomanGlyphIndices["i"] = 73;
            AspectAttribute.timesRomanGlyphIndices["j"] = 74;
            AspectAttribute.timesRomanGlyphIndices["k"] = 75;
            AspectAttribute.timesRomanGlyphIndices["l"] = 76;
            AspectAttribute.timesRomanGlyphIndices["m"] = 77;
            AspectAttribute.timesRomanGlyphIndices["n"] = 78;
            AspectAttribute.timesRomanGlyphIndices["o"] = 79;
            AspectAttribute.timesRomanGlyphIndices["p"] = 80;
            AspectAttribute.timesRomanGlyphIndices["q"] = 81;
            AspectAttribute.timesRomanGlyphIndices["r"] = 82;
            AspectAttribute.timesRomanGlyphIndices["s"] = 83;
            AspectAttribute.timesRomanGlyphIndices["t"] = 84;
            AspectAttribute.timesRomanGlyphIndices["u"] = 85;
            AspectAttribute.timesRomanGlyphIndices["v"] = 86;
            AspectAttribute.timesRomanGlyphIndices["w"] = 87;
            AspectAttribute.timesRomanGlyphIndices["x"] = 88;
            AspectAttribute.timesRomanGlyphIndices["y"] = 89;
            AspectAttribute.timesRomanGlyphIndices["z"] = 90;
            AspectAttribute.timesRomanGlyphIndices["braceleft"] = 91;
            AspectAttribute.timesRomanGlyphIndices["bar"] = 92;
            AspectAttribute.timesRomanGlyphIndices["braceright"] = 93;
            // "asciitilde" at 94 is the last code whose value matches the combined table exactly.
            // Above it, the two tables use different numbering.
            AspectAttribute.timesRomanGlyphIndices["asciitilde"] = 94;
            // "bullet" is written at 95, 97, 109, 111, 112, 117 and 125. Each write replaces the
            // one before, so only 125 survives. After the build, no key looks up as 95, 97, 109,
            // 111, 112 or 117.
            AspectAttribute.timesRomanGlyphIndices["bullet"] = 95;
            // "Euro" has no entry in the combined table, so a lookup of this name works only here.
            AspectAttribute.timesRomanGlyphIndices["Euro"] = 96;
            AspectAttribute.timesRomanGlyphIndices["bullet"] = 97;
            // Apart from "florin" and "ellipsis", the names from "quotesinglbase" through
            // "Ydieresis" have no entry in the combined table. A lookup of any of them succeeds
            // only here.
            AspectAttribute.timesRomanGlyphIndices["quotesinglbase"] = 98;
            // "florin" is 99 here but 134 in the combined table.
            AspectAttribute.timesRomanGlyphIndices["florin"] = 99;
            AspectAttribute.timesRomanGlyphIndices["quotedblbase"] = 100;
            // "ellipsis" is 101 here but 156 in the combined table.
            AspectAttribute.timesRomanGlyphIndices["ellipsis"] = 101;
            AspectAttribute.timesRomanGlyphIndices["dagger"] = 102;
            AspectAttribute.timesRomanGlyphIndices["daggerdbl"] = 103;
            // "circumflex" at 104 is its own key and is not related to "acircumflex" or the other
            // accented names. Lookups match whole names only.
            AspectAttribute.timesRomanGlyphIndices["circumflex"] = 104;
            AspectAttribute.timesRomanGlyphIndices["perthousand"] = 105;
            AspectAttribute.timesRomanGlyphIndices["Scaron"] = 106;
            AspectAttribute.timesRomanGlyphIndices["guilsinglleft"] = 107;
            AspectAttribute.timesRomanGlyphIndices["OE"] = 108;
            AspectAttribute.timesRomanGlyphIndices["bullet"] = 109;
            AspectAttribute.timesRomanGlyphIndices["Zcaron"] = 110;
            AspectAttribute.timesRomanGlyphIndices["bullet"] = 111;
            AspectAttribute.timesRomanGlyphIndices["bullet"] = 112;
            AspectAttribute.timesRomanGlyphIndices["quoteleft"] = 113;
            AspectAttribute.timesRomanGlyphIndices["quoteright"] = 114;
            AspectAttribute.timesRomanGlyphIndices["quotedblleft"] = 115;
            AspectAttribute.timesRomanGlyphIndices["quotedblright"] = 116;
            AspectAttribute.timesRomanGlyphIndices["bullet"] = 117;
            AspectAttribute.timesRomanGlyphIndices["endash"] = 118;
            AspectAttribute.timesRomanGlyphIndices["emdash"] = 119;
            // "tilde" at 120 and "asciitilde" at 94 are different keys. A caller must use the
            // exact name to get the intended code.
            AspectAttribute.timesRomanGlyphIndices["tilde"] = 120;
            // "trademark" exists only in this table. The combined table has "trademarkserif" and
            // "trademarksans" instead.
            AspectAttribute.timesRomanGlyphIndices["trademark"] = 121;
            AspectAttribute.timesRomanGlyphIndices["scaron"] = 122;
            AspectAttribute.timesRomanGlyphIndices["guilsinglright"] = 123;
            AspectAttribute.timesRomanGlyphIndices["oe"] = 124;
            // This last write to "bullet" is the one that stays; "bullet" looks up as 125. Adding
            // another "bullet" line after this one would change that result.
            AspectAttribute.timesRomanGlyphIndices["bullet"] = 125;
            // "zcaron" at 126 pairs with "Zcaron" at 110; the case difference makes them two keys.
            AspectAttribute.timesRomanGlyphIndices["zcaron"] = 126;
            // "Ydieresis" at 127 is the last entry before the Latin-1 names start. The combined
            // table has no name at 127.
            AspectAttribute.timesRomanGlyphIndices["Ydieresis"] = 127;
            // From here on, each name sits one code lower than the same name in the combined
            // table. For example, "exclamdown" is 128 here and 129 there, and "cent" is 129 here
            // and 130 there.
            AspectAttribute.timesRomanGlyphIndices["exclamdown"] = 128;
            // "cent" at 129 follows "exclamdown". Each name in this run is 1 below its value in
            // the combined table, for example "sterling" 130 against 131.
            AspectAttribute.timesRomanGlyphIndices["cent"] = 129;
            AspectAttribute.timesRomanGlyphIndices["sterling"] = 130;
            AspectAttribute.timesRomanGlyphIndices["currency"] = 131;
            AspectAttribute.timesRomanGlyphIndices["yen"] = 132;
            AspectAttribute.timesRomanGlyphIndices["brokenbar"] = 133;
            AspectAttribute.timesRomanGlyphIndices["section"] = 134;
            AspectAttribute.timesRomanGlyphIndices["dieresis"] = 135;
            AspectAttribute.timesRomanGlyphIndices["copyright"] = 136;
            AspectAttribute.timesRomanGlyphIndices["ordfeminine"] = 137;
            AspectAttribute.timesRomanGlyphIndices["guillemotleft"] = 138;
            // "logicalnot" is 139 here but ends at 184 in the combined table. This name does not
            // follow the one-code difference.
            AspectAttribute.timesRomanGlyphIndices["logicalnot"] = 139;
            // "minus" at 140 sits where the combined table gives 141 to "hyphen", so the two
            // tables disagree on which name owns the code next to "logicalnot".
            AspectAttribute.timesRomanGlyphIndices["minus"] = 140;
            // "registered" at 141 is 142 in the combined table, back on the one-code difference
            // after the "minus" entry.
            AspectAttribute.timesRomanGlyphIndices["registered"] = 141;
            AspectAttribute.timesRomanGlyphIndices["macron"] = 142;
            // "degree" at 143, "plusminus" at 144 and "acute" at 147 each sit one below their
            // combined values.
            AspectAttribute.timesRomanGlyphIndices["degree"] = 143;
            AspectAttribute.timesRomanGlyphIndices["plusminus"] = 144;
            AspectAttribute.timesRomanGlyphIndices["twosuperior"] = 145;
            AspectAttribute.timesRomanGlyphIndices["threesuperior"] = 146;
            AspectAttribute.timesRomanGlyphIndices["acute"] = 147;
            // "mu" at 148 here corresponds to its final value of 149 in the combined table, which
            // follows the one-code offset.
            AspectAttribute.timesRomanGlyphIndices["mu"] = 148;
            AspectAttribute.timesRomanGlyphIndices["paragraph"] = 149;
            // "periodcentered" at 150 is 151 in the combined table, where it shares the code with
            // "bullet".
            AspectAttribute.timesRomanGlyphIndices["periodcentered"] = 150;
            AspectAttribute.timesRomanGlyphIndices["cedilla"] = 151;
            AspectAttribute.timesRomanGlyphIndices["onesuperior"] = 152;
            AspectAttribute.timesRomanGlyphIndices["ordmasculine"] = 153;
            AspectAttribute.timesRomanGlyphIndices["guillemotright"] = 154;
            AspectAttribute.timesRomanGlyphIndices["onequarter"] = 155;
            AspectAttribute.timesRomanGlyphIndices["onehalf"] = 156;
            AspectAttribute.timesRomanGlyphIndices["threequarters"] = 157;
            AspectAttribute.timesRomanGlyphIndices["questiondown"] = 158;
            // The accented capitals run from "Agrave" at 159 to "germandbls" at 190 without a gap,
            // apart from "multiply" at 182.
            AspectAttribute.timesRomanGlyphIndices["Agrave"] = 159;
            AspectAttribute.timesRomanGlyphIndices["Aacute"] = 160;
            AspectAttribute.timesRomanGlyphIndices["Acircumflex"] = 161;
            AspectAttribute.timesRomanGlyphIndices["Atilde"] = 162;
            AspectAttribute.timesRomanGlyphIndices["Adieresis"] = 163;
            AspectAttribute.timesRomanGlyphIndices["Aring"] = 164;
            AspectAttribute.timesRomanGlyphIndices["AE"] = 165;
            AspectAttribute.timesRomanGlyphIndices["Ccedilla"] = 166;
            AspectAttribute.timesRomanGlyphIndices["Egrave"] = 167;
            AspectAttribute.timesRomanGlyphIndices["Eacute"] = 168;
            AspectAttribute.timesRomanGlyphIndices["Ecircumflex"] = 169;
            AspectAttribute.timesRomanGlyphIndices["Edieresis"] = 170;
            AspectAttribute.timesRomanGlyphIndices["Igrave"] = 171;
            AspectAttribute.timesRomanGlyphIndices["Iacute"] = 172;
            AspectAttribute.timesRomanGlyphIndices["Icircumflex"] = 173;
            AspectAttribute.timesRomanGlyphIndices["Idieresis"] = 174;
            // "Eth" at 175 and "eth" at 207 are separate keys because the comparer is
            // case-sensitive. The two values differ by 32: 175 + 32 = 207.
            AspectAttribute.timesRomanGlyphIndices["Eth"] = 175;
            AspectAttribute.timesRomanGlyphIndices["Ntilde"] = 176;
            AspectAttribute.timesRomanGlyphIndices["Ograve"] = 177;
            AspectAttribute.timesRomanGlyphIndices["Oacute"] = 178;
            AspectAttribute.timesRomanGlyphIndices["Ocircumflex"] = 179;
            AspectAttribute.timesRomanGlyphIndices["Otilde"] = 180;
            AspectAttribute.timesRomanGlyphIndices["Odieresis"] = 181;
            // "multiply" at 182 here matches its final value of 183 in the combined table, again
            // one code higher there.
            AspectAttribute.timesRomanGlyphIndices["multiply"] = 182;
            // "Oslash" at 183 follows "multiply". Its lowercase "oslash" is 215, which is 183 +
            // 32, just after "divide".
            AspectAttribute.timesRomanGlyphIndices["Oslash"] = 183;
            AspectAttribute.timesRomanGlyphIndices["Ugrave"] = 184;
            AspectAttribute.timesRomanGlyphIndices["Uacute"] = 185;
            AspectAttribute.timesRomanGlyphIndices["Ucircumflex"] = 186;
            AspectAttribute.timesRomanGlyphIndices["Udieresis"] = 187;
            AspectAttribute.timesRomanGlyphIndices["Yacute"] = 188;
            AspectAttribute.timesRomanGlyphIndices["Thorn"] = 189;
            AspectAttribute.timesRomanGlyphIndices["germandbls"] = 190;
            // Lowercase accented letters start at 191. Each is 32 above its capital, for example
            // "Agrave" 159 + 32 = 191 and "Odieresis" 181 + 32 = 213.
            AspectAttribute.timesRomanGlyphIndices["agrave"] = 191;
            AspectAttribute.timesRomanGlyphIndices["aacute"] = 192;
            AspectAttribute.timesRomanGlyphIndices["acircumflex"] = 193;
            AspectAttribute.timesRomanGlyphIndices["atilde"] = 194;
            AspectAttribute.timesRomanGlyphIndices["adieresis"] = 195;
            AspectAttribute.timesRomanGlyphIndices["aring"] = 196;
            AspectAttribute.timesRomanGlyphIndices["ae"] = 197;
            AspectAttribute.timesRomanGlyphIndices["ccedilla"] = 198;
            AspectAttribute.timesRomanGlyphIndices["egrave"] = 199;
            AspectAttribute.timesRomanGlyphIndices["eacute"] = 200;
            AspectAttribute.timesRomanGlyphIndices["ecircumflex"] = 201;
            AspectAttribute.timesRomanGlyphIndices["edieresis"] = 202;
            AspectAttribute.timesRomanGlyphIndices["igrave"] = 203;
            AspectAttribute.timesRomanGlyphIndices["iacute"] = 204;
            AspectAttribute.timesRomanGlyphIndices["icircumflex"] = 205;
            AspectAttribute.timesRomanGlyphIndices["idieresis"] = 206;
            // "eth" at 207 is the lowercase partner of "Eth" at 175. In the combined table "eth"
            // is 208 and alone at its code.
            AspectAttribute.timesRomanGlyphIndices["eth"] = 207;
            AspectAttribute.timesRomanGlyphIndices["ntilde"] = 208;
            AspectAttribute.timesRomanGlyphIndices["ograve"] = 209;
            AspectAttribute.timesRomanGlyphIndices["oacute"] = 210;
            AspectAttribute.timesRomanGlyphIndices["ocircumflex"] = 211;
            AspectAttribute.timesRomanGlyphIndices["otilde"] = 212;
            AspectAttribute.timesRomanGlyphIndices["odieresis"] = 213;
            // "divide" at 214 here matches its final value of 215 in the combined table.
            AspectAttribute.timesRomanGlyphIndices["divide"] = 214;
            // "oslash" at 215 sits just after "divide" at 214, mirroring "Oslash" after "multiply"
            // in the capitals.
            AspectAttribute.timesRomanGlyphIndices["oslash"] = 215;
            AspectAttribute.timesRomanGlyphIndices["ugrave"] = 216;
            AspectAttribute.timesRomanGlyphIndices["uacute"] = 217;
            AspectAttribute.timesRomanGlyphIndices["ucircumflex"] = 218;
            AspectAttribute.timesRomanGlyphIndices["udieresis"] = 219;
            AspectAttribute.timesRomanGlyphIndices["yacute"] = 220;
            // "thorn" at 221 is 222 in the combined table, where it is the last name written.
            AspectAttribute.timesRomanGlyphIndices["thorn"] = 221;
            // "ydieresis" at 222 is the highest code here. It has no entry in the combined table,
            // where 222 belongs to "bracerightbt" and "thorn".
            AspectAttribute.timesRomanGlyphIndices["ydieresis"] = 222;
        }
    }
}
