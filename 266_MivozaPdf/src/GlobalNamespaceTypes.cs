// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
using System.Linq;
// The program of a standard-14 font (see DatabaseOptions.cs): no font program ships
// with the renderer, so a font file of this machine stands in for the outlines.
internal partial class DatabaseOptions : global::Mivoza.Pdf.Render.NETStandard.QueueCollection
{
}

// Path command tests (AGG conventions: stop 0, move_to 1, line_to 2, end_poly 0x0F, close flag 0x40).
internal static partial class DriveResolver
{
    /// <summary>
    /// Only command 0 counts as a stop.
    /// </summary>
    internal static bool IsStop(int command) => command == 0;
    /// <summary>
    /// Only exactly 1 counts as a move; a move command with flag bits added is not matched.
    /// </summary>
    internal static bool IsMoveTo(int command) => command == 1;
    /// <summary>
    /// Commands 1 through 14 count as vertices; 0, 0x0F and any value with bits from 0x10 up fail,
    /// so 0x4F gives false.
    /// </summary>
    internal static bool IsVertex(int command) => command >= 1 && command < 0x0F;
    /// <summary>
    /// Masking off 0x30 ignores those two bits, so 0x4F, 0x5F, 0x6F and 0x7F all count as a close:
    /// 0x6F &amp; ~0x30 is 0x4F.
    /// </summary>
    internal static bool IsClose(int command) => (command & ~0x30) == (0x0F | 0x40);
}

internal static partial class ChangeStub
{
        internal static dynamic Length { get; set; }
}

internal static partial class ItemCommandType
{
        internal static byte EndPath { get; set; }
}

internal static partial class DeploymentStream
{
        internal static dynamic AttachContext(dynamic p0, string p1, string p2, int p3, bool p4, bool p5, bool p6) { throw new global::System.NotSupportedException("DeploymentStream.AttachContext is not available in this build."); }
}

// Path item commands under the names BuilderStream switches on (see GraphicPathItemCommand).
internal static partial class SVGFilter
{
    /// <summary>
    /// Each constant copies a GraphicPathItemCommand value, so a switch on these names and one on
    /// GraphicPathItemCommand match the same bytes.
    /// </summary>
    internal const byte BackupColor = Mivoza.Pdf.Rendering.Core.GraphicPathItemCommand.MoveTo;
    internal const byte RendererCore = Mivoza.Pdf.Rendering.Core.GraphicPathItemCommand.LineTo;
    internal const byte CoreProcessor = Mivoza.Pdf.Rendering.Core.GraphicPathItemCommand.CCurve;
    internal const byte BackupProcessor = Mivoza.Pdf.Rendering.Core.GraphicPathItemCommand.VCurve;
    internal const byte SyncVertexRenderer = Mivoza.Pdf.Rendering.Core.GraphicPathItemCommand.YCurve;
    internal const byte BackupCore = Mivoza.Pdf.Rendering.Core.GraphicPathItemCommand.Close;
}

internal static partial class DialogResolver
{
        internal static int GenerateContext(dynamic p0) { throw new global::System.NotSupportedException("DialogResolver.GenerateContext is not available in this build."); }
        internal static byte BuildDrive(int p0, int p1) { throw new global::System.NotSupportedException("DialogResolver.BuildDrive is not available in this build."); }
        internal static dynamic GenerateAction(dynamic p0, byte p1, int p2) { throw new global::System.NotSupportedException("DialogResolver.GenerateAction is not available in this build."); }
        internal static dynamic ListStore(byte p0, int p1, byte p2, int p3) { throw new global::System.NotSupportedException("DialogResolver.ListStore is not available in this build."); }
        internal static int DisconnectDeployment(dynamic p0, dynamic p1) { throw new global::System.NotSupportedException("DialogResolver.DisconnectDeployment is not available in this build."); }
        internal static int CloneAssistant(int p0, int p1) { throw new global::System.NotSupportedException("DialogResolver.CloneAssistant is not available in this build."); }
        internal static int IncreaseQueue(int p0, int p1) { throw new global::System.NotSupportedException("DialogResolver.IncreaseQueue is not available in this build."); }
        internal static int RemoveFunction(int p0, int p1) { throw new global::System.NotSupportedException("DialogResolver.RemoveFunction is not available in this build."); }
        internal static int ClearQueue(int p0, int p1) { throw new global::System.NotSupportedException("DialogResolver.ClearQueue is not available in this build."); }
        internal static int ConnectGroup(int p0, int p1) { throw new global::System.NotSupportedException("DialogResolver.ConnectGroup is not available in this build."); }
        internal static void QuoteOutline(int p0, int p1, int p2, int p3, int p4, int p5, out int p6, out int p7, out int p8) { p6 = default; p7 = default; p8 = default; throw new global::System.NotSupportedException("DialogResolver.QuoteOutline is not available in this build."); }
        internal static void AttachXmlFile(int p0, int p1, int p2, int p3, int p4, int p5, out int p6, out int p7, out int p8) { p6 = default; p7 = default; p8 = default; throw new global::System.NotSupportedException("DialogResolver.AttachXmlFile is not available in this build."); }
        internal static void CloneDevice(int p0, int p1, int p2, int p3, int p4, int p5, out int p6, out int p7, out int p8) { p6 = default; p7 = default; p8 = default; throw new global::System.NotSupportedException("DialogResolver.CloneDevice is not available in this build."); }
        internal static void IncreaseControl(int p0, int p1, int p2, int p3, int p4, int p5, out int p6, out int p7, out int p8) { p6 = default; p7 = default; p8 = default; throw new global::System.NotSupportedException("DialogResolver.IncreaseControl is not available in this build."); }
}

internal static partial class TemplateAttribute
{
        internal static string[] CloneAssistant(string p0) { throw new global::System.NotSupportedException("TemplateAttribute.CloneAssistant is not available in this build."); }
        internal static global::System.Array filterSet { get; set; }
        internal static dynamic line { get; set; }
}

// The matrix helpers of the page converter under the names of the shipped SolutionContext:
// a box transformed in place to the bounds of its image, and a matrix read from a six-number array.
internal static partial class ConnectionEventArgs
{
        /// <summary>
        /// Pure forwarders: results, in-place changes to the box and any exceptions are those of
        /// SolutionContext.
        /// </summary>
        internal static void CalculateBoundBox(global::Mivoza.Pdf.Graphics.PdfMatrix p0, double[] p1) => global::Mivoza.Pdf.Render.NetStandard.SolutionContext.CalculateBoundBox(p0, p1);
        internal static global::Mivoza.Pdf.Graphics.PdfMatrix CreateMatrix(global::Mivoza.Pdf.Core.Cos.PdfCosArray p0) => global::Mivoza.Pdf.Render.NetStandard.SolutionContext.CreateMatrix(p0);
}

internal static partial class BitmapLayout
{
        internal static double[] BuildDrive(global::Mivoza.Pdf.Core.Cos.PdfCosArray p0) { throw new global::System.NotSupportedException("BitmapLayout.BuildDrive is not available in this build."); }
}

internal static partial class PdfAnnotationRenderer
{
        internal static void CalculateBoundBox(global::Mivoza.Pdf.Graphics.PdfMatrix p0, double[] p1) { throw new global::System.NotSupportedException("PdfAnnotationRenderer.CalculateBoundBox is not available in this build."); }
        internal static global::Mivoza.Pdf.Graphics.PdfMatrix CreateMatrix(global::Mivoza.Pdf.Core.Cos.PdfCosArray p0) { throw new global::System.NotSupportedException("PdfAnnotationRenderer.CreateMatrix is not available in this build."); }
}

internal static partial class AssistantSite
{
        internal static bool ExtractProcess(int p0) { throw new global::System.NotSupportedException("AssistantSite.ExtractProcess is not available in this build."); }
}

internal static partial class AssistantToken
{
        /// <summary>The numbers of a PDF array (a Type3 font's FontMatrix or FontBBox).</summary>
        internal static double[] SortCommand(global::Mivoza.Pdf.Core.Cos.PdfCosArray p0) => p0.UnregisterDirectory();
}

internal static partial class CosArrayHelper
{
        internal static double[] ToDoubleArray(global::Mivoza.Pdf.Core.Cos.PdfCosArray p0) { throw new global::System.NotSupportedException("CosArrayHelper.ToDoubleArray is not available in this build."); }
}

internal static partial class PsCommands
{
        internal static byte ClosePath { get; set; }
}

internal static partial class FontRendererType
{
        internal static dynamic Type3 { get; set; }
}

internal static partial class DetachGroup
{
        internal static int TestContext { get; set; }
        internal static bool IncreaseConnection { get; set; }
}

internal partial class StreamAttribute
{
    /// <summary>
    /// A single instance made when the type is first used; every read returns that same object.
    /// </summary>
    internal static StreamAttribute AttachXmlFile { get; } = new StreamAttribute();
}

internal static partial class StoreList
{
        internal static double[] GenerateContext(global::Mivoza.Pdf.Rendering.Core.GraphicPathItem p0, global::Mivoza.Pdf.Graphics.PdfMatrix p1, double p2, double p3, bool p4, bool p5) { throw new global::System.NotSupportedException("StoreList.GenerateContext is not available in this build."); }
}

internal static partial class MatrixUtils
{
        internal static double ScaleFactor(global::Mivoza.Pdf.Graphics.PdfMatrix p0) { throw new global::System.NotSupportedException("MatrixUtils.ScaleFactor is not available in this build."); }
}

internal static partial class ColorUtils
{
        internal static byte RgbToGray(byte[] p0, int p1) { throw new global::System.NotSupportedException("ColorUtils.RgbToGray is not available in this build."); }
        internal static void ConvertColor(global::Mivoza.Pdf.Graphics.PdfColorSpace p0, double[] p1, int p2, global::Mivoza.Pdf.Graphics.PdfGrayColorSpace p3, double[] p4, int p5) { throw new global::System.NotSupportedException("ColorUtils.ConvertColor is not available in this build."); }
}

internal static partial class ScanlineFiller
{
        internal static void Fill(global::Mivoza.Pdf.Render.NetStandard.PdfRenderer p0, global::Mivoza.Pdf.Graphics.PdfFillMode p1, global::Mivoza.Pdf.Rendering.Core.BoundingBox p2, global::Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRenderingSurface p3, dynamic p4, bool p5) { throw new global::System.NotSupportedException("ScanlineFiller.Fill is not available in this build."); }
}

internal static partial class TiffIFD
{
        internal static dynamic StripByteCounts { get; set; }
}

internal static partial class TiffType
{
        internal static dynamic Long { get; set; }
}

internal static partial class Compositor
{
        internal static void ApplyMask(global::Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRenderingSurface p0, global::Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRenderingSurface p1, global::Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRenderingSurface p2) { throw new global::System.NotSupportedException("Compositor.ApplyMask is not available in this build."); }
        internal static void Composite(global::Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRenderingSurface p0, global::Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRenderingSurface p1, int p2, byte[] p3) { throw new global::System.NotSupportedException("Compositor.Composite is not available in this build."); }
        internal static void DrawTile(global::Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRenderingSurface p0, global::Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRenderingSurface p1, int p2, global::Mivoza.Pdf.Rendering.Core.BoundingBox p3, byte[] p4) { throw new global::System.NotSupportedException("Compositor.DrawTile is not available in this build."); }
        internal static void Blend(global::Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRenderingSurface p0, global::Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRenderingSurface p1, int p2, byte[] p3, global::Mivoza.Pdf.Graphics.PdfBlendMode p4) { throw new global::System.NotSupportedException("Compositor.Blend is not available in this build."); }
        internal static void DrawGlyph(global::Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRenderingSurface p0, global::Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRenderingSurface p1, int p2, int p3, byte[] p4) { throw new global::System.NotSupportedException("Compositor.DrawGlyph is not available in this build."); }
}

internal static partial class ShadingRenderer
{
        internal static void Render(global::Mivoza.Pdf.Rendering.Core.GraphicShading p0, global::Mivoza.Pdf.Graphics.PdfMatrix p1, global::Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRenderingSurface p2, global::Mivoza.Pdf.Rendering.Core.BoundingBox p3) { throw new global::System.NotSupportedException("ShadingRenderer.Render is not available in this build."); }
}

internal static partial class ImageRenderer
{
}

// The handle of a loaded font program: Load picks the reader (DomainContext.CreateFontReader)
// for the embedded stream (p0), the PDF subtype (p1) and the base font name (p2); the program is
// FontReader. p4 allows the standard-14 stand-in, p5 marks a CID font; p6 (the font's
// built-in encoding) is read by no caller, so it is not kept.
internal partial class DiskToken
{
        /// <summary>
        /// Only Load assigns it, through the private setter.
        /// </summary>
        internal global::Mivoza.Pdf.Render.NETStandard.DomainContext FontReader { get; private set; }

        /// <summary>
        /// Each call makes a new token and a new reader, with no caching. The two flags reach
        /// CreateFontReader in swapped order, p5 before p4, and p6 is never passed, so a change to
        /// either signature must keep that mapping.
        /// </summary>
        internal static DiskToken Load(global::System.IO.Stream p0, string p1, string p2, int p3, bool p4, bool p5, bool p6)
        {
            return new DiskToken
            {
                FontReader = global::Mivoza.Pdf.Render.NETStandard.DomainContext.CreateFontReader(p0, p1, p2, p3, p5, p4)
            };
        }
}

internal static partial class PathBoundCalc
{
        internal static double[] ComputePathBounds(global::Mivoza.Pdf.Rendering.Core.GraphicPathItem p0, global::Mivoza.Pdf.Graphics.PdfMatrix p1, double p2, double p3, bool p4, bool p5) { throw new global::System.NotSupportedException("PathBoundCalc.ComputePathBounds is not available in this build."); }
}

// The named simple-font encodings as 256 glyph names each (the tables PdfPig ships):
// GetGlyphNames gives a fresh copy that the caller may change (Differences); MacRomanGlyphNames is
// the Mac Roman order that a (1,0) cmap is indexed by; WinAnsiGlyphNames names the codes that an
// encoding leaves unnamed.
internal static partial class AddinDesigner
{
        internal static string[] GetGlyphNames(string p0)
        {
            UglyToad.PdfPig.Fonts.Encodings.Encoding encoding;
            // A leading slash is stripped, so "/WinAnsiEncoding" and "WinAnsiEncoding" look up the
            // same encoding.
            string name = p0 != null && p0.StartsWith("/") ? p0.Substring(1) : p0;
            // Symbol and ZapfDingbats are matched by name before the general lookup, and any name
            // that lookup does not recognise falls back to StandardEncoding.
            if (name == "Symbol")
                encoding = UglyToad.PdfPig.Fonts.Encodings.SymbolEncoding.Instance;
            else if (name == "ZapfDingbats")
                encoding = UglyToad.PdfPig.Fonts.Encodings.ZapfDingbatsEncoding.Instance;
            else if (!UglyToad.PdfPig.Fonts.Encodings.Encoding.TryGetNamedEncoding(UglyToad.PdfPig.Tokens.NameToken.Create(name ?? ""), out encoding))
                encoding = UglyToad.PdfPig.Fonts.Encodings.StandardEncoding.Instance;
            // Names builds a new array on each call, so a caller that writes Differences into it
            // changes no other caller's copy.
            return Names(encoding);
        }

        private static string[] Names(UglyToad.PdfPig.Fonts.Encodings.Encoding encoding)
        {
            // Codes outside 0 through 255 are dropped, and .notdef or an unmapped code leaves
            // null; a map entry 65 to "A" sets names[65] to "A".
            string[] names = new string[256];
            foreach (var pair in encoding.CodeToNameMap)
            {
                if (pair.Key >= 0 && pair.Key < 256 && pair.Value != ".notdef")
                    names[pair.Key] = pair.Value;
            }
            return names;
        }

        /// <summary>
        /// Built once when the type is first used and shared: unlike GetGlyphNames, every caller
        /// gets the same array, so writing into it changes it for all.
        /// </summary>
        internal static string[] MacRomanGlyphNames { get; } = Names(UglyToad.PdfPig.Fonts.Encodings.MacRomanEncoding.Instance);
        internal static string[] WinAnsiGlyphNames { get; } = Names(UglyToad.PdfPig.Fonts.Encodings.WinAnsiEncoding.Instance);
}

// The shading rasterizer entry points by shading type (1 function, 2 axial, 3 radial, 4/5 free-form and
// lattice meshes) under the names the default renderer calls them by (written for the build).
internal static partial class OutlineEventArgs
{
        /// <summary>
        /// One forwarder per shading type; because p1 is dynamic each call is bound at run time, so
        /// a p1 whose type no ShadingRasterizer overload accepts fails when called rather than when
        /// built.
        /// </summary>
        internal static void RenderFunctionShading(global::Mivoza.Pdf.Rendering.Core.GraphicShading p0, dynamic p1, global::Mivoza.Pdf.Graphics.PdfMatrix p2, int p3) => global::Mivoza.Pdf.Render.NETStandard.ShadingRasterizer.RenderFunctionShading(p0, p1, p2, p3);
        internal static void RenderAxialShading(global::Mivoza.Pdf.Rendering.Core.GraphicShading p0, dynamic p1, global::Mivoza.Pdf.Graphics.PdfMatrix p2, int p3) => global::Mivoza.Pdf.Render.NETStandard.ShadingRasterizer.RenderAxialShading(p0, p1, p2, p3);
        internal static void RenderRadialShading(global::Mivoza.Pdf.Rendering.Core.GraphicShading p0, dynamic p1, global::Mivoza.Pdf.Graphics.PdfMatrix p2, int p3) => global::Mivoza.Pdf.Render.NETStandard.ShadingRasterizer.RenderRadialShading(p0, p1, p2, p3);
        internal static void RenderFreeFormShading(global::Mivoza.Pdf.Rendering.Core.GraphicShading p0, dynamic p1, global::Mivoza.Pdf.Graphics.PdfMatrix p2, int p3) => global::Mivoza.Pdf.Render.NETStandard.ShadingRasterizer.RenderFreeFormShading(p0, p1, p2, p3);
        internal static void RenderLatticeShading(global::Mivoza.Pdf.Rendering.Core.GraphicShading p0, dynamic p1, global::Mivoza.Pdf.Graphics.PdfMatrix p2, int p3) => global::Mivoza.Pdf.Render.NETStandard.ShadingRasterizer.RenderLatticeShading(p0, p1, p2, p3);
}

// The native-library binder DialogAttribute uses for memset: the only function it binds is
// provided managed.
internal static partial class GroupSerializer
{
    /// <summary>
    /// No library is loaded: the handle is always IntPtr.Zero and GetFunction never looks at it.
    /// </summary>
    internal static global::System.IntPtr LoadLibrary<T>(string libraryName) => global::System.IntPtr.Zero;
    internal static TDelegate GetFunction<TDelegate>(global::System.IntPtr library, string name) where TDelegate : global::System.Delegate
    {
        // Only the exact, case-sensitive name memset resolves.
        if (name == "memset")
        {
            global::System.Func<global::System.IntPtr, int, int, global::System.IntPtr> f = (dest, value, count) =>
            {
                // Writes the low byte of value into count bytes starting at dest and returns dest;
                // a value of 257 writes 1, and a count of 0 or less writes nothing.
                unsafe { byte* p = (byte*)dest; for (int i = 0; i < count; i++) p[i] = (byte)value; }
                return dest;
            };
            // The delegate is bound to the lambda's own target and method, so TDelegate must have
            // a signature that method can bind to, taking a pointer and two ints and returning a
            // pointer, or CreateDelegate throws ArgumentException.
            return (TDelegate)global::System.Delegate.CreateDelegate(typeof(TDelegate), f.Target, f.Method);
        }
        // Any other name throws NotSupportedException naming the function asked for.
        throw new global::System.NotSupportedException("Native function " + name + " is not available.");
    }
}

// The predefined data of the Compact Font Format: the 391 standard strings (outputCache, by SID),
// the Standard encoding as SIDs (previousValues, by code) and the ISOAdobe charset
// (addressPosition, GID = SID for 0..228). The Expert encoding and the Expert / ExpertSubset
// charsets are left empty (their glyphs then resolve to .notdef).
internal static partial class PcitureHelper
{
        /// <summary>
        /// 229 entries where entry i holds i, so glyph IDs 0 through 228 map to the string IDs of
        /// the same number.
        /// </summary>
        internal static ushort[] addressPosition { get; } = global::System.Linq.Enumerable.Range(0, 229).Select(i => (ushort)i).ToArray();
        internal static ushort[] activeWrapper { get; } = new ushort[0];
        internal static ushort[] activeSyncObject { get; } = new ushort[0];
        internal static ushort[] handlerLength { get; } = new ushort[256];
        /// <summary>
        /// The position in this array is the string ID, so inserting, removing or reordering a name
        /// shifts every later ID and changes what previousValues and the charset resolve to.
        /// </summary>
        internal static string[] outputCache { get; } =
        {
            ".notdef", "space", "exclam", "quotedbl", "numbersign", "dollar", "percent", "ampersand", "quoteright",
            "parenleft", "parenright", "asterisk", "plus", "comma", "hyphen", "period", "slash", "zero", "one",
            "two", "three", "four", "five", "six", "seven", "eight", "nine", "colon", "semicolon", "less", "equal",
            "greater", "question", "at", "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O",
            "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z", "bracketleft", "backslash", "bracketright",
            "asciicircum", "underscore", "quoteleft", "a", "b", "c", "d", "e", "f", "g", "h", "i", "j", "k", "l",
            "m", "n", "o", "p", "q", "r", "s", "t", "u", "v", "w", "x", "y", "z", "braceleft", "bar", "braceright",
            "asciitilde", "exclamdown", "cent", "sterling", "fraction", "yen", "florin", "section", "currency",
            "quotesingle", "quotedblleft", "guillemotleft", "guilsinglleft", "guilsinglright", "fi", "fl", "endash",
            "dagger", "daggerdbl", "periodcentered", "paragraph", "bullet", "quotesinglbase", "quotedblbase",
            "quotedblright", "guillemotright", "ellipsis", "perthousand", "questiondown", "grave", "acute",
            "circumflex", "tilde", "macron", "breve", "dotaccent", "dieresis", "ring", "cedilla", "hungarumlaut",
            "ogonek", "caron", "emdash", "AE", "ordfeminine", "Lslash", "Oslash", "OE", "ordmasculine", "ae",
            "dotlessi", "lslash", "oslash", "oe", "germandbls", "onesuperior", "logicalnot", "mu", "trademark",
            "Eth", "onehalf", "plusminus", "Thorn", "onequarter", "divide", "brokenbar", "degree", "thorn",
            "threequarters", "twosuperior", "registered", "minus", "eth", "multiply", "threesuperior", "copyright",
            "Aacute", "Acircumflex", "Adieresis", "Agrave", "Aring", "Atilde", "Ccedilla", "Eacute", "Ecircumflex",
            "Edieresis", "Egrave", "Iacute", "Icircumflex", "Idieresis", "Igrave", "Ntilde", "Oacute", "Ocircumflex",
            "Odieresis", "Ograve", "Otilde", "Scaron", "Uacute", "Ucircumflex", "Udieresis", "Ugrave", "Yacute",
            "Ydieresis", "Zcaron", "aacute", "acircumflex", "adieresis", "agrave", "aring", "atilde", "ccedilla",
            "eacute", "ecircumflex", "edieresis", "egrave", "iacute", "icircumflex", "idieresis", "igrave", "ntilde",
            "oacute", "ocircumflex", "odieresis", "ograve", "otilde", "scaron", "uacute", "ucircumflex", "udieresis",
            "ugrave", "yacute", "ydieresis", "zcaron", "exclamsmall", "Hungarumlautsmall", "dollaroldstyle",
            "dollarsuperior", "ampersandsmall", "Acutesmall", "parenleftsuperior", "parenrightsuperior",
            "twodotenleader", "onedotenleader", "zerooldstyle", "oneoldstyle", "twooldstyle", "threeoldstyle",
            "fouroldstyle", "fiveoldstyle", "sixoldstyle", "sevenoldstyle", "eightoldstyle", "nineoldstyle",
            "commasuperior", "threequartersemdash", "periodsuperior", "questionsmall", "asuperior", "bsuperior",
            "centsuperior", "dsuperior", "esuperior", "isuperior", "lsuperior", "msuperior", "nsuperior",
            "osuperior", "rsuperior", "ssuperior", "tsuperior", "ff", "ffi", "ffl", "parenleftinferior",
            "parenrightinferior", "Circumflexsmall", "hyphensuperior", "Gravesmall", "Asmall", "Bsmall", "Csmall",
            "Dsmall", "Esmall", "Fsmall", "Gsmall", "Hsmall", "Ismall", "Jsmall", "Ksmall", "Lsmall", "Msmall",
            "Nsmall", "Osmall", "Psmall", "Qsmall", "Rsmall", "Ssmall", "Tsmall", "Usmall", "Vsmall", "Wsmall",
            "Xsmall", "Ysmall", "Zsmall", "colonmonetary", "onefitted", "rupiah", "Tildesmall", "exclamdownsmall",
            "centoldstyle", "Lslashsmall", "Scaronsmall", "Zcaronsmall", "Dieresissmall", "Brevesmall", "Caronsmall",
            "Dotaccentsmall", "Macronsmall", "figuredash", "hypheninferior", "Ogoneksmall", "Ringsmall",
            "Cedillasmall", "questiondownsmall", "oneeighth", "threeeighths", "fiveeighths", "seveneighths",
            "onethird", "twothirds", "zerosuperior", "foursuperior", "fivesuperior", "sixsuperior", "sevensuperior",
            "eightsuperior", "ninesuperior", "zeroinferior", "oneinferior", "twoinferior", "threeinferior",
            "fourinferior", "fiveinferior", "sixinferior", "seveninferior", "eightinferior", "nineinferior",
            "centinferior", "dollarinferior", "periodinferior", "commainferior", "Agravesmall", "Aacutesmall",
            "Acircumflexsmall", "Atildesmall", "Adieresissmall", "Aringsmall", "AEsmall", "Ccedillasmall",
            "Egravesmall", "Eacutesmall", "Ecircumflexsmall", "Edieresissmall", "Igravesmall", "Iacutesmall",
            "Icircumflexsmall", "Idieresissmall", "Ethsmall", "Ntildesmall", "Ogravesmall", "Oacutesmall",
            "Ocircumflexsmall", "Otildesmall", "Odieresissmall", "OEsmall", "Oslashsmall", "Ugravesmall",
            "Uacutesmall", "Ucircumflexsmall", "Udieresissmall", "Yacutesmall", "Thornsmall", "Ydieresissmall",
            "001.000", "001.001", "001.002", "001.003", "Black", "Bold", "Book", "Light", "Medium", "Regular",
            "Roman", "Semibold"
        };
        // After outputCache: static initializers run in order.
        internal static ushort[] previousValues { get; } = StandardEncodingSids();

        private static ushort[] StandardEncodingSids()
        {
            // Each code of the Standard encoding gets the index of its glyph name in outputCache:
            // a code named "space" gets 1, the position of "space" in the array.
            ushort[] sids = new ushort[256];
            foreach (var pair in UglyToad.PdfPig.Fonts.Encodings.StandardEncoding.Instance.CodeToNameMap)
            {
                int sid = global::System.Array.IndexOf(outputCache, pair.Value);
                // A name not in outputCache gives -1 and .notdef gives 0; both leave the code at
                // 0, as do codes outside 0 through 255.
                if (pair.Key >= 0 && pair.Key < 256 && sid > 0)
                    sids[pair.Key] = (ushort)sid;
            }
            return sids;
        }
}

