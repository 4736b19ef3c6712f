/*
 * Decodes vertices from a packed shading stream. Initialize reads the bit widths, the Decode
 * ranges and the color setup from the stream dictionary, and it must return true before any read
 * is made. ReadVertex and ReadVertices then pull bits in order: an optional flag, two scaled
 * coordinates mapped through the caller's matrix, and color components turned into RGB from 0 to
 * 1. Each vertex ends at a byte boundary.
 */
using BitStreamReader = Mivoza.Pdf.NETStandard.BitStreamReader;
using GraphicShading = Mivoza.Pdf.Rendering.Core.GraphicShading;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.PdfFunctions;
using Mivoza.Pdf.Rendering.Core;
namespace Mivoza.Pdf.Render.NETStandard
{
	internal class ServerQueue
	{
		private int bitsPerCoordinate;
		private int bitsPerComponent;
		private int bitsPerFlag;
		private int componentCount;
		private double maxCoordinateValue;
		private int maxComponentValue;
		private double xMin;
		private double xMax;
		private double yMin;
		private double yMax;
		private double[] decodeMin;
		private double[] decodeMax;
		private PdfColorSpace colorSpace;
		private PdfFunction[] functions;
		private BitStreamReader reader;

		internal bool EndOfData
		{
			get
			{
				return reader.NoMoreData;
			}
		}

		/// <summary>
		/// Returns false when the shading is not a stream, a bit width is zero, there are more than
		/// eight color components, or Decode is missing or has the wrong length. The reader and
		/// color fields are only set on success.
		/// </summary>
		internal bool Initialize(GraphicShading shading)
		{
			if (!(shading.CosShading is PdfCosStream cosStream))
			{
				return false;
			}
			bitsPerCoordinate = (int)((PdfCosDictionary)cosStream).GetKeyValueAsNumber(PdfNames.BitsPerCoordinate, 0.0);
			bitsPerComponent = (int)((PdfCosDictionary)cosStream).GetKeyValueAsNumber(PdfNames.BitsPerComponent, 10.0);
			bitsPerFlag = (int)((PdfCosDictionary)cosStream).GetKeyValueAsNumber(PdfNames.BitsPerFlag, 1.0);
			if (bitsPerCoordinate == 0 || bitsPerComponent == 0)
			{
				return false;
			}
			componentCount = shading.ColorSpace.ColorComponentCount;
			if (componentCount > 8)
			{
				return false;
			}
			// With functions, each vertex carries a single parametric value, so Decode holds just
			// one pair for color.
			if (shading.Functions.Length != 0)
			{
				componentCount = 1;
			}
			// For 8 bits this is 255. The 32-bit case needs uint.MaxValue because an int shift by
			// 32 wraps to a shift by 0, which would give 0.
			maxCoordinateValue = ((bitsPerCoordinate == 32) ? (double)uint.MaxValue : ((1 << bitsPerCoordinate) - 1));
			maxComponentValue = (1 << bitsPerComponent) - 1;
			if (((PdfCosDictionary)cosStream)[PdfNames.Decode] is PdfCosArray pdfCosArray)
			{
				// For example, RGB without functions needs 4 + 3*2 = 10 entries.
				if (pdfCosArray.Length != 4 + componentCount * 2)
				{
					return false;
				}
				xMin = pdfCosArray.GetElementAsNumber(0);
				xMax = pdfCosArray.GetElementAsNumber(1);
				yMin = pdfCosArray.GetElementAsNumber(2);
				yMax = pdfCosArray.GetElementAsNumber(3);
				decodeMin = new double[componentCount];
				decodeMax = new double[componentCount];
				for (int i = 0; i < componentCount; i++)
				{
					decodeMin[i] = pdfCosArray.GetElementAsNumber(i * 2 + 4);
					decodeMax[i] = pdfCosArray.GetElementAsNumber(i * 2 + 5);
				}
				reader = new BitStreamReader(cosStream.DecodedStream);
				reader.Init();
				colorSpace = shading.ColorSpace;
				functions = shading.Functions;
				return true;
			}
			return false;
		}

		private int ReadFlag()
		{
			// Only the low two bits of the flag are kept.
			return reader.ReadBits(bitsPerFlag) & 3;
		}

		private void ReadCoordinates(ref double x, ref double y)
		{
			// Linear mapping: with 8 bits, xMin 0 and xMax 100, raw 0 gives 0 and raw 255 gives
			// 100.
			x = xMin + reader.ReadBits(bitsPerCoordinate) * (xMax - xMin) / maxCoordinateValue;
			y = yMin + reader.ReadBits(bitsPerCoordinate) * (yMax - yMin) / maxCoordinateValue;
		}

		private void ReadColor(ref double red, ref double green, ref double blue)
		{
			// Eight slots match the component cap checked in Initialize.
			double[] components = new double[8];
			for (int i = 0; i < componentCount; i++)
			{
				components[i] = decodeMin[i] + reader.ReadBits(bitsPerComponent) * (decodeMax[i] - decodeMin[i]) / maxComponentValue;
			}
			byte[] rgb = new byte[3];
			if (functions.Length != 0)
			{
				if (functions.Length == 1)
				{
					components = functions[0].Calculate(components);
				}
				else
				{
					// Each function gets the same decoded input and supplies its first output as
					// one component.
					double[] input = components;
					components = new double[8];
					for (int j = 0; j < functions.Length && j < components.Length; j++)
					{
						components[j] = functions[j].Calculate(input)[0];
					}
				}
			}
			colorSpace.ConvertToRgb(components, 0, rgb, 0);
			red = rgb[0] / 255.0;
			green = rgb[1] / 255.0;
			blue = rgb[2] / 255.0;
		}

		/// <summary>
		/// Returns the flag so the caller can decide how this vertex joins the earlier ones.
		/// </summary>
		internal int ReadVertex(ServerScope vertex, PdfMatrix matrix)
		{
			int result = ReadFlag();
			ReadCoordinates(ref vertex.x, ref vertex.y);
			matrix.TransformPoint(ref vertex.x, ref vertex.y);
			ReadColor(ref vertex.red, ref vertex.green, ref vertex.blue);
			reader.ByteAlign();
			return result;
		}

		/// <summary>
		/// Reads flagless vertices into slots start to start+count-1. It stops with false when data
		/// runs out, and slots already filled keep their values.
		/// </summary>
		internal bool ReadVertices(ServerScope[] vertices, int start, int count, PdfMatrix matrix)
		{
			for (int i = start; i < start + count; i++)
			{
				if (reader.NoMoreData)
				{
					return false;
				}
				ReadCoordinates(ref vertices[i].x, ref vertices[i].y);
				matrix.TransformPoint(ref vertices[i].x, ref vertices[i].y);
				ReadColor(ref vertices[i].red, ref vertices[i].green, ref vertices[i].blue);
				reader.ByteAlign();
			}
			return true;
		}
	}
}
