/*
 * Keeps per-character PdfStreams taken from a charProcs dictionary, along with a font matrix and
 * bounding box. LoadGlyphStreams fills the stream table by walking the inherited pathToken array,
 * and GetGlyphStream reads it back by character code. Outline lookup by code or by name gives no
 * result here.
 */
using System.Collections.Generic;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Fonts.Otf;
using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.Rendering.Core.Fonts;

namespace Mivoza.Pdf.Render.NetStandard
{
	internal partial class QueueConverter : AspectQueue
	{

		private Dictionary<int, PdfStream> glyphStreams;
		private PdfMatrix fontMatrix;
		private double[] fontBoundingBox;
		private OtfEncodingRecordTable[] encodingRecords;

		internal QueueConverter()
		{
			childCaption = RegistryType.line;
			fontMatrix = new PdfMatrix();
			// The default bounding box is the unit square, from (0,0) to (1,1).
			fontBoundingBox = new double[] { 0, 0, 1, 1 };
			glyphStreams = new Dictionary<int, PdfStream>();
			// The array has one slot, and its element is null at construction.
			encodingRecords = new OtfEncodingRecordTable[1];
		}

		internal PdfMatrix FontMatrix
		{
			get
			{
				return fontMatrix;
			}
			set
			{
				fontMatrix = value;
			}
		}

		internal double[] FontBBox
		{
			get
			{
				return fontBoundingBox;
			}
			set
			{
				fontBoundingBox = value;
			}
		}

		internal override OtfEncodingRecordTable[] ShowSolution
		{
			get
			{
				return encodingRecords;
			}
		}

		internal PdfStream GetGlyphStream(int charCode)
		{
			PdfStream pdfCharStringTable = null;
			// A code with no loaded stream returns null rather than throwing.
			if (glyphStreams.ContainsKey(charCode))
			{
				pdfCharStringTable = glyphStreams[charCode];
			}
			return pdfCharStringTable;
		}

		internal override int NavigateOptions(int charCode)
		{
			// Only the code 0xf000 is remapped, to 0; every other code passes through unchanged.
			if (charCode == 0xf000)
			{
				charCode = 0;
			}
			return charCode;
		}

		protected override GlyphDefinition OpenStub(int charCode)
		{
			return null;
		}

		internal override int CleanWindow(string glyphName)
		{
			return -1;
		}

		internal void LoadGlyphStreams(PdfCosDictionary charProcs)
		{
			// The position in pathToken is used as the character code. Null names are skipped,
			// each name is looked up with a leading slash, and entries that are not streams are
			// ignored.
			for (int index = 0; index < pathToken.Length; index++)
			{
				if (pathToken[index] != null)
				{
					PdfCosStream stream = charProcs["/" + pathToken[index]] as PdfCosStream;
					if (stream != null)
					{
						glyphStreams[index] = stream.DecodedStream;
					}
				}
			}
		}
	}
}
