/*
 * Decodes vertex records from a PDF mesh shading stream into points and RGB colours.
 * ParseStreamPreambule reads the bit widths, component count and Decode ranges from the stream
 * dictionary and opens a bit reader on the decoded data. It must return true before any other
 * member is used, since the read methods depend on those fields and on the reader. Each vertex is
 * read as coordinates mapped into the Decode ranges and transformed by the caller's matrix, then
 * colour components mapped the same way, passed through any shading functions and converted to RGB
 * in 0..1. After each vertex the reader skips to the next byte boundary.
 */
namespace Mivoza.Pdf.Render.NetStandard
{
	partial class CommandManager
	{
		double m_decode0;
		double m_decode1;
		double m_decode2;
		double m_decode3;
		double[] m_decodeComps0;
		double[] m_decodeComps1;
		int m_bitsPerCoordinate;
		int m_bitsPerComponent; 
		int m_bitsPerFlag;
		int m_compCount;
		int m_maxIndependent;
		int m_maxIndependentCoord;
		Graphics.PdfColorSpace m_colorSpace;
		PdfFunctions.PdfFunction[] m_functions;
		Mivoza.Pdf.NETStandard.BitStreamReader m_bitStreamReader;

		internal CommandManager()
		{

		}

		internal bool NoMoreStreamData { get { return m_bitStreamReader.NoMoreData; } }

		internal bool ParseStreamPreambule(Rendering.Core.GraphicShading graphicShading)
		{
			Core.Cos.PdfCosStream cosStream = graphicShading.CosShading as Core.Cos.PdfCosStream;
			if (cosStream == null)
				return false;
			m_bitsPerCoordinate = (int)cosStream.GetKeyValueAsNumber(Core.PdfNames.BitsPerCoordinate, 0);
			m_bitsPerComponent = (int)cosStream.GetKeyValueAsNumber(Core.PdfNames.BitsPerComponent, 10);
			m_bitsPerFlag = (int)cosStream.GetKeyValueAsNumber(Core.PdfNames.BitsPerFlag, 1);
			// Zero widths are rejected because the maximum raw value would then be zero and would
			// divide the mappings.
			if (m_bitsPerCoordinate == 0 || m_bitsPerComponent == 0)
				return false;
			m_compCount = graphicShading.ColorSpace.ColorComponentCount;
			// ReadColorInfo holds components in a fixed buffer of eight.
			if (m_compCount > 8)
				return false;
			// With functions present, each vertex carries a single input value that the functions
			// turn into colour components.
			if (graphicShading.Functions.Length != 0)
				m_compCount = 1;
			// At 32 bits the shift would wrap, so -1 is stored instead; the coordinate mapping
			// uses the full 32-bit maximum as its divisor in that case.
			m_maxIndependentCoord = m_bitsPerCoordinate == 32 ? -1 : (1 << m_bitsPerCoordinate) - 1;
			// For example, 8 bits gives 255, the divisor that maps a raw component onto its Decode
			// range.
			m_maxIndependent = (1 << m_bitsPerComponent) - 1;
			Core.Cos.PdfCosArray decodeArray = cosStream[Core.PdfNames.Decode] as Core.Cos.PdfCosArray;
			// Decode lists xmin, xmax, ymin, ymax, then a min/max pair per component, so three
			// components need 10 entries.
			if (decodeArray == null || decodeArray.Length != 4 + m_compCount * 2)
				return false;
			m_decode0 = decodeArray.GetElementAsNumber(0);
			m_decode1 = decodeArray.GetElementAsNumber(1);
			m_decode2 = decodeArray.GetElementAsNumber(2);
			m_decode3 = decodeArray.GetElementAsNumber(3);
			m_decodeComps0 = new double[m_compCount];
			m_decodeComps1 = new double[m_compCount];
			for (int i = 0; i < m_compCount; i++)
			{
				m_decodeComps0[i] = decodeArray.GetElementAsNumber(i * 2 + 4);
				m_decodeComps1[i] = decodeArray.GetElementAsNumber(i * 2 + 5);
			}
			// The reader is created only after every check has passed, so a false return leaves no
			// reader in place.
			m_bitStreamReader = new Mivoza.Pdf.NETStandard.BitStreamReader(cosStream.DecodedStream);
			m_bitStreamReader.Init();
			m_colorSpace = graphicShading.ColorSpace;
			m_functions = graphicShading.Functions;
			return true;
		}

		int ReadFlagInfo()
		{
			// Only the low two bits are kept, so the flag is always 0 to 3.
			return m_bitStreamReader.ReadBits(m_bitsPerFlag) & 0x3;
		}

		void ReadCoordInfo(ref double x, ref double y)
		{
			double maxCoord = m_bitsPerCoordinate == 32 ? (double)uint.MaxValue : (double)m_maxIndependentCoord;
			// With 8-bit coordinates and a Decode range of 0 to 100, a raw value of 51 gives 51 *
			// 100 / 255 = 20.
			x = m_decode0 + (double)m_bitStreamReader.ReadBits(m_bitsPerCoordinate) * (m_decode1 - m_decode0) / maxCoord;
			y = m_decode2 + (double)m_bitStreamReader.ReadBits(m_bitsPerCoordinate) * (m_decode3 - m_decode2) / maxCoord;
		}

		void ReadColorInfo(ref double r, ref double g, ref double b)
		{
			int i;
			double[] comps = new double[8];
			for (i = 0; i < m_compCount; i++)
			{
				comps[i] = m_decodeComps0[i] + (double)m_bitStreamReader.ReadBits(m_bitsPerComponent) * (m_decodeComps1[i] - m_decodeComps0[i]) / m_maxIndependent;
			}
			byte[] rgb = new byte[3];
			// A single function takes every component and returns all outputs, while several
			// functions each give one output from the same inputs.
			if (m_functions.Length == 1)
				comps = m_functions[0].Calculate(comps);
			else if (m_functions.Length != 0)
			{
				double[] input = comps;
				comps = new double[8];
				for (i = 0; i < m_functions.Length && i < comps.Length; i++)
					comps[i] = m_functions[i].Calculate(input)[0];
			}
			// ConvertToRgb fills bytes, which are then scaled to the 0..1 range.
			m_colorSpace.ConvertToRgb(comps, 0, rgb, 0);
			r = rgb[0] / 255.0;
			g = rgb[1] / 255.0;
			b = rgb[2] / 255.0;
		}

		/// <summary>
		/// Reads one whole vertex into graphicsVertex and returns its two-bit flag to the caller.
		/// </summary>
		internal int ReadFlagCoordColorInfo(PluginProvider graphicsVertex, Graphics.PdfMatrix transform)
		{
			int flagInfo = ReadFlagInfo();
			ReadCoordInfo(ref graphicsVertex.m_x, ref graphicsVertex.m_y);
			transform.TransformPoint(ref graphicsVertex.m_x, ref graphicsVertex.m_y);
			ReadColorInfo(ref graphicsVertex.m_r, ref graphicsVertex.m_g, ref graphicsVertex.m_b);
			m_bitStreamReader.ByteAlign();
			return flagInfo;
		}

		/// <summary>
		/// Checks for data before each vertex and returns false as soon as it runs out, leaving the
		/// entries already read filled in.
		/// </summary>
		internal bool ReadIndepColorInfo(PluginProvider[] graphicsVertex, int offset, int length, Graphics.PdfMatrix transform)
		{
			for (int i = offset; i < offset + length; i++)
			{
				if (m_bitStreamReader.NoMoreData)
					return false;
				ReadCoordInfo(ref graphicsVertex[i].m_x, ref graphicsVertex[i].m_y);
				transform.TransformPoint(ref graphicsVertex[i].m_x, ref graphicsVertex[i].m_y);
				ReadColorInfo(ref graphicsVertex[i].m_r, ref graphicsVertex[i].m_g, ref graphicsVertex[i].m_b);
				m_bitStreamReader.ByteAlign();
			}
			return true;
		}
	}
}
