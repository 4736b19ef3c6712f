#region using directives

using System.Collections.Generic;

#endregion using directives

namespace Mivoza.Pdf.Render.NetStandard
{
    partial class AspectAttribute : AspectQueue
    {
        /// <summary>
        /// Builds the combined table in variableCache, mapping glyph names to character codes. Most
        /// codes carry two names, a symbol name and a Latin name, so looking up a name gives one
        /// code, but a code does not lead back to a single name. Keys use the default string
        /// comparer, so lookups are case-sensitive and must match the name exactly. A name with no
        /// entry is not mapped to any code: the indexer throws KeyNotFoundException for it, and
        /// TryGetValue returns false.
        /// </summary>
        static void ReplaceDisk()
        {
            // A new dictionary replaces the field before the first entry is added. Each call
            // therefore drops the previous table and rebuilds it from nothing. Any read of the
            // field while this method is still running sees a table that is only partly filled, so
            // use the table only after the method returns.
            AspectAttribute.variableCache = new Dictionary<string, int>();
            AspectAttribute.variableCache["space"] = 0;
            AspectAttribute.variableCache["exclam"] = 1;
            // From here on, many codes get two keys. Both names stay in the table, because adding
            // a second key with the same value leaves the first key untouched.
            AspectAttribute.variableCache["universal"] = 2;
            AspectAttribute.variableCache["quotedbl"] = 2;
            AspectAttribute.variableCache["numbersign"] = 3;
            AspectAttribute.variableCache["existential"] = 4;
            AspectAttribute.variableCache["dollar"] = 4;
            AspectAttribute.variableCache["percent"] = 5;
            AspectAttribute.variableCache["ampersand"] = 6;
            AspectAttribute.variableCache["suchthat"] = 7;
            AspectAttribute.variableCache["quotesingle"] = 7;
            AspectAttribute.variableCache["parenleft"] = 8;
            AspectAttribute.variableCache["parenright"] = 9;
            AspectAttribute.variableCache["asteriskmath"] = 10;
            AspectAttribute.variableCache["asterisk"] = 10;
            AspectAttribute.variableCache["plus"] = 11;
            AspectAttribute.variableCache["comma"] = 12;
            AspectAttribute.variableCache["minus"] = 13;
            // "hyphen" is assigned again further down, with 141. The indexer keeps the last value
            // written, so "hyphen" looks up as 141 once the method returns. "minus" keeps 13.
            // Moving either "hyphen" line changes which code the name resolves to.
            AspectAttribute.variableCache["hyphen"] = 13;
            AspectAttribute.variableCache["period"] = 14;
            AspectAttribute.variableCache["slash"] = 15;
            AspectAttribute.variableCache["zero"] = 16;
            AspectAttribute.variableCache["one"] = 17;
            AspectAttribute.variableCache["two"] = 18;
            AspectAttribute.variableCache["three"] = 19;
            AspectAttribute.variableCache["four"] = 20;
            AspectAttribute.variableCache["five"] = 21;
            AspectAttribute.variableCache["six"] = 22;
            AspectAttribute.variableCache["seven"] = 23;
            AspectAttribute.variableCache["eight"] = 24;
            AspectAttribute.variableCache["nine"] = 25;
            AspectAttribute.variableCache["colon"] = 26;
            AspectAttribute.variableCache["semicolon"] = 27;
            AspectAttribute.variableCache["less"] = 28;
            AspectAttribute.variableCache["equal"] = 29;
            AspectAttribute.variableCache["greater"] = 30;
            AspectAttribute.variableCache["question"] = 31;
            AspectAttribute.variableCache["congruent"] = 32;
            AspectAttribute.variableCache["at"] = 32;
            // "Alpha" and "alpha" are separate keys because the comparer is case-sensitive. Here
            // they get 33 and 65, the same codes as "A" and "a".
            AspectAttribute.variableCache["Alpha"] = 33;
            AspectAttribute.variableCache["A"] = 33;
            AspectAttribute.variableCache["Beta"] = 34;
            AspectAttribute.variableCache["B"] = 34;
            AspectAttribute.variableCache["Chi"] = 35;
            AspectAttribute.variableCache["C"] = 35;
            AspectAttribute.variableCache["Delta"] = 36;
            AspectAttribute.variableCache["D"] = 36;
            AspectAttribute.variableCache["Epsilon"] = 37;
            AspectAttribute.variableCache["E"] = 37;
            AspectAttribute.variableCache["Phi"] = 38;
            AspectAttribute.variableCache["F"] = 38;
            AspectAttribute.variableCache["Gamma"] = 39;
            AspectAttribute.variableCache["G"] = 39;
            AspectAttribute.variableCache["Eta"] = 40;
            AspectAttribute.variableCache["H"] = 40;
            AspectAttribute.variableCache["Iota"] = 41;
            AspectAttribute.variableCache["I"] = 41;
            AspectAttribute.variableCache["theta1"] = 42;
            AspectAttribute.variableCache["J"] = 42;
            AspectAttribute.variableCache["Kappa"] = 43;
            AspectAttribute.variableCache["K"] = 43;
            AspectAttribute.variableCache["Lambda"] = 44;
            AspectAttribute.variableCache["L"] = 44;
            AspectAttribute.variableCache["Mu"] = 45;
            AspectAttribute.variableCache["M"] = 45;
            AspectAttribute.variableCache["Nu"] = 46;
            AspectAttribute.variableCache["N"] = 46;
            AspectAttribute.variableCache["Omicron"] = 47;
            AspectAttribute.variableCache["O"] = 47;
            AspectAttribute.variableCache["Pi"] = 48;
            AspectAttribute.variableCache["P"] = 48;
            AspectAttribute.variableCache["Theta"] = 49;
            AspectAttribute.variableCache["Q"] = 49;
            AspectAttribute.variableCache["Rho"] = 50;
            AspectAttribute.variableCache["R"] = 50;
            AspectAttribute.variableCache["Sigma"] = 51;
            AspectAttribute.variableCache["S"] = 51;
            AspectAttribute.variableCache["Tau"] = 52;
            AspectAttribute.variableCache["T"] = 52;
            AspectAttribute.variableCache["Upsilon"] = 53;
            AspectAttribute.variableCache["U"] = 53;
            AspectAttribute.variableCache["sigma1"] = 54;
            AspectAttribute.variableCache["V"] = 54;
            AspectAttribute.variableCache["Omega"] = 55;
            AspectAttribute.variableCache["W"] = 55;
            AspectAttribute.variableCache["Xi"] = 56;
            AspectAttribute.variableCache["X"] = 56;
            AspectAttribute.variableCache["Psi"] = 57;
            AspectAttribute.variableCache["Y"] = 57;
            AspectAttribute.variableCache["Zeta"] = 58;
            AspectAttribute.variableCache["Z"] = 58;
            AspectAttribute.variableCache["bracketleft"] = 59;
            AspectAttribute.variableCache["therefore"] = 60;
            AspectAttribute.variableCache["backslash"] = 60;
            AspectAttribute.variableCache["bracketright"] = 61;
            AspectAttribute.variableCache["perpendicular"] = 62;
            AspectAttribute.variableCache["asciicircum"] = 62;
            AspectAttribute.variableCache["underscore"] = 63;
            AspectAttribute.variableCache["radicalex"] = 64;
            AspectAttribute.variableCache["grave"] = 64;
            AspectAttribute.variableCache["alpha"] = 65;
            AspectAttribute.variableCache["a"] = 65;
            AspectAttribute.variableCache["beta"] = 66;
            AspectAttribute.variableCache["b"] = 66;
            AspectAttribute.variableCache["chi"] = 67;
            AspectAttribute.variableCache["c"] = 67;
            AspectAttribute.variableCache["delta"] = 68;
            AspectAttribute.variableCache["d"] = 68;
            AspectAttribute.variableCache["epsilon"] = 69;
            AspectAttribute.variableCache["e"] = 69;
            AspectAttribute.variableCache["phi"] = 70;
            AspectAttribute.variableCache["f"] = 70;
            AspectAttribute.variableCache["gamma"] = 71;
            AspectAttribute.variableCache["g"] = 71;
            AspectAttribute.variableCache["eta"] = 72;
            AspectAttribute.variableCache["h"] = 72;
            AspectAttribute.variableCache["iota"] = 73;
            AspectAttribute.variableCache["i"] = 73;
            AspectAttribute.variableCache["phi1"] = 74;
            AspectAttribute.variableCache["j"] = 74;
            AspectAttribute.variableCache["kappa"] = 75;
            AspectAttribute.variableCache["k"] = 75;
            AspectAttribute.variableCache["lambda"] = 76;
            AspectAttribute.variableCache["l"] = 76;
            // "mu" is reassigned later, with 149, and that later value is the one kept. After the
            // build, 77 is reached only through "m".
            AspectAttribute.variableCache["mu"] = 77;
            AspectAttribute.variableCache["m"] = 77;
            AspectAttribute.variableCache["nu"] = 78;
            AspectAttribute.variableCache["n"] = 78;
            AspectAttribute.variableCache["omicron"] = 79;
            AspectAttribute.variableCache["o"] = 79;
            AspectAttribute.variableCache["pi"] = 80;
            AspectAttribute.variableCache["p"] = 80;
            AspectAttribute.variableCache["theta"] = 81;
            AspectAttribute.variableCache["q"] = 81;
            AspectAttribute.variableCache["rho"] = 82;
            AspectAttribute.variableCache["r"] = 82;
            AspectAttribute.variableCache["sigma"] = 83;
            AspectAttribute.variableCache["s"] = 83;
            AspectAttribute.variableCache["tau"] = 84;
            AspectAttribute.variableCache["t"] = 84;
            AspectAttribute.variableCache["upsilon"] = 85;
            AspectAttribute.variableCache["u"] = 85;
            AspectAttribute.variableCache["omega1"] = 86;
            AspectAttribute.variableCache["v"] = 86;
            AspectAttribute.variableCache["omega"] = 87;
            AspectAttribute.variableCache["w"] = 87;
            AspectAttribute.variableCache["xi"] = 88;
            AspectAttribute.variableCache["x"] = 88;
            AspectAttribute.variableCache["psi"] = 89;
            AspectAttribute.variableCache["y"] = 89;
            AspectAttribute.variableCache["zeta"] = 90;
            AspectAttribute.variableCache["z"] = 90;
            AspectAttribute.variableCache["braceleft"] = 91;
            AspectAttribute.variableCache["bar"] = 92;
            AspectAttribute.variableCache["braceright"] = 93;
            AspectAttribute.variableCache["similar"] = 94;
            AspectAttribute.variableCache["asciitilde"] = 94;
            // No name in this table maps to codes 95 through 128, so the codes jump straight from
            // 94 to 129. From here on, each Latin name sits one code higher than the same name in
            // the table built by DisposeTextFile. For example, "exclamdown" is 129 here and 128
            // there, and "thorn" is 222 here and 221 there.
            AspectAttribute.variableCache["Upsilon1"] = 129;
            AspectAttribute.variableCache["exclamdown"] = 129;
            AspectAttribute.variableCache["minute"] = 130;
            AspectAttribute.variableCache["cent"] = 130;
            AspectAttribute.variableCache["lessequal"] = 131;
            AspectAttribute.variableCache["sterling"] = 131;
            AspectAttribute.variableCache["fraction"] = 132;
            AspectAttribute.variableCache["currency"] = 132;
            AspectAttribute.variableCache["infinity"] = 133;
            AspectAttribute.variableCache["yen"] = 133;
            AspectAttribute.variableCache["florin"] = 134;
            AspectAttribute.variableCache["brokenbar"] = 134;
            AspectAttribute.variableCache["club"] = 135;
            AspectAttribute.variableCache["section"] = 135;
            AspectAttribute.variableCache["diamond"] = 136;
            AspectAttribute.variableCache["dieresis"] = 136;
            AspectAttribute.variableCache["heart"] = 137;
            AspectAttribute.variableCache["copyright"] = 137;
            AspectAttribute.variableCache["spade"] = 138;
            AspectAttribute.variableCache["ordfeminine"] = 138;
            AspectAttribute.variableCache["arrowboth"] = 139;
            AspectAttribute.variableCache["guillemotleft"] = 139;
            AspectAttribute.variableCache["arrowleft"] = 140;
            // "logicalnot" is reassigned later, with 184. After the build, 140 is reached only
            // through "arrowleft".
            AspectAttribute.variableCache["logicalnot"] = 140;
            AspectAttribute.variableCache["arrowup"] = 141;
            // This second assignment to "hyphen" replaces the 13 set earlier. It is the value
            // lookups return.
            AspectAttribute.variableCache["hyphen"] = 141;
            AspectAttribute.variableCache["arrowright"] = 142;
            AspectAttribute.variableCache["registered"] = 142;
            AspectAttribute.variableCache["arrowdown"] = 143;
            AspectAttribute.variableCache["macron"] = 143;
            AspectAttribute.variableCache["degree"] = 144;
            AspectAttribute.variableCache["plusminus"] = 145;
            AspectAttribute.variableCache["second"] = 146;
            AspectAttribute.variableCache["twosuperior"] = 146;
            AspectAttribute.variableCache["greaterequal"] = 147;
            AspectAttribute.variableCache["threesuperior"] = 147;
            // "multiply" is reassigned later, with 183. After the build, 148 is reached only
            // through "acute".
            AspectAttribute.variableCache["multiply"] = 148;
            AspectAttribute.variableCache["acute"] = 148;
            AspectAttribute.variableCache["proportional"] = 149;
            // This replaces the 77 given to "mu" earlier, so "mu" ends at 149.
            AspectAttribute.variableCache["mu"] = 149;
            AspectAttribute.variableCache["partialdiff"] = 150;
            AspectAttribute.variableCache["paragraph"] = 150;
            AspectAttribute.variableCache["bullet"] = 151;
            AspectAttribute.variableCache["periodcentered"] = 151;
            // "divide" is reassigned later, with 215. After the build, 152 is reached only through
            // "cedilla".
            AspectAttribute.variableCache["divide"] = 152;
            AspectAttribute.variableCache["cedilla"] = 152;
            AspectAttribute.variableCache["notequal"] = 153;
            AspectAttribute.variableCache["onesuperior"] = 153;
            AspectAttribute.variableCache["equivalence"] = 154;
            AspectAttribute.variableCache["ordmasculine"] = 154;
            AspectAttribute.variableCache["approxequal"] = 155;
            AspectAttribute.variableCache["guillemotright"] = 155;
            AspectAttribute.variableCache["ellipsis"] = 156;
            AspectAttribute.variableCache["onequarter"] = 156;
            AspectAttribute.variableCache["arrowvertex"] = 157;
            AspectAttribute.variableCache["onehalf"] = 157;
            AspectAttribute.variableCache["arrowhorizex"] = 158;
            AspectAttribute.variableCache["threequarters"] = 158;
            AspectAttribute.variableCache["carriagereturn"] = 159;
            AspectAttribute.variableCache["questiondown"] = 159;
            AspectAttribute.variableCache["aleph"] = 160;
            AspectAttribute.variableCache["Agrave"] = 160;
            AspectAttribute.variableCache["Ifraktur"] = 161;
            AspectAttribute.variableCache["Aacute"] = 161;
            AspectAttribute.variableCache["Rfraktur"] = 162;
            AspectAttribute.variableCache["Acircumflex"] = 162;
            AspectAttribute.variableCache["weierstrass"] = 163;
            AspectAttribute.variableCache["Atilde"] = 163;
            AspectAttribute.variableCache["circlemultiply"] = 164;
            AspectAttribute.variableCache["Adieresis"] = 164;
            AspectAttribute.variableCache["circleplus"] = 165;
            AspectAttribute.variableCache["Aring"] = 165;
            AspectAttribute.variableCache["emptyset"] = 166;
            AspectAttribute.variableCache["AE"] = 166;
            AspectAttribute.variableCache["intersection"] = 167;
            AspectAttribute.variableCache["Ccedilla"] = 167;
            AspectAttribute.variableCache["union"] = 168;
            AspectAttribute.variableCache["Egrave"] = 168;
            AspectAttribute.variableCache["propersuperset"] = 169;
            AspectAttribute.variableCache["Eacute"] = 169;
            AspectAttribute.variableCache["reflexsuperset"] = 170;
            AspectAttribute.variableCache["Ecircumflex"] = 170;
            AspectAttribute.variableCache["notsubset"] = 171;
            AspectAttribute.variableCache["Edieresis"] = 171;
            AspectAttribute.variableCache["propersubset"] = 172;
            AspectAttribute.variableCache["Igrave"] = 172;
            AspectAttribute.variableCache["reflexsubset"] = 173;
            AspectAttribute.variableCache["Iacute"] = 173;
            AspectAttribute.variableCache["element"] = 174;
            AspectAttribute.variableCache["Icircumflex"] = 174;
            AspectAttribute.variableCache["notelement"] = 175;
            AspectAttribute.variableCache["Idieresis"] = 175;
            AspectAttribute.variableCache["angle"] = 176;
            AspectAttribute.variableCache["Eth"] = 176;
            AspectAttribute.variableCache["gradient"] = 177;
            AspectAttribute.variableCache["Ntilde"] = 177;
            AspectAttribute.variableCache["registerserif"] = 178;
            AspectAttribute.variableCache["Ograve"] = 178;
            AspectAttribute.variableCache["copyrightserif"] = 179;
            AspectAttribute.variableCache["Oacute"] = 179;
            AspectAttribute.variableCache["trademarkserif"] = 180;
            AspectAttribute.variableCache["Ocircumflex"] = 180;
            AspectAttribute.variableCache["product"] = 181;
            AspectAttribute.variableCache["Otilde"] = 181;
            AspectAttribute.variableCache["radical"] = 182;
            AspectAttribute.variableCache["Odieresis"] = 182;
            AspectAttribute.variableCache["dotmath"] = 183;
            // This replaces the 148 given to "multiply" earlier. Code 183 now has "dotmath" and
            // "multiply".
            AspectAttribute.variableCache["multiply"] = 183;
            // This replaces the 140 given to "logicalnot" earlier, so "logicalnot" ends at 184
            // next to "Oslash".
            AspectAttribute.variableCache["logicalnot"] = 184;
            AspectAttribute.variableCache["Oslash"] = 184;
            AspectAttribute.variableCache["logicaland"] = 185;
            AspectAttribute.variableCache["Ugrave"] = 185;
            AspectAttribute.variableCache["logicalor"] = 186;
            AspectAttribute.variableCache["Uacute"] = 186;
            AspectAttribute.variableCache["arrowdblboth"] = 187;
            AspectAttribute.variableCache["Ucircumflex"] = 187;
            AspectAttribute.variableCache["arrowdblleft"] = 188;
            AspectAttribute.variableCache["Udieresis"] = 188;
            AspectAttribute.variableCache["arrowdblup"] = 189;
            AspectAttribute.variableCache["Yacute"] = 189;
            AspectAttribute.variableCache["arrowdblright"] = 190;
            AspectAttribute.variableCache["Thorn"] = 190;
            AspectAttribute.variableCache["arrowdbldown"] = 191;
            AspectAttribute.variableCache["germandbls"] = 191;
            AspectAttribute.variableCache["lozenge"] = 192;
            AspectAttribute.variableCache["agrave"] = 192;
            AspectAttribute.variableCache["angleleft"] = 193;
            AspectAttribute.variableCache["aacute"] = 193;
            AspectAttribute.variableCache["registersans"] = 194;
            AspectAttribute.variableCache["acircumflex"] = 194;
            AspectAttribute.variableCache["copyrightsans"] = 195;
            AspectAttribute.variableCache["atilde"] = 195;
            AspectAttribute.variableCache["trademarksans"] = 196;
            AspectAttribute.variableCache["adieresis"] = 196;
            AspectAttribute.variableCache["summation"] = 197;
            AspectAttribute.variableCache["aring"] = 197;
            AspectAttribute.variableCache["parenlefttp"] = 198;
            AspectAttribute.variableCache["ae"] = 198;
            AspectAttribute.variableCache["parenleftex"] = 199;
            AspectAttribute.variableCache["ccedilla"] = 199;
            AspectAttribute.variableCache["parenleftbt"] = 200;
            AspectAttribute.variableCache["egrave"] = 200;
            AspectAttribute.variableCache["bracketlefttp"] = 201;
            AspectAttribute.variableCache["eacute"] = 201;
            AspectAttribute.variableCache["bracketleftex"] = 202;
            AspectAttribute.variableCache["ecircumflex"] = 202;
            AspectAttribute.variableCache["bracketleftbt"] = 203;
            AspectAttribute.variableCache["edieresis"] = 203;
            AspectAttribute.variableCache["bracelefttp"] = 204;
            AspectAttribute.variableCache["igrave"] = 204;
            AspectAttribute.variableCache["braceleftmid"] = 205;
            AspectAttribute.variableCache["iacute"] = 205;
            AspectAttribute.variableCache["braceleftbt"] = 206;
            AspectAttribute.variableCache["icircumflex"] = 206;
            AspectAttribute.variableCache["braceex"] = 207;
            AspectAttribute.variableCache["idieresis"] = 207;
            // Code 208 has only one name in this table; no symbol name shares it.
            AspectAttribute.variableCache["eth"] = 208;
            AspectAttribute.variableCache["angleright"] = 209;
            AspectAttribute.variableCache["ntilde"] = 209;
            AspectAttribute.variableCache["integral"] = 210;
            AspectAttribute.variableCache["ograve"] = 210;
            AspectAttribute.variableCache["integraltp"] = 211;
            AspectAttribute.variableCache["oacute"] = 211;
            AspectAttribute.variableCache["integralex"] = 212;
            AspectAttribute.variableCache["ocircumflex"] = 212;
            AspectAttribute.variableCache["integralbt"] = 213;
            AspectAttribute.variableCache["otilde"] = 213;
            AspectAttribute.variableCache["parenrighttp"] = 214;
            AspectAttribute.variableCache["odieresis"] = 214;
            AspectAttribute.variableCache["parenrightex"] = 215;
            // This replaces the 152 given to "divide" earlier, so "divide" ends at 215 next to
            // "parenrightex".
            AspectAttribute.variableCache["divide"] = 215;
            AspectAttribute.variableCache["parenrightbt"] = 216;
            AspectAttribute.variableCache["oslash"] = 216;
            AspectAttribute.variableCache["bracketrighttp"] = 217;
            AspectAttribute.variableCache["ugrave"] = 217;
            AspectAttribute.variableCache["bracketrightex"] = 218;
            AspectAttribute.variableCache["uacute"] = 218;
            AspectAttribute.variableCache["bracketrightbt"] = 219;
            AspectAttribute.variableCache["ucircumflex"] = 219;
            AspectAttribute.variableCache["bracerighttp"] = 220;
            AspectAttribute.variableCache["udieresis"] = 220;
            AspectAttribute.variableCache["bracerightmid"] = 221;
            AspectAttribute.variableCache["yacute"] = 221;
            AspectAttribute.variableCache["bracerightbt"] = 222;
            // 222 is the highest code in this table. The table built by DisposeTextFile also ends
            // at 222.
            AspectAttribute.variableCache["thorn"] = 222;
        }

        /// <summary>
        /// Builds the Windows-style Latin table in parentTimer. It has one name per code, and the
        /// codes run without a gap from 0 to 222. The one exception is "bullet", which is written
        /// at several codes; only its last write stays. Lookups are case-sensitive, as in the
        /// combined table. A name with no entry throws KeyNotFoundException through the indexer,
        /// and TryGetValue returns false for it.
        /// </summary>
        static void DisposeTextFile()
        {
            // A new dictionary replaces the field before the first entry is added. Each call
            // therefore rebuilds the table from nothing. A read of the field while the method is
            // still running sees a partly filled table.
            AspectAttribute.parentTimer = new Dictionary<string, int>();
            AspectAttribute.parentTimer["space"] = 0;
            AspectAttribute.parentTimer["exclam"] = 1;
            AspectAttribute.parentTimer["quotedbl"] = 2;
            AspectAttribute.parentTimer["numbersign"] = 3;
            AspectAttribute.parentTimer["dollar"] = 4;
            AspectAttribute.parentTimer["percent"] = 5;
            AspectAttribute.parentTimer["ampersand"] = 6;
            AspectAttribute.parentTimer["quotesingle"] = 7;
            AspectAttribute.parentTimer["parenleft"] = 8;
            AspectAttribute.parentTimer["parenright"] = 9;
            AspectAttribute.parentTimer["asterisk"] = 10;
            AspectAttribute.parentTimer["plus"] = 11;
            AspectAttribute.parentTimer["comma"] = 12;
            // In this table "hyphen" and "minus" are separate names, at 13 and 140. Unlike the
            // combined table, neither name is written twice, so neither value is replaced later.
            AspectAttribute.parentTimer["hyphen"] = 13;
            AspectAttribute.parentTimer["period"] = 14;
            AspectAttribute.parentTimer["slash"] = 15;
            AspectAttribute.parentTimer["zero"] = 16;
            AspectAttribute.parentTimer["one"] = 17;
            AspectAttribute.parentTimer["two"] = 18;
            AspectAttribute.parentTimer["three"] = 19;
            AspectAttribute.parentTimer["four"] = 20;
            AspectAttribute.parentTimer["five"] = 21;
            AspectAttribute.parentTimer["six"] = 22;
            AspectAttribute.parentTimer["seven"] = 23;
            AspectAttribute.parentTimer["eight"] = 24;
            AspectAttribute.parentTimer["nine"] = 25;
            AspectAttribute.parentTimer["colon"] = 26;
            AspectAttribute.parentTimer["semicolon"] = 27;
            AspectAttribute.parentTimer["less"] = 28;
            AspectAttribute.parentTimer["equal"] = 29;
            AspectAttribute.parentTimer["greater"] = 30;
            AspectAttribute.parentTimer["question"] = 31;
            AspectAttribute.parentTimer["at"] = 32;
            AspectAttribute.parentTimer["A"] = 33;
            AspectAttribute.parentTimer["B"] = 34;
            AspectAttribute.parentTimer["C"] = 35;
            AspectAttribute.parentTimer["D"] = 36;
            AspectAttribute.parentTimer["E"] = 37;
            AspectAttribute.parentTimer["F"] = 38;
            AspectAttribute.parentTimer["G"] = 39;
            AspectAttribute.parentTimer["H"] = 40;
            AspectAttribute.parentTimer["I"] = 41;
            AspectAttribute.parentTimer["J"] = 42;
            AspectAttribute.parentTimer["K"] = 43;
            AspectAttribute.parentTimer["L"] = 44;
            AspectAttribute.parentTimer["M"] = 45;
            AspectAttribute.parentTimer["N"] = 46;
            AspectAttribute.parentTimer["O"] = 47;
            AspectAttribute.parentTimer["P"] = 48;
            AspectAttribute.parentTimer["Q"] = 49;
            AspectAttribute.parentTimer["R"] = 50;
            AspectAttribute.parentTimer["S"] = 51;
            AspectAttribute.parentTimer["T"] = 52;
            AspectAttribute.parentTimer["U"] = 53;
            AspectAttribute.parentTimer["V"] = 54;
            AspectAttribute.parentTimer["W"] = 55;
            AspectAttribute.parentTimer["X"] = 56;
            AspectAttribute.parentTimer["Y"] = 57;
            AspectAttribute.parentTimer["Z"] = 58;
            AspectAttribute.parentTimer["bracketleft"] = 59;
            AspectAttribute.parentTimer["backslash"] = 60;
            AspectAttribute.parentTimer["bracketright"] = 61;
            AspectAttribute.parentTimer["asciicircum"] = 62;
            AspectAttribute.parentTimer["underscore"] = 63;
            AspectAttribute.parentTimer["grave"] = 64;
            AspectAttribute.parentTimer["a"] = 65;
            AspectAttribute.parentTimer["b"] = 66;
            AspectAttribute.parentTimer["c"] = 67;
            AspectAttribute.parentTimer["d"] = 68;
            AspectAttribute.parentTimer["e"] = 69;
            AspectAttribute.parentTimer["f"] = 70;
            AspectAttribute.parentTimer["g"] = 71;
            AspectAttribute.parentTimer["h"] = 72;
            AspectAttribute.parentTimer["i"] = 73;
            AspectAttribute.parentTimer["j"] = 74;
            AspectAttribute.parentTimer["k"] = 75;
            AspectAttribute.parentTimer["l"] = 76;
            AspectAttribute.parentTimer["m"] = 77;
            AspectAttribute.parentTimer["n"] = 78;
            AspectAttribute.parentTimer["o"] = 79;
            AspectAttribute.parentTimer["p"] = 80;
            AspectAttribute.parentTimer["q"] = 81;
            AspectAttribute.parentTimer["r"] = 82;
            AspectAttribute.parentTimer["s"] = 83;
            AspectAttribute.parentTimer["t"] = 84;
            AspectAttribute.parentTimer["u"] = 85;
            AspectAttribute.parentTimer["v"] = 86;
            AspectAttribute.parentTimer["w"] = 87;
            AspectAttribute.parentTimer["x"] = 88;
            AspectAttribute.parentTimer["y"] = 89;
            AspectAttribute.parentTimer["z"] = 90;
            AspectAttribute.parentTimer["braceleft"] = 91;
            AspectAttribute.parentTimer["bar"] = 92;
            AspectAttribute.parentTimer["braceright"] = 93;
            AspectAttribute.parentTimer["asciitilde"] = 94;
            // "bullet" is written at 95, 97, 109, 111, 112, 117 and 125. Each write replaces the
            // one before, so only 125 survives. After the build, no key looks up as 95, 97, 109,
            // 111, 112 or 117.
            AspectAttribute.parentTimer["bullet"] = 95;
            // "Euro" has no entry in the combined table, so a lookup of this name works only here.
            AspectAttribute.parentTimer["Euro"] = 96;
            AspectAttribute.parentTimer["bullet"] = 97;
            AspectAttribute.parentTimer["quotesinglbase"] = 98;
            AspectAttribute.parentTimer["florin"] = 99;
            AspectAttribute.parentTimer["quotedblbase"] = 100;
            AspectAttribute.parentTimer["ellipsis"] = 101;
            AspectAttribute.parentTimer["dagger"] = 102;
            AspectAttribute.parentTimer["daggerdbl"] = 103;
            AspectAttribute.parentTimer["circumflex"] = 104;
            AspectAttribute.parentTimer["perthousand"] = 105;
            AspectAttribute.parentTimer["Scaron"] = 106;
            AspectAttribute.parentTimer["guilsinglleft"] = 107;
            AspectAttribute.parentTimer["OE"] = 108;
            AspectAttribute.parentTimer["bullet"] = 109;
            AspectAttribute.parentTimer["Zcaron"] = 110;
            AspectAttribute.parentTimer["bullet"] = 111;
            AspectAttribute.parentTimer["bullet"] = 112;
            AspectAttribute.parentTimer["quoteleft"] = 113;
            AspectAttribute.parentTimer["quoteright"] = 114;
            AspectAttribute.parentTimer["quotedblleft"] = 115;
            AspectAttribute.parentTimer["quotedblright"] = 116;
            AspectAttribute.parentTimer["bullet"] = 117;
            AspectAttribute.parentTimer["endash"] = 118;
            AspectAttribute.parentTimer["emdash"] = 119;
            AspectAttribute.parentTimer["tilde"] = 120;
            AspectAttribute.parentTimer["trademark"] = 121;
            AspectAttribute.parentTimer["scaron"] = 122;
            AspectAttribute.parentTimer["guilsinglright"] = 123;
            AspectAttribute.parentTimer["oe"] = 124;
            // This last write to "bullet" is the one that stays; "bullet" looks up as 125. Adding
            // another "bullet" line after this one would change that result.
            AspectAttribute.parentTimer["bullet"] = 125;
            AspectAttribute.parentTimer["zcaron"] = 126;
            // "Ydieresis" at 127 is the last entry before the Latin-1 names start. The combined
            // table has no name at 127.
            AspectAttribute.parentTimer["Ydieresis"] = 127;
            // From here on, each name sits one code lower than the same name in the combined
            // table. For example, "exclamdown" is 128 here and 129 there, and "cent" is 129 here
            // and 130 there.
            AspectAttribute.parentTimer["exclamdown"] = 128;
            AspectAttribute.parentTimer["cent"] = 129;
            AspectAttribute.parentTimer["sterling"] = 130;
            AspectAttribute.parentTimer["currency"] = 131;
            AspectAttribute.parentTimer["yen"] = 132;
            AspectAttribute.parentTimer["brokenbar"] = 133;
            AspectAttribute.parentTimer["section"] = 134;
            AspectAttribute.parentTimer["dieresis"] = 135;
            AspectAttribute.parentTimer["copyright"] = 136;
            AspectAttribute.parentTimer["ordfeminine"] = 137;
            AspectAttribute.parentTimer["guillemotleft"] = 138;
            AspectAttribute.parentTimer["logicalnot"] = 139;
            // "minus" at 140 sits where the combined table gives 141 to "hyphen", so the two
            // tables disagree on which name owns the code next to "logicalnot".
            AspectAttribute.parentTimer["minus"] = 140;
            AspectAttribute.parentTimer["registered"] = 141;
            AspectAttribute.parentTimer["macron"] = 142;
            AspectAttribute.parentTimer["degree"] = 143;
            AspectAttribute.parentTimer["plusminus"] = 144;
            AspectAttribute.parentTimer["twosuperior"] = 145;
            AspectAttribute.parentTimer["threesuperior"] = 146;
            AspectAttribute.parentTimer["acute"] = 147;
            // "mu" at 148 here corresponds to its final value of 149 in the combined table, which
            // follows the one-code offset.
            AspectAttribute.parentTimer["mu"] = 148;
            AspectAttribute.parentTimer["paragraph"] = 149;
            AspectAttribute.parentTimer["periodcentered"] = 150;
            AspectAttribute.parentTimer["cedilla"] = 151;
            AspectAttribute.parentTimer["onesuperior"] = 152;
            AspectAttribute.parentTimer["ordmasculine"] = 153;
            AspectAttribute.parentTimer["guillemotright"] = 154;
            AspectAttribute.parentTimer["onequarter"] = 155;
            AspectAttribute.parentTimer["onehalf"] = 156;
            AspectAttribute.parentTimer["threequarters"] = 157;
            AspectAttribute.parentTimer["questiondown"] = 158;
            AspectAttribute.parentTimer["Agrave"] = 159;
            AspectAttribute.parentTimer["Aacute"] = 160;
            AspectAttribute.parentTimer["Acircumflex"] = 161;
            AspectAttribute.parentTimer["Atilde"] = 162;
            AspectAttribute.parentTimer["Adieresis"] = 163;
            AspectAttribute.parentTimer["Aring"] = 164;
            AspectAttribute.parentTimer["AE"] = 165;
            AspectAttribute.parentTimer["Ccedilla"] = 166;
            AspectAttribute.parentTimer["Egrave"] = 167;
            AspectAttribute.parentTimer["Eacute"] = 168;
            AspectAttribute.parentTimer["Ecircumflex"] = 169;
            AspectAttribute.parentTimer["Edieresis"] = 170;
            AspectAttribute.parentTimer["Igrave"] = 171;
            AspectAttribute.parentTimer["Iacute"] = 172;
            AspectAttribute.parentTimer["Icircumflex"] = 173;
            AspectAttribute.parentTimer["Idieresis"] = 174;
            AspectAttribute.parentTimer["Eth"] = 175;
            AspectAttribute.parentTimer["Ntilde"] = 176;
            AspectAttribute.parentTimer["Ograve"] = 177;
            AspectAttribute.parentTimer["Oacute"] = 178;
            AspectAttribute.parentTimer["Ocircumflex"] = 179;
            AspectAttribute.parentTimer["Otilde"] = 180;
            AspectAttribute.parentTimer["Odieresis"] = 181;
            // "multiply" at 182 here matches its final value of 183 in the combined table, again
            // one code higher there.
            AspectAttribute.parentTimer["multiply"] = 182;
            AspectAttribute.parentTimer["Oslash"] = 183;
            AspectAttribute.parentTimer["Ugrave"] = 184;
            AspectAttribute.parentTimer["Uacute"] = 185;
            AspectAttribute.parentTimer["Ucircumflex"] = 186;
            AspectAttribute.parentTimer["Udieresis"] = 187;
            AspectAttribute.parentTimer["Yacute"] = 188;
            AspectAttribute.parentTimer["Thorn"] = 189;
            AspectAttribute.parentTimer["germandbls"] = 190;
            AspectAttribute.parentTimer["agrave"] = 191;
            AspectAttribute.parentTimer["aacute"] = 192;
            AspectAttribute.parentTimer["acircumflex"] = 193;
            AspectAttribute.parentTimer["atilde"] = 194;
            AspectAttribute.parentTimer["adieresis"] = 195;
            AspectAttribute.parentTimer["aring"] = 196;
            AspectAttribute.parentTimer["ae"] = 197;
            AspectAttribute.parentTimer["ccedilla"] = 198;
            AspectAttribute.parentTimer["egrave"] = 199;
            AspectAttribute.parentTimer["eacute"] = 200;
            AspectAttribute.parentTimer["ecircumflex"] = 201;
            AspectAttribute.parentTimer["edieresis"] = 202;
            AspectAttribute.parentTimer["igrave"] = 203;
            AspectAttribute.parentTimer["iacute"] = 204;
            AspectAttribute.parentTimer["icircumflex"] = 205;
            AspectAttribute.parentTimer["idieresis"] = 206;
            AspectAttribute.parentTimer["eth"] = 207;
            AspectAttribute.parentTimer["ntilde"] = 208;
            AspectAttribute.parentTimer["ograve"] = 209;
            AspectAttribute.parentTimer["oacute"] = 210;
            AspectAttribute.parentTimer["ocircumflex"] = 211;
            AspectAttribute.parentTimer["otilde"] = 212;
            AspectAttribute.parentTimer["odieresis"] = 213;
            // "divide" at 214 here matches its final value of 215 in the combined table.
            AspectAttribute.parentTimer["divide"] = 214;
            AspectAttribute.parentTimer["oslash"] = 215;
            AspectAttribute.parentTimer["ugrave"] = 216;
            AspectAttribute.parentTimer["uacute"] = 217;
            AspectAttribute.parentTimer["ucircumflex"] = 218;
            AspectAttribute.parentTimer["udieresis"] = 219;
            AspectAttribute.parentTimer["yacute"] = 220;
            AspectAttribute.parentTimer["thorn"] = 221;
            // "ydieresis" at 222 is the highest code here. It has no entry in the combined table,
            // where 222 belongs to "bracerightbt" and "thorn".
            AspectAttribute.parentTimer["ydieresis"] = 222;
        }
    }
}
