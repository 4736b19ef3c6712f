/*
 * Wraps a TrueType or OpenType font program as a PDF font. It is built either from a font file or
 * stream, which is parsed into an OtfFont that then creates the font dictionary, or from a font
 * dictionary already in a document. Widths come from the parsed font when there is one, and
 * otherwise from triples collected out of the dictionary's /Widths, /W or /DW entries. Simple
 * /TrueType fonts encode text as single-byte strings, while composite fonts write two-byte glyph
 * IDs in hex strings, optionally with kerning and word-spacing numbers between hex runs. The
 * ViewLoader context is passed to every glyph lookup, and AddUsedCharacters and AddUsedGlyphs
 * register used glyphs and append any missing /W entries for composite fonts.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Fonts.Otf;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// PdfTrueTypeFont represents a TrueType font embedded into Pdf document. PdfTrueTypeFont support unicode text.
    /// PdfTrueTypeFont is similar to PdfFont but allow to set additional font properties like font name, font metrics and font encoding.
    /// In addition to standard font PdfTrueTypeFont can be partially embedded into Pdf document. This feature allow to reduce size of resulting Pdf document 
    /// by removing unused glyphs from embedded font subset.
    /// </summary>
    public partial class PdfTrueTypeFont : PdfFont
    {
        /// <summary>
        /// Parsed font program. It stays null when the font was built from a dictionary with embed
        /// false or without a /FontFile2 stream. GetCharWidth, EncodeString, EncodeStringOperand
        /// and AddUsedCharacters check for null and then fall back to widthRanges or the encoding.
        /// </summary>
        private OtfFont otfFont = null;

        // track used chars
        internal NETStandard.ViewLoader context;

        // widths code (if not loaded from the font)
        private ushort[] widthRanges;

        /// <summary>
        /// For Inheritance purposes only.
        /// </summary>
        protected bool enableTextCopy = false;

        /// <summary>
        /// This starts false and is set true only in InitializeFont. The SubsetEnabled setter
        /// changes it only while it is true, so once cleared it cannot be turned back on.
        /// </summary>
        private bool subsetEnabled = false;
        /// <summary>
        /// Either the family name of the parsed font or the /BaseFont name with its subset prefix
        /// removed; the Name property returns it.
        /// </summary>
        private string baseFontName;

        /// <summary>
        /// Rebuilds a font from a dictionary read from a document. The font program is parsed only
        /// when embed is true and the descriptor holds a /FontFile2 stream. Otherwise only the
        /// name, encoding, widths and metrics are read, and otfFont stays null.
        /// </summary>
        internal PdfTrueTypeFont( PdfCosDictionary font, bool embed )
        {
            this.context = new NETStandard.ViewLoader();
            this.FontDictionary = font;

            Mivoza.Pdf.Core.Cos.PdfCosDictionary descriptor = this.FontDictionary[PdfNames.FontDescriptor] as PdfCosDictionary;

            if (descriptor != null)
            {
                // load font streams
                PdfCosStream streamAttr = descriptor[PdfNames.FontFile2] as PdfCosStream;

                if (streamAttr != null && embed)
                {
                    OtfStreamParser parser = new OtfStreamParser(streamAttr.DecodedStream, 0, null);

                    this.otfFont = parser.LoadFont();

                    this.baseFontName = otfFont.FamilyName;

                }
                else
                {
                    // Drops the leading slash, then everything up to and including '+', so
                    // '/AAAAAA+Foo' becomes 'Foo'. A name without '+' is kept whole.
                    this.baseFontName = font.DeployRegistry("/BaseFont", "/").Substring(1);
                    int index = this.baseFontName.IndexOf("+");
                    if (index != -1)
                    {
                        this.baseFontName = this.baseFontName.Substring(index + 1);
                    }
                }
            }

            // The encoding is either a name or a dictionary whose /BaseEncoding gives the name;
            // with neither, an empty name is passed to PdfEncoding.FromName.
            PdfCosName encodingName = font[PdfNames.Encoding] as PdfCosName;
            if (encodingName == null)
            {
                PdfCosDictionary encodingDict = font[PdfNames.Encoding] as PdfCosDictionary;
                if (encodingDict != null)
                {
                    encodingName = encodingDict[PdfNames.BaseEncoding] as PdfCosName;
                }
            }
            string encodingStr = (encodingName != null) ? encodingName.Value : "";
            this.encoding = PdfEncoding.FromName(encodingStr);

            // Fonts read from a dictionary have text copy on, so AddUsedCharacters also hands the
            // raw text to the parsed font.
            this.enableTextCopy = true;

            // Runs last because widths and metrics are read from FontDictionary, which is assigned
            // at the top.
            this.LoadFontMetrics();
        }

        /// <summary>
        /// Opens the file read-only with shared read access; the stream is disposed as soon as
        /// LoadFontData returns.
        /// </summary>
        internal PdfTrueTypeFont(string path, int index, double size, bool embed, bool embedSubset, NETStandard.ViewLoader features)
        {
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                this.LoadFontData(stream, index, size, embed, embedSubset, features);
            }
        }

        /// <summary>
        /// The caller keeps the stream; it is not disposed here.
        /// </summary>
        internal PdfTrueTypeFont(System.IO.Stream stream, int index, double size, bool embed, bool embedSubset, NETStandard.ViewLoader features)
        {
            this.LoadFontData(stream, index, size, embed, embedSubset, features);
        }



        // create copy of existing PdfTrueTypeFont object (PdfAnsiTrueTypeFont implementes own copy constructor)
        internal PdfTrueTypeFont( PdfTrueTypeFont font )
        {
            // Takes the parsed font, dictionary, metrics and encoding from the source by
            // assignment. baseFontName, widthRanges and subsetEnabled keep their defaults, so Name
            // returns null and the SubsetEnabled setter has no effect on the copy.
            this.Size = font.Size;
            this.otfFont = font.OpenTypeFont;
            this.FontDictionary = font.FontDictionary;

            this.fontMetrics = font.fontMetrics;

            this.encoding = font.SplitDockingPane;
            this.enableTextCopy = font.enableTextCopy;

            // create new code maker
            this.context = new ViewLoader();

        }

        /// <summary>
        /// Lets the copy constructor read the parsed font from a source instance.
        /// </summary>
        internal OtfFont OpenTypeFont
        {
            get
            { 
                return this.otfFont;
            }
            set
            { 
                this.otfFont = value;
            }
        }

        /// <summary>
        /// Kerning is on only when the context asks for it and the parsed font's table map contains
        /// the key checked below. Without a parsed font it is always false, so GetTextWidth then
        /// uses the base class.
        /// </summary>
        internal override bool UseKerning
        {
            get
            {
                if (this.context != null)
                {
                    if (this.context.IncludeKerning && this.otfFont != null)
                    {
                        return this.otfFont.FontTables.ContainsKey(0x6b65726e);
                    }
                }

                return false;
            }
        }
        
        /// <summary>
        /// Turning subsetting off also clears BuildStream on the parsed font and rewrites /BaseFont
        /// and /Name without the part up to '+'. Example: '/AAAAAA+Foo' becomes '/Foo', and a name
        /// without '+' is written back unchanged.
        /// </summary>
        internal bool SubsetEnabled
        {
            get
            {
                return subsetEnabled;
            }
            set
            {
                if (subsetEnabled)
                {
                    subsetEnabled = value;
                    otfFont.BuildStream = subsetEnabled;

                    if (!subsetEnabled)
                    {
                        // remove subset prefix if exists...
                        String realName = FontDictionary.DeployRegistry("/BaseFont", "");
                        int ind = realName.IndexOf("+");
                        if (ind >= 0)
                        { 
                            realName = "/" + realName.Substring(ind + 1);
                        }

                        FontDictionary[PdfNames.BaseFont] = new PdfCosName(realName);
                        FontDictionary[PdfNames.Name] = new PdfCosName(realName);
                    }
                }
            }
        }

        /// <summary>
        /// Simple fonts take the descriptor from the font itself and composite fonts from the first
        /// descendant. The value is /Ascent, falling back to /CapHeight and then to 750. Example:
        /// /Ascent 900 at Size 10 gives 10 * 900 / 1000 = 9.
        /// </summary>
        internal override double CapHeight
        {
            get
            {
                double emScale = 750;

                Mivoza.Pdf.Core.Cos.PdfCosDictionary descriptor = null;
                if (this.IsSimple)
                {
                    descriptor = this.FontDictionary[PdfNames.FontDescriptor] as PdfCosDictionary;
                }
                else
                { 
                    descriptor = ((this.FontDictionary[PdfNames.DescendantFonts] as PdfCosArray)[0] as PdfCosDictionary)
                        [PdfNames.FontDescriptor] as PdfCosDictionary;
                }
                
                emScale = descriptor.ToggleOptions("/Ascent", -1);
                if (emScale < 0)
                {
                    emScale = descriptor.ToggleOptions("/CapHeight", -1);
                    if (emScale < 0)
                    { 
                        emScale = 750;
                    }
                }

                return this.Size * emScale / 1000;
            }
        }

        /// <summary>
        /// Returns Size unless ascent plus the absolute descent exceeds 1000. Example: Ascent 900
        /// and Descent -300 give 1200, so Size 10 yields 1200 / 1000 * 10 = 12. fontMetrics must
        /// already be loaded.
        /// </summary>
        internal override double LineHeight
        {
            get
            {
                double savedSize = Size;

                // When ascent plus descent exceed the em square, the size is scaled up.
                double lineGap = fontMetrics.Ascent + Math.Abs(fontMetrics.Descent);
                if (lineGap > 1000)
                {
                    savedSize = lineGap / 1000 * Size;
                }

                return savedSize;
            }
        }

        /// <summary>
        /// Only an exact /Subtype of /TrueType counts as simple. Any other subtype, or none, takes
        /// the composite paths that use two-byte glyph IDs.
        /// </summary>
        internal override bool IsSimple
        {
            get
            {
                return this.FontDictionary.DeployRegistry("/Subtype", "") == "/TrueType";
            }
        }

        public string Name
        {
            get
            {
                return this.baseFontName;
            }
        }

        /// <summary>
        /// Size and context are stored before parsing because the parser receives the context and
        /// later glyph lookups reuse it. A null features argument gets a fresh ViewLoader.
        /// </summary>
        private void LoadFontData(Stream stream, int index, double size, bool embed, bool embedSubset, NETStandard.ViewLoader features)
        {
            this.Size = size;
            if (features == null)
            {
                features = new ViewLoader();
            }

            this.context = features;

            // Starts from the parser's default feature list and appends any features the context
            // supplies. A combined copy is built, so the default array is not modified. Example: 3
            // defaults plus 2 from the context give 5 entries, with the context's entries last.
            int[] features2 = OtfParser.addressPosition;

            if (context != null)
            {
                int[] features3 = context.OrderTemplate();
                if (features3.Length > 0)
                {
                    int[] features4 = new int[features2.Length + features3.Length];
                    Array.Copy(features2, features4, features2.Length);
                    Array.Copy(features3, 0, features4, features2.Length, features3.Length);
                    features2 = features4;
                }
            }

            OtfStreamParser parser = new OtfStreamParser(stream, index, features2);

            // The same context is given to the parser and later to GetGlyphIndex calls, so glyph
            // lookups and usage tracking share one state.
            this.otfFont = parser.LoadFontForEmbedding(this.context, embedSubset);

            // InitializeFont reads otfFont, so it has to run after parsing.
            this.InitializeFont(embed, embedSubset);
        }

        /// <summary>
        /// subsetEnabled is set to true only here, and that is what lets the SubsetEnabled setter
        /// act later. The dictionary comes from the parsed font, and the metrics are then read back
        /// out of it.
        /// </summary>
        private void InitializeFont(bool embed, bool embedSubset)
        {
            this.subsetEnabled = true;
            this.enableTextCopy = true;
            this.encoding = Mivoza.Pdf.NETStandard.BitmapManager.Instance;

            this.baseFontName = otfFont.FamilyName;
            this.FontDictionary = this.otfFont.CreateFontDictionary(embed, embedSubset);

            LoadFontMetrics();
        }

        /// <summary>
        /// Loads widths first, then metrics from the font's own descriptor or, for composite fonts,
        /// from the first descendant's descriptor. Missing numeric entries become 0 and a missing
        /// /FontBBox becomes four zeros. With no descriptor at all, fontMetrics keeps its previous
        /// value.
        /// </summary>
        private void LoadFontMetrics()
        {
            LoadWidths();

            // get font metrics from descriptor
            Mivoza.Pdf.Core.Cos.PdfCosDictionary descriptor = this.FontDictionary[PdfNames.FontDescriptor] as PdfCosDictionary;
            if (descriptor == null)
            {
                // check if composite font
                Mivoza.Pdf.Core.Cos.PdfCosArray descFonts = this.FontDictionary[PdfNames.DescendantFonts] as PdfCosArray;
                if (descFonts != null)
                {
                    PdfCosDictionary fontObject = descFonts[0] as PdfCosDictionary;
                    if (fontObject != null)
                    {
                        descriptor = fontObject[PdfNames.FontDescriptor] as PdfCosDictionary;
                    }
                }
            }

            if (descriptor != null)
            {
                // Strips the leading slash of /FontName before unescaping; a missing name defaults
                // to '/' and so becomes an empty string.
                string fontName = EditorInfo.UnescapeName(descriptor.DeployRegistry("/FontName", "/").Substring(1));
                Mivoza.Pdf.Core.Cos.PdfCosArray bbox = (descriptor[PdfNames.FontBBox] as PdfCosArray);
                if (bbox == null)
                {
                    bbox = new PdfCosArray(new double[] { 0, 0, 0, 0 });
                }

                double ascent = descriptor.ToggleOptions("/Ascent", 0);
                double descent = descriptor.ToggleOptions("/Descent", 0);
                double leading = descriptor.ToggleOptions("/Leading", 0);
                double capHeight = descriptor.ToggleOptions("/CapHeight", 0);
                double xHeight = descriptor.ToggleOptions("/XHeight", 0);
                double stemV = descriptor.ToggleOptions("/StemV", 0);
                double stemH = descriptor.ToggleOptions("/StemH", 0);
                double avgWidth = descriptor.ToggleOptions("/AvgWidth", 0);
                double maxWidth = descriptor.ToggleOptions("/MaxWidth", 0);

                this.fontMetrics = new PdfFontMetrics(fontName, ascent, descent, leading, capHeight, xHeight, stemV, stemH, avgWidth, maxWidth, bbox.UnregisterDirectory());
            }

        }

        /// <summary>
        /// Flattens widths into triples of first code, last code and width, which GetCharWidth
        /// scans in order. /Widths on the font takes precedence. /W and /DW are read from the first
        /// descendant only when /Widths is absent, and /DW is used only when /W is missing as well.
        /// With none of them the array is empty.
        /// </summary>
        private void LoadWidths()
        {
            List<ushort> ranges = new List<ushort>();
            Mivoza.Pdf.Core.Cos.PdfCosArray wArray = null;
            Mivoza.Pdf.Core.Cos.PdfCosNumber defWidth = null;

            // load widths from PdfFont
            // check if this is a simple font or not
            Mivoza.Pdf.Core.Cos.PdfCosArray widthsArray = (this.FontDictionary[PdfNames.Widths] as PdfCosArray);
            if (widthsArray == null)
            {
                // look for DescendantFonts (if Composite font)
                Mivoza.Pdf.Core.Cos.PdfCosArray descendants = (this.FontDictionary[PdfNames.DescendantFonts] as PdfCosArray);
                if (descendants != null)
                {
                    PdfCosDictionary fontObject = (descendants[0] as PdfCosDictionary);
                    if (fontObject != null)
                    {
                        // Widths array
                        wArray = fontObject[PdfNames.W] as PdfCosArray;
                        defWidth = (fontObject[PdfNames.DW] as PdfCosNumber);
                    }
                }
            }

            // convert widths to ranges
            if (widthsArray != null)
            {
                // Each /Widths entry gets a one-code range starting at /FirstChar, which is 0 if
                // absent. Example: FirstChar 32 with [250 333] gives 32,32,250 and 33,33,333.
                int chindex = this.FontDictionary.PublishAction("/FirstChar", 0);
                for (int i = 0; i < widthsArray.Length; i++)
                {
                    double width = widthsArray.GetElementAsNumber(i);

                    ranges.Add((ushort)chindex);
                    ranges.Add((ushort)chindex);
                    ranges.Add((ushort)width);

                    chindex++;
                }
            }
            else if (wArray != null)
            {
                Mivoza.Pdf.Core.Cos.PdfCosArray arr = null;
                int wArrayLen = wArray.Length;

                // Example: /W [10 [500 600] 20 30 700] gives 10,10,500 and 11,11,600 from the
                // first form, then 20,30,700 from the second. Codes and widths are cast to ushort.
                for (int widthIndex = 0; widthIndex < wArrayLen; )
                {
                    // entries are either: first, [widths] or: first, last, width
                    ushort startChar = (ushort)wArray.GetElementAsNumber(widthIndex);

                    arr = (wArray[widthIndex + 1] as PdfCosArray);
                    if (arr != null)
                    {
                        int arrayLength = arr.Length;
                        for (ushort i = 0; i < arrayLength; i++)
                        {
                            ushort width = (ushort)arr.GetElementAsNumber(i);

                            ranges.Add((ushort)(startChar + i));
                            ranges.Add((ushort)(startChar + i));
                            ranges.Add(width);
                        }

                        widthIndex += 2;
                    }
                    else
                    {
                        ushort endChar = (ushort)wArray.GetElementAsNumber(widthIndex + 1);
                        ushort width = (ushort)wArray.GetElementAsNumber(widthIndex + 2);

                        ranges.Add(startChar);
                        ranges.Add(endChar);
                        ranges.Add(width);

                        widthIndex += 3;
                    }
                }
            }
            else if (defWidth != null)
            {
                // /DW on its own becomes a single range covering every 16-bit code.
                ranges.Add(0);
                ranges.Add(65535);
                ranges.Add((ushort)defWidth.Value);
            }

            this.widthRanges = ranges.ToArray();
        }

        /// <summary>
        /// Returns this unchanged when no font program can be found. Otherwise it parses the
        /// program from /FontFile2, or from the stream OtfParser.SortGroup returns when there is no
        /// such stream. It keeps that program on this instance and builds a new font whose
        /// dictionary the parsed font creates with both flags true.
        /// </summary>
        internal PdfTrueTypeFont ToCompositeFont()
        {
            PdfTrueTypeFont font = this;

            if (otfFont == null)
            {
                PdfCosDictionary descriptor = this.FontDictionary[PdfNames.FontDescriptor] as PdfCosDictionary;
                if (descriptor != null)
                {
                    // load font streams
                    PdfCosStream streamAttr = descriptor[PdfNames.FontFile2] as PdfCosStream;

                    if (streamAttr != null)
                    {
                        OtfStreamParser parser = new OtfStreamParser(streamAttr.DecodedStream, 0, null);
                        otfFont = parser.LoadFont();
                    }
                    else
                    {
                        Stream dataStream = OtfParser.SortGroup(this.OrderSolution, 0);
                        if (dataStream != null)
                        {
                            OtfStreamParser parser = new OtfStreamParser(dataStream);
                            otfFont = parser.LoadFont();
                            dataStream = null;
                        }
                    }
                }
            }

            if (otfFont != null)
            {
                // embed false keeps the constructor from parsing the program again. The program
                // parsed here is assigned right after, and its dictionary replaces the one passed
                // in before the metrics are reloaded.
                font = new PdfTrueTypeFont(this.FontDictionary, false);
                font.otfFont = this.otfFont;
                
                font.FontDictionary = this.otfFont.CreateFontDictionary(true, true);
                font.Size = this.Size;
                font.LoadFontMetrics();
            }
            
            return font;
        }

        /// <summary>
        /// With kerning on, this sums the scaled advance widths of the glyphs plus the kern of each
        /// adjacent pair, then scales by Size / 1000. Example: advances 500 and 600 with kern -50
        /// at Size 12 give (500 + 600 - 50) * 12 / 1000 = 12.6. Fonts that are both bold and italic
        /// add Size / 10 * 0.390, and null text gives 0 plus that extra.
        /// </summary>
        internal override double GetTextWidth(string text)
        {
            if (this.UseKerning)
            {
                double cumulative = 0;

                if (text != null)
                {
                    if (text.Length == 1)
                    {
                        cumulative = this.GetCharWidth(text[0]);
                    }
                    else
                    {
                        // use only for advanced fonts
                        int geni = this.otfFont.GetGlyphIndex(text[0], context);
                        cumulative = this.otfFont.GetScaledAdvanceWidth(geni);

                        for (int i = 1; i < text.Length; i++)
                        {
                            int geni3 = this.otfFont.GetGlyphIndex(text[i], context);
                            int glyphAdv = this.otfFont.GetScaledAdvanceWidth(geni3);
                            cumulative += glyphAdv;

                            short kern = this.otfFont.GetKerning(geni, geni3);
                            cumulative += kern;

                            geni = geni3;
                        }

                    }
                }

                double fauxItalic = 0;
                if (this.Bold)
                {
                    if (this.Italic)
                    {
                        fauxItalic = (this.Size / 10) * 0.390;
                    }
                }

                return cumulative * this.Size / 1000 + fauxItalic;
            }
            else
            {
                return base.GetTextWidth(text);
            }
        }

        /// <summary>
        /// Returns raw bytes, not an operand. Simple fonts escape the text and encode it. Composite
        /// fonts with a parsed font write each UTF-16 unit as a big-endian glyph ID, so glyph
        /// 0x0123 gives 0x01 0x23. A unit with a negative index leaves two zero bytes, and
        /// surrogate halves are looked up one by one.
        /// </summary>
        public override byte[] EncodeString(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            byte[] result = null;

            if (this.IsSimple)
            {
                text = this.EscapeString(text);
                result = this.encoding.Encode(text);
            }
            else if (otfFont != null)
            {
                result = new byte[text.Length * 2];
                // get GIDs
                for (int i = 0; i < text.Length; i++)
                {
                    int cid = this.otfFont.GetGlyphIndex(text[i], context);

                    if (cid >= 0)
                    {
                        // write 2 bytes...
                        result[2 * i] = (byte)((cid >> 8) & 0xFF);
                        result[2 * i + 1] = (byte)(cid & 0xFF);
                    }
                }
            }
            else
            {
                result = this.encoding.Encode(text);
            }
            return result;
        }

        /// <summary>
        /// Builds the operand text for a text-showing operator. Simple fonts get a parenthesised
        /// escaped string, and composite fonts get a hex string with four hex digits per glyph.
        /// When descendant is true and there are at least two glyphs, a nonzero kern closes the hex
        /// run, writes the negated value and reopens it, so kern -40 yields '&gt;40&lt;'. The other
        /// loops drop negative glyph indices.
        /// </summary>
        internal override byte[] EncodeStringOperand(string text, bool descendant)
        {
            byte[] result = null;

            if (this.IsSimple)
            {
                text = "(" + this.EscapeString(text) + ")";
                result = this.encoding.Encode(text);
            }
            else
            {
                // make a hex string (strings are not supported by TrueType fonts)
                StringBuilder builder = new StringBuilder("<");

                if (otfFont != null)
                {
                    // build Unicode to GID table...
                    int[] gids = this.ToCodePoints(text);

                    // get GIDs...
                    int[] geniArr = otfFont.GetGlyphIndices(gids, context);

                    if (descendant)
                    {
                        if (geniArr.Length > 1)
                        { 
                            int preGid = geniArr[0];
                            builder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0:X02}{1:X02}", (preGid >> 8) & 0xFF, preGid & 0xFF);

                            for (int i = 1; i < geniArr.Length; i++)
                            {
                                int gid = geniArr[i];
                                short kern = otfFont.GetKerning(preGid, gid);

                                if (kern != 0)
                                {
                                    builder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, ">{0:0.####}<", -kern);
                                }

                                builder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0:X02}{1:X02}", (gid >> 8) & 0xFF, gid & 0xFF);

                                preGid = gid;
                            }
                        }
                        else
                        {
                            for (int i = 0; i < geniArr.Length; i++)
                            {
                                int genes = geniArr[i];
                                if (genes >= 0)
                                {
                                    builder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0:X02}{1:X02}", (genes >> 8) & 0xFF, genes & 0xFF);
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < geniArr.Length; i++)
                        {
                            if (geniArr[i] >= 0)
                            {
                                builder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0:X02}{1:X02}", (geniArr[i] >> 8) & 0xFF, geniArr[i] & 0xFF);
                            }
                        }
                    }

                }
                else
                {
                    // write standard bytes
                    result = this.encoding.Encode(text);
                    // Without a parsed font, each encoded byte is written as two hex digits.
                    for (int i = 0; i < result.Length; i++)
                    {
                        builder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0:X02}", result[i]);
                    }
                }

                builder.Append(">");
                // The finished operand is turned into bytes with BitmapManager's encoding, the
                // same one InitializeFont assigns.
                result = BitmapManager.Instance.Encode(builder.ToString());
            }

            return result;
        }

        /// <summary>
        /// Justifies a line to width. For composite fonts the spare width is shared among the
        /// spaces, each getting 1000 * (width - GetTextWidth(text)) / blanks / Size. Example: width
        /// 100, text width 90, two spaces and Size 10 give 500, written as '&gt;-500&lt;' before
        /// each space glyph. Text without spaces gets no adjustment, and simple fonts defer to the
        /// base class with interval false.
        /// </summary>
        internal override byte[] OrderDockingPane(string text, double width, bool interval)
        {
            byte[] result = null;
            if (IsSimple)
            {
                result = base.OrderDockingPane(text, width, false);
            }
            else
            {
                int blankChars = 0;
                for (int i = 0; i < text.Length; i++)
                {
                    if (text[i] == ' ')
                    {
                        blankChars++;
                    }
                }

                String valStr = "";
                if (blankChars > 0)
                {
                    double val = 1000 * (width - GetTextWidth(text)) / blankChars / Size;
                    valStr = string.Format(System.Globalization.CultureInfo.InvariantCulture, ">-{0:0.######}<", val);
                }

                // make a hex string (strings are not supported by TrueType fonts)
                StringBuilder builder = new StringBuilder("<");

                // With interval set and more than one char, the kerning between pairs is written
                // as well. The first char is emitted without a space check.
                if (interval && text.Length > 1)
                {
                    int geni = otfFont.GetGlyphIndex(text[0], context);
                    builder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0:X02}{1:X02}", ((geni >> 8) & 0xFF), (geni & 0xFF));

                    for (int i = 1; i < text.Length; i++)
                    {
                        int geni2 = otfFont.GetGlyphIndex(text[i], context);
                        short kern = this.otfFont.GetKerning(geni, geni2);

                        if (kern != 0)
                        {
                            builder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, ">{0:0.####}<", -kern);
                        }

                        if (text[i] == ' ')
                        {
                            builder.Append(valStr);
                        }

                        builder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0:X02}{1:X02}", ((geni2 >> 8) & 0xFF), (geni2 & 0xFF));
                        geni = geni2;
                    }
                }
                else
                {
                    for (int i = 0; i < text.Length; i++)
                    {
                        if (text[i] == ' ')
                        {
                            builder.Append(valStr);
                        }

                        int geni = otfFont.GetGlyphIndex(text[i], context);
                        // In this branch an unmapped char falls back to glyph 0.
                        if (geni == -1)
                        {
                            geni = 0;
                        }

                        builder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0:X02}{1:X02}", ((geni >> 8) & 0xFF), (geni & 0xFF));
                    }
                }

                builder.Append(">");

                result = BitmapManager.Instance.Encode(builder.ToString());
            }

            return result;
        }

        /// <summary>
        /// Registers glyph IDs with the parsed font, then for composite fonts makes sure each
        /// non-negative ID has a /W entry in the first descendant. /W holds either 'first last
        /// width' or 'first [widths]', and an ID covered by neither gets 'id [advance]' appended.
        /// Example: /W [3 [500 600]] covers 3 and 4, so ID 7 adds 7 [w]. otfFont must be set.
        /// </summary>
        internal void AddUsedGlyphs(int[] chars)
        {
            otfFont.AddUsedGlyphs(chars);

            if (!IsSimple)
            { 
                // fix subset widths
                PdfCosArray wArray = (((this.FontDictionary[PdfNames.DescendantFonts] as PdfCosArray)[0] as PdfCosDictionary)[PdfNames.W] as PdfCosArray);

                for (int i = 0; i < chars.Length; i++)
                {
                    bool wEntryFound = false;
                    int ch = chars[i];

                    if (ch >= 0)
                    {
                        for (int j = 0; j < wArray.Length; )
                        {
                            double firstChar = wArray.GetElementAsNumber(j);
                            PdfCosNumber lastChar = (wArray.ToggleFunction(j + 1) as PdfCosNumber);

                            if (lastChar != null)
                            {
                                // entry of format c_first c_last width
                                double last = lastChar.Value;
                                if ((firstChar <= ch) && (ch <= last))
                                {
                                    wEntryFound = true;
                                    break;
                                }
                                j += 2;
                            }
                            else
                            {
                                PdfCosArray lastCharW = (wArray[j + 1] as PdfCosArray);

                                if (lastCharW != null)
                                {
                                    if (firstChar <= ch)
                                    {
                                        if (ch < (firstChar + lastCharW.Length))
                                        {
                                            wEntryFound = true;
                                            break;
                                        }
                                    }

                                    // skip widths list
                                    j++;
                                }

                            }

                            j++;
                        }

                        if (!wEntryFound)
                        {
                            // widths array is not found, write it...
                            double width = otfFont.GetScaledAdvanceWidth(ch);
                            PdfCosArray newWidths = new PdfCosArray(new double[] { width });
                            wArray.Add(new PdfCosNumber(ch));
                            wArray.Add(newWidths);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Converts the text to code points, maps them to glyph IDs through the shared context and
        /// registers them. With text copy on, the text and context are also passed to the parsed
        /// font. Nothing happens without a parsed font.
        /// </summary>
        internal override void AddUsedCharacters(string text)
        {
            if (otfFont != null)
            {
                // build Unicode to GID table...
                int[] genes = this.ToCodePoints(text);

                // get GIDs...
                int[] geniMatrix = otfFont.GetGlyphIndices(genes, context);

                this.AddUsedGlyphs(geniMatrix);

                if (this.enableTextCopy) 
                {
                    otfFont.AddUsedGlyphs(text, context);
                }
            }
        }

        /// <summary>
        /// Returns 0 without a parsed font; the scaled width is cast to ushort.
        /// </summary>
        internal ushort GetScaledAdvanceWidth(int geni)
        {
            ushort globGid = 0;
            if (otfFont != null)
            {
                globGid = (ushort)otfFont.GetScaledAdvanceWidth(geni);
            }

            return globGid;
        }

        /// <summary>
        /// Sums the scaled width of each glyph; an empty array gives 0.
        /// </summary>
        internal int GetTotalScaledAdvanceWidth(int[] genes)
        {
            int sub = 0;
            for (int i = 0; i < genes.Length; i++)
            {
                sub += GetScaledAdvanceWidth(genes[i]);
            }
            return sub;
        }

        /// <summary>
        /// Returns the unscaled advance from the font program, or 0 without one, unlike
        /// GetScaledAdvanceWidth.
        /// </summary>
        public int GetGlyphEmWidth(int glyph)
        {
            int emWidth = 0;
            if (otfFont != null)
            {
                emWidth = otfFont.GetAdvanceWidth(glyph);
            }

            return emWidth;
        }

        /// <summary>
        /// Public entry to AddUsedCharacters, so the same glyph registration and /W updates apply.
        /// </summary>
        public void UpdateCharsSubset(char[] chars)
        {
            string text = new string(chars);

            this.AddUsedCharacters(text);
        }

        /// <summary>
        /// Public entry to AddUsedGlyphs; a parsed font is required here too.
        /// </summary>
        public void UpdateGlyphsSubset(int[] glyphs)
        {
            this.AddUsedGlyphs(glyphs);
        }

        /// <summary>
        /// With a parsed font, the width is the scaled advance of the glyph mapped through the
        /// context. Otherwise the first matching triple in widthRanges wins, and a result of 0,
        /// whether unmatched or listed as zero, becomes 1000. Example: the triple 32,32,250 gives
        /// 250 for a space and 1000 for 'A'.
        /// </summary>
        public override double GetCharWidth(char charCode)
        {
            double charWidth = 0;
            if (otfFont != null)
            {
                int c = this.otfFont.GetGlyphIndex(charCode, context);
                charWidth = this.otfFont.GetScaledAdvanceWidth(c);
            }
            else
            {
                if (this.widthRanges != null)
                {
                    for (int j = 0; j < this.widthRanges.Length; j += 3)
                    {
                        if (charCode >= this.widthRanges[j] && charCode <= this.widthRanges[j + 1])
                        {
                            charWidth = this.widthRanges[j + 2];
                            break;
                        }
                    }
                }

                if (charWidth == 0)
                {
                    charWidth = 1000;
                }
            }

            return charWidth;
        }

        /// <summary>
        /// Encoding.UTF32 writes four little-endian bytes per code point, and Buffer.BlockCopy
        /// reinterprets them as ints in memory order. Each int is then one code point, so 'A'
        /// followed by a surrogate pair yields two values.
        /// </summary>
        internal int[] ToCodePoints(string text)
        {
            byte[] str = Encoding.UTF32.GetBytes(text);
            int[] vector = new int[str.Length / 4];
            Buffer.BlockCopy(str, 0, vector, 0, str.Length);

            return vector;
        }

    }
}
