/*
 * Reads OpenType color and variation tables from a stream: avar axis maps, COLR base-glyph and
 * layer records, CPAL palettes, and the CBLC index with its CBDT bitmap data. Each Read method
 * sets IsValid only when a positive length is given and fits the stream, and shares that flag by
 * ref with every field read. Offsets stored in COLR, CPAL and CBLC are relative to the table start
 * and are resolved by seeking. A glyph image comes from CblcTable.FindGlyphImage's offset and
 * format, passed to CbdtTable.GetGlyphImage, which reads its own in-memory copy of the table.
 */
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard
{
	internal class AvarTable : OtfTable
	{
		private ushort majorVersion;

		internal ushort MajorVersion
		{
			get
			{
				return this.majorVersion;
			}
			set
			{
				this.majorVersion = value;
			}
		}

		private ushort minorVersion;

		internal ushort MinorVersion
		{
			get
			{
				return this.minorVersion;
			}
			set
			{
				this.minorVersion = value;
			}
		}

		private ushort reserved;

		internal ushort Reserved
		{
			get
			{
				return this.reserved;
			}
			set
			{
				this.reserved = value;
			}
		}

		private ushort axisCount;

		internal ushort AxisCount
		{
			get
			{
				return this.axisCount;
			}
			set
			{
				this.axisCount = value;
			}
		}

		private AvarSegmentMap[] segmentMaps;

		internal AvarSegmentMap[] SegmentMaps
		{
			get
			{
				return this.segmentMaps;
			}
			set
			{
				this.segmentMaps = value;
			}
		}

		internal AvarTable()
		{
			this.tag = OtfTableTag.Avar;
		}

		/// <summary>
		/// Reads four 16-bit header fields, then axisCount segment maps back to back. The nested
		/// reads pass a length of 0, so their own flags are never size-checked and never feed into
		/// this table's flag.
		/// </summary>
		internal static AvarTable Read(System.IO.Stream stream, uint length)
		{
			var table = new AvarTable();
			if (length > 0)
			{
				table.IsValid = stream.Position + length <= stream.Length;
			}

			table.majorVersion = AttachDeployment(stream, ref table.isValid);
			table.minorVersion = AttachDeployment(stream, ref table.isValid);
			table.reserved = AttachDeployment(stream, ref table.isValid);
			table.axisCount = AttachDeployment(stream, ref table.isValid);
			// An axisCount of 0 leaves an empty array rather than null.
			table.segmentMaps = new AvarSegmentMap[table.axisCount];
			for (int i = 0; i < table.axisCount; i++)
			{
				table.segmentMaps[i] = AvarSegmentMap.Read(stream, 0);
			}

			return table;
		}
	}

	internal class AvarSegmentMap : OtfTable
	{
		private ushort positionMapCount;

		internal ushort PositionMapCount
		{
			get
			{
				return this.positionMapCount;
			}
			set
			{
				this.positionMapCount = value;
			}
		}

		private AvarAxisValueMap[] axisValueMaps;

		internal AvarAxisValueMap[] AxisValueMaps
		{
			get
			{
				return this.axisValueMaps;
			}
			set
			{
				this.axisValueMaps = value;
			}
		}

		/// <summary>
		/// Reads the pair count and then that many from/to pairs, leaving the stream at the next
		/// segment map; AvarTable.Read relies on this to read the maps back to back.
		/// </summary>
		internal static AvarSegmentMap Read(System.IO.Stream stream, int length)
		{
			var map = new AvarSegmentMap();
			if (length > 0)
			{
				map.IsValid = stream.Position + length <= stream.Length;
			}

			map.positionMapCount = AttachDeployment(stream, ref map.isValid);
			map.axisValueMaps = new AvarAxisValueMap[map.positionMapCount];
			for (int i = 0; i < map.positionMapCount; i++)
			{
				map.axisValueMaps[i] = AvarAxisValueMap.Read(stream, 0);
			}

			return map;
		}
	}

	internal partial class AvarAxisValueMap : OtfTable
	{
		private double fromCoordinate;
		internal double FromCoordinate
		{
			get
			{
				return this.fromCoordinate;
			}
			set
			{
				this.fromCoordinate = value;
			}
		}

		private double toCoordinate;
		internal double ToCoordinate
		{
			get
			{
				return this.toCoordinate;
			}
			set
			{
				this.toCoordinate = value;
			}
		}

		internal static AvarAxisValueMap Read(System.IO.Stream stream, int length)
		{
			var valueMap = new AvarAxisValueMap();
			if (length > 0)
			{
				valueMap.IsValid = stream.Position + length <= stream.Length;
			}

			valueMap.fromCoordinate = TestConfig(stream, ref valueMap.isValid);
			valueMap.toCoordinate = TestConfig(stream, ref valueMap.isValid);
			return valueMap;
		}
	}

	internal class ColrTable : OtfTable
	{
		private ushort version;

		private System.Collections.Generic.Dictionary<ushort, ColrBaseGlyphRecord> baseGlyphRecords;
		internal System.Collections.Generic.Dictionary<ushort, ColrBaseGlyphRecord> BaseGlyphRecords
		{
			get
			{
				return this.baseGlyphRecords;
			}
		}

		private ColrLayerRecord[] layerRecords;
		internal ColrLayerRecord[] LayerRecords
		{
			get
			{
				return this.layerRecords;
			}
		}

		internal ColrTable()
		{
			this.tag = OtfTableTag.Colr;
			this.baseGlyphRecords = new System.Collections.Generic.Dictionary<ushort, ColrBaseGlyphRecord>();
		}

		/// <summary>
		/// The header is the version, the base glyph count, two offsets measured from the table
		/// start, and the layer count. Both record lists are reached by seeking from start, so the
		/// lists need not follow the header directly.
		/// </summary>
		internal static ColrTable Read(System.IO.Stream stream, uint length)
		{
			long start = stream.Position;
			var table = new ColrTable();
			if (length > 0)
			{
				table.IsValid = start + length <= stream.Length;
			}

			table.version = AttachDeployment(stream, ref table.isValid);
			ushort baseGlyphRecordCount = AttachDeployment(stream, ref table.isValid);
			uint baseGlyphRecordsOffset = PrintDirectory(stream, ref table.isValid);
			uint layerRecordsOffset = PrintDirectory(stream, ref table.isValid);
			ushort layerRecordCount = AttachDeployment(stream, ref table.isValid);
			stream.Seek(start + baseGlyphRecordsOffset, System.IO.SeekOrigin.Begin);
			for (int i = 0; i < baseGlyphRecordCount; i++)
			{
				ColrBaseGlyphRecord record = ColrBaseGlyphRecord.Read(stream, 0);
				// Keyed by glyph id for lookup; a repeated id keeps the last record read.
				table.baseGlyphRecords[record.GlyphId] = record;
			}

			// A base record's FirstLayerIndex and LayerCount select a run of this array.
			table.layerRecords = new ColrLayerRecord[layerRecordCount];
			stream.Seek(start + layerRecordsOffset, System.IO.SeekOrigin.Begin);
			for (int i = 0; i < layerRecordCount; i++)
			{
				table.layerRecords[i] = ColrLayerRecord.Read(stream, 0);
			}

			// The stream is left after the last layer record, not at start + length.
			return table;
		}
	}

	internal class ColrBaseGlyphRecord : OtfTable
	{
		private ushort glyphId;
		internal ushort GlyphId
		{
			get
			{
				return this.glyphId;
			}
		}

		private ushort firstLayerIndex;
		internal ushort FirstLayerIndex
		{
			get
			{
				return this.firstLayerIndex;
			}
		}

		private ushort layerCount;
		internal ushort LayerCount
		{
			get
			{
				return this.layerCount;
			}
		}

		internal static ColrBaseGlyphRecord Read(System.IO.Stream stream, uint length)
		{
			var record = new ColrBaseGlyphRecord();
			if (length > 0)
			{
				record.IsValid = stream.Position + length <= stream.Length;
			}

			record.glyphId = AttachDeployment(stream, ref record.isValid);
			record.firstLayerIndex = AttachDeployment(stream, ref record.isValid);
			record.layerCount = AttachDeployment(stream, ref record.isValid);
			return record;
		}
	}

	internal class ColrLayerRecord : OtfTable
	{
		private ushort glyphId;
		internal ushort GlyphId
		{
			get
			{
				return this.glyphId;
			}
		}

		private ushort paletteIndex;
		internal ushort PaletteIndex
		{
			get
			{
				return this.paletteIndex;
			}
		}

		internal static ColrLayerRecord Read(System.IO.Stream stream, uint length)
		{
			var record = new ColrLayerRecord();
			if (length > 0)
			{
				record.IsValid = stream.Position + length <= stream.Length;
			}

			record.glyphId = AttachDeployment(stream, ref record.isValid);
			record.paletteIndex = AttachDeployment(stream, ref record.isValid);
			return record;
		}
	}

	internal class CpalTable : OtfTable
	{
		private ushort version;

		private ushort paletteEntryCount;

		private uint[] colorRecords;
		internal uint[] ColorRecords
		{
			get
			{
				return this.colorRecords;
			}
		}

		private ushort[] colorRecordIndices;

		internal CpalTable()
		{
			this.tag = OtfTableTag.Cpal;
		}

		/// <summary>
		/// The header holds the version, the entries per palette, the palette count, the color
		/// record count and the color records offset. The per-palette first-record indices follow
		/// the header directly, while the color records are read after seeking to start plus their
		/// offset.
		/// </summary>
		internal static CpalTable Read(System.IO.Stream stream, uint length)
		{
			long start = stream.Position;
			var table = new CpalTable();
			if (length > 0)
			{
				table.IsValid = start + length <= stream.Length;
			}

			table.version = AttachDeployment(stream, ref table.isValid);
			table.paletteEntryCount = AttachDeployment(stream, ref table.isValid);
			ushort paletteCount = AttachDeployment(stream, ref table.isValid);
			table.colorRecordIndices = new ushort[paletteCount];
			ushort colorRecordCount = AttachDeployment(stream, ref table.isValid);
			table.colorRecords = new uint[colorRecordCount];
			uint colorRecordsOffset = PrintDirectory(stream, ref table.isValid);
			ReadUInt16Array(stream, table.colorRecordIndices, ref table.isValid);
			stream.Seek(start + colorRecordsOffset, System.IO.SeekOrigin.Begin);
			ReadUInt32Array(stream, table.colorRecords, ref table.isValid);
			return table;
		}

		/// <summary>
		/// Each palette's entries are a run inside colorRecords beginning at that palette's index;
		/// e.g. palette 1 with first index 4 and entry 2 returns colorRecords[6]. Indices outside
		/// either array throw IndexOutOfRangeException.
		/// </summary>
		internal uint GetColor(int paletteIndex, int entryIndex)
		{
			int recordIndex = this.colorRecordIndices[paletteIndex] + entryIndex;
			return this.colorRecords[recordIndex];
		}
	}

	internal class CbdtTable : OtfTable
	{
		private const int HeaderSize = 4;

		private System.IO.MemoryStream dataStream;

		internal CbdtTable()
		{
			this.tag = OtfTableTag.Cbdt;
		}

		internal static CbdtTable Read(System.IO.Stream stream, uint length)
		{
			long start = stream.Position;
			var table = new CbdtTable();
			if (length > 0)
			{
				table.IsValid = start + length <= stream.Length;
			}

			// Caps the copy at what remains in the stream, so a length past the end cannot
			// over-allocate; e.g. length 1000 with 600 bytes left copies 600.
			long available = System.Math.Max(0L, stream.Length - start);
			int dataSize = (int)System.Math.Min((long)length, available);
			table.tableData = new byte[dataSize];
			stream.Read(table.tableData, 0, dataSize);
			// Offsets given to GetGlyphImage are positions in this copy, so they count from the
			// table start.
			table.dataStream = new System.IO.MemoryStream(table.tableData);
			return table;
		}

		/// <summary>
		/// Reads by imageFormat: 17 reads small metrics then the data, 18 reads big metrics then
		/// the data, and 19 reads only the data. Any other format returns null, with both metrics
		/// outputs null.
		/// </summary>
		internal byte[] GetGlyphImage(uint offset, ushort imageFormat, out PageQueue smallMetrics, out ViewList bigMetrics)
		{
			smallMetrics = null;
			bigMetrics = null;
			byte[] imageData = null;
			bool isValid = true;
			this.dataStream.Seek(offset, System.IO.SeekOrigin.Begin);
			switch (imageFormat)
			{
				case 17:
					{
						smallMetrics = PageQueue.Read(this.dataStream, 0);
						imageData = this.ReadImageData(ref isValid);
						break;
					}

				case 18:
					{
						bigMetrics = ViewList.Read(this.dataStream, 0);
						imageData = this.ReadImageData(ref isValid);
						break;
					}

				case 19:
					{
						imageData = this.ReadImageData(ref isValid);
						break;
					}
			}

			return imageData;
		}

		/// <summary>
		/// The image is prefixed by a uint length; a length larger than what remains in the table
		/// copy returns null instead of allocating.
		/// </summary>
		private byte[] ReadImageData(ref bool isValid)
		{
			uint dataLength = PrintDirectory(this.dataStream, ref isValid);
			if (dataLength > this.dataStream.Length - this.dataStream.Position)
			{
				return null;
			}

			var imageData = new byte[dataLength];
			this.dataStream.Read(imageData, 0, imageData.Length);
			return imageData;
		}
	}

	internal class CblcTable : OtfTable
	{
		private ushort majorVersion;

		private ushort minorVersion;

		private CblcBitmapSize[] bitmapSizes;

		internal CblcTable()
		{
			this.tag = OtfTableTag.Cblc;
		}

		/// <summary>
		/// After the two version fields and the size count, the size records follow one after
		/// another. Each record gets the table start so it can resolve its subtable offsets, and it
		/// returns with the stream back at its own end.
		/// </summary>
		internal static CblcTable Read(System.IO.Stream stream, uint length)
		{
			long start = stream.Position;
			var table = new CblcTable();
			if (length > 0)
			{
				table.IsValid = start + length <= stream.Length;
			}

			table.majorVersion = AttachDeployment(stream, ref table.isValid);
			table.minorVersion = AttachDeployment(stream, ref table.isValid);
			uint sizeCount = PrintDirectory(stream, ref table.isValid);
			table.bitmapSizes = new CblcBitmapSize[sizeCount];
			for (int i = 0; i < sizeCount; i++)
			{
				table.bitmapSizes[i] = CblcBitmapSize.Read(stream, 0, (uint)start);
			}

			return table;
		}

		/// <summary>
		/// Takes the first bitmap size whose glyph range contains glyphId, then inside it the first
		/// index subtable whose range does. The result is the subtable's ImageDataOffset plus
		/// GetImageOffset's per-glyph offset. A size whose subtables miss the glyph lets the search
		/// go on to the next size; with no match, both outputs stay 0.
		/// </summary>
		internal void FindGlyphImage(ushort glyphId, out uint imageOffset, out ushort imageFormat)
		{
			imageOffset = 0;
			imageFormat = 0;
			for (int i = 0; i < this.bitmapSizes.Length; i++)
			{
				if (this.bitmapSizes[i].StartGlyphIndex <= glyphId && glyphId <= this.bitmapSizes[i].EndGlyphIndex)
				{
					CblcIndexSubTableArray[] subTableArrays = this.bitmapSizes[i].IndexSubTables;
					for (int j = 0; j < subTableArrays.Length; j++)
					{
						if (subTableArrays[j].FirstGlyphIndex <= glyphId && glyphId <= subTableArrays[j].LastGlyphIndex)
						{
							imageOffset = subTableArrays[j].IndexSubTable.Header.ImageDataOffset + subTableArrays[j].IndexSubTable.GetImageOffset(glyphId, subTableArrays[j].FirstGlyphIndex);
							imageFormat = subTableArrays[j].IndexSubTable.Header.ImageFormat;
							return;
						}
					}
				}
			}
		}
	}

	internal class CblcBitmapSize : OtfTable
	{
		private uint indexTablesSize;

		private uint indexSubTableCount;

		private CblcLineMetrics horizontalMetrics;

		private CblcLineMetrics verticalMetrics;

		private ushort startGlyphIndex;
		internal ushort StartGlyphIndex
		{
			get
			{
				return this.startGlyphIndex;
			}
		}

		private ushort endGlyphIndex;
		internal ushort EndGlyphIndex
		{
			get
			{
				return this.endGlyphIndex;
			}
		}

		private byte ppemX;

		private byte ppemY;

		private byte bitDepth;

		private byte flags;

		private CblcIndexSubTableArray[] indexSubTables;
		internal CblcIndexSubTableArray[] IndexSubTables
		{
			get
			{
				return this.indexSubTables;
			}
		}

		internal CblcBitmapSize()
		{
		}

		/// <summary>
		/// Reads a 48-byte record: array offset, tables size, subtable count, one discarded uint
		/// field, two 12-byte line metrics, start and end glyph, and four single bytes. It then
		/// visits the subtable array and seeks back to next, so the caller reads the following size
		/// record.
		/// </summary>
		internal static CblcBitmapSize Read(System.IO.Stream stream, uint length, uint tableOffset)
		{
			long start = stream.Position;
			var size = new CblcBitmapSize();
			if (length > 0)
			{
				size.IsValid = start + length <= stream.Length;
			}

			uint indexSubTableArrayOffset = PrintDirectory(stream, ref size.isValid);
			size.indexTablesSize = PrintDirectory(stream, ref size.isValid);
			size.indexSubTableCount = PrintDirectory(stream, ref size.isValid);
			PrintDirectory(stream, ref size.isValid);
			size.horizontalMetrics = CblcLineMetrics.Read(stream, 0);
			size.verticalMetrics = CblcLineMetrics.Read(stream, 0);
			size.startGlyphIndex = AttachDeployment(stream, ref size.isValid);
			size.endGlyphIndex = AttachDeployment(stream, ref size.isValid);
			size.ppemX = ReadUInt8(stream, ref size.isValid);
			size.ppemY = ReadUInt8(stream, ref size.isValid);
			size.bitDepth = ReadUInt8(stream, ref size.isValid);
			size.flags = ReadUInt8(stream, ref size.isValid);
			long next = stream.Position;
			stream.Seek(tableOffset + indexSubTableArrayOffset, System.IO.SeekOrigin.Begin);
			size.indexSubTables = new CblcIndexSubTableArray[size.indexSubTableCount];
			for (uint i = 0; i < size.indexSubTableCount; i++)
			{
				// Seeks to each 8-byte array element explicitly, because reading an element moves
				// the stream to its subtable; e.g. element 2 starts 16 bytes into the array.
				stream.Seek(tableOffset + indexSubTableArrayOffset + i * 8, System.IO.SeekOrigin.Begin);
				size.indexSubTables[i] = CblcIndexSubTableArray.Read(stream, 0, tableOffset + indexSubTableArrayOffset);
			}

			stream.Seek(next, System.IO.SeekOrigin.Begin);
			return size;
		}
	}

	internal class CblcLineMetrics : OtfTable
	{
		private sbyte ascender;

		private sbyte descender;

		private byte widthMax;

		private sbyte caretSlopeNumerator;

		private sbyte caretSlopeDenominator;

		private sbyte caretOffset;

		private sbyte minOriginSideBearing;

		private sbyte minAdvanceSideBearing;

		private sbyte maxBeforeBaseline;

		private sbyte minAfterBaseline;

		internal CblcLineMetrics()
		{
			this.tag = OtfTableTag.Cblc;
		}

		/// <summary>
		/// Reads ten one-byte metrics and discards two more, so each record consumes 12 bytes, as
		/// CblcBitmapSize.Read assumes.
		/// </summary>
		internal static CblcLineMetrics Read(System.IO.Stream stream, uint length)
		{
			long start = stream.Position;
			var metrics = new CblcLineMetrics();
			if (length > 0)
			{
				metrics.IsValid = start + length <= stream.Length;
			}

			metrics.ascender = (sbyte)ReadUInt8(stream, ref metrics.isValid);
			metrics.descender = (sbyte)ReadUInt8(stream, ref metrics.isValid);
			metrics.widthMax = ReadUInt8(stream, ref metrics.isValid);
			metrics.caretSlopeNumerator = (sbyte)ReadUInt8(stream, ref metrics.isValid);
			metrics.caretSlopeDenominator = (sbyte)ReadUInt8(stream, ref metrics.isValid);
			metrics.caretOffset = (sbyte)ReadUInt8(stream, ref metrics.isValid);
			metrics.minOriginSideBearing = (sbyte)ReadUInt8(stream, ref metrics.isValid);
			metrics.minAdvanceSideBearing = (sbyte)ReadUInt8(stream, ref metrics.isValid);
			metrics.maxBeforeBaseline = (sbyte)ReadUInt8(stream, ref metrics.isValid);
			metrics.minAfterBaseline = (sbyte)ReadUInt8(stream, ref metrics.isValid);
			ReadUInt8(stream, ref metrics.isValid);
			ReadUInt8(stream, ref metrics.isValid);
			return metrics;
		}
	}

	internal class CblcIndexSubTableArray : OtfTable
	{
		private ushort firstGlyphIndex;
		internal ushort FirstGlyphIndex
		{
			get
			{
				return this.firstGlyphIndex;
			}
		}

		private ushort lastGlyphIndex;
		internal ushort LastGlyphIndex
		{
			get
			{
				return this.lastGlyphIndex;
			}
		}

		private CblcIndexSubTable indexSubTable;
		internal CblcIndexSubTable IndexSubTable
		{
			get
			{
				return this.indexSubTable;
			}
		}

		/// <summary>
		/// Reads the first and last glyph and an offset measured from the array start, then seeks
		/// there to read the subtable with the glyph count; e.g. glyphs 10 to 14 give a count of 5.
		/// </summary>
		internal static CblcIndexSubTableArray Read(System.IO.Stream stream, uint length, uint arrayOffset)
		{
			long start = stream.Position;
			var subTableArray = new CblcIndexSubTableArray();
			if (length > 0)
			{
				subTableArray.IsValid = start + length <= stream.Length;
			}

			subTableArray.firstGlyphIndex = AttachDeployment(stream, ref subTableArray.isValid);
			subTableArray.lastGlyphIndex = AttachDeployment(stream, ref subTableArray.isValid);
			uint additionalOffset = PrintDirectory(stream, ref subTableArray.isValid);
			stream.Seek(arrayOffset + additionalOffset, System.IO.SeekOrigin.Begin);
			subTableArray.indexSubTable = CblcIndexSubTable.Read(stream, (uint)subTableArray.lastGlyphIndex - subTableArray.firstGlyphIndex + 1);
			return subTableArray;
		}
	}

	internal class CblcIndexSubHeader : OtfTable
	{
		private ushort indexFormat;
		internal ushort IndexFormat
		{
			get
			{
				return this.indexFormat;
			}
		}

		private ushort imageFormat;
		internal ushort ImageFormat
		{
			get
			{
				return this.imageFormat;
			}
		}

		private uint imageDataOffset;
		internal uint ImageDataOffset
		{
			get
			{
				return this.imageDataOffset;
			}
		}

		internal static CblcIndexSubHeader Read(System.IO.Stream stream, uint length)
		{
			long start = stream.Position;
			var header = new CblcIndexSubHeader();
			if (length > 0)
			{
				header.IsValid = start + length <= stream.Length;
			}

			header.indexFormat = AttachDeployment(stream, ref header.isValid);
			header.imageFormat = AttachDeployment(stream, ref header.isValid);
			header.imageDataOffset = PrintDirectory(stream, ref header.isValid);
			return header;
		}
	}

	internal class CblcIndexSubTable : OtfTable
	{
		protected CblcIndexSubHeader header;

		internal CblcIndexSubHeader Header
		{
			get
			{
				return this.header;
			}
		}

		internal CblcIndexSubTable()
		{
		}

		/// <summary>
		/// Reads the shared 8-byte header, then dispatches on IndexFormat 1 to 5 to the matching
		/// reader, which continues from the end of the header; the header is attached afterwards.
		/// Any other format returns null.
		/// </summary>
		internal static CblcIndexSubTable Read(System.IO.Stream stream, uint glyphCount)
		{
			CblcIndexSubTable subTable = null;
			var subHeader = CblcIndexSubHeader.Read(stream, 0);
			switch (subHeader.IndexFormat)
			{
				case 1:
					subTable = TemplateStack.Read(stream, glyphCount);
					break;
				case 2:
					subTable = ComponentProvider.Read(stream);
					break;
				case 3:
					subTable = StubStream.Read(stream, glyphCount);
					break;
				case 4:
					subTable = StreamType.Read(stream);
					break;
				case 5:
					subTable = ContextService.Read(stream);
					break;
			}

			if (subTable != null)
			{
				subTable.header = subHeader;
			}

			return subTable;
		}

		/// <summary>
		/// Returns 0 here, so for a subtable type that does not override it FindGlyphImage yields
		/// only the header's ImageDataOffset.
		/// </summary>
		internal virtual uint GetImageOffset(ushort glyphId, ushort firstGlyphIndex)
		{
			return 0;
		}
	}
}
