/*
 * Builds and queries font-program objects: CreatePackage probes a font stream, or falls back to
 * the PDF subtype and base font name, and returns one of several subclasses of this type. The base
 * keeps one selected cmap subtable that maps character codes to glyph indices, and a per-instance
 * cache of glyph definitions that subclasses produce by overriding ProcessGlyphDefinition.
 * LoadPmap0Encoding fills the selected subtable from Pmap, so lookups return 0 until it runs or
 * Pmap0Encoding is set directly. The other properties are plain settings with no logic behind
 * them.
 */
namespace Mivoza.Pdf.Render.NetStandard
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using Mivoza.Pdf.Core.Encodings;
	using Mivoza.Pdf.Graphics.Fonts.Otf;
	using Mivoza.Pdf.Rendering.Core;
	using Mivoza.Pdf.Rendering.Core.Fonts;

	internal partial class AspectQueue
	{
		/// <summary>
		/// Keyed by glyph index. A null from ProcessGlyphDefinition is stored too, so a glyph that
		/// failed once is not processed again.
		/// </summary>
		private readonly Dictionary<int, GlyphDefinition> m_GlyphDefinitionCache;

		/// <summary>
		/// Replaced on every GetGlyphDefinition call, cache hit or not, so ActiveColorSpace reports
		/// the operators from the most recent call.
		/// </summary>
		private ActionScope m_DeviceRGBColorSpace;

		protected RegistryType m_DeviceCMYKColorSpace;

		private int m_FontCMAPCacheSize;

		private int m_FontCFFCacheSize;

		private int m_FontOTFCacheSize;

		private int m_FontWidthsCacheSize;

		private int m_FontT1CacheSize;

		private string m_CssFixedFontFamily;

		private string m_CssDefaultFontFamily;

		private int m_GraphicsStateCacheSize;

		/// <summary>
		/// Subtable used by LoadData; while null, every lookup yields 0.
		/// </summary>
		protected OtfEncodingRecordTable m_Pmap0Encoding;

		protected string[] m_GlyphNames;

		protected BoundingBox m_DefaultLayoutMediaBox;

		protected ushort m_DefaultLayoutCropBox;

		protected short m_DefaultGlyphWidth;

		protected short m_DefaultGlyphHeight;

		protected short m_DefaultXStep;

		protected short m_DefaultYStep;

		protected short m_DefaultBitsPerComponent;

		protected short m_DefaultColorComponents;

		protected short m_DefaultComponents;

		internal AspectQueue()
		{
			m_GlyphDefinitionCache = new Dictionary<int, GlyphDefinition>();
		}

		internal ActionScope ActiveColorSpace => m_DeviceRGBColorSpace;

		internal RegistryType DefaultColorSpace => m_DeviceCMYKColorSpace;

		internal int FontCMAPCacheSize
		{
			get
			{
				return m_FontCMAPCacheSize;
			}
			set
			{
				m_FontCMAPCacheSize = value;
			}
		}

		internal int FontCFFCacheSize
		{
			get
			{
				return m_FontCFFCacheSize;
			}
			set
			{
				m_FontCFFCacheSize = value;
			}
		}

		internal int FontOTFCacheSize
		{
			get
			{
				return m_FontOTFCacheSize;
			}
			set
			{
				m_FontOTFCacheSize = value;
			}
		}

		internal int FontWidthsCacheSize
		{
			get
			{
				return m_FontWidthsCacheSize;
			}
			set
			{
				m_FontWidthsCacheSize = value;
			}
		}

		internal int FontT1CacheSize
		{
			get
			{
				return m_FontT1CacheSize;
			}
			set
			{
				m_FontT1CacheSize = value;
			}
		}

		internal string CssFixedFontFamily
		{
			get
			{
				return m_CssFixedFontFamily;
			}
			set
			{
				m_CssFixedFontFamily = value;
			}
		}

		internal string CssDefaultFontFamily
		{
			get
			{
				return m_CssDefaultFontFamily;
			}
			set
			{
				m_CssDefaultFontFamily = value;
			}
		}

		internal int GraphicsStateCacheSize
		{
			get
			{
				return m_GraphicsStateCacheSize;
			}
			set
			{
				m_GraphicsStateCacheSize = value;
			}
		}

		/// <summary>
		/// The base returns null, which makes LoadPmap0Encoding a no-op unless a subclass overrides
		/// this.
		/// </summary>
		internal virtual OtfEncodingRecordTable[] Pmap
		{
			get
			{
				return null;
			}
		}

		internal virtual OtfEncodingRecordTable Pmap0Encoding
		{
			get
			{
				return m_Pmap0Encoding;
			}
			set
			{
				m_Pmap0Encoding = value;
			}
		}

		internal virtual string[] GlyphNames
		{
			get
			{
				return m_GlyphNames;
			}
			set
			{
				m_GlyphNames = value;
			}
		}

		internal BoundingBox DefaultLayoutMediaBox
		{
			get
			{
				return m_DefaultLayoutMediaBox;
			}
			set
			{
				m_DefaultLayoutMediaBox = value;
			}
		}

		internal ushort DefaultLayoutCropBox
		{
			get
			{
				return m_DefaultLayoutCropBox;
			}
			set
			{
				m_DefaultLayoutCropBox = value;
			}
		}

		internal short DefaultGlyphWidth
		{
			get
			{
				return m_DefaultGlyphWidth;
			}
			set
			{
				m_DefaultGlyphWidth = value;
			}
		}

		internal short DefaultGlyphHeight
		{
			get
			{
				return m_DefaultGlyphHeight;
			}
			set
			{
				m_DefaultGlyphHeight = value;
			}
		}

		internal short DefaultXStep
		{
			get
			{
				return m_DefaultXStep;
			}
			set
			{
				m_DefaultXStep = value;
			}
		}

		internal short DefaultYStep
		{
			get
			{
				return m_DefaultYStep;
			}
			set
			{
				m_DefaultYStep = value;
			}
		}

		internal short DefaultBitsPerComponent
		{
			get
			{
				return m_DefaultBitsPerComponent;
			}
			set
			{
				m_DefaultBitsPerComponent = value;
			}
		}

		internal short DefaultColorComponents
		{
			get
			{
				return m_DefaultColorComponents;
			}
			set
			{
				m_DefaultColorComponents = value;
			}
		}

		internal short DefaultComponents
		{
			get
			{
				return m_DefaultComponents;
			}
			set
			{
				m_DefaultComponents = value;
			}
		}

		/// <summary>
		/// Stream content decides first and the subtype string second; without a stream only the
		/// subtype and base font name are used. The position is saved and restored before each
		/// parse because the probes consume bytes.
		/// </summary>
		internal static AspectQueue CreatePackage(Stream fontDataStream, string lastSubType, string lastBaseType, int fontDataStreamSize, bool isType1CFont, bool isOpenTypeFont)
		{
			AspectQueue result = null;
			if (fontDataStream != null)
			{
				long position = fontDataStream.Position;
				if (ClientDesigner.IsSfntFontProgram(fontDataStream))
				{
					fontDataStream.Position = position;
					ClientDesigner clientDesigner = new ClientDesigner();
					// A null array means the data is kept by this ClientDesigner itself, which is
					// used only if its Loca table is valid; otherwise result stays null.
					byte[] array = clientDesigner.SplitPath(fontDataStream, fontDataStreamSize);
					if (array == null)
					{
						if (clientDesigner.ReplaceGroup.GetFontTable(OtfTableTag.Loca).IsValid)
						{
							result = clientDesigner;
						}
					}
					else
					{
						// The returned bytes are handed to FunctionDesigner, the same parser used
						// below for /Type1C and /CIDFontType0C streams.
						FunctionDesigner functionDesigner = new FunctionDesigner();
						functionDesigner.SplitPath(new MemoryStream(array), true);
						result = functionDesigner;
					}
				}
				else
				{
					fontDataStream.Position = position;
					// A stream this probe accepts goes to TemplateHelper whatever the subtype
					// says; the subtype checks below run only when it fails.
					if (TemplateHelper.BatchBuildStream(fontDataStream))
					{
						fontDataStream.Position = position;
						TemplateHelper templateHelper = new TemplateHelper();
						templateHelper.SplitPath(fontDataStream);
						result = templateHelper;
					}
					else if (lastSubType == "/CIDFontType0C" || lastSubType == "/Type1C")
					{
						fontDataStream.Position = position;
						FunctionDesigner functionDesigner2 = new FunctionDesigner();
						functionDesigner2.SplitPath(fontDataStream, true);
						result = functionDesigner2;
					}
					else if (lastSubType == "/CIDFontType0")
					{
						fontDataStream.Position = position;
						TemplateHelper templateHelper2 = new TemplateHelper();
						templateHelper2.SplitPath(fontDataStream);
						result = templateHelper2;
					}
					else
					{
						// No parser matched the bytes, so the stream is ignored and the object is
						// set up from the base font name alone.
						ActivitySettings activitySettings = new ActivitySettings();
						activitySettings.SplitPath(lastBaseType);
						result = activitySettings;
					}
				}
			}
			else if (lastSubType == "/Type3")
			{
				result = new QueueConverter();
			}
			else if (AspectAttribute.IsStandard14Font(lastBaseType) && !isType1CFont && lastSubType != "/TrueType" && isOpenTypeFont)
			{
				// Reached only with no stream, for a standard-14 name that is not Type1C or
				// /TrueType and has the OpenType flag set.
				AspectAttribute aspectAttribute = new AspectAttribute();
				aspectAttribute.SelectFamily(lastBaseType);
				result = aspectAttribute;
			}
			else
			{
				ActivitySettings activitySettings2 = new ActivitySettings();
				activitySettings2.SplitPath(lastBaseType);
				result = activitySettings2;
			}
			// Can be null, when an sfnt stream yields no byte array and has no valid Loca table.
			return result;
		}

		/// <summary>
		/// The base ignores the name and always returns 0.
		/// </summary>
		internal virtual int SelectEncodingID(string macEncodingName)
		{
			return 0;
		}

		/// <summary>
		/// Returns 0 when nothing matches. Example: if code 65 is unmapped, 61440 + 65 = 61505
		/// (0xF041) is tried; this second lookup only applies for codes up to 4095, so the sum
		/// stays within 65535. The 8943 to 8230 retry runs only after both earlier lookups fail.
		/// </summary>
		internal int GetCmapIndexValue(int charCode)
		{
			int num = LoadData(charCode);
			if (num == 0 && 61440 + charCode <= 65535)
			{
				num = LoadData(61440 + charCode);
			}
			if (num == 0 && charCode == 8943)
			{
				num = LoadData(8230);
			}
			return num;
		}

		/// <summary>
		/// The cast to ushort wraps larger codes, so 65601 looks up the same entry as 65.
		/// </summary>
		internal virtual int LoadData(int charCode)
		{
			if (m_Pmap0Encoding != null && m_Pmap0Encoding.EncodingMap.ContainsKey((ushort)charCode))
			{
				return m_Pmap0Encoding.EncodingMap[(ushort)charCode];
			}
			return 0;
		}

		/// <summary>
		/// The glyph index is the only cache key, so different explicitOperators never cause a
		/// recomputation.
		/// </summary>
		internal GlyphDefinition GetGlyphDefinition(int glyphIndex, ActionScope explicitOperators)
		{
			m_DeviceRGBColorSpace = explicitOperators;
			if (m_GlyphDefinitionCache.ContainsKey(glyphIndex))
			{
				return m_GlyphDefinitionCache[glyphIndex];
			}
			GlyphDefinition glyphDefinition = ProcessGlyphDefinition(glyphIndex);
			m_GlyphDefinitionCache[glyphIndex] = glyphDefinition;
			return glyphDefinition;
		}

		protected virtual GlyphDefinition ProcessGlyphDefinition(int glyphIndex)
		{
			return null;
		}

		/// <summary>
		/// Scans from the last subtable to the first, so later entries win. The first pass accepts
		/// only non-empty Utf32 subtables with platform 3/encoding 10 or platform 0/encoding 4.
		/// </summary>
		internal void LoadPmap0Encoding()
		{
			if (Pmap != null)
			{
				for (int num = Pmap.Length - 1; num >= 0; num--)
				{
					if (Pmap[num] != null && Pmap[num].Encoding == PdfFontEncoding.Utf32)
					{
						bool isFullUnicodeTable = (Pmap[num].PlatformID == 3 && Pmap[num].EncodingID == 10) || (Pmap[num].PlatformID == 0 && Pmap[num].EncodingID == 4);
						if (isFullUnicodeTable && Pmap[num].EncodingMap.Count > 0)
						{
							m_Pmap0Encoding = Pmap[num];
							return;
						}
					}
				}
				// Fallback pass: any non-empty Utf32 subtable. If none qualifies, the current
				// m_Pmap0Encoding is left as it was, not cleared.
				for (int num2 = Pmap.Length - 1; num2 >= 0; num2--)
				{
					if (Pmap[num2] != null && Pmap[num2].Encoding == PdfFontEncoding.Utf32 && Pmap[num2].EncodingMap.Count > 0)
					{
						m_Pmap0Encoding = Pmap[num2];
						return;
					}
				}
			}
		}
	}
}
