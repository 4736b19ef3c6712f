/*
 * Picks a font reader for an embedded font stream or a font name, and maps character codes to
 * glyph indices and cached glyph outlines. CreateFontReader inspects the stream and the font
 * subtype string and returns a DomainContext subclass. Callers then use SelectEncodingTable to
 * choose the table that GetGlyphIndex reads, and GetGlyph to fetch outlines. GetGlyph stores the
 * caller's SolutionContext on every call and memoizes each result by code. The plain properties
 * expose per-font values that other code reads and writes directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Graphics.Fonts.Otf;
using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.Rendering.Core.Fonts;

namespace Mivoza.Pdf.Render.NETStandard
{
    internal partial class DomainContext
    {
        /// <summary>
        /// Set by GetGlyph on every call, whether or not the cache hits, and exposed read-only
        /// through InsertEmulator.
        /// </summary>
        private SolutionContext currentTimer = null;
        #region RenderState Fields
        protected SymbolStream namesLength;
        private int containerInstance;
        private int filterHeader;
        private int rootCancel;
        private int parentFont;
        private int cancelPosition;
        private string childName = null;
        private string messageAvailable;
        private int activeOptions;
        /// <summary>
        /// Encoding table consulted by GetGlyphIndex; while it is null every lookup yields glyph 0.
        /// </summary>
        protected OtfEncodingRecordTable childOutput = null;
        protected string[] managerID;
        protected BoundingBox sessionPosition;
        protected ushort categoryToken;
        protected short lockSet;
        protected short urlMap;
        protected short parentMessage;
        protected short outputInitialized;
        protected short userDataLength;
        protected short variableAvailable;
        protected short windowID;
        /// <summary>
        /// Glyph cache keyed by character code, filled by GetGlyph; entries are never removed or
        /// rebuilt.
        /// </summary>
        private Dictionary<int, GlyphDefinition> managerPosition;
        #endregion
        /// <summary>
        /// Only the glyph cache is created here; every other field keeps its default until a
        /// property setter or subclass assigns it.
        /// </summary>
        internal DomainContext()
        {
            managerPosition = new Dictionary<int, GlyphDefinition>();
        }

        #region RenderState Poperties
        /// <summary>
        /// InsertEmulator and ReplaceAssembly are read-only; the rest are plain read-write wrappers
        /// with no validation, and the two virtual ones let subclasses supply their own storage.
        /// </summary>
        internal SolutionContext InsertEmulator => currentTimer;

        internal SymbolStream ReplaceAssembly => namesLength;

        internal int BuildTreeNode
        {
            get => containerInstance;
            set => containerInstance = value;
        }

        internal int CleanMenuItem
        {
            get => filterHeader;
            set => filterHeader = value;
        }

        internal int BatchBuildServer
        {
            get => rootCancel;
            set => rootCancel = value;
        }

        internal int ViewPartition
        {
            get => parentFont;
            set => parentFont = value;
        }

        internal int SearchNode
        {
            get => cancelPosition;
            set => cancelPosition = value;
        }

        internal string DeploySelection
        {
            get => childName;
            set => childName = value;
        }

        internal string PublishNetwork
        {
            get => messageAvailable;
            set => messageAvailable = value;
        }

        internal int ExitTextFile
        {
            get => activeOptions;
            set => activeOptions = value;
        }

        internal virtual OtfEncodingRecordTable BatchBuildClient
        {
            get => childOutput;
            set => childOutput = value;
        }

        internal virtual string[] BuildBitmap
        {
            get => managerID;
            set => managerID = value;
        }

        internal BoundingBox SplitDisk
        {
            get => sessionPosition;
            set => sessionPosition = value;
        }

        internal ushort CheckRegistry
        {
            get => categoryToken;
            set => categoryToken = value;
        }

        internal short GenerateMenuItem
        {
            get => lockSet;
            set => lockSet = value;
        }

        internal short ExtractToolbox
        {
            get => urlMap;
            set => urlMap = value;
        }

        internal short DeleteNode
        { 
            get => parentMessage; 
            set => parentMessage = value; 
        }

        internal short SaveActivity
        {
            get => outputInitialized;
            set => outputInitialized = value;
        }

        internal short CloneVector
        {
            get => userDataLength;
            set => userDataLength = value;
        }

        internal short CopyPath
        {
            get => variableAvailable;
            set => variableAvailable = value;
        }

        internal short BuildSelection
        {
            get => windowID;
            set => windowID = value;
        }
        #endregion

        /// <summary>
        /// Returns null only when the stream passes DetachComponent, LoadCondition yields no buffer
        /// and the 0x6C6F6361 table is invalid; every other path assigns a reader. The subtype is
        /// compared as exact strings, leading slash included.
        /// </summary>
        internal static DomainContext CreateFontReader(Stream addressPosition, string activeWrapper, string activeSyncObject, int previousValues, bool handlerLength, bool outputCache)
        {
            DomainContext domainParser = null;

            if (addressPosition != null)
            {
                // The start offset is saved because the detection calls read from the stream, and
                // each parser must begin at the same offset.
                long position = addressPosition.Position;

                if (QueueCollection.DetachComponent(addressPosition) == true)
                {
                    addressPosition.Position = position;
                    QueueCollection otfParser = new QueueCollection();
                    // A non-null result is a converted byte buffer that is parsed below with
                    // PluginDictionary; null means otfParser loaded the stream itself.
                    byte[] decodedBuffer = otfParser.LoadCondition(addressPosition, previousValues);

                    if (decodedBuffer == null)
                    {
                        // The reader is accepted only if this table is valid; otherwise
                        // domainParser stays null.
                        if (otfParser.EnableIcon.GetFontTable(0x6C6F6361).IsValid == true)
                        {
                            domainParser = otfParser;
                        }
                    }
                    else
                    {
                        MemoryStream memoryStream = new MemoryStream(decodedBuffer);

                        PluginDictionary fontParser = new PluginDictionary();
                        fontParser.Load(memoryStream, true);
                        domainParser = fontParser;
                    }
                }
                else
                {
                    addressPosition.Position = position;

                    // This content check runs before the subtype strings, so a stream it accepts
                    // is loaded with BookmarkInfo even when the subtype names another format.
                    if (BookmarkInfo.IsType1FontProgram(addressPosition) == true)
                    {
                        addressPosition.Position = position;

                        BookmarkInfo cffParser = new BookmarkInfo();
                        cffParser.Load(addressPosition);
                        domainParser = cffParser;
                    }
                    else if (activeWrapper == "/CIDFontType0C" || activeWrapper == "/Type1C" || activeWrapper == "/OpenType")
                    {
                        addressPosition.Position = position;

                        PluginDictionary fileParser = new PluginDictionary();
                        fileParser.Load(addressPosition, true);
                        domainParser = fileParser;
                    }
                    else if (activeWrapper == "/CIDFontType0")
                    {
                        addressPosition.Position = position;

                        BookmarkInfo cidParser = new BookmarkInfo();
                        cidParser.Load(addressPosition);
                        domainParser = cidParser;
                    }
                    else
                    {
                        // With an unrecognized subtype, the stream is ignored and the reader is
                        // built from the font name alone.
                        WindowResolver tabletParser = new WindowResolver();
                        tabletParser.LoadCondition(activeSyncObject);
                        domainParser = tabletParser;
                    }
                }
            }
            else if (activeWrapper == "/Type3")
            {
                domainParser = new EmulatorLoader();
            }
            else if (DatabaseOptions.IsStandard14Font(activeSyncObject) == true && handlerLength == false && activeWrapper != "/TrueType" && outputCache == true)
            {
                DatabaseOptions nameParser = new DatabaseOptions();
                nameParser.LoadCondition(activeSyncObject);
                domainParser = nameParser;
            }
            else
            {
                WindowResolver tabletFontParser = new WindowResolver();
                tabletFontParser.LoadCondition(activeSyncObject);
                domainParser = tabletFontParser;
            }

            return domainParser;
        }

        /// <summary>
        /// The base class cannot resolve names and returns glyph 0, meaning not found.
        /// </summary>
        internal virtual int GetGlyphIndexByName(string glyphName)
        {
            return 0;
        }

        /// <summary>
        /// Tries the code as given, then shifted into the 0xF000 block, then one fixed substitute.
        /// Example: 0x41 misses, so 0xF041 is tried. For 0x22EF the shift gives 0x112EF, which
        /// exceeds 0xFFFF and is skipped, so 0x2026 is tried instead.
        /// </summary>
        internal int GetGlyphIndexWithFallbacks(int code)
        {
            int glyphId = GetGlyphIndex(code);
            // The shifted retry only happens for codes whose sum with 0xF000 stays at or below
            // 0xFFFF, i.e. codes up to 0x0FFF.
            if (glyphId == 0 && 0xF000 + code <= 0xFFFF)
            {
                glyphId = GetGlyphIndex(0xF000 + code);
            }

            if (glyphId == 0 && code == 0x22EF)
            {
                glyphId = GetGlyphIndex(0x2026);
            }
            return glyphId;
        }

        /// <summary>
        /// Glyph 0 doubles as the not-found result, which is what GetGlyphIndexWithFallbacks tests
        /// for. The ushort cast keeps only the low 16 bits, so 0x10041 is looked up as 0x41.
        /// </summary>
        internal virtual int GetGlyphIndex(int code)
        {
            if (childOutput != null)
            {
                if (childOutput.EncodingMap.ContainsKey((ushort)code) == true)
                {
                    return childOutput.EncodingMap[(ushort)code];
                }
            }
            return 0;
        }

        /// <summary>
        /// Outlines are cached per character code for the life of this object. Whatever BuildGlyph
        /// returns, null included, is stored and returned on later calls without a rebuild.
        /// </summary>
        internal GlyphDefinition GetGlyph(int addressPosition, SolutionContext activeWrapper)
        {
            // Stored before the cache check, so cached hits still update the context.
            currentTimer = activeWrapper;

            if (managerPosition.ContainsKey(addressPosition) == true)
            {
                return managerPosition[addressPosition];
            }

            // BuildGlyph is not in this part of the class; its result is stored even when null.
            GlyphDefinition glyphDefinition = BuildGlyph(addressPosition);
            managerPosition[addressPosition] = glyphDefinition;
            return glyphDefinition;
        }

        /// <summary>
        /// Selects the encoding table used by GetGlyphIndex and leaves the current one unchanged
        /// if no table qualifies.
        /// </summary>
        internal void SelectEncodingTable()
        {
            // Runs two passes from the last record to the first, so later records win ties. The
            // first pass accepts only MicrosoftUnicode records that are platform 3 with encoding
            // 10, or platform 0 with encoding 4. The second pass accepts any MicrosoftUnicode
            // record. Both passes skip records whose map is empty.
            if (EncodingRecords != null)
            {
                for (int i = EncodingRecords.Length - 1; i >= 0; --i)
                {
                    if (EncodingRecords[i] != null)
                    {
                        if (EncodingRecords[i].Encoding == PdfFontEncoding.MicrosoftUnicode)
                        {
                            // Trace: platform 3, encoding 1 enters here, fails the platform-0 test
                            // and is skipped. Platform 0, encoding 4 enters here, passes both
                            // tests and falls through to the map check.
                            if (EncodingRecords[i].PlatformID != 3 || EncodingRecords[i].EncodingID != 10)
                            {
                                if (EncodingRecords[i].PlatformID != 0)
                                {
                                    continue;
                                }
                                else if (EncodingRecords[i].EncodingID != 4)
                                {
                                    continue;
                                }
                            }

                            // An empty map is skipped even when its IDs match, so a
                            // later-preferred but empty table cannot hide a populated one.
                            if (EncodingRecords[i].EncodingMap.Count > 0)
                            {
                               childOutput = EncodingRecords[i];
                               return;
                            }
                        }
                    }
                }

                // Fallback pass, reached only when no record with the preferred IDs had entries.
                for (int i = EncodingRecords.Length - 1; i >= 0; --i)
                {
                    if (EncodingRecords[i] != null)
                    {
                        if (EncodingRecords[i].Encoding == PdfFontEncoding.MicrosoftUnicode)
                        {
                            if (EncodingRecords[i].EncodingMap.Count > 0)
                            {
                                childOutput = EncodingRecords[i];
                                return;
                            }
                        }
                    }
                }
            }
        }
    }
}
