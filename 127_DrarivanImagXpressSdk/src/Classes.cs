using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;

namespace Drarivan.ImagXpressSdk
{
	/// <summary>Field types of a TIFF tag, valued by the TIFF type codes.</summary>
	public enum TagTypes
	{
		Byte = 1,
		Ascii = 2,
		Short = 3,
		Long = 4,
		Rational = 5,
		Sbyte = 6,
		SByte = Sbyte,
		Undefine = 7,
		Binary = Undefine,
		Sshort = 8,
		SShort = Sshort,
		Slong = 9,
		SLong = Slong,
		Srational = 10,
		SRational = Srational,
		Float = 11,
		Double = 12,
		// Names Core (110) uses; new members.
		tiffTTLONG = Long,
		tiffTTSHORT = Short,
	}

	/// <summary>Unlocks an ImagXpress workspace with the keys that the application supplies.</summary>
	public class Licensing
	{
		private readonly IntPtr _worker;

		internal Licensing(IntPtr worker)
		{
			_worker = worker;
		}

		public EvaluationMode EvaluationMode
		{
			get => WorkerImports.IX_GetEvalMode(_worker);
			set => WorkerImports.IX_SetEvalMode(_worker, value);
		}

		public LicenseStatus LicenseStatus => WorkerImports.IX_GetLicenseType(_worker);

		/// <summary>An unlock value the engine refuses raises an ImagXpressException.</summary>
		public void SetSolutionName(string solutionName)
		{
			Check(WorkerImports.IX_SetSolutionName(_worker, solutionName));
		}

		public void SetSolutionKey(int key1, int key2, int key3, int key4)
		{
			Check(WorkerImports.IX_SetSolutionKey(_worker, unchecked((uint)key1), unchecked((uint)key2), unchecked((uint)key3), unchecked((uint)key4)));
		}

		public void SetOEMLicenseKey(string oemKey)
		{
			Check(WorkerImports.IX_SetOEMLicenseKey(_worker, oemKey));
		}

		private void Check(Result result)
		{
			if (result != Result.ErrorNone)
				ErrorHandler.HandleError(this, result);
		}
	}

	/// <summary>A resolution: horizontal and vertical values, their unit and the precision kept.</summary>
	public class Resolution
	{
		internal ResolutionData _data;

		public Resolution()
		{
			_data.precision = 7;
			_data.units = GraphicsUnit.Inch;
		}

		public Resolution(double horizontal, double vertical, GraphicsUnit units, int precision)
		{
			_data.horizontal = horizontal;
			_data.vertical = vertical;
			_data.units = units;
			_data.precision = precision;
		}

		// Added for the build: Core's callers give no precision; the default constructor's 7 is used.
		public Resolution(double horizontal, double vertical, GraphicsUnit units) : this(horizontal, vertical, units, 7)
		{
		}

		public Resolution(Resolution other) : this(other, other.Precision)
		{
		}

		public Resolution(Resolution other, int precision)
		{
			_data = other._data;
			_data.precision = precision;
		}

		public static int MinimumPrecision() => 0;

		public static int MaximumPrecision() => 7;

		public SizeF Dimensions
		{
			get => new SizeF((float)Math.Round(_data.horizontal, _data.precision), (float)Math.Round(_data.vertical, _data.precision));
			set
			{
				_data.horizontal = value.Width;
				_data.vertical = value.Height;
			}
		}

		/// <summary>Changing the unit converts the values, so the resolution stays the same.</summary>
		public GraphicsUnit Units
		{
			get => _data.units;
			set
			{
				double factor = PerInch(value) / PerInch(_data.units);
				_data.horizontal /= factor;
				_data.vertical /= factor;
				_data.units = value;
			}
		}

		public int Precision
		{
			get => _data.precision;
			set => _data.precision = value;
		}

		private static double PerInch(GraphicsUnit unit)
		{
			switch (unit)
			{
				case GraphicsUnit.Millimeter: return 25.4;
				case GraphicsUnit.Point: return 72.0;
				case GraphicsUnit.Document: return 300.0;
				case GraphicsUnit.Display: return 75.0;
				default: return 1.0;
			}
		}
	}

	/// <summary>What a query or an image tells of itself: size, depth, format, resolution.</summary>
	public class ImageXData : IDisposable
	{
		internal ImageXDataStructure _data;
		internal SafeCadHandle _handle;
		private readonly IntPtr _imagePointer;
		private readonly Resolution _resolution = new Resolution();

		public ImageXData()
		{
		}

		internal ImageXData(int imageId, IntPtr imagePointer)
		{
			_imagePointer = imagePointer;
		}

		/// <summary>Reads the current description of the image this data belongs to.</summary>
		private void Refresh()
		{
			if (_imagePointer == IntPtr.Zero)
				return;
			WorkerImports.IX_GetImageDescription(_imagePointer, ref _data);
			UpdateFromQuery();
		}

		internal void UpdateFromQuery()
		{
			_resolution._data = _data.resolution;
		}

		public int Width { get { Refresh(); return _data.width; } }

		public int Height { get { Refresh(); return _data.height; } }

		public int BitsPerPixel { get { Refresh(); return _data.bitsPerPixel; } }

		public ImageXFormat Format { get { Refresh(); return _data.format; } }

		public Compression Compression { get { Refresh(); return _data.compression; } }

		public ColorSpace ColorSpace { get { Refresh(); return _data.colorSpace; } }

		public int Pages { get { Refresh(); return _data.pages; } }

		public Resolution Resolution { get { Refresh(); return _resolution; } }

		public bool IsDisposed { get; private set; }

		public void Dispose()
		{
			IsDisposed = true;
		}
	}

	/// <summary>The handle to CAD data that a query may return; it is freed by the engine.</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct SafeCadHandle
	{
		public IntPtr handle;
	}

	/// <summary>One TIFF tag of an image: number, IFD level, type and values.</summary>
	public class ImageXTag
	{
		private object _data;
		private TagTypes _tagType;

		public ImageXTag(int tagNumber, byte tagLevel, object tagData, TagTypes tagType)
		{
			TagNumber = tagNumber;
			TagLevel = tagLevel;
			_data = tagData;
			_tagType = tagType;
		}

		public int TagNumber { get; }

		public byte TagLevel { get; }

		public TagTypes TagType
		{
			get => _tagType;
			set { _tagType = value; IsTagModified = true; }
		}

		public bool IsTagModified { get; internal set; }

		public int TagElementsCount => _data is string s ? s.Length + 1 : (_data as Array)?.Length ?? (_data == null ? 0 : 1);

		public byte[] GetTagBytes()
		{
			if (_data is string text)
				return Encoding.ASCII.GetBytes(text);
			return Values<byte>();
		}

		public sbyte[] GetTagSBytes() => Values<sbyte>();
		public sbyte[] GetSBytesTag() => GetTagSBytes();
		public ushort[] GetTagUInt16() => Values<ushort>();
		public ushort[] GetUInt16Tag() => GetTagUInt16();
		public short[] GetTagInt16() => Values<short>();
		public uint[] GetTagUInt32() => Values<uint>();
		public uint[] GetUint32Tag() => GetTagUInt32();
		public int[] GetTagInt32() => Values<int>();
		public float[] GetTagFloat() => Values<float>();
		public double[] GetTagDouble() => Values<double>();

		/// <summary>Rationals are held as numerator, denominator pairs.</summary>
		public double[] GetTagRational() => Pairs(GetTagUInt32());

		public double[] GetTagSRational() => Pairs(GetTagInt32());

		private static double[] Pairs<T>(T[] values) where T : struct, IConvertible
		{
			var result = new double[values.Length / 2];
			for (int i = 0; i < result.Length; i++)
			{
				double denominator = values[2 * i + 1].ToDouble(null);
				result[i] = denominator == 0 ? 0 : values[2 * i].ToDouble(null) / denominator;
			}
			return result;
		}

		private T[] Values<T>()
		{
			if (_data is T[] same)
				return same;
			if (_data is string text)
				_data = Encoding.ASCII.GetBytes(text);
			if (_data is Array array)
			{
				var result = new T[array.Length];
				for (int i = 0; i < array.Length; i++)
					result[i] = (T)Convert.ChangeType(array.GetValue(i), typeof(T));
				return result;
			}
			return _data == null ? Array.Empty<T>() : new[] { (T)Convert.ChangeType(_data, typeof(T)) };
		}
	}

	/// <summary>One IPTC data set of an image.</summary>
	public class ImageXIptcData
	{
		public ImageXIptcData(byte record, byte dataSet, int dataSetType, int dataSetLength, object dataField)
		{
			Record = record;
			DataSet = dataSet;
			DataSetType = dataSetType;
			DataSetLength = dataSetLength;
			DataField = dataField;
		}

		public byte Record { get; }
		public byte DataSet { get; }
		public int DataSetType { get; }
		public int DataSetLength { get; }
		public object DataField { get; }
	}

	/// <summary>The IPTC data sets of an image.</summary>
	public class ImageXIptcCollection : Collection<ImageXIptcData>
	{
	}

	/// <summary>A rectangle where red eye was found or is to be looked for.</summary>
	public class RedeyeRectangle
	{
		public int Xposition { get; set; }
		public int Yposition { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
		public int Confidence { get; set; }
	}

	/// <summary>The red eye rectangles of a Processor.</summary>
	public class RedeyeCollection : Collection<RedeyeRectangle>, IDisposable
	{
		public void RemoveRectangle(int index) => RemoveAt(index);

		public void Dispose() => Clear();
	}

	/// <summary>Provides data for the Progress event.</summary>
	public class ProgressEventArgs : EventArgs
	{
		internal ProgressEventArgs(ImageX image, ProgressEventInfo eventInfo)
		{
			Image = image;
			PercentDone = eventInfo.percentDone;
			IsComplete = eventInfo.isComplete;
		}

		public ImageX Image { get; }

		public int PercentDone { get; }

		public bool IsComplete { get; }
	}

	/// <summary>The rubberband selection of a view.</summary>
	public class Rubberband
	{
		private readonly ImagXpress _workspace;
		private readonly IntPtr _viewPointer;

		internal Rubberband(ImagXpress workspace, IntPtr viewPointer)
		{
			_workspace = workspace;
			_viewPointer = viewPointer;
		}

		public bool Enabled { get; set; }

		internal int ImageBpp { get; set; }

		public void Start(Point start, bool negate)
		{
			WorkerImports.PS_Rubberband(_viewPointer, true, start.X, start.Y, negate);
			Enabled = true;
		}

		public void Update(Point point)
		{
			WorkerImports.PS_RubberbandUpdate(_viewPointer, point.X, point.Y);
		}

		public void Stop()
		{
			WorkerImports.PS_Rubberband(_viewPointer, false, 0, 0, false);
			Enabled = false;
		}

		/// <summary>Removes the selection from the view (as Stop does).</summary>
		public void Clear() => Stop();

		/// <summary>A new image of the area inside the rubberband.</summary>
		public ImageX Copy() => ImageX.FromHdib(_workspace, WorkerImports.PS_CopyRubberbandDIB(_viewPointer));

		public Rectangle Dimensions => new Rectangle(WorkerImports.PS_GetRubberbandL(_viewPointer), WorkerImports.PS_GetRubberbandT(_viewPointer),
			WorkerImports.PS_GetRubberbandW(_viewPointer), WorkerImports.PS_GetRubberbandH(_viewPointer));
	}
}
