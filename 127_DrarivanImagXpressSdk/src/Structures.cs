/*
 * Declares the structs that carry settings, image data and event details between the managed
 * classes and the engine's native calls. Every struct uses sequential layout, so its fields sit in
 * memory in the order written, and reordering, adding or removing a field changes what the native
 * side reads at each offset. Option classes such as LoadOptions keep one of these structs in their
 * _data field and edit it in place. Event details arrive in one EventData whose Id is an
 * IxEventId. When marshaled, bool fields take four bytes and string fields become ANSI character
 * pointers, the defaults for a struct with no CharSet.
 */
using System;
using System.Drawing;

namespace Drarivan.ImagXpressSdk
{
	/// <summary>
	/// The new value comes before the old one; swapping the two fields would swap which value the
	/// reader takes as the new one.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct AutoSizeChangedEventInfo
	{
		public AutoResizeType newValue;
		public AutoResizeType oldValue;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct CallbackEventInfo
	{
		public CallbackEventId id;
	}

	/// <summary>
	/// Every kind of event info sits side by side, not overlapping, so the struct is as large as
	/// all the infos together, and Id names the kind of event.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct EventData
	{
		/// <summary>
		/// Id comes first, then one member per kind in IxEventId order; touchPan, touchZoom and
		/// touchRotate each serve both the Occurring and the Occurred values of their gesture.
		/// </summary>
		public IxEventId Id;
		public ProgressEventInfo progress;
		public CallbackEventInfo callback;
		public ImageStatusEventInfo imageStatus;
		public MenuEventInfo menu;
		public ToolbarEventInfo toolbar;
		public ToolbarOpenEventInfo toolbarOpen;
		public ToolbarCloseEventInfo toolbarClose;
		public ToolUseEventInfo tooluse;
		public ScrollEventInfo scroll;
		public PaintImageEventInfo paintImage;
		public PrintImageEventInfo printImage;
		public AutoSizeChangedEventInfo autoSizeChanged;
		public ResizedEventInfo resized;
		public ScrollbarVisibleChangedEventInfo scrollbarVisibleChanged;
		public ZoomFactorChangedEventInfo zoomFactorChanged;
		public TouchPanEventInfo touchPan;
		public TouchZoomEventInfo touchZoom;
		public TouchRotateEventInfo touchRotate;
		public TouchPressAndTapEventInfo touchPressAndTap;
		public TouchPressAndHoldEventInfo touchPressAndHold;
		public TouchTwoFingerTapEventInfo touchTwoFingerTap;
		public TouchFlickEventInfo touchFlick;
	}

	/// <summary>
	/// Stores four edges, not an origin and a size as ProcessorRect does: a 100 by 50 area at (10,
	/// 20) is left 10, top 20, right 110, bottom 70 here, but x 10, y 20, width 100, height 50
	/// there.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct RectData
	{
		public int left;
		public int top;
		public int right;
		public int bottom;
	}

	/// <summary>
	/// The same four edges as RectData, held as doubles so that fractional positions survive;
	/// PrintImageEventInfo pairs it as printRect with an integer imageRect.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct RectFData
	{
		public double left;
		public double top;
		public double right;
		public double bottom;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct ScrollEventInfo
	{
		public int ScrollBar;
		public int ScrollBarCode;
		public int nDeltaX;
		public int nDeltaY;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct PaintImageEventInfo
	{
		/// <summary>
		/// A raw device context handle; this struct only carries it and neither owns nor releases
		/// it.
		/// </summary>
		public IntPtr hDC;
		public RectData viewRect;
		public RectData logicalRect;
		public RectData updateRect;
		public double zoomFactor;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct PrintImageEventInfo
	{
		public IntPtr hDC;
		public RectFData printRect;
		public RectData imageRect;
		public int units;
		public PrintType printType;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct ResizedEventInfo
	{
		public int width;
		public int height;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct ZoomFactorChangedEventInfo
	{
		/// <summary>
		/// The zoom factor after the change.
		/// </summary>
		public double zoomFactor;
		/// <summary>The view's zoom factor before the change.</summary>
		public double previousZoomFactor;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct TouchZoomEventInfo
	{
		public double zoomFactor;
		public int centerX;
		public int centerY;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct TouchRotateEventInfo
	{
		public double angle;
		public int centerX;
		public int centerY;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct ImageStatusEventInfo
	{
		public Operation operation;
		public ImageStatus status;
	}

	/// <summary>
	/// resolution is embedded by value, so the fields of ResolutionData form the tail of this
	/// struct, and any change to ResolutionData changes this layout too.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct ImageXDataStructure
	{
		public int width;
		public int height;
		public int bitsPerPixel;
		public ImageXFormat format;
		public Compression compression;
		public ColorSpace colorSpace;
		public int pages;
		public ResolutionData resolution;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct InternetOptionsData
	{
		/// <summary>
		/// Each string marshals as its own pointer, and a null string becomes a null pointer rather
		/// than empty text.
		/// </summary>
		public FtpMode ftpMode;
		public string proxyServer;
		public string userName;
		public string password;
	}

	/// <summary>
	/// Zero means no CAD data is open; LoadOptionsCad.CloseCadDataHandle closes a non-zero handle
	/// and sets it back to zero.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct LoadOptionsCadData
	{
		public IntPtr cadHandle;
	}

	/// <summary>
	/// Empty, like several option structs below; a .NET struct with no fields still takes one byte,
	/// so its format class holds nothing to set.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct LoadOptionsCameraRawData
	{
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct LoadOptionsData
	{
		public ImageXFormat format;
		/// <summary>
		/// An int, so any value can be stored here; LoadOptions.Validate accepts only multiples of
		/// 90.
		/// </summary>
		public int rotation;
		public int resizeWidth;
		public int resizeHeight;
		public bool maintainAspectRatio;
		public bool loadResizeAntiAlias;
		/// <summary>
		/// A System.Drawing.Rectangle embedded by value as X, Y, Width and Height, unlike the edge
		/// form of RectData.
		/// </summary>
		public Rectangle cropRectangle;
		public bool unicodeMode;
		public bool preserveWangLayers;
		public bool allLayers;
		public int annType;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct LoadOptionsJbig2Data
	{
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct LoadOptionsJpegData
	{
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct LoadOptionsJpegXRData
	{
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct LoadOptionsMetafileData
	{
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct LoadOptionsPdfData
	{
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct LoadOptionsPicData
	{
	}

	/// <summary>
	/// Each value is stored as given: setting bitsPerPixel to 24 does not fill in a bytesPerPixel
	/// of 3, and width does not set stride, so nothing here keeps the fields in agreement.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct LoadOptionsRawData
	{
		public int width;
		public int height;
		public int stride;
		public int bitsPerPixel;
		public int bytesPerPixel;
		public int highBitIndex;
		public ImageXPixelFormat pixelFormat;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct LoadOptionsTiffData
	{
		public int ifdOffset;
		public bool specialHandling;
		public bool honorOrientationTag;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct LookupTableData
	{
		/// <summary>
		/// enabled is a separate flag, so numberOfBits and firstValueMapped can hold values while
		/// the table is off.
		/// </summary>
		public bool enabled;
		public int numberOfBits;
		public int firstValueMapped;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct MedicalData
	{
		public MedicalPhotometricInterpretation photometricInterpretation;
		public double rescaleIntercept;
		public double rescaleSlope;
		public double windowCenter;
		public double windowWidth;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct MenuEventInfo
	{
		public Tool tool;
		public Menu menu;
		public int topMenuId;
		public int subMenuId;
		public int user1;
		public int user2;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct ProcessorRect
	{
		public int x;
		public int y;
		public int width;
		public int height;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct ProgressEventInfo
	{
		/// <summary>
		/// percentDone and isComplete are separate; nothing here sets isComplete when percentDone
		/// reaches 100.
		/// </summary>
		public int percentDone;
		public bool isComplete;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct ResolutionData
	{
		/// <summary>
		/// Horizontal and vertical resolution share the one unit in units.
		/// </summary>
		public double horizontal;
		public double vertical;
		public GraphicsUnit units;
		public int precision;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct SaveOptionsAnnotationsData
	{
		public bool save;
		public IntPtr viewPointer;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct SaveOptionsBmpData
	{
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct SaveOptionsData
	{
		public ImageXFormat format;
		public bool saveToBuffer;
		public IntPtr bufferHandle;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct SaveOptionsDcxData
	{
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct SaveOptionsExifData
	{
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct SaveOptionsGifData
	{
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct SaveOptionsIconData
	{
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct SaveOptionsJbig2Data
	{
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct SaveOptionsJlsData
	{
		public int near;
		public int interleave;
		public int maxValue;
		public int point;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct SaveOptionsJp2Data
	{
		public ProgressionOrder order;
		public Jp2Type type;
		public int compressSize;
		public double psnr;
		/// <summary>
		/// Embedded by value as a System.Drawing.Size, so Width and then Height sit inline in the
		/// struct.
		/// </summary>
		public System.Drawing.Size tileSize;
		public bool grayscale;
		public bool favorSpeed;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct SaveOptionsJpegData
	{
		public bool cosited;
		public int chrominance;
		public int luminance;
		public SubSampling subSampling;
		public bool progressive;
		public bool grayscale;
		public ColorSpace colorSpace;
		public bool useOptimizedHuffmanCodes;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct SaveOptionsJpegXRData
	{
		public int quantization;
		public int frequencyOrdering;
		public int chromaSubSampling;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct SaveOptionsLjpData
	{
		public LjpType type;
		public int comporder;
		public int method;
		public int predictor;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct SaveOptionsModcaData
	{
		public string documentName;
		public bool multiPage;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct SaveOptionsPdfData
	{
		public bool swapBlackAndWhite;
		public Compression compression;
		public ColorSpace colorSpace;
		public bool multiPage;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct SaveOptionsPicData
	{
		/// <summary>
		/// Marshaled with the ANSI default like the other strings, so characters outside the system
		/// code page do not pass unchanged.
		/// </summary>
		public string password;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct SaveOptionsPngData
	{
		public bool interlaced;
		public TransparencyMatch transparencyMatch;
		public int transparencyColor;
		public PngFilter filter;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct SaveOptionsTiffData
	{
		public ByteOrder byteOrder;
		public int rowsPerStrip;
		public Compression compression;
		public ColorSpace colorSpace;
		public bool multiPage;
		/// <summary>
		/// The flag is kept apart from the offset, so an offset of 0 can be told apart from no
		/// offset being used.
		/// </summary>
		public bool bUseIFDOffset;
		public int dwIFDOffset;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct SaveOptionsWsqData
	{
		public double quantization;
		public int black;
		public int white;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct ScrollPropertiesStructure
	{
		/// <summary>
		/// The fields are in alphabetical order, and the native side reads them by position, so
		/// this order must stay as it is.
		/// </summary>
		public int largeChange;
		public int maximum;
		public int smallChange;
		public int value;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct ScrollbarVisibleChangedEventInfo
	{
		public int scrollBar;
		public bool bVisible;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct ToolUseEventInfo
	{
		public Tool tool;
		public ToolAction action;
		public int x;
		public int y;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct ToolbarCloseEventInfo
	{
		/// <summary>
		/// Carried as a raw IntPtr; this struct neither creates nor closes the window, and the same
		/// holds for the handle in ToolbarOpenEventInfo.
		/// </summary>
		public IntPtr windowHandle;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct ToolbarEventInfo
	{
		public Tool tool;
		public int user1;
		public int user2;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct ToolbarOpenEventInfo
	{
		public IntPtr windowHandle;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct TouchFlickEventInfo
	{
		public FlickDirection flickDirection;
		public int locationX;
		public int locationY;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct TouchPanEventInfo
	{
		public int totalDeltaX;
		public int totalDeltaY;
		public int deltaX;
		public int deltaY;
		public int inertiaVectorX;
		public int inertiaVectorY;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct TouchPressAndHoldEventInfo
	{
		public int fingerX;
		public int fingerY;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct TouchPressAndTapEventInfo
	{
		public int fingerX;
		public int fingerY;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct TouchTwoFingerTapEventInfo
	{
		/// <summary>
		/// Two touch points, in the order x1, y1, then x2, y2.
		/// </summary>
		public int fingerX1;
		public int fingerY1;
		public int fingerX2;
		public int fingerY2;
	}

}
