/*
 * Keeps the data for a font whose glyphs are drawn from content streams: a font matrix, a bounding
 * box that starts as 0,0,1,1, and a map from character code to decoded stream. LoadGlyphStreams
 * fills that map, and GetGlyphStream reads it, returning null for a code with no stream. Glyph
 * index equals the code, name lookup always returns -1, and BuildGlyph builds nothing.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Fonts.Otf;
using Mivoza.Pdf.Rendering.Core.Fonts;

namespace Mivoza.Pdf.Render.NETStandard
{
	internal class EmulatorLoader : DomainContext
	{
		private System.Collections.Generic.Dictionary<int, PdfStream> glyphStreams;
		private PdfMatrix fontMatrix;
		private double[] fontBox;
		private OtfEncodingRecordTable[] encodingTables;
		internal EmulatorLoader() {
			namesLength = SymbolStream.handlerLength;
			fontMatrix = new PdfMatrix();
			fontBox = new double[]
			{
				0,
				0,
				1,
				1
			};
			glyphStreams = new System.Collections.Generic.Dictionary<int, PdfStream>();
			encodingTables = new OtfEncodingRecordTable[1];
		}
		internal PdfMatrix FontMatrix {
			get {
				return fontMatrix;
			}
			set {
				fontMatrix = value;
			}
		}
		internal double[] FontBBox {
			get {
				return fontBox;
			}
			set {
				fontBox = value;
			}
		}
		internal override OtfEncodingRecordTable[] EncodingRecords {
			get {
				return encodingTables;
			}
		}
		internal PdfStream GetGlyphStream(int code) {
			PdfStream stream = null;
			if (glyphStreams.ContainsKey(code)) {
				stream = glyphStreams[code];
			}
			return stream;
		}
		internal override int GetGlyphIndex(int code) {
			// Code 61440 is folded onto index 0; every other code is its own index.
			if (code == 61440) {
				code = 0;
			}
			return code;
		}
		protected override GlyphDefinition BuildGlyph(int code) {
			return null;
		}
		internal override int GetGlyphIndexByName(string glyphName) {
			return -1;
		}
		internal void LoadGlyphStreams(PdfCosDictionary procedures) {
			// Each non-null name in the inherited managerID array is looked up as "/name" in
			// procedures; names missing there or not mapped to a stream leave that code without an
			// entry.
			for (int code = 0; code < managerID.Length; code++) {
				if (managerID[code] != null) {
					PdfCosStream procedure = procedures["/" + managerID[code]] as PdfCosStream;
					if (procedure != null) {
						glyphStreams[code] = procedure.DecodedStream;
					}
				}
			}
		}
	}
}
