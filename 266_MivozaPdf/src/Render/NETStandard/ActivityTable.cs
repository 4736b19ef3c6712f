/*
 * Builds ActionScope objects for simple, Type0/CID and Type3 PDF font dictionaries. The simple and
 * CID paths read descriptor metrics and attach a font program through LoadFromDescriptor. That
 * program comes from an embedded FontFile stream, a PdfFontSubstitution mapping, or a name-based
 * DeploymentStream.AttachContext load. BuildEncoding then derives the one-byte code-to-glyph
 * table, and LoadWidths, or the W/W2 parsing in LoadCidFont, derives the width tables.
 * BuildEncoding has to run after a program is attached and before LoadWidths, because the
 * standard-14 width path reads the name table BuildEncoding stores. A PdfFontSubstitution shared
 * across calls caches the first scope loaded per mapping key.
 */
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


namespace Mivoza.Pdf.Render.NetStandard
{
    /// <summary>
    /// All members are static and the class holds no state of its own; the only state shared
    /// between calls is the PdfFontSubstitution passed in.
    /// </summary>
    internal class ActivityTable
    {
        /// <summary>
        /// Loads a simple font dictionary. With a FontDescriptor, the full source chain in
        /// LoadFromDescriptor runs; without one, the BaseFont name goes straight to
        /// LoadStandardFont. It returns null when no program with an IncreaseQueue is attached;
        /// otherwise it builds the encoding and then the widths, in that order.
        /// </summary>
        internal static ActionScope LoadSimpleFont(PdfCosDictionary fontDictionary, PdfFontSubstitution substitution)
        {
            string baseFont = fontDictionary.GetKeyValueAsString(PdfNames.BaseFont, "");
            string subtype = fontDictionary.GetKeyValueAsString(PdfNames.Subtype, "");
            // This is true unless /Encoding is a dictionary, so a name-valued encoding also counts
            // as empty here. The value is used only as LoadStandardFont's built-in encoding
            // switch.
            bool encodingIsEmpty = !(fontDictionary[PdfNames.Encoding] is PdfCosDictionary);
            ActionScope lastCommand = new ActionScope();
            PdfCosDictionary fontDescriptor = fontDictionary[PdfNames.FontDescriptor] as PdfCosDictionary;
            if (fontDescriptor != null)
            {
                LoadFromDescriptor(lastCommand, fontDescriptor, baseFont, subtype, false, substitution);
            }
            else
            {
                // A ZapfDingbats font without a descriptor always uses the program's built-in
                // encoding, whatever /Encoding holds.
                if (baseFont == "/ZapfDingbats")
                {
                    encodingIsEmpty = true;
                }

                LoadStandardFont(lastCommand, baseFont, false, encodingIsEmpty);
            }

            // The check is on IncreaseQueue because both BuildEncoding and LoadWidths dereference
            // it.
            if (lastCommand.FontProgram.IncreaseQueue == null)
            {
                return null;
            }

            // BuildEncoding must come first: it stores the final code-to-name table in
            // IncreaseQueue.QuoteSymbol, which the standard-14 branch of LoadWidths reads.
            BuildEncoding(lastCommand, fontDictionary);
            LoadWidths(lastCommand, fontDictionary);
            return lastCommand;
        }

        /// <summary>
        /// Loads a composite font by handing its first descendant to LoadCidFont, together with the
        /// top-level /Encoding and /ToUnicode. It returns null when DescendantFonts is missing or
        /// empty, when its first entry isn't a dictionary, or when that entry's subtype is neither
        /// CIDFontType0 nor CIDFontType2. Any further descendants are ignored.
        /// </summary>
        internal static ActionScope LoadType0Font(PdfCosDictionary fontDictionary, PdfFontSubstitution substitution)
        {
            PdfCosArray descendantFonts = fontDictionary[PdfNames.DescendantFonts] as PdfCosArray;
            if (descendantFonts == null || descendantFonts.Length == 0)
            {
                return null;
            }

            PdfCosDictionary descendantFont = descendantFonts[0] as PdfCosDictionary;
            if (descendantFont == null)
            {
                return null;
            }

            string subtype = descendantFont.GetKeyValueAsString(PdfNames.Subtype, "");
            switch (subtype)
            {
                case "/CIDFontType0":
                case "/CIDFontType2":
                    break;
                default:
                    return null;
            }

            PdfCosObject encoding = fontDictionary[PdfNames.Encoding];
            PdfCosStream unicodeMap = fontDictionary[PdfNames.ToUnicode] as PdfCosStream;
            string baseFontType0 = fontDictionary.GetKeyValueAsString(PdfNames.BaseFont, "");
            string baseFontType2 = descendantFont.GetKeyValueAsString(PdfNames.BaseFont, "");
            // The Type0 BaseFont is written into the descendant so that the substitution lookup in
            // LoadFromDescriptor uses the name shown at the top level.
            if (baseFontType0 != baseFontType2)
            {
                // This overwrites the descendant dictionary in place, so the document object
                // itself carries the Type0 name afterwards.
                descendantFont[PdfNames.BaseFont] = new PdfCosName(baseFontType0);
            }

            return LoadCidFont(descendantFont, encoding, unicodeMap, substitution);
        }

        /// <summary>
        /// Fills descriptor metrics and attaches a font program, trying sources in a fixed order.
        /// The order is: the forced default mapping, a forced mapping for fontName, the embedded
        /// file, a plain mapping for fontName, the /Default mapping, then a standard-14 or named
        /// substitute load. Mapping keys are built from fontName as passed, not from the FontName
        /// fallback held in baseFont. Every substituted program leaves IsEmbedded false.
        /// </summary>
        private static void LoadFromDescriptor(ActionScope font, PdfCosDictionary fontDescriptor, string fontName, string subtype, bool isCidFont, PdfFontSubstitution substitution)
        {
            var baseFont = fontName;
            if (baseFont == "")
            {
                baseFont = fontDescriptor.GetKeyValueAsString(PdfNames.FontName, "");
            }
            // Descriptor Flags are stored first. LoadStandardFont may later overwrite them with
            // the standard program's own flags, and BuildEncoding tests bit value 4 of whatever
            // ends up here.
            font.Flags = (int)fontDescriptor.GetKeyValueAsNumber(PdfNames.Flags, 0d);
            font.ItalicAngle = fontDescriptor.GetKeyValueAsNumber(PdfNames.ItalicAngle, 0d);
            font.Ascent = fontDescriptor.GetKeyValueAsNumber(PdfNames.Ascent, 0d);
            font.Descent = fontDescriptor.GetKeyValueAsNumber(PdfNames.Descent, 0d);
            font.CapHeight = fontDescriptor.GetKeyValueAsNumber(PdfNames.CapHeight, 0d);
            font.XHeight = fontDescriptor.GetKeyValueAsNumber(PdfNames.XHeight, 0d);
            font.MissingWidth = fontDescriptor.GetKeyValueAsNumber(PdfNames.MissingWidth, 0d);
            PdfCosStream fontFile1 = fontDescriptor[PdfNames.FontFile] as PdfCosStream;
            PdfCosStream fontFile2 = fontDescriptor[PdfNames.FontFile2] as PdfCosStream;
            PdfCosStream fontFile3 = fontDescriptor[PdfNames.FontFile3] as PdfCosStream;
            // When more than one file is present, FontFile wins over FontFile2, and FontFile2 wins
            // over FontFile3.
            PdfCosStream fontFile = fontFile1 != null ? fontFile1 : (fontFile2 != null ? fontFile2 : fontFile3);
            // IsEmbedded reflects only whether a file exists; each substitution branch below
            // resets it to false.
            font.IsEmbedded = fontFile != null;
            bool substituted = false;
            if (substitution != null)
            {
                // A forced default mapping applies to every font loaded with this substitution
                // object, even one with an embedded file, and it stops all later branches.
                if (substitution.Mappings.ContainsKey("/Default;forcesubstitution"))
                {
                    if (!substitution.LoadedActionScopes.ContainsKey("/Default;forcesubstitution"))
                    {
                        bool success = LoadEmbeddedFont(font, baseFont, subtype,
                            substitution.Mappings["/Default;forcesubstitution"], false, isCidFont);
                        // The first scope built for a mapping key is cached in LoadedActionScopes; later
                        // fonts with the same key reuse its font program instead of loading it
                        // again.
                        substitution.LoadedActionScopes["/Default;forcesubstitution"] = font;
                    }

                    // The scope is cached whether or not LoadEmbeddedFont produced a program, so a
                    // null program is shared as well. For non-CID fonts, the Courier New check at
                    // the end then handles that per font.
                    font.FontProgram = substitution.LoadedActionScopes["/Default;forcesubstitution"].FontProgram;
                    font.IsEmbedded = false;
                    substituted = true;
                }
            }
            if (!substituted && substitution != null)
            {
                // A forced per-name mapping, keyed as fontName plus ";forcesubstitution", is tried
                // next. Like the default one, it overrides an embedded file.
                if (substitution.Mappings.ContainsKey(fontName + ";forcesubstitution"))
                {
                    if (!substitution.LoadedActionScopes.ContainsKey(fontName + ";forcesubstitution"))
                    {
                        LoadEmbeddedFont(font, baseFont, subtype,
                            substitution.Mappings[fontName + ";forcesubstitution"], false, isCidFont);
                        substitution.LoadedActionScopes[fontName + ";forcesubstitution"] = font;
                    }

                    font.FontProgram = substitution.LoadedActionScopes[fontName + ";forcesubstitution"].FontProgram;
                    font.IsEmbedded = false;
                    substituted = true;
                }
            }
            if (!substituted)
            {
                if (fontFile != null)
                {
                    // The embedded path passes isCidFont as the last argument; the stream overload
                    // marks the scope as embedded.
                    LoadEmbeddedFont(font, baseFont, subtype, fontFile, isCidFont);
                }
                else
                {
                    // Without an embedded file, a plain mapping for the exact name is preferred
                    // over the /Default mapping.
                    if (substitution != null)
                    {
                        if (substitution.Mappings.ContainsKey(fontName))
                        {
                            if (!substitution.LoadedActionScopes.ContainsKey(fontName))
                            {
                                bool success = LoadEmbeddedFont(font, baseFont, subtype,
                                    substitution.Mappings[fontName], false, isCidFont);
                                substitution.LoadedActionScopes[fontName] = font;
                            }

                            font.FontProgram = substitution.LoadedActionScopes[fontName].FontProgram;
                            font.IsEmbedded = false;
                            substituted = true;
                        }
                    }
                    if (!substituted && substitution != null)
                    {
                        if (substitution.Mappings.ContainsKey("/Default"))
                        {
                            if (!substitution.LoadedActionScopes.ContainsKey("/Default"))
                            {
                                bool success = LoadEmbeddedFont(font, baseFont, subtype,
                                    substitution.Mappings["/Default"], false, isCidFont);
                                substitution.LoadedActionScopes["/Default"] = font;
                            }

                            font.FontProgram = substitution.LoadedActionScopes["/Default"].FontProgram;
                            font.IsEmbedded = false;
                            substituted = true;
                        }
                    }

                    if (!substituted)
                    {
                        // The standard 14 path is used only for simple fonts that are not
                        // TrueType; CID fonts and TrueType fonts go through LoadSubstituteFont.
                        if (!isCidFont && AspectAttribute.IsStandard14Font(baseFont) && subtype != "/TrueType")
                        {
                            LoadStandardFont(font, fontName, true, false);
                        }
                        else
                        {
                            LoadSubstituteFont(font, fontName, subtype, true, isCidFont);
                        }
                    }
                }
            }

            // This runs after every branch, substitution included. A null FontProgram, or one
            // without an IncreaseQueue, means nothing usable was loaded.
            if (font.FontProgram == null || font.FontProgram.IncreaseQueue == null)
            {
                // CID fonts get no Courier New fallback, so LoadCidFont can return null for
                // them.
                if (!isCidFont)
                {
                    LoadStandardFont(font, "/CourierNew", false, false);
                }
            }
        }

        /// <summary>
        /// Loads a font by name only, with no stream and an empty subtype. When the returned
        /// program has an IncreaseQueue, its EnableMemory value replaces the scope's Flags, so
        /// descriptor flags are lost on this path. useBuiltInEncoding is forwarded as
        /// AttachContext's last argument.
        /// </summary>
        private static void LoadStandardFont(ActionScope font, string fontName, bool filterSet, bool useBuiltInEncoding)
        {
            font.IsEmbedded = false;
            font.FontProgram = DeploymentStream.AttachContext(null, "", fontName, 0, true, false,
                useBuiltInEncoding);
            if (font.FontProgram.IncreaseQueue != null)
            {
                font.Flags = font.FontProgram.IncreaseQueue.EnableMemory;
            }
        }

        /// <summary>
        /// Works like LoadStandardFont but passes the PDF subtype and the CID flag, and leaves
        /// Flags as the descriptor set them.
        /// </summary>
        private static void LoadSubstituteFont(ActionScope font, string fontName, string subtype,
            bool userDataCollection, bool isCidFont)
        {
            font.IsEmbedded = false;
            font.FontProgram = DeploymentStream.AttachContext(null, subtype, fontName, 0, true, isCidFont, false);
        }

        /// <summary>
        /// Uses the font-file stream's own /Subtype when it has one, falling back to the font's
        /// subtype. It then loads from the decoded stream with IsEmbedded set to true; the last
        /// parameter carries the CID flag through.
        /// </summary>
        private static bool LoadEmbeddedFont(ActionScope font, string fontName, string subtype, PdfCosStream userDataCollection, bool line)
        {
            subtype = userDataCollection.GetKeyValueAsString(PdfNames.Subtype, subtype);
            Stream stream = userDataCollection.DecodedStream;
            return ActivityTable.LoadEmbeddedFont(font, fontName, subtype, stream, true, line);
        }

        /// <summary>
        /// Saves and restores the stream position around AttachContext, so a stream held in the
        /// substitution mappings can be read again by a later load. The result tells whether a
        /// FontProgram was produced.
        /// </summary>
        private static bool LoadEmbeddedFont(ActionScope font, string fontName, string subtype, Stream userDataCollection, bool line, bool childWindow)
        {
            long position = userDataCollection.Position;
            font.IsEmbedded = line;
            font.FontProgram = DeploymentStream.AttachContext(userDataCollection, subtype, fontName, 0, true, childWindow, false);
            userDataCollection.Position = position;
            return font.FontProgram != null;
        }

        private static void BuildEncoding(ActionScope font, PdfCosDictionary fontDictionary)
        {
            // BuildEncoding picks a cmap subtable for the program and builds a 256-entry
            // code-to-name table from /Encoding. It then turns names or raw codes into glyph
            // indices according to the font kind, and finally stores both tables on the scope
            // along with a one-byte identity CMap.
            AspectQueue aspectQueue = font.FontProgram.IncreaseQueue;
            int i = 0;
            // This is true when bit value 4 is set in Flags. It chooses between the
            // StandardEncoding fallback and the symbol branches below.
            var nonSymbolic = (font.Flags & 4) == 4;
            // The first subtable is the default. The loop below lets later matches replace earlier
            // ones, so the last matching subtable wins: with (1,0) then (3,1) under captionHandle,
            // (3,1) is chosen.
            var platformUnicodeEncoding = null as OtfEncodingRecordTable;
            if (aspectQueue.ShowSolution != null)
            {
                if (aspectQueue.ShowSolution.Length != 0)
                {
                    platformUnicodeEncoding = aspectQueue.ShowSolution[0];
                }
            }
            // The program's own kind sets the subtable preference here; registryType is reassigned
            // from the PDF subtype later, for the glyph-mapping stage.
            var registryType = aspectQueue.LoadMenuItem;
            if (aspectQueue.ShowSolution != null)
            {
                for (i = 0; i < aspectQueue.ShowSolution.Length; i++)
                {
                    var enc = aspectQueue.ShowSolution[i];
                    // For lastColor, platform 7 or the Windows Unicode BMP pair (3,1) is accepted.
                    if (registryType == RegistryType.lastColor)
                    {
                        if (enc.PlatformID == 7)
                        {
                            platformUnicodeEncoding = enc;
                        }
                        else if (enc.PlatformID == 3 && enc.EncodingID == 1)
                        {
                            platformUnicodeEncoding = enc;
                        }
                    }
                    else if (registryType == RegistryType.captionHandle)
                    {
                        // For captionHandle, Mac Roman (1,0) and Windows Unicode BMP (3,1) are
                        // accepted, and a (3,1) match skips the symbol check. Windows Symbol (3,0)
                        // is taken only when bit 4 of Flags is set.
                        if (enc.PlatformID == 1 && enc.EncodingID == 0)
                        {
                            platformUnicodeEncoding = enc;
                        }
                        else if (enc.PlatformID == 3)
                        {
                            if (enc.EncodingID == 1)
                            {
                                platformUnicodeEncoding = enc;
                                continue;
                            }
                        }

                        if (nonSymbolic == true && enc.PlatformID == 3)
                        {
                            if (enc.EncodingID == 0)
                            {
                                platformUnicodeEncoding = enc;
                            }
                        }
                    }
                }
            }
            if (platformUnicodeEncoding != null)
            {
                // With no subtables at all, SelectActivity keeps whatever value the program
                // already had.
                aspectQueue.SelectActivity = platformUnicodeEncoding;
            }
            int j = 0;
            // glyphOrder maps one-byte codes 0–255 to glyph indices; localEncoding holds the
            // matching glyph names, null where a code has none.
            ushort[] glyphOrder = new ushort[256];
            string[] localEncoding = new string[256];
            PdfCosName encoding = fontDictionary[PdfNames.Encoding] as PdfCosName;
            if (encoding != null)
            {
                // A name-valued /Encoding is used directly, with no Differences applied.
                localEncoding = TemplateAttribute.CloneAssistant(encoding.Value);
            }
            else
            {
                PdfCosDictionary encodingDictionary = fontDictionary[PdfNames.Encoding] as PdfCosDictionary;
                if (encodingDictionary != null)
                {
                    PdfCosName baseEncoding = encodingDictionary[PdfNames.BaseEncoding] as PdfCosName;
                    if (baseEncoding != null)
                    {
                        localEncoding = TemplateAttribute.CloneAssistant(baseEncoding.Value);
                    }
                    else if (!font.IsEmbedded && !nonSymbolic)
                    {
                        localEncoding = TemplateAttribute.CloneAssistant("/StandardEncoding");
                    }

                    PdfCosArray differences = encodingDictionary[PdfNames.Differences] as PdfCosArray;
                    if (differences != null)
                    {
                        // Differences mixes numbers and names: a number sets the current code, and
                        // each following name fills that code and advances it. For [32 /space
                        // /exclam 65 /A], codes 32, 33 and 65 become space, exclam and A, with the
                        // leading slash removed. A name that falls outside 0–255, or is only a
                        // slash, is skipped without advancing the code.
                        for (i = 0; i < differences.Length; i++)
                        {
                            PdfCosNumber number = differences[i] as PdfCosNumber;
                            if (number != null)
                            {
                                j = (int)number.Value;
                            }

                            PdfCosName glyphName = differences[i] as PdfCosName;
                            if (glyphName != null)
                            {
                                if (j < 0 || j >= localEncoding.Length)
                                {
                                    continue;
                                }

                                if (glyphName.Value.Length > 1)
                                {
                                    localEncoding[j++] = glyphName.Value.Substring(1);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // With no /Encoding at all, an embedded lastColor program supplies its own
                    // name table through TemplateHelper.
                    if (font.IsEmbedded && font.FontProgram.IncreaseQueue.LoadMenuItem == RegistryType.lastColor)
                    {
                        localEncoding = (font.FontProgram.IncreaseQueue as TemplateHelper).QuoteSymbol;
                    }
                    else
                    {
                        if (!font.IsEmbedded && !nonSymbolic)
                        {
                            localEncoding = TemplateAttribute.CloneAssistant("/StandardEncoding");
                        }
                        else if (font.FontProgram.IncreaseQueue.NavigateDomain == "Symbol")
                        {
                            localEncoding = TemplateAttribute.CloneAssistant("/Symbol");
                        }
                        else if (font.FontProgram.IncreaseQueue.NavigateDomain == "ZapfDingbats")
                        {
                            localEncoding = TemplateAttribute.CloneAssistant("/ZapfDingbats");
                        }
                    }
                }
            }
            // The names are stored before the glyph loop. Each code first gets FormatStream of its
            // raw value, which the branches below may replace.
            aspectQueue.QuoteSymbol = localEncoding;
            for (i = 0; i < 256; i++)
            {
                glyphOrder[i] = (ushort)aspectQueue.FormatStream(i);
            }
            // registryType is now chosen from the PDF subtype. Type1 and MMType1 default to
            // lastColor, but ActivitySettings or ClientDesigner programs override that. TrueType
            // uses lastColor only for AspectAttribute or FunctionDesigner programs. Subtypes not
            // listed, such as /Type3, keep the program's LoadMenuItem.
            string subtype = fontDictionary.GetKeyValueAsString(PdfNames.Subtype, "");
            switch (subtype)
            {
                case "/Type1":
                    registryType = RegistryType.lastColor;
                    if (aspectQueue is ActivitySettings)
                    {
                        registryType = (aspectQueue as ActivitySettings).CloneSelection;
                    }

                    if (aspectQueue is ClientDesigner)
                    {
                        registryType = RegistryType.captionHandle;
                    }
                    break;
                case "/MMType1":
                    registryType = RegistryType.lastColor;
                    if (aspectQueue is ActivitySettings)
                    {
                        registryType = (aspectQueue as ActivitySettings).CloneSelection;
                    }

                    if (aspectQueue is ClientDesigner)
                    {
                        registryType = RegistryType.captionHandle;
                    }
                    break;
                case "/TrueType":
                    if (aspectQueue is AspectAttribute || aspectQueue is FunctionDesigner)
                    {
                        registryType = RegistryType.lastColor;
                        break;
                    }

                    registryType = RegistryType.captionHandle;
                    break;
                case "/CIDFontType0":
                    registryType = RegistryType.lastColor;
                    break;
                case "/CIDFontType2":
                    registryType = RegistryType.captionHandle;
                    break;
            }

            // For lastColor, each named code is looked up by glyph name through CleanWindow;
            // unnamed codes keep their raw-code glyph.
            if (registryType == RegistryType.lastColor)
            {
                for (i = 0; i < 256; i++)
                {
                    if (localEncoding[i] != null)
                    {
                        glyphOrder[i] = (ushort)aspectQueue.CleanWindow(localEncoding[i]);
                    }
                }
            }
            else if (registryType == RegistryType.captionHandle)
            {
                // For captionHandle with a Windows subtable and Flags lacking bit 4, each name is
                // turned into a Unicode value through the Adobe glyph list and then looked up. A
                // name the list doesn't know maps to glyph 0.
                if (!nonSymbolic && aspectQueue.SelectActivity != null && aspectQueue.SelectActivity.PlatformID == 3)
                {
                    for (i = 0; i < 256; i++)
                    {
                        if (localEncoding[i] != null)
                        {
                            var code = PdfAdobeGlyphList.LookupGlyphCode(localEncoding[i]);
                            if (code == 0)
                            {
                                glyphOrder[i] = 0;
                                continue;
                            }

                            glyphOrder[i] = (ushort)aspectQueue.FormatStream(code);
                        }
                    }
                }
                else if (!nonSymbolic && aspectQueue.SelectActivity != null &&
                         aspectQueue.SelectActivity.PlatformID == 1)
                {
                    // With a Mac subtable, the name's position in TemplateAttribute.filterSet is
                    // used as the code. When the name isn't found or sits at position 0, IndexOf
                    // gives -1 or 0, and the lookup falls back to CleanWindow by name.
                    for (i = 0; i < 256; i++)
                    {
                        if (localEncoding[i] != null)
                        {
                            j = Array.IndexOf(TemplateAttribute.filterSet, localEncoding[i]);
                            if (j <= 0)
                            {
                                glyphOrder[i] = (ushort)aspectQueue.CleanWindow(localEncoding[i]);
                                continue;
                            }

                            glyphOrder[i] = (ushort)aspectQueue.FormatStream(j);
                        }
                    }
                }
                else if (aspectQueue.SelectActivity == null || aspectQueue.SelectActivity.Encoding != (PdfFontEncoding)1)
                {
                    for (i = 0; i < 256; i++)
                    {
                        if (localEncoding[i] != null)
                        {
                            glyphOrder[i] = (ushort)aspectQueue.CleanWindow(localEncoding[i]);
                            if (glyphOrder[i] == 0)
                            {
                                glyphOrder[i] = (ushort)aspectQueue.FormatStream(i);
                            }
                        }
                    }
                }
            }
            // A code that maps to a nonzero glyph but still has no name receives one: from
            // QuoteSymbol when it holds a name at that code, otherwise from
            // TemplateAttribute.line.
            for (i = 0; i < 256; i++)
            {
                if (glyphOrder[i] != 0 && localEncoding[i] == null)
                {
                    if (aspectQueue.QuoteSymbol != null && aspectQueue.QuoteSymbol[i] != null)
                    {
                        localEncoding[i] = aspectQueue.QuoteSymbol[i];
                    }
                    else
                    {
                        localEncoding[i] = TemplateAttribute.line[i];
                    }
                }
            }
            aspectQueue.QuoteSymbol = localEncoding;
            font.CodeToGlyphIndex = glyphOrder;
            // Simple fonts read one byte per code. CreateIdentity(true, 1) is the one-byte
            // counterpart of the (true, 2) map that LoadCidFont builds for /Identity-H. When
            // /Encoding was a name, that name is kept in DisconnectDeployment.
            font.EncodingCMap = NetworkAttribute.CreateIdentity(true, 1);
            if (encoding != null)
            {
                font.EncodingCMap.DisconnectDeployment = encoding.Value;
            }
        }

        /// <summary>
        /// Ordinary fonts use a scale of 1; LoadType3Font calls the scaled overload directly.
        /// </summary>
        private static void LoadWidths(ActionScope font, PdfCosDictionary fontDictionary)
        {
            LoadWidths(font, fontDictionary, 1);
        }

        private static void LoadWidths(ActionScope font, PdfCosDictionary fontDictionary, double widthScale)
        {
            // MissingWidth is assumed to be a whole number from 0 to 65535, because the cast to
            // ushort wraps any other value.
            font.DefaultWidth[2] = (ushort)font.MissingWidth;
            // Widths becomes a flat list of (first code, last code, width) triples, one per code.
            // For FirstChar 32, LastChar 34 and Widths [250 333 408], the result is 32,32,250,
            // 33,33,333, 34,34,408. An invalid range collapses to code 0 alone. A Widths array
            // shorter than the range fills only its own entries and leaves zero triples at the
            // end.
            PdfCosArray widths = fontDictionary[PdfNames.Widths] as PdfCosArray;
            if (widths != null)
            {
                int firstChar = (int)fontDictionary.GetKeyValueAsNumber(PdfNames.FirstChar, 0d);
                int lastChar = (int)fontDictionary.GetKeyValueAsNumber(PdfNames.LastChar, 0d);
                if (firstChar < 0 || lastChar > 255 || firstChar > lastChar)
                {
                    firstChar = lastChar = 0;
                }
                int width = 0;
                font.Widths = new int[3 * (lastChar - firstChar + 1)];
                int n = lastChar - firstChar + 1;
                if (n > widths.Length)
                {
                    n = widths.Length;
                }
                for (int i = 0; i < n; i++)
                {
                    // The width is scaled and then truncated to int, so any fraction is dropped.
                    width = (int)(widths.GetElementAsNumber(i) * widthScale);
                    font.Widths[3 * i] = i + firstChar;
                    font.Widths[3 * i + 1] = i + firstChar;
                    font.Widths[3 * i + 2] = width;
                }

                return;
            }
            // With no Widths, DefaultWidth becomes a single triple covering codes 0–65535 at 1000,
            // replacing the MissingWidth value set above. The widths then come from the
            // standard-14 metrics for BaseFont (Helvetica when none is given), read through the
            // final name table.
            font.DefaultWidth = new int[]{
                0,
                65535,
                1000
            };
            string baseFont = fontDictionary.GetKeyValueAsString(PdfNames.BaseFont, "");
            if (baseFont == "")
            {
                baseFont = "/Helvetica";
            }

            font.Widths = AspectAttribute.GetStandard14Widths(baseFont,
                font.FontProgram.IncreaseQueue.QuoteSymbol);
        }

        /// <summary>
        /// Builds a scope for a CID font dictionary. The encoding CMap comes from the Type0
        /// /Encoding, the program from LoadFromDescriptor, the glyph map from CIDToGIDMap, and the
        /// horizontal and vertical metrics from W and W2. It returns null without a FontDescriptor,
        /// or when no program with an IncreaseQueue is attached.
        /// </summary>
        private static ActionScope LoadCidFont(PdfCosDictionary cidFont, PdfCosObject encoding, PdfCosStream toUnicode, PdfFontSubstitution substitution)
        {
            ActionScope ret = new ActionScope();
            PdfCosDictionary fontDescriptor = cidFont[PdfNames.FontDescriptor] as PdfCosDictionary;
            if (fontDescriptor == null)
            {
                return null;
            }

            var fontcollectionRef = "";
            PdfCosDictionary cidSystemInfo =
                cidFont[PdfNames.CIDSystemInfo] as PdfCosDictionary;
            if (cidSystemInfo != null)
            {
                var registry = cidSystemInfo.GetKeyValueAsString(PdfNames.Registry, "");
                var ordering = cidSystemInfo.GetKeyValueAsString(PdfNames.Ordering, "");
                // For example, Registry Adobe with Ordering Japan1 gives "Adobe-Japan1", which
                // selects the UCS2 CMap further down.
                fontcollectionRef = registry + "-" + ordering;
            }
            PdfCosName encodingName = encoding as PdfCosName;
            if (encodingName != null)
            {
                if (encodingName.Value == "/Identity-H")
                {
                    ret.EncodingCMap = NetworkAttribute.CreateIdentity(true, 2);
                }
                else if (encodingName.Value == "/Identity-V")
                {
                    ret.EncodingCMap = NetworkAttribute.CreateIdentity(false, 2);
                }
                else
                {
                    // Any other encoding name is looked up as a predefined CMap.
                    ret.EncodingCMap = NetworkAttribute.GetPredefined(encodingName.Value);
                }
            }
            else if (encoding is PdfCosStream)
            {
                PdfCosName cmapNameObj =
                    (encoding as PdfCosStream)[PdfNames.CMapName] as PdfCosName;
                if (cmapNameObj != null)
                {
                    // An embedded CMap stream whose CMapName is GB-EUC-H is replaced by the
                    // predefined GBK-EUC-H, and one named DLIdent-H by a horizontal two-byte
                    // identity. Other streams, or these names if that lookup leaves EncodingCMap
                    // null, are parsed from the stream.
                    if (cmapNameObj.Value == "/GB-EUC-H")
                    {
                        ret.EncodingCMap = NetworkAttribute.GetPredefined("/GBK-EUC-H");
                    }
                    else if (cmapNameObj.Value == "/DLIdent-H")
                    {
                        ret.EncodingCMap = NetworkAttribute.CreateIdentity(true, 2);
                    }
                }
                if (ret.EncodingCMap == null)
                {
                    ret.EncodingCMap = NetworkAttribute.Parse(encoding as PdfCosStream);
                }
            }
            var subtype = cidFont.GetKeyValueAsString(PdfNames.Subtype, "");
            LoadFromDescriptor(ret, fontDescriptor, cidFont.GetKeyValueAsString(PdfNames.BaseFont, ""), subtype, true, substitution);
            // LoadMenuItem is read only after LoadFromDescriptor has chosen the program, because
            // substitution can change which program is attached.
            AspectQueue aspectQueue = ret.FontProgram.IncreaseQueue;
            if (aspectQueue == null)
            {
                return null;
            }
            RegistryType registryType = aspectQueue.LoadMenuItem;
            PdfCosStream cidToGIDMap = cidFont[PdfNames.CIDToGIDMap] as PdfCosStream;
            // A CIDToGIDMap stream holds big-endian two-byte glyph indices, one per CID: bytes
            // 0x01 0x02 at offset 2*n give glyph 258 for CID n. An odd trailing byte is dropped by
            // the halved length. A name value such as /Identity is not a stream and leaves
            // CodeToGlyphIndex unset.
            if (cidToGIDMap != null)
            {
                PdfStream cidToGIDMapStream =
                    cidToGIDMap.DecodedStream;
                ret.CodeToGlyphIndex = new ushort[cidToGIDMapStream.Length / 2];
                for (int i = 0; i < ret.CodeToGlyphIndex.Length; i++)
                {
                    ret.CodeToGlyphIndex[i] = (ushort)((cidToGIDMapStream.ReadByte() << 8) + cidToGIDMapStream.ReadByte());
                }
            }
            else if (!ret.IsEmbedded)
            {
                aspectQueue.AddAssistant();
                switch (fontcollectionRef)
                {
                    case "Adobe-CNS1":
                        ret.UnicodeCMap = NetworkAttribute.GetPredefined("/Adobe-CNS1-UCS2");
                        break;
                    case "Adobe-GB1":
                        ret.UnicodeCMap = NetworkAttribute.GetPredefined("/Adobe-GB1-UCS2");
                        break;
                    case "Adobe-Japan1":
                        ret.UnicodeCMap = NetworkAttribute.GetPredefined("/Adobe-Japan1-UCS2");
                        break;
                    case "Adobe-Japan2":
                        ret.UnicodeCMap = NetworkAttribute.GetPredefined("/Adobe-Japan2-UCS2");
                        break;
                    case "Adobe-Korea1":
                        ret.UnicodeCMap = NetworkAttribute.GetPredefined("/Adobe-Korea1-UCS2");
                        break;
                }
            }

            // Assumes an encoding CMap was set above; an Encoding that is neither a name nor a
            // stream leaves EncodingCMap null here.
            ret.Horizontal = ret.EncodingCMap.IncreaseQueue;
            // For captionHandle and filterSet programs, the map is read again from a fresh decoded
            // stream with PdfNumberReader.ReadUShort, and this array replaces the one built above.
            if (registryType == RegistryType.captionHandle || registryType == RegistryType.filterSet)
            {
                cidToGIDMap = cidFont[PdfNames.CIDToGIDMap] as PdfCosStream;
                if (cidToGIDMap != null)
                {
                    byte[] buffer = new byte[64];
                    PdfStream cidToGIDMapStream = cidToGIDMap.DecodedStream;
                    ret.CodeToGlyphIndex = new ushort[cidToGIDMapStream.Length / 2];
                    for (int i = 0; i < ret.CodeToGlyphIndex.Length; i++)
                    {
                        ret.CodeToGlyphIndex[i] = PdfNumberReader.ReadUShort(cidToGIDMapStream, buffer);
                    }
                }
            }
            // DefaultWidth uses the same first, last, width layout as Widths: one triple for all
            // CIDs 0–65535 at DW, which defaults to 1000.
            ushort dw = (ushort)cidFont.GetKeyValueAsNumber(PdfNames.DW, 1000.0);
            ret.DefaultWidth = new int[]{
                0,
                65535,
                dw
            };
            // W mixes two forms: "c [w1 w2 ...]" gives consecutive CIDs starting at c, and "cfirst
            // clast w" gives one width to a whole range. Both are stored as (first, last, width)
            // triples kept sorted by first CID. W = [1 [500 600] 10 20 700] yields 1,1,500,
            // 2,2,600, 10,20,700. A trailing group too short for either form ends parsing.
            PdfCosArray W = cidFont[PdfNames.W] as PdfCosArray;
            if (W != null)
            {
                PdfCosArray arr = null;
                List<int> cidWidths = new List<int>();
                int insertPoint = 0;
                int len = W.Length;
                for (int i = 0; i + 1 < len; i++)
                {
                    var c = (ushort)W.GetElementAsNumber(i);
                    arr = W[i + 1] as PdfCosArray;
                    insertPoint = cidWidths.Count;
                    // This walks back over existing triples while their first CID exceeds c, so
                    // the new group goes in before them. With starts 5 and 10 and c = 7, the
                    // insert point lands before the triple starting at 10.
                    for (int j = cidWidths.Count - 3; j >= 0; j -= 3)
                    {
                        if (c >= cidWidths[j])
                        {
                            break;
                        }
                        insertPoint = j;
                    }
                    if (arr != null)
                    {
                        int alen = arr.Length;
                        for (int j = 0; j < alen; j++)
                        {
                            var w = (int)arr.GetElementAsNumber(j);
                            cidWidths.Insert(insertPoint++, (ushort)(c + j));
                            cidWidths.Insert(insertPoint++, (ushort)(c + j));
                            cidWidths.Insert(insertPoint++, w);
                        }
                        // This increment plus the loop's own skips past both c and its array.
                        i++;
                        continue;
                    }
                    if (i + 2 >= len)
                    {
                        break;
                    }
                    var c1 = (int)W.GetElementAsNumber(i + 1);
                    var w1 = (int)W.GetElementAsNumber(i + 2);
                    cidWidths.Insert(insertPoint++, c);
                    cidWidths.Insert(insertPoint++, c1);
                    cidWidths.Insert(insertPoint++, w1);
                    i += 2;
                }
                // When the lowest first CID isn't 0, a 0,0,0 triple is put in front, so the list
                // always begins at CID 0.
                if (cidWidths.Count > 0)
                {
                    if (cidWidths[0] != 0)
                    {
                        cidWidths.InsertRange(0, new int[3]);
                    }
                }
                ret.Widths = cidWidths.ToArray();
            }
            // W2 is parsed the same way, with five-value groups: first CID, last CID and three
            // values. The array form takes values in threes per CID and ignores a leftover of one
            // or two; the range form needs five numbers. The result, led by a zero group when the
            // lowest CID isn't 0, goes to VerticalMetrics.
            PdfCosArray W2 = cidFont[PdfNames.W2] as PdfCosArray;
            if (W2 != null)
            {
                PdfCosArray arr = null;
                List<int> cidWidths = new List<int>();
                int insertPoint = 0;
                int len = W2.Length;
                for (int i = 0; i + 1 < len; i++)
                {
                    var c = (ushort)W2.GetElementAsNumber(i);
                    arr = W2[i + 1] as PdfCosArray;
                    insertPoint = cidWidths.Count;
                    for (int j = cidWidths.Count - 5; j >= 0; j -= 5)
                    {
                        if (c >= cidWidths[j])
                        {
                            break;
                        }
                        insertPoint = j;
                    }
                    if (arr != null)
                    {
                        int alen = arr.Length / 3;
                        for (int j = 0; j < alen; j++)
                        {
                            var w0 = (int)arr.GetElementAsNumber(3 * j);
                            var w1 = (int)arr.GetElementAsNumber(3 * j + 1);
                            var w2 = (int)arr.GetElementAsNumber(3 * j + 2);
                            cidWidths.Insert(insertPoint++, (ushort)(c + j));
                            cidWidths.Insert(insertPoint++, (ushort)(c + j));
                            cidWidths.Insert(insertPoint++, w0);
                            cidWidths.Insert(insertPoint++, w1);
                            cidWidths.Insert(insertPoint++, w2);
                        }
                        i++;
                        continue;
                    }
                    if (i + 4 >= len)
                    {
                        break;
                    }
                    var c1 = (int)W2.GetElementAsNumber(i + 1);
                    var w00 = (int)W2.GetElementAsNumber(i + 2);
                    var w01 = (int)W2.GetElementAsNumber(i + 3);
                    var w02 = (int)W2.GetElementAsNumber(i + 4);
                    cidWidths.Insert(insertPoint++, c);
                    cidWidths.Insert(insertPoint++, c1);
                    cidWidths.Insert(insertPoint++, w00);
                    cidWidths.Insert(insertPoint++, w01);
                    cidWidths.Insert(insertPoint++, w02);
                    i += 4;
                }
                if (cidWidths.Count > 0)
                {
                    if (cidWidths[0] != 0)
                    {
                        cidWidths.InsertRange(0, new int[5]);
                    }
                }
                ret.VerticalMetrics = cidWidths.ToArray();
            }
            return ret;
        }

        /// <summary>
        /// Builds a Type3 font from a /Type3 program with no file. The matrix and bounding box come
        /// from the dictionary, followed by the shared encoding and width steps and then the glyph
        /// procedures. It never returns null.
        /// </summary>
        internal static ActionScope LoadType3Font(PdfCosDictionary fontDictionary)
        {
            ActionScope ret = new ActionScope();
            ret.FontProgram = DeploymentStream.AttachContext(null, "/Type3", "", 0, false, false, false);
            QueueConverter converter = ret.FontProgram.IncreaseQueue as QueueConverter;
            PdfCosArray fontMatrix = fontDictionary[PdfNames.FontMatrix] as PdfCosArray;
            if (fontMatrix != null)
            {
                // A FontMatrix without exactly six entries, or a FontBBox without exactly four, is
                // ignored, and the converter's existing values stay in place.
                switch (fontMatrix.Length)
                {
                    case 6:
                        double[] lastVersion = BitmapLayout.BuildDrive(fontMatrix);
                        converter.FontMatrix = new PdfMatrix(lastVersion[0], lastVersion[1], lastVersion[2],
                            lastVersion[3], lastVersion[4], lastVersion[5]);
                        break;
                }
            }

            PdfCosArray fontBBox = fontDictionary[PdfNames.FontBBox] as PdfCosArray;
            if (fontBBox != null)
            {
                switch (fontBBox.Length)
                {
                    case 4:
                        converter.FontBBox = BitmapLayout.BuildDrive(fontBBox);
                        break;
                }
            }
            // The bounding box is mapped through FontMatrix, using either the dictionary box or
            // the converter's existing one.
            converter.FontBBox = converter.FontMatrix.TransformRectangle(converter.FontBBox[0],
                converter.FontBBox[1], converter.FontBBox[2], converter.FontBBox[3]);
            BuildEncoding(ret, fontDictionary);
            // Type3 widths are in glyph space, so they are scaled by M11 times 1000. With M11 =
            // 0.001 the scale is 1 and a width of 500 stays 500; with M11 = 0.01, a width of 500
            // becomes 5000.
            var unitsPerEm = (converter.FontMatrix.M11);
            LoadWidths(ret, fontDictionary, unitsPerEm * 1000);
            PdfCosDictionary charProcs = fontDictionary[PdfNames.CharProcs] as PdfCosDictionary;
            if (charProcs != null)
            {
                // Glyph procedures are loaded only when CharProcs is a dictionary, and only after
                // encoding and widths are in place.
                converter.LoadGlyphStreams(charProcs);
            }
            return ret;
        }
    }
}
