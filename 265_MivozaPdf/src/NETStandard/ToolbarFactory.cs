/*
 * Reads image metadata and strip data from a TIFF-style directory and builds a PDF image stream
 * from them. The caller fills TiffDirectory, then runs Process plus the ProcessColorMap,
 * ProcessBitsPerSample and ProcessExtraSamples readers, and then FormatDrive; FormatDrive relies
 * on the arrays and strips those calls leave in the fields. In immediate mode BuildView copies or
 * converts the strip bytes into the stream at once. With decodeIfNeeded set, it returns
 * LineEventArgs streams whose handlers, ClearMenu and InsertMemory, later read the strips from the
 * source, re-encode them chunk by chunk, and send colour and alpha data to the display.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Imaging.Tiff;
using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.NETStandard;
namespace Mivoza.Pdf.NetStandard
{
	class ToolbarFactory
	{
		/// <summary>
		/// When true, BuildView writes no pixel data itself; the image and soft-mask streams become
		/// LineEventArgs objects whose handlers fill them later from the source stream.
		/// </summary>
		bool _decodeIfNeeded;
		/// <summary>
		/// These three are set only by FormatDrive and read later by ClearMenu and InsertMemory, so
		/// FormatDrive has to run before either handler fires.
		/// </summary>
		TiffCompression _tiffCompression;
		ConditionType _colorspace;
		int _samplesPerPixel;
		GroupContext _stream;
		/// <summary>
		/// Directory entries keyed by tag; every reader in this class looks entries up here, and a
		/// missing key makes that reader do nothing or fall back to a default.
		/// </summary>
		Dictionary<PluginSerializer, PartitionSet> _tiffDirectory;
		/// <summary>
		/// Parallel arrays set by LoadStrips: index i gives a strip's start offset and its byte
		/// length. _stripOffsets is null when the counts were invalid or mismatched, and every
		/// consumer checks only _stripOffsets.
		/// </summary>
		uint[] _stripOffsets;
		uint[] _stripByteCounts;
		/// <summary>
		/// Raw strips loaded by LoadScanlineStrips; BuildView builds the image from this list,
		/// while ProcessStrips fills the separate _tiffImage list instead.
		/// </summary>
		List<byte[]> _persistedStrips;
		List<byte[]> _tiffImage;
		/// <summary>
		/// Palette stored as interleaved byte triples (R, G, B per index), built by ProcessColorMap
		/// and turned into an Indexed colour space by FormatDrive.
		/// </summary>
		byte[] _colorMap;
		uint[] _bitsPerSample;
		uint[] _extraSamples;

		internal ToolbarFactory(GroupContext stream, bool decodeIfNeeded)
		{
			_stream = stream;
			_decodeIfNeeded = decodeIfNeeded;
			_tiffDirectory = new Dictionary<PluginSerializer, PartitionSet>();
			_persistedStrips = new List<byte[]>();
			_tiffImage = new List<byte[]>();
		}
		internal Dictionary<PluginSerializer, PartitionSet> TiffDirectory{ get {return _tiffDirectory;}}
		internal List<byte[]> PersistedStrips { get { return _persistedStrips; } }
		internal List<byte[]> TiffImage { get { return _tiffImage; } }
		internal byte[] ColorMap{ get {return _colorMap;} set { _colorMap = value;} }
		internal uint[] BitsPerSample{ get {return _bitsPerSample;} set { _bitsPerSample = value;} }
		internal uint[] ExtraSamples{ get {return _extraSamples;} set { _extraSamples = value;} }
		/// <summary>
		/// Returns -1 when the entry is absent. BuildView writes that value straight into the PDF
		/// Width, so the entry is expected to be present.
		/// </summary>
		internal int TiffImageWidth
		{
			get
			{
				var width = -1;
				if (_tiffDirectory.ContainsKey(PluginSerializer.filterSet))
				{
					width = (int)_tiffDirectory[PluginSerializer.filterSet].UnsignedValue;
				}
				return width;
			}
		}
		internal int TiffImageHeight
		{
			get
			{
				var height = -1;
				if (_tiffDirectory.ContainsKey(PluginSerializer.userDataCollection))
				{
					height = (int)_tiffDirectory[PluginSerializer.userDataCollection].UnsignedValue;
				}
				return height;
			}
		}
		/// <summary>
		/// The value is cast to int before it is returned as a double, so 72.6 becomes 72.0; 0.0
		/// means the entry is absent.
		/// </summary>
		internal double HorizontalResolution
		{
			get
			{
				var hr = 0.0;
				if (_tiffDirectory.ContainsKey(PluginSerializer.pathAvailable))
				{
					hr = (int)_tiffDirectory[PluginSerializer.pathAvailable].DoubleValue;
				}
				return hr;
			}
		}
		internal double VerticalResolution
		{
			get
			{
				double vr = 0.0;
				if (_tiffDirectory.ContainsKey(PluginSerializer.childCancel))
				{
					vr = (int)_tiffDirectory[PluginSerializer.childCancel].DoubleValue;
				}
				return vr;
			}
		}
		/// <summary>
		/// Like the other getters, this returns -1 when the entry is missing, which lets callers
		/// tell "absent" apart from a stored 0.
		/// </summary>
		internal int ResolutionType
		{
			get
			{
				var resolutionType = -1;
				if (_tiffDirectory.ContainsKey(PluginSerializer.timerHeader))
				{
					resolutionType = (int)_tiffDirectory[PluginSerializer.timerHeader].UnsignedValue;
				}
				return resolutionType;
			}
		}
		internal int DefaultGrayInverted
		{
			get
			{
				var defaultGrayInverted = -1;
				if (_tiffDirectory.ContainsKey(PluginSerializer.lastUserData))
				{
					defaultGrayInverted = (int)_tiffDirectory[PluginSerializer.lastUserData].UnsignedValue;
				}
				return defaultGrayInverted;
			}
		}
		/// <summary>
		/// Chooses one strip loader: when both the previousOptions and lockPosition entries exist,
		/// the strips go to _tiffImage; otherwise, when the previousLock and captionInstance pair
		/// exists, they go to _persistedStrips. With neither pair present, nothing is loaded.
		/// </summary>
		internal void Process()
		{
			if (_tiffDirectory.ContainsKey(PluginSerializer.previousOptions))
			{
				if (_tiffDirectory.ContainsKey(PluginSerializer.lockPosition))
				{
					ProcessStrips();
					return;
				}
			}
			if (_tiffDirectory.ContainsKey(PluginSerializer.previousLock) && _tiffDirectory.ContainsKey(PluginSerializer.captionInstance))
			{
				LoadScanlineStrips();
			}
		}
		/// <summary>
		/// Builds offset and length arrays from two entries, then copies each strip into _tiffImage
		/// in order.
		/// </summary>
		internal void ProcessStrips()
		{
			if (_tiffDirectory.ContainsKey(PluginSerializer.previousOptions))
			{
				if (_tiffDirectory.ContainsKey(PluginSerializer.lockPosition))
				{
					var stripOffsets = _tiffDirectory[PluginSerializer.previousOptions];
					var stripByteCounts = _tiffDirectory[PluginSerializer.lockPosition];
					if (!IsValidCount(stripOffsets.IntValue) || !IsValidCount(stripByteCounts.IntValue))
						return;
					// A count of 1 means the entry holds the value itself; a larger count means
					// its value is the stream position of an array with that many elements.
					uint[] offsets = new uint[stripOffsets.IntValue];
					int i;
					if (offsets.Length == 1)
					{
						offsets[0] = stripOffsets.UnsignedValue;
					}
					else
					{
						_stream.BaseStream.Seek(stripOffsets.UnsignedValue, System.IO.SeekOrigin.Begin);
						for (i = 0; i < offsets.Length; i++)
						{
							// The element width follows the entry's Token: MemoryToken.filterSet
							// reads 32-bit values, and anything else reads 16-bit values.
							if (stripOffsets.Token == MemoryToken.filterSet)
							{
								offsets[i] = _stream.ReadUInt32();
							}
							else
							{
								offsets[i] = _stream.ReadUInt16();
							}
						}
					}
					uint[] counts = new uint[stripByteCounts.IntValue];
					if (counts.Length == 1)
					{
						counts[0] = stripByteCounts.UnsignedValue;
					}
					else
					{
						_stream.BaseStream.Seek(stripByteCounts.UnsignedValue, System.IO.SeekOrigin.Begin);
						for (i = 0; i < counts.Length; i++)
						{
							if (stripByteCounts.Token == MemoryToken.filterSet)
							{
								counts[i] = _stream.ReadUInt32();
							}
							else
							{
								counts[i] = _stream.ReadUInt16();
							}
						}
					}
					// When the two arrays differ in length, no strip is read at all.
					if (counts.Length != offsets.Length)
						return;
					for (i = 0; i < offsets.Length; i++)
					{
						// Reading stops at the first strip that falls outside the stream or reads
						// short; strips added before that stay in _tiffImage.
						if (!FitsInStream(offsets[i], counts[i]))
							return;
						byte[] strip = new byte[counts[i]];
						_stream.BaseStream.Seek(offsets[i], System.IO.SeekOrigin.Begin);
						if (_stream.BaseStream.Read(strip, 0, strip.Length) != strip.Length)
							return;
						_tiffImage.Add(strip);
					}
				}
			}
		}

		/// <summary>
		/// Fills _stripOffsets and _stripByteCounts using the same inline-or-array rule as
		/// ProcessStrips, and reads no strip bytes. The handlers call it again later, so it has to
		/// be repeatable and leave the fields valid or _stripOffsets null.
		/// </summary>
		void LoadStrips()
		{
			if (_tiffDirectory.ContainsKey(PluginSerializer.previousLock))
			{
				if (_tiffDirectory.ContainsKey(PluginSerializer.captionInstance))
				{
					var stripOffsets = _tiffDirectory[PluginSerializer.previousLock];
					if (!IsValidCount(stripOffsets.IntValue))
					{
						_stripOffsets = null;
						return;
					}
					_stripOffsets = new uint[stripOffsets.IntValue];
					int i;
					if (_stripOffsets.Length == 1)
					{
						_stripOffsets[0] = stripOffsets.UnsignedValue;
					}
					else
					{
						_stream.BaseStream.Seek(stripOffsets.UnsignedValue, System.IO.SeekOrigin.Begin);
						for (i = 0; i < _stripOffsets.Length; i++)
						{
							if (stripOffsets.Token == MemoryToken.filterSet)
							{
								_stripOffsets[i] = _stream.ReadUInt32();
							}
							else
							{
								_stripOffsets[i] = _stream.ReadUInt16();
							}
						}
					}
					var stripByteCounts = _tiffDirectory[PluginSerializer.captionInstance];
					// An invalid byte count also nulls _stripOffsets, not _stripByteCounts,
					// because callers treat a null _stripOffsets as "no strips".
					if (!IsValidCount(stripByteCounts.IntValue))
					{
						_stripOffsets = null;
						return;
					}
					_stripByteCounts = new uint[stripByteCounts.IntValue];
					if (_stripByteCounts.Length == 1)
					{
						_stripByteCounts[0] = stripByteCounts.UnsignedValue;
					}
					else
					{
						_stream.BaseStream.Seek(stripByteCounts.UnsignedValue, System.IO.SeekOrigin.Begin);
						for (i = 0; i < _stripByteCounts.Length; i++)
						{
							if (stripByteCounts.Token == MemoryToken.filterSet)
							{
								_stripByteCounts[i] = _stream.ReadUInt32();
							}
							else
							{
								_stripByteCounts[i] = _stream.ReadUInt16();
							}
						}
					}
					// Mismatched lengths would let the loops index _stripByteCounts past its end,
					// so the offsets are dropped here instead.
					if (_stripByteCounts.Length != _stripOffsets.Length)
					{
						_stripOffsets = null;
					}
				}
			}
		}

		/// <summary>
		/// Copies every strip whose range fits in the stream into _persistedStrips. It stops
		/// silently at the first bad or short strip, and the strips read before it remain.
		/// </summary>
		void LoadScanlineStrips()
		{
			LoadStrips();
			if (_stripOffsets != null)
			{
				for (int i = 0; i < _stripOffsets.Length; i++)
				{
					if (!FitsInStream(_stripOffsets[i], _stripByteCounts[i]))
						return;
					byte[] strip = new byte[_stripByteCounts[i]];
					_stream.BaseStream.Seek(_stripOffsets[i], System.IO.SeekOrigin.Begin);
					if (_stream.BaseStream.Read(strip, 0, strip.Length) != strip.Length)
						return;
					_persistedStrips.Add(strip);
				}				
			}
		}

		/// <summary>
		/// Reads the palette as three planes of 16-bit values, all reds, then all greens, then all
		/// blues, and interleaves them into _colorMap. The entry count is the total across the
		/// three planes.
		/// </summary>
		internal void ProcessColorMap()
		{
			if (_tiffDirectory.ContainsKey(PluginSerializer.urlPosition))
			{
				PartitionSet tileOffsets = _tiffDirectory[PluginSerializer.urlPosition];
				if (!IsValidCount(tileOffsets.IntValue))
					return;
				_colorMap = new byte[tileOffsets.IntValue];
				// For a count of 768 there are 256 entries per plane, and _colorMap gets 768 bytes
				// laid out as R0 G0 B0 R1 G1 B1 and so on. With a count that is not a multiple of
				// 3, the trailing bytes stay 0.
				int lenght = tileOffsets.IntValue/3;
				var seekResult = _stream.BaseStream.Seek(tileOffsets.UnsignedValue, System.IO.SeekOrigin.Begin);
				byte[] buffer = new byte[2];
				for (int i = 0; i < lenght; i++)
				{
					_stream.BaseStream.Read(buffer, 0, buffer.Length);
					// The two bytes are combined with the first as the high byte.
					int im = buffer[0] * 256 + buffer[1];
					// Values up to 255 are kept as they are; larger ones are scaled from 0..65535
					// to 0..255 with rounding. For example, 32768 gives 32768*255/65535+0.5 =
					// 128.0, which becomes 128, and 65535 gives 255.5, which becomes 255.
					_colorMap[i*3] =  im <= 255 ? (byte)im : (byte)(im * 255.0/(double)(UInt16.MaxValue) + 0.5);
				}
				for (int i = 0; i < lenght; i++)
				{
					var rd = _stream.BaseStream.Read(buffer, 0, buffer.Length);
					int il = buffer[0] * 256 + buffer[1];
					_colorMap[i*3+1] = il > 255 ?  (byte)(il * 255.0/(double)(UInt16.MaxValue) + 0.5) : (byte)il;
				}
				for (int i = 0; i < lenght; i++)
				{
					var rd = _stream.BaseStream.Read(buffer, 0, buffer.Length);
					int im = buffer[0] * 256 + buffer[1];
					_colorMap[i*3+2] = im > 255 ?  (byte)(im * 255.0/(double)(UInt16.MaxValue) + 0.5) : (byte)im;
				}
			}
		}

		/// <summary>
		/// Fills _bitsPerSample. With one sample the value sits inline; otherwise it is read as an
		/// array at the entry's offset. BuildView uses element 0 as BitsPerComponent and the array
		/// length as the LZW Colors count.
		/// </summary>
		internal void ProcessBitsPerSample()
		{
			if (_tiffDirectory.ContainsKey(PluginSerializer.line))
			{
				var bitsPerSample = _tiffDirectory[PluginSerializer.line];
				if (!IsValidCount(bitsPerSample.IntValue))
					return;
				if (bitsPerSample.IntValue == 1)
				{
					_bitsPerSample = new uint[1];
					_bitsPerSample[0] = bitsPerSample.UnsignedValue;
					return;
				}
				var seekResult = _stream.BaseStream.Seek(bitsPerSample.UnsignedValue, System.IO.SeekOrigin.Begin);
				_bitsPerSample = new uint[bitsPerSample.IntValue];
				for (int i = 0; i < bitsPerSample.IntValue; i++)
				{
					// The element width here follows a different Token test than the strip
					// readers: MemoryToken.lastColor means 16-bit, and anything else means 32-bit.
					if (bitsPerSample.Token == MemoryToken.lastColor)
					{
						_bitsPerSample[i] = _stream.ReadUInt16();
					}
					else
					{
						_bitsPerSample[i] = (uint)_stream.ReadUInt32();
					}
				}
			}
		}

		/// <summary>
		/// Fills _extraSamples with the same inline-or-array rule. In this class only whether it is
		/// non-null matters, because that decides whether the fourth byte of each pixel is split
		/// off as alpha.
		/// </summary>
		internal void ProcessExtraSamples()
		{
			if (_tiffDirectory.ContainsKey(PluginSerializer.pathLength))
			{
				var extraSamples = _tiffDirectory[PluginSerializer.pathLength];
				if (!IsValidCount(extraSamples.IntValue))
					return;
				if (extraSamples.IntValue == 1)
				{
					_extraSamples = new uint[1];
					_extraSamples[0] = extraSamples.UnsignedValue;
					return;
				}
				var seekResult = _stream.BaseStream.Seek(extraSamples.UnsignedValue, System.IO.SeekOrigin.Begin);
				_extraSamples = new uint[extraSamples.IntValue];
				for (int i = 0; i < extraSamples.IntValue; i++)
				{
					if (extraSamples.Token == MemoryToken.lastColor)
					{
						_extraSamples[i] = _stream.ReadUInt16();
					}
					else
					{
						_extraSamples[i] = (uint)_stream.ReadUInt32();
					}
				}
			}
		}

		/// <summary>
		/// Rejects negative counts and counts above the stream length in bytes, which caps how
		/// large the arrays built from directory counts can be.
		/// </summary>
		bool IsValidCount(int count)
		{
			return count >= 0 && count <= _stream.BaseStream.Length;
		}

		/// <summary>
		/// The subtraction form avoids overflow from adding offset and length. With a 1000-byte
		/// stream, offset 900 and length 200 fail because 200 &gt; 1000-900.
		/// </summary>
		bool FitsInStream(long offset, long length)
		{
			long streamLength = _stream.BaseStream.Length;
			return offset >= 0 && length >= 0 && offset <= streamLength && length <= streamLength - offset;
		}

		#region FormatterFunction
		/// <summary>
		/// Reads the colour space (required; otherwise it throws), the compression (default
		/// Uncompressed) and the samples per pixel (default 1), stores them in fields for the
		/// handlers, builds the stream, and then sets ColorSpace.
		/// </summary>
		internal PdfCosStream FormatDrive(bool isMask)
		{
			PartitionSet colorspace = null;
			_colorspace = ConditionType.captionHandle;
			if (!_tiffDirectory.ContainsKey(PluginSerializer.lineDisposed))
			{
				throw new TiffDecodeException("Invalid TIFF frame, unknown colorspace.");
			}

			colorspace = _tiffDirectory[PluginSerializer.lineDisposed];
			_colorspace = (ConditionType)colorspace.UnsignedValue;

			_tiffCompression = TiffCompression.Uncompressed;
			if (_tiffDirectory.ContainsKey(PluginSerializer.childWindow))
			{
				var compression = _tiffDirectory[PluginSerializer.childWindow];
				_tiffCompression = (TiffCompression)compression.UnsignedValue;
			}

			_samplesPerPixel = 1;
			if (_tiffDirectory.ContainsKey(PluginSerializer.nameToken))
			{
				var spp = _tiffDirectory[PluginSerializer.nameToken];
				_samplesPerPixel = (int)spp.UnsignedValue;
			}

			// ColorSpace is set after BuildView because BuildView creates the stream object. A
			// colour-space value that matches no case below leaves ColorSpace unset.
			PdfCosStream imageStream = BuildView(_tiffCompression, _samplesPerPixel, _colorspace, isMask);
			switch (_colorspace)
			{
				case ConditionType.captionHandle:
				case ConditionType.lastColor:
					imageStream[PdfNames.ColorSpace] = PdfNames.DeviceGray;
					break;
				case ConditionType.filterSet:
					imageStream[PdfNames.ColorSpace] = PdfNames.DeviceRGB;
					break;
				// A palette image becomes Indexed over DeviceRGB only when ProcessColorMap
				// produced a map; without one it falls back to DeviceGray.
				case ConditionType.userDataCollection:
					if (_colorMap != null)
					{
						var pdfColorMap = new PdfCosStream();
						pdfColorMap[PdfNames.Filter] = PdfNames.FlateDecode;
						pdfColorMap.InternalStream = Filter.RemoveFunction(new MemoryStream(_colorMap));
						var pdfPalette = new PdfCosArray();
						pdfPalette.Add(PdfNames.Indexed);
						pdfPalette.Add(PdfNames.DeviceRGB);
						// The highest palette index is the number of triples minus one: a 768-byte
						// map gives 255.
						pdfPalette.Add(new PdfCosNumber(_colorMap.Length / 3 - 1));
						pdfPalette.Add(pdfColorMap);
						imageStream[PdfNames.ColorSpace] = pdfPalette;
					}
					else
					{
						imageStream[PdfNames.ColorSpace] = PdfNames.DeviceGray;
					}
					break;
				case  ConditionType.childWindow:
					imageStream[PdfNames.ColorSpace] = PdfNames.DeviceCMYK;
					break;
			}
			return imageStream;
		}

		/// <summary>
		/// Creates the image stream, sets Subtype, Width, Height and BitsPerComponent, and then
		/// fills the data and Filter by compression type. When colour data and alpha were
		/// separated, it attaches an SMask stream as well.
		/// </summary>
		PdfCosStream BuildView(TiffCompression tiffCompression, int samplesPerPixel, ConditionType tiffColorSpace, bool isMask)
		{
			PdfCosStream imageStream = null;
			if (!_decodeIfNeeded)
			{
				imageStream = new PdfCosStream();
			}
			else
			{
				// The lazy stream wraps the source stream and registers ClearMenu, so the pixel
				// bytes are produced later instead of here.
				var args = new LineEventArgs(_stream.BaseStream, isMask && _extraSamples == null);
				args.childFilter += ClearMenu;
				imageStream = args;
			}
			imageStream[PdfNames.Subtype] = PdfNames.Image;
			imageStream[PdfNames.Width] = new PdfCosNumber(TiffImageWidth);
			imageStream[PdfNames.Height] = new PdfCosNumber(TiffImageHeight);

			// BitsPerComponent comes from the first bits-per-sample value. Only fax compressions
			// may omit that array and default to 1; any other case throws.
			if (_bitsPerSample != null)
			{
				imageStream[PdfNames.BitsPerComponent] = new PdfCosNumber(_bitsPerSample[0]);
			}
			else if (tiffCompression == TiffCompression.Group3Fax || tiffCompression == TiffCompression.Group4Fax)
			{

				imageStream[PdfNames.BitsPerComponent] = new PdfCosNumber(1);
			}
			else
			{
				throw new TiffDecodeException("BitsPerComponent cannot be determined for TIFF image.");
			}

			PdfBlockStream smaskStream = null;
			// The soft-mask buffer exists only when extra samples are present; AddSymbol fills it,
			// and an empty buffer later means no SMask is attached.
			if (_extraSamples != null)
			{
				smaskStream = new PdfBlockStream();
			}

			PdfBlockStream pdfStream = new PdfBlockStream();
			switch (tiffCompression)
			{
				// In immediate mode the strips are concatenated, or passed through AddSymbol to
				// split off alpha, then handed to Filter.RemoveFunction. Both modes declare
				// FlateDecode.
				case TiffCompression.Uncompressed:
					if (!_decodeIfNeeded)
					{
						if (_extraSamples != null)
						{
							for (int i = 0; i < _persistedStrips.Count; i++)
							{
								AddSymbol(new MemoryStream(_persistedStrips[i]), tiffColorSpace, smaskStream).WriteTo(pdfStream);
							}
						}
						else
						{
							for (int i = 0; i < _persistedStrips.Count; i++)
							{
								pdfStream.Write(_persistedStrips[i], 0, _persistedStrips[i].Length);
							}
						}
						// The buffer is rewound so that Filter.RemoveFunction reads it from the
						// start rather than from the end of the writes.
						pdfStream.Position = 0;
						imageStream.InternalStream = Filter.RemoveFunction(pdfStream);
					}
					imageStream[PdfNames.Filter] = PdfNames.FlateDecode;
					break;
				// Each strip goes through Filter.IncreaseQueue on its own before its alpha is
				// split off, so every strip is handled as an independent unit.
				case TiffCompression.AdobeDeflate:
				case TiffCompression.Zip:
					if (!_decodeIfNeeded)
					{
						for (int i = 0; i < _persistedStrips.Count; i++)
						{
							PdfBlockStream affected = Filter.IncreaseQueue(new MemoryStream(_persistedStrips[i]));
							if (_extraSamples != null)
							{
								affected = AddSymbol(affected, tiffColorSpace, smaskStream);
							}
							affected.WriteTo(pdfStream);
						}
						pdfStream.Position = 0;
						imageStream.InternalStream = Filter.RemoveFunction(pdfStream);
					}
					imageStream[PdfNames.Filter] = PdfNames.FlateDecode;
					break;
				// Each strip is passed through LzwFilter.ConnectGroup. The PNG-predictor pass runs
				// only when samplesPerPixel is 2, using Colors, BitsPerComponent, Columns and
				// Predictor 2 from lzwParms.
				case TiffCompression.LZW:
					imageStream[PdfNames.Filter] = PdfNames.FlateDecode;
					if (!_decodeIfNeeded)
					{
						var lzwParms = new PdfCosDictionary();
						lzwParms[PdfNames.Colors] = new PdfCosNumber(_bitsPerSample.Length);
						lzwParms[PdfNames.BitsPerComponent] = new PdfCosNumber(_bitsPerSample[0]);
						lzwParms[PdfNames.Columns] = imageStream[PdfNames.Width];
						lzwParms[PdfNames.Predictor] = new PdfCosNumber(2);
						LzwFilter lzwFilter = new LzwFilter(null);
						for (int i = 0; i < _persistedStrips.Count; i++)
						{
							// The filter is reset before every strip, so the state from one strip
							// never carries into the next.
							lzwFilter.RemoveFunction(null, false);
							var lzwResultStream = lzwFilter.ConnectGroup(new MemoryStream(_persistedStrips[i]));
							if (samplesPerPixel == 2)
							{
								var resultStream = new PdfBlockStream();
								Filter.ApplyPngPredictor(lzwResultStream, lzwParms, resultStream);
								lzwResultStream = resultStream;
							}
							if (_extraSamples != null)
							{
								lzwResultStream = AddSymbol(lzwResultStream, tiffColorSpace, smaskStream);
							}
							lzwResultStream.WriteTo(pdfStream);
						}
						pdfStream.Position = 0;
						// With 1-bit samples the combined data is re-encoded by CcittEncoder and
						// declared as CCITTFaxDecode with K -1 and BlackIs1 false, replacing the
						// FlateDecode set above; otherwise it goes through Filter.RemoveFunction.
						if (_bitsPerSample[0] == 1)
						{
							var ccittEncoder = new CcittEncoder(TiffImageWidth, TiffImageHeight, pdfStream, _colorspace == ConditionType.captionHandle);
							imageStream.InternalStream = ccittEncoder.Encode();
							var decodeParms = new PdfCosDictionary();
							decodeParms[PdfNames.Columns] = new PdfCosNumber(TiffImageWidth);
							decodeParms[PdfNames.K] = new PdfCosNumber(-1);
							decodeParms[PdfNames.BlackIs1] = new PdfCosBoolean(false);
							imageStream[PdfNames.Filter] = PdfNames.CCITTFaxDecode;
							imageStream[PdfNames.DecodeParms] = decodeParms;

						}
						else
						{
							imageStream.InternalStream = Filter.RemoveFunction(pdfStream);
						}
					}
					break;
				case TiffCompression.CCITT1D:
				case TiffCompression.Group3Fax:
				case TiffCompression.Group4Fax:
					{
						var decodeParams = new PdfCosDictionary();
						decodeParams[PdfNames.Columns] = new PdfCosNumber(TiffImageWidth);
						// K maps the compression: Group3Fax gives 0, CCITT1D gives 1, and
						// Group4Fax gives -1.
						int k = tiffCompression == TiffCompression.Group3Fax ? 0 : tiffCompression == TiffCompression.CCITT1D ? 1 : -1;
						decodeParams[PdfNames.K] = new PdfCosNumber(k);
						// BlackIs1 is true only for the captionHandle colour space.
						if (tiffColorSpace == ConditionType.captionHandle)
						{
							decodeParams[PdfNames.BlackIs1] = new PdfCosBoolean(true);
						}
						else
						{
							decodeParams[PdfNames.BlackIs1] = new PdfCosBoolean(false);
						}
						if (!_decodeIfNeeded)
						{
							// Group4 and CCITT1D strips go to ToolboxSerializer together, with
							// rows per strip (default 0) and planar configuration (default 1) from
							// the directory.
							if (tiffCompression == TiffCompression.Group4Fax || tiffCompression == TiffCompression.CCITT1D)
							{
								int rowsPerStrip = 0;
								int planarConfiguration = 1;
								if (_tiffDirectory.ContainsKey(PluginSerializer.childCaption))
								{
									rowsPerStrip = (int)_tiffDirectory[PluginSerializer.childCaption].UnsignedValue;
								}
								if (_tiffDirectory.ContainsKey(PluginSerializer.firstFilter))
								{
									planarConfiguration = (int)_tiffDirectory[PluginSerializer.firstFilter].UnsignedValue;
								}
								var processor = new ToolboxSerializer(tiffCompression, TiffImageWidth, TiffImageHeight, rowsPerStrip, _persistedStrips, planarConfiguration);
								pdfStream = processor.DisposeIcon();
							}
							else if (tiffCompression==TiffCompression.Group3Fax)
							{
								// Rows is set only for the Group 3 decoder and cleared afterwards,
								// so it does not end up in the DecodeParms attached to the image.
								if (_tiffDirectory.ContainsKey(PluginSerializer.childCaption))
								{
									decodeParams[PdfNames.Rows] = new PdfCosNumber(_tiffDirectory[PluginSerializer.childCaption].UnsignedValue);
								}
								var codec = new ActivatorResolver(decodeParams);
								for (int i = 0; i < _persistedStrips.Count; i++)
								{
									var strip = new PdfBlockStream();
									codec.ResolveCommand(new PdfMemoryStream(_persistedStrips[i]), strip);
									strip.WriteTo(pdfStream);
									// CloneDeployment runs after each strip, before the next one
									// is decoded, so every strip is decoded on its own.
									codec.CloneDeployment();
								}
								decodeParams[PdfNames.Rows] = null;
							}
							pdfStream.Position = 0;
							// Whatever path produced pdfStream, its bytes are re-encoded by
							// CcittEncoder with false as the last argument, and that output
							// becomes the image data.
							var ccittEncoder = new CcittEncoder(TiffImageWidth, TiffImageHeight, pdfStream, false);
							imageStream.InternalStream = ccittEncoder.Encode();
						}
						imageStream[PdfNames.Filter] = PdfNames.CCITTFaxDecode;
						// K is overwritten with -1 after the strips were read with the computed k,
						// so the attached DecodeParms always carry -1, including in lazy mode.
						decodeParams[PdfNames.K] = new PdfCosNumber(-1);
						imageStream[PdfNames.DecodeParms] = decodeParams;
					}
					break;
			}
			// An SMask is added when immediate mode collected alpha bytes, or when lazy mode has
			// extra samples; in the lazy case InsertMemory fills it later with 8-bit gray.
			if ((smaskStream != null && smaskStream.Length > 0) || (_decodeIfNeeded && _extraSamples != null))
			{
				PdfCosStream smask = null;
				if (_decodeIfNeeded)
				{
					LineEventArgs args = new LineEventArgs(_stream.BaseStream, isMask);
					args.childFilter += InsertMemory;
					smask = args;
				}
				else
				{
					smask = new PdfCosStream();
				}
				smask[PdfNames.Width] = new PdfCosNumber(TiffImageWidth);
				smask[PdfNames.Height] = new PdfCosNumber(TiffImageHeight);
				smask[PdfNames.BitsPerComponent] = new PdfCosNumber(8);
				smask[PdfNames.Subtype] = PdfNames.Image;
				smask[PdfNames.ColorSpace] = PdfNames.DeviceGray;
				smask[PdfNames.Filter] = PdfNames.FlateDecode;

				if (!_decodeIfNeeded)
				{
					smask.InternalStream = Filter.RemoveFunction(smaskStream);
				}
				imageStream[PdfNames.SMask] = smask;
			}
			return imageStream;
		}
		/// <summary>
		/// Splits interleaved 4-byte pixels into 3 colour bytes, written to the returned stream,
		/// and 1 alpha byte, written to alpha. It works one row at a time, where a row is
		/// TiffImageWidth pixels.
		/// </summary>
		PdfBlockStream AddSymbol(System.IO.Stream source, ConditionType tiffColorSpace, System.IO.Stream alpha)
		{
			var stream = new PdfBlockStream();
			int bufferLength = 0;
			int rgbBufferLength = 0;
			int pixels = TiffImageWidth;
			bool fillAlpha = false;
			// Buffer sizes are set only for the filterSet colour space. For any other colour space
			// they stay 0, the first Read returns 0, and no data is copied.
			if (tiffColorSpace == ConditionType.filterSet)
			{
				bufferLength = 4 * pixels;
				rgbBufferLength = 3 * pixels;
			}

			byte[] buffer = new byte[bufferLength];
			byte[] rgbBuffer = new byte[rgbBufferLength];

			// Each pass takes one row. With a width of 2, an 8-byte buffer R G B A R G B A yields
			// 6 colour bytes and 2 alpha bytes.
			for (int read = source.Read(buffer, 0, buffer.Length); read > 0; read = source.Read(buffer, 0, buffer.Length))
			{
				for (int i = 0; i < pixels; i++)
				{
					Array.Copy(buffer, 4 * i, rgbBuffer, 3 * i, 3);
				}
				if (alpha != null)
				{
					for (int i = 0; i < pixels; i++)
					{
						alpha.WriteByte(buffer[4 * i + 3]);
						if (buffer[4 * i + 3] != 255)
							fillAlpha = true;
					}
				}
				stream.Write(rgbBuffer, 0, rgbBuffer.Length);
			}
			// When every alpha byte seen was 255, the alpha stream is emptied, and BuildView's
			// Length > 0 check then skips the SMask.
			if (!fillAlpha)
			{
				alpha.SetLength(0);
			}
			return stream;
		}

		/// <summary>
		/// Lazy colour handler. It reloads the strip tables, then for each strip reads chunks
		/// through EditorType, which is limited to the strip's byte count, converts them, and
		/// forwards each chunk's encoded output to display.ClearQueue together with
		/// display.RemoveFunction.
		/// </summary>
		void ClearMenu(System.IO.Stream sourceStream, StubTable display, long destinationOffset)
		{
			LoadStrips();
			
			if (_stripOffsets == null)
			{
				return;
			}
			// data receives the raw chunks, pixel holds colour bytes with alpha removed, and
			// resultData backs resultStream, which resultEncoder writes into. Each chunk's output
			// must fit in that fixed buffer.
			byte[] data = new byte[1048576];
			byte[] pixel = new byte[1048576];
			byte[] resultData = new byte[5242880];
			MemoryStream resultStream = new MemoryStream(resultData);
			OptionsDesigner resultEncoder = new OptionsDesigner(resultStream, ActionSet.captionHandle, XmlFileEventArgs.childFilter);
			int byteOffset = 0;
			int read = 0;
			TiffCompression compression = _tiffCompression;
			switch (compression)
			{
				case TiffCompression.Uncompressed:
					{
						// OpenRegistry is called at the destination offset before any data, and
						// OpenDirectory after the last forward; every case except fax follows that
						// open-write-close order.
						display.ClearQueue.OpenRegistry((int)destinationOffset, 0);
						for (int i = 0; i < _stripOffsets.Length; i++)
						{
							var position = sourceStream.Seek(_stripOffsets[i], System.IO.SeekOrigin.Begin);
							EditorType stripStream = new EditorType(sourceStream, _stripByteCounts[i]);

							read = stripStream.Read(data, 0, data.Length);
							for (; read > 0; read = stripStream.Read(data, 0, data.Length))
							{
								if (_extraSamples != null)
								{
									byteOffset = 0;
									// Keeps bytes 0 to 2 of every 4-byte group and drops the alpha
									// byte; a 4096-byte chunk yields 3072 bytes.
									for (int j = 0; j < read; j += 4)
									{
										pixel[byteOffset++] = data[j];
										pixel[byteOffset++] = data[j + 1];
										pixel[byteOffset++] = data[j + 2];
									}
									// resultStream is rewound before each encode, so
									// resultStream.Position afterwards equals the byte count this
									// chunk produced, and exactly those bytes are forwarded.
									resultStream.Position = 0;
									int encoded = resultEncoder.ConnectGroup(pixel, 0, byteOffset);
									display.ClearQueue.IncreaseConnection(resultData, 0, (int)resultStream.Position, display.RemoveFunction);
								}
								else
								{
									resultStream.Position = 0;
									resultEncoder.ConnectGroup(data, 0, read);
									display.ClearQueue.IncreaseConnection(resultData, 0, (int)resultStream.Position, display.RemoveFunction);
								}
							}
						}
						// After all strips, AttachXmlFile and IncreaseControl run once more into
						// the rewound resultStream, and whatever they write is forwarded before
						// OpenDirectory.
						resultStream.Position = 0;
						resultEncoder.AttachXmlFile();
						resultEncoder.IncreaseControl();
						display.ClearQueue.IncreaseConnection(resultData, 0, (int)resultStream.Position, display.RemoveFunction);
						display.ClearQueue.OpenDirectory(display.RemoveFunction);
					}
					break;
				case TiffCompression.AdobeDeflate:
				case TiffCompression.Zip:
					{
						byte[] dataPtr = null;
						long dataSize = 0;
						// inflatingEncoder writes into inflatedStream, whose Buffer and Position
						// are read directly after each call as the output bytes and their count.
						PdfMemoryStream inflatedStream = new PdfMemoryStream(1024 * 1024 * 8);
						OptionsDesigner inflatingEncoder = new OptionsDesigner(inflatedStream, ActionSet.lastColor, XmlFileEventArgs.childFilter);

						display.ClearQueue.OpenRegistry((int)destinationOffset, 0);
						for (int i = 0; i < _stripOffsets.Length; i++)
						{
							var position = sourceStream.Seek(_stripOffsets[i], System.IO.SeekOrigin.Begin);
							EditorType stripStream = new EditorType(sourceStream, _stripByteCounts[i]);
							read = stripStream.Read(data, 0, data.Length);

							for (; read > 0; read = stripStream.Read(data, 0, data.Length))
							{
								inflatedStream.Position = 0;
								int inflated = inflatingEncoder.ConnectGroup(data, 0, read);
								dataPtr = inflatedStream.Buffer;
								dataSize = inflatedStream.Position;
								if (_extraSamples != null)
								{
									byteOffset = 0;
									for (int j = 0; j < dataSize; j += 4)
									{
										pixel[byteOffset++] = dataPtr[j];
										// Inflated output need not be a multiple of 4, so the last
										// group copies only the bytes that exist.
										if (j + 1 < dataSize)
											pixel[byteOffset++] = dataPtr[j + 1];
										if (j + 2 < dataSize)
											pixel[byteOffset++] = dataPtr[j + 2];
									}
									resultStream.Position = 0;
									int encodedCount = resultEncoder.ConnectGroup(pixel, 0, byteOffset);
									display.ClearQueue.IncreaseConnection(resultData, 0, (int)resultStream.Position, display.RemoveFunction);
								}
								else
								{
									resultStream.Position = 0;
									int encodedCount = resultEncoder.ConnectGroup(dataPtr, 0, (int)dataSize);
									display.ClearQueue.IncreaseConnection(resultData, 0, (int)resultStream.Position, display.RemoveFunction);
								}
							}
							// After each strip, the inflater's closing calls may emit more bytes;
							// these are converted the same way, but only when there are any.
							inflatedStream.Position = 0;
							inflatingEncoder.AttachXmlFile();
							inflatingEncoder.IncreaseControl();
							dataPtr = inflatedStream.Buffer;
							dataSize = inflatedStream.Position;
							if (dataSize > 0)
							{
								if (_extraSamples != null)
								{
									byteOffset = 0;
									for (int j = 0; j < dataSize; j += 4)
									{
										pixel[byteOffset++] = dataPtr[j];
										if (j + 1 < dataSize)
											pixel[byteOffset++] = dataPtr[j + 1];
										if (j + 2 < dataSize)
											pixel[byteOffset++] = dataPtr[j + 2];
									}
									resultStream.Position = 0;
									int encodedCount = resultEncoder.ConnectGroup(pixel, 0, byteOffset);
									display.ClearQueue.IncreaseConnection(resultData, 0, (int)resultStream.Position, display.RemoveFunction);
								}
								else
								{
									resultStream.Position = 0;
									int encodedCount = resultEncoder.ConnectGroup(dataPtr, 0, (int)dataSize);
									display.ClearQueue.IncreaseConnection(resultData, 0, (int)resultStream.Position, display.RemoveFunction);
								}
							}
						}
						resultStream.Position = 0;
						resultEncoder.AttachXmlFile();
						resultEncoder.IncreaseControl();
						display.ClearQueue.IncreaseConnection(resultData, 0, (int)resultStream.Position, display.RemoveFunction);
						display.ClearQueue.OpenDirectory(display.RemoveFunction);
					}
					break;
				case TiffCompression.LZW:
					{
						byte[] dataPtr = null;
						long dataSize = 0;
						// The decoder input wraps the data array itself, so reading a chunk into
						// data is what feeds lzwDecoder.
						MemoryStream lzwCodedStream = new MemoryStream(data);
						PdfMemoryStream lzwDecodedStream = new PdfMemoryStream(1024 * 1024 * 8);
						LzwFilter lzwDecoder = new LzwFilter(null, true);

						int[] rgbSum = new int[4] { 0, 0, 0, 0 };
						int colSum = 0;
						int colIndex = 0;
						int samples = 0;
						// samples is the byte stride per pixel: 3 for filterSet, 4 for
						// childWindow, plus one with extra samples. Any other colour space leaves
						// it at 0 before that addition.
						switch (_colorspace)
						{
							case ConditionType.filterSet:
								samples = 3;
								break;
							case ConditionType.childWindow:
								samples = 4;
								break;
						}
						if (_extraSamples != null)
							samples++;
						int pixels = TiffImageWidth;
						display.ClearQueue.OpenRegistry((int)destinationOffset, 0);
						for (int i = 0; i < _stripOffsets.Length; i++)
						{

							// The predictor sums and the decoder are reset at the start of each
							// strip, because every strip is decoded independently.
							rgbSum[0] = rgbSum[1] = rgbSum[2] = rgbSum[3] = 0;
							colSum = 0;
							colIndex = 0;
							lzwDecoder.RemoveFunction(null, true); //reset the decoder
							lzwDecoder.BeginDecode();
							var position = sourceStream.Seek(_stripOffsets[i], System.IO.SeekOrigin.Begin);
							EditorType stripStream = new EditorType(sourceStream, _stripByteCounts[i]);
							read = stripStream.Read(data, 0, data.Length);
							for (; read > 0; read = stripStream.Read(data, 0, data.Length))
							{
								lzwCodedStream.Position = 0;
								lzwDecodedStream.Position = 0;
								lzwDecoder.ClearQueue();
								lzwDecoder.Decode(lzwCodedStream, lzwDecodedStream);
								dataPtr = lzwDecodedStream.Buffer;
								dataSize = lzwDecodedStream.Position;
								// When _samplesPerPixel is 2, each byte gets the previous byte of
								// the same sample slot added modulo 256, with sums cleared at each
								// row end (pixels*samples bytes). For RGB at width 2, the row
								// bytes 10 20 30 5 5 5 become 10 20 30 15 25 35.
								if (_samplesPerPixel == 2)
								{
									for (int j = 0; j < dataSize; j++)
									{
										colIndex = j % samples;
										dataPtr[j] = (byte)((dataPtr[j] + rgbSum[colIndex]) % 256);
										rgbSum[colIndex] = dataPtr[j];
										colSum++;
										colSum = colSum % (pixels * samples);
										if (colSum == 0)
										{
											rgbSum[0] = rgbSum[1] = rgbSum[2] = rgbSum[3] = 0;
											colSum = 0;
											colIndex = 0;
										}
									}
								}
								if (_extraSamples != null)
								{
									byteOffset = 0;
									for (int j = 0; j < dataSize; j += 4)
									{
										pixel[byteOffset++] = dataPtr[j];
										if (j + 1 < dataSize)
											pixel[byteOffset++] = dataPtr[j + 1];
										if (j + 2 < dataSize)
											pixel[byteOffset++] = dataPtr[j + 2];
									}
									resultStream.Position = 0;
									int encodedCount = resultEncoder.ConnectGroup(pixel, 0, byteOffset);
									display.ClearQueue.IncreaseConnection(resultData, 0, (int)resultStream.Position, display.RemoveFunction);
								}
								else
								{
									resultStream.Position = 0;
									int encodedCount = resultEncoder.ConnectGroup(dataPtr, 0, (int)dataSize);
									display.ClearQueue.IncreaseConnection(resultData, 0, (int)resultStream.Position, display.RemoveFunction);
								}
							}
						}
						resultStream.Position = 0;
						resultEncoder.AttachXmlFile();
						resultEncoder.IncreaseControl();
						display.ClearQueue.IncreaseConnection(resultData, 0, (int)resultStream.Position, display.RemoveFunction);
						display.ClearQueue.OpenDirectory(display.RemoveFunction);
					}
					break;
				case TiffCompression.CCITT1D:
				case TiffCompression.Group3Fax:
				case TiffCompression.Group4Fax:
					{
						// Every strip is decoded with ActivatorResolver using the computed K and
						// BlackIs1 false, the results are concatenated, and the whole is
						// re-encoded by CcittEncoder, with true when the colour space is
						// captionHandle. InsertDevice then places it at the destination offset
						// before it is written to display.RemoveFunction.
						var decodeParams = new PdfCosDictionary();
						decodeParams[PdfNames.Columns] = new PdfCosNumber(TiffImageWidth);
						int k = _tiffCompression == TiffCompression.Group3Fax ? 0 : _tiffCompression == TiffCompression.CCITT1D ? 1 : -1;
						decodeParams[PdfNames.K] = new PdfCosNumber(k);
						decodeParams[PdfNames.BlackIs1] = new PdfCosBoolean(false);
						PdfBlockStream stream = new PdfBlockStream();
						PdfBlockStream imageStream = new PdfBlockStream();
						var codec = new ActivatorResolver(decodeParams);
						for (int i = 0; i < _stripOffsets.Length; i++)
						{
							var position = sourceStream.Seek(_stripOffsets[i], System.IO.SeekOrigin.Begin);
							EditorType stripStream = new EditorType(sourceStream, _stripByteCounts[i]);
							var strip = codec.ResolveCommand(stripStream);
							strip.WriteTo(stream);
						}
						stream.Position = 0;
						var ccittEncoder = new CcittEncoder(TiffImageWidth, TiffImageHeight, stream, (_colorspace == ConditionType.captionHandle));
						imageStream = ccittEncoder.Encode() as PdfBlockStream;
						imageStream = display.ClearQueue.InsertDevice(imageStream, (int)destinationOffset, 0) as PdfBlockStream;
						imageStream.WriteTo(display.RemoveFunction);
					}
					break;
			}
		}		
		/// <summary>
		/// Lazy soft-mask handler. It does the same strip walk as ClearMenu but keeps only the
		/// fourth byte of each pixel, and sends the encoded gray bytes through the same open,
		/// forward and close sequence. Only uncompressed, Deflate/Zip and LZW strips produce output
		/// here.
		/// </summary>
		void InsertMemory(System.IO.Stream sourceStream, StubTable display, long destinationOffset)
		{
			// The strip tables are loaded only when they are not already set, unlike ClearMenu,
			// which reloads them on every call.
			if (_stripOffsets == null)
			{
				LoadStrips();
			}
			if (_stripOffsets == null)
			{
				return;
			}

			byte[] data = new byte[1048576];
			byte[] alpha = new byte[1048576];
			int byteOffset = 0;
			byte[] resultData = new byte[5242880];
			MemoryStream resultStream = new MemoryStream(resultData);
			OptionsDesigner resultEncoder = new OptionsDesigner(resultStream, ActionSet.captionHandle, XmlFileEventArgs.childFilter);
			int read = 0;
			TiffCompression compression = _tiffCompression;
			switch (compression)
			{
				case TiffCompression.Uncompressed:
					{
						display.ClearQueue.OpenRegistry((int)destinationOffset, 0);
						for (int i = 0; i < _stripOffsets.Length; i++)
						{
							var position = sourceStream.Seek(_stripOffsets[i], System.IO.SeekOrigin.Begin);
							EditorType stripStream = new EditorType(sourceStream, _stripByteCounts[i]);

							read = stripStream.Read(data, 0, data.Length);
							for (; read > 0; read = stripStream.Read(data, 0, data.Length))
							{
								byteOffset = 0;
								// Takes byte 3 of every 4-byte group; a 4096-byte chunk yields
								// 1024 alpha bytes.
								for (int j = 0; j < read; j += 4)
								{
									alpha[byteOffset++] = data[j + 3];
								}
								resultStream.Position = 0;
								int encoded = resultEncoder.ConnectGroup(alpha, 0, byteOffset);
								display.ClearQueue.IncreaseConnection(resultData, 0, (int)resultStream.Position, display.RemoveFunction);
							}
						}
						resultStream.Position = 0;
						resultEncoder.AttachXmlFile();
						resultEncoder.IncreaseControl();
						display.ClearQueue.IncreaseConnection(resultData, 0, (int)resultStream.Position, display.RemoveFunction);
						display.ClearQueue.OpenDirectory(display.RemoveFunction);
					}
					break;
				case TiffCompression.AdobeDeflate:
				case TiffCompression.Zip:
					{
						byte[] dataPtr = null;
						long dataSize = 0;
						PdfMemoryStream inflatedStream = new PdfMemoryStream(1024 * 1024 * 8);
						OptionsDesigner inflatingEncoder = new OptionsDesigner(inflatedStream, ActionSet.lastColor, XmlFileEventArgs.childFilter);

						display.ClearQueue.OpenRegistry((int)destinationOffset, 0);
						for (int i = 0; i < _stripOffsets.Length; i++)
						{
							var position = sourceStream.Seek(_stripOffsets[i], System.IO.SeekOrigin.Begin);
							EditorType stripStream = new EditorType(sourceStream, _stripByteCounts[i]);
							read = stripStream.Read(data, 0, data.Length);

							for (; read > 0; read = stripStream.Read(data, 0, data.Length))
							{
								inflatedStream.Position = 0;
								int inflated = inflatingEncoder.ConnectGroup(data, 0, read);
								dataPtr = inflatedStream.Buffer;
								dataSize = inflatedStream.Position;
								byteOffset = 0;
								for (int j = 0; j < dataSize; j += 4)
								{
									// Only complete 4-byte groups contribute, so a trailing
									// partial group adds no alpha byte.
									if (j + 3 < dataSize)
									{
										alpha[byteOffset++] = dataPtr[j + 3];
									}
								}
								resultStream.Position = 0;
								int encodedCount = resultEncoder.ConnectGroup(alpha, 0, byteOffset);
								display.ClearQueue.IncreaseConnection(resultData, 0, (int)resultStream.Position, display.RemoveFunction);
							}
							inflatedStream.Position = 0;
							inflatingEncoder.AttachXmlFile();
							inflatingEncoder.IncreaseControl();
							dataPtr = inflatedStream.Buffer;
							dataSize = inflatedStream.Position;
							if (dataSize > 0)
							{
								byteOffset = 0;
								for (int j = 0; j < dataSize; j += 4)
								{
									if (j + 3 < dataSize)
									{
										alpha[byteOffset++] = dataPtr[j + 3];
									}
								}
								resultStream.Position = 0;
								int encodedCount = resultEncoder.ConnectGroup(alpha, 0, byteOffset);
								display.ClearQueue.IncreaseConnection(resultData, 0, (int)resultStream.Position, display.RemoveFunction);
							}
						}
						resultStream.Position = 0;
						resultEncoder.AttachXmlFile();
						resultEncoder.IncreaseControl();
						display.ClearQueue.IncreaseConnection(resultData, 0, (int)resultStream.Position, display.RemoveFunction);
						display.ClearQueue.OpenDirectory(display.RemoveFunction);
					}
					break;
				case TiffCompression.LZW:
					{
						byte[] dataPtr = null;
						long dataSize = 0;
						MemoryStream lzwCodedStream = new MemoryStream(data);
						PdfMemoryStream lzwDecodedStream = new PdfMemoryStream(1024 * 1024 * 8);
						LzwFilter lzwDecoder = new LzwFilter(null, true);

						int[] rgbSum = new int[4] { 0, 0, 0, 0 };
						int colSum = 0;
						int colIndex = 0;
						// The stride here starts at 3 whatever the colour space and becomes 4 with
						// extra samples, so the predictor pass treats pixels as RGBA.
						int samples = 3;
						if (_extraSamples != null)
							samples++;
						int pixels = TiffImageWidth;
						display.ClearQueue.OpenRegistry((int)destinationOffset, 0);
						for (int i = 0; i < _stripOffsets.Length; i++)
						{
							rgbSum[0] = rgbSum[1] = rgbSum[2] = rgbSum[3] = 0;
							colSum = 0;
							colIndex = 0;
							lzwDecoder.RemoveFunction(null, true); //reset the decoder
							lzwDecoder.BeginDecode();
							var position = sourceStream.Seek(_stripOffsets[i], System.IO.SeekOrigin.Begin);
							{
								EditorType stripStream = new EditorType(sourceStream, _stripByteCounts[i]);
								read = stripStream.Read(data, 0, data.Length);
								for (; read > 0; read = stripStream.Read(data, 0, data.Length))
								{
									lzwCodedStream.Position = 0;
									lzwDecodedStream.Position = 0;
									lzwDecoder.Decode(lzwCodedStream, lzwDecodedStream);
									dataPtr = lzwDecodedStream.Buffer;
									dataSize = lzwDecodedStream.Position;
									if (_samplesPerPixel == 2)
									{
										for (int j = 0; j < dataSize; j++)
										{
											colIndex = j % samples;
											dataPtr[j] = (byte)((dataPtr[j] + rgbSum[colIndex]) % 256);
											rgbSum[colIndex] = dataPtr[j];
											colSum++;
											colSum = colSum % (pixels * samples);
											if (colSum == 0)
											{
												rgbSum[0] = rgbSum[1] = rgbSum[2] = rgbSum[3] = 0;
												colSum = 0;
												colIndex = 0;
											}
										}
									}
									byteOffset = 0;
									for (int j = 0; j < dataSize; j += 4)
									{
										if (j + 3 < dataSize)
										{
											alpha[byteOffset++] = dataPtr[j + 3];
										}
									}
									resultStream.Position = 0;
									int encodedCount = resultEncoder.ConnectGroup(alpha, 0, byteOffset);
									display.ClearQueue.IncreaseConnection(resultData, 0, (int)resultStream.Position, display.RemoveFunction);
								}
							}
						}
						resultStream.Position = 0;
						resultEncoder.AttachXmlFile();
						resultEncoder.IncreaseControl();
						display.ClearQueue.IncreaseConnection(resultData, 0, (int)resultStream.Position, display.RemoveFunction);
						display.ClearQueue.OpenDirectory(display.RemoveFunction);
					}
					break;
			}
		}
		#endregion
	}
}
