/*
 * Named values for the ImagXpress SDK's public surface: file formats, compression, viewer and tool
 * behaviour, pixel formats and result codes. Most enums are plain ordinals, and many define only a
 * single zero member. Several add aliases that share another member's number, so that other names
 * resolve to the same value. ImageXPixelFormat is a flags set. With aliases, ToString and
 * Enum.GetName may return any one of the names for a shared value. A switch cannot list two names
 * with the same value as separate cases.
 */
namespace Drarivan.ImagXpressSdk
{
	/// <summary>
	/// The values run from 0 to 5 without gaps; Add takes the next free number, so the earlier
	/// members keep theirs.
	/// </summary>
	public enum AdjustType
	{
		Absolute = 0,
		Color = 1,
		BlueGreenRed = 2,
		Proportional = 3,
		Relative = 4,
		// Names Core (110) uses; new members.
		Add = 5,
	}

	/// <summary>
	/// Like the other single-member enums here, only 0 has a name; any other int cast in stays
	/// unnamed, and Enum.IsDefined reports false for it.
	/// </summary>
	public enum AlignHorizontal
	{
		Center = 0,
	}

	public enum AlignVertical
	{
		Center = 0,
	}

	/// <summary>
	/// The numbers run from 0 to 22 without gaps; the names are distinct values, not aliases, so
	/// FitWidth (16) is not equal to FitToWidth (10).
	/// </summary>
	public enum AutoResizeType
	{
		None = 0,
		ShrinkOnly = 1,
		FitAlways = 2,
		DisableAll = 3,
		BestFitHi = 4,
		BestFitIconic = 5,
		CropImage = 6,
		FitToControlHeightAndWidthCentered = 7,
		CustomZoom = 8,
		NoResize = 9,
		FitToWidth = 10,
		ResizeToFit = 11,
		BestFit = 12,
		BestFitOnlyShrink = 13,
		ResizeToViewerSize = 14,
		ZoomToRectangle = 15,
		FitWidth = 16,
		FitHeight = 17,
		SmartSize = 18,
		CropExpandToImage = 19,
		CropExpandToViewingWindow = 20,
		StretchImage = 21,
		ResizeImage = 22,
	}

	public enum BinarizeBlur
	{
		None = 0,
	}

	public enum BinarizeMode
	{
		None = 0,
	}

	public enum BorderType
	{
		None = 0,
		Inset = 1,
		Flat = 2,
		Raised = 3,
		InsetResizer = 4,
		RaisedResizer = 5,
		InsetThickResizer = 6,
	}

	public enum ButtonStyle
	{
		None = 0,
	}

	public enum ByteOrder
	{
		Intel = 0,
	}

	public enum CadUnit
	{
		None = 0,
	}

	public enum ClipboardFormat
	{
		Dib = 0,
		DibData = 1,
		Image = 2,
	}

	public enum ColorSpace
	{
		Rgb = 0,
		Cmyk = 1,
	}

	/// <summary>
	/// No member has the value 0, so default(Compression) has no name. None is defined through
	/// Native, so Uncompressed, CompressionNone, None and Native are all 1. The Group4 aliases are
	/// all 5, and CCITT3 follows Ccitt_3 to 16. The fresh values are 16, 24 and 25, which leaves 15
	/// and 17 to 23 unused.
	/// </summary>
	public enum Compression
	{
		// The face's "no compression" is Native (SaveOptionsTiff accepts it as such); None names it too.
		None = Native,
		Native = 1,
		Rle = 2,
		Group3Fax1d = 3,
		Group3Fax2d = 4,
		Group4 = 5,
		Lzw = 6,
		Jpeg = 7,
		Jpeg7 = 8,
		Deflate = 9,
		PackBits = 10,
		Jbig2 = 11,
		Jpeg2000 = 12,
		Unknown = 13,
		Error = 14,
		// Names Core (110) uses; new members.
		CcittGroup4 = Group4,
		Ccitt_3 = 16,
		Ccitt_4 = Group4,
		CompressionCCITTG4 = Group4,
		CompressionLZW = Lzw,
		CompressionNone = None,
		Flate = Deflate,
		Group3Fax1D = Group3Fax1d,
		Group3Fax2D = Group3Fax2d,
		Invalid = 24,
		JpegNew = 25,
		LZW = Lzw,
		Uncompressed = None,
		// Names the desktop client (210) uses.
		GroupIV = Group4,
		JpegB = Jpeg,
		Group4Fax = Group4,
		CCITT3 = Ccitt_3,
		// The desktop's enhanced-page save (MainPresenter.EnhanceAndDeletePages): deeper images go to JPEG in the TIFF.
		Auto = Jpeg,
	}

	/// <summary>The turn applied while an image loads, in degrees counter-clockwise (LoadOptions.Rotation; the desktop client's template loader sets it).</summary>
	public enum RotateAngle
	{
		/// <summary>
		/// Each value is the angle itself, not an ordinal: (RotateAngle)270 is CounterClockwise270,
		/// while (RotateAngle)45 has no name.
		/// </summary>
		NoRotation = 0,
		CounterClockwise90 = 90,
		Clockwise180 = 180,
		CounterClockwise270 = 270,
	}

	public enum ContrastMethod
	{
		DefaultContrast = 0,
	}

	public enum CropType
	{
		AllEdges = 0,
		TopEdge = 1,
		Disk = 2,
	}

	public enum DebugErrorLevel
	{
		Production = 0,
	}

	public enum DefectType
	{
		None = 0,
	}

	public enum DeskewType
	{
		Normal = 0,
	}

	public enum DisplayMode
	{
		TrueColor = 0,
	}

	/// <summary>
	/// FloydSteinberg (1) and Floyd (3) are separate values, so a test for one does not match the
	/// other.
	/// </summary>
	public enum DitherType
	{
		None = 0,
		FloydSteinberg = 1,
		Stucki = 2,
		Floyd = 3,
	}

	public enum EnhancementDirection
	{
		All = 0,
	}

	public enum EvaluationMode
	{
		None = 0,
	}

	/// <summary>
	/// The ids run from 0 to 15 in order, from AutoSizeChanged to PrintImage.
	/// </summary>
	public enum EventId
	{
		AutoSizeChanged = 0,
		ZoomFactorChanged = 1,
		ScrollbarVisibleChanged = 2,
		Resized = 3,
		PanGestureOccurring = 4,
		PanGestureOccurred = 5,
		ZoomGestureOccurring = 6,
		ZoomGestureOccurred = 7,
		RotationGestureOccurring = 8,
		RotationGestureOccurred = 9,
		PressAndTap = 10,
		PressAndHold = 11,
		TwoFingerTap = 12,
		Flick = 13,
		PaintImage = 14,
		PrintImage = 15,
	}

	public enum FireGestureOccurringEvent
	{
		OnlyWhenThereIsFingerMovement = 0,
		ContinuouslyThroughoutTheLifetimeOfTheGesture = 1,
	}

	public enum FlickDirection
	{
		None = 0,
	}

	public enum FtpMode
	{
		Active = 0,
	}

	public enum GrayMode
	{
		Standard = 0,
	}

	public enum ImageStatus
	{
		Empty = 0,
	}

	/// <summary>
	/// Several close names are distinct numbers rather than aliases: Tiff is 1 and Tif is 39,
	/// Jpeg2000 is 5 and Jp2 is 7, Dib is 21 and Bitmap is 38. A test against one does not match
	/// the other.
	/// </summary>
	public enum ImageXFormat
	{
		Default = 0,
		Tiff = 1,
		Bmp = 2,
		Gif = 3,
		Jpeg = 4,
		Jpeg2000 = 5,
		Png = 6,
		Jp2 = 7,
		J2kFile = 8,
		Multifile = 9,
		Invalid = 10,
		Exif = 11,
		Modca = 12,
		Cals = 13,
		JpegLossless = 14,
		JpegLs = 15,
		Pic = 16,
		Epic = 17,
		Targa = 18,
		Pcx = 19,
		Dcx = 20,
		Dib = 21,
		Wmf = 22,
		Emf = 23,
		Jpeg2000Headless = 24,
		WirelessBitmap = 25,
		Ico = 26,
		Ppm = 27,
		Pgm = 28,
		Pbm = 29,
		Wsq = 30,
		Raw = 31,
		Jbig2 = 32,
		CameraRaw = 33,
		Cad = 34,
		Ioca = 35,
		JEDMICS_C4 = 36,
		JpegXR = 37,
		Bitmap = 38,
		Tif = 39,
		XPS = 40,
	}

	/// <summary>
	/// Gray is 0 and so is the empty combination: HasFlag(Gray) is true for every value, and Gray
	/// cannot be told apart from no flags set. The other members are single bits that combine, for
	/// example Rgb | BigEndian is 4 + 1024 = 1028.
	/// </summary>
	[System.Flags]
	public enum ImageXPixelFormat
	{
		Gray = 0,
		HighGray = 1,
		Alpha = 2,
		Rgb = 4,
		Rgb555 = 8,
		Rgb565 = 16,
		Argb = 32,
		ColorMapped = 64,
		Cmyk = 128,
		Dib = 256,
		Raw = 512,
		BigEndian = 1024,
		TopDown = 2048,
		Signed = 4096,
		Compressed = 8192,
		NonInterleaved = 16384,
		NoDibPad = 32768,
	}

	public enum ImageXViewBorderStyle
	{
		None = 0,
		Fixed3D = 1,
		Size3DNotched = 2,
		FixedSingle = 3,
		Fixed3DRaised = 4,
		Size3D = 5,
		Size3DRaised = 6,
		Size3DThick = 7,
	}

	public enum IxControlType
	{
		DotNet = 0,
	}

	public enum JoinType
	{
		Cmyk = 0,
		Argb = 1,
	}

	/// <summary>
	/// Jp2File (0) and Jp2 (2) are different values.
	/// </summary>
	public enum Jp2Type
	{
		Jp2File = 0,
		Jpc = 1,
		Jp2 = 2,
		Lossy = 3,
	}

	public enum JpegXRSubSampling
	{
		None = 0,
	}

	public enum LicenseStatus
	{
		None = 0,
	}

	public enum LjpMethod
	{
		None = 0,
	}

	public enum LjpType
	{
		Rgb = 0,
	}

	public enum LookupTableType
	{
		ModalityType = 0,
		ValuesOfInterestType = 1,
	}

	public enum MedicalPhotometricInterpretation
	{
		Monochrome1 = 0,
	}

	public enum Menu
	{
		Toolbar = 0,
	}

	/// <summary>
	/// The values run from 0 to 5; NoSizeIncrease takes 5, after Crop.
	/// </summary>
	public enum MergeSize
	{
		Maximum = 0,
		Intersect = 1,
		InArea = 2,
		OnlyIfLarger = 3,
		Crop = 4,
		// Names Core (110) uses; new members.
		NoSizeIncrease = 5,
	}

	public enum MergeStyle
	{
		Normal = 0,
		Or = 1,
		// Names Core (110) uses; new members.
		Cover = 2,
	}

	/// <summary>
	/// These pointers are numbered differently from the matching ToolCursor members: MP_ToolZoomOut
	/// is 1 but ToolZoomOut is 3. An int cast between the two enums therefore picks the wrong
	/// pointer.
	/// </summary>
	public enum MousePointer
	{
		MP_ToolZoomIn = 0,
		MP_ToolZoomOut = 1,
		MP_ToolZoomRect = 2,
		MP_ToolHandOpen = 3,
		MP_ToolHandClose = 4,
		MP_ToolMagnifier = 5,
		MP_ToolSelect = 6,
		MP_ToolPanN = 7,
		MP_ToolPanNW = 8,
		MP_ToolPanNE = 9,
		MP_ToolPanS = 10,
		MP_ToolPanSE = 11,
		MP_ToolPanSW = 12,
		MP_ToolPanE = 13,
		MP_ToolPanW = 14,
		MP_ToolPanX = 15,
	}

	/// <summary>
	/// MouseWheelAttribute numbers its matching names one lower: VerticalScroll is 1 here but 0
	/// there, so the two enums do not convert by cast.
	/// </summary>
	public enum MouseWheelAction
	{
		None = 0,
		VerticalScroll = 1,
		HorizontalScroll = 2,
		Zoom = 3,
	}

	public enum MouseWheelAttribute
	{
		VerticalScroll = 0,
		HorizontalScroll = 1,
		ZoomPercent = 2,
	}

	public enum Operation
	{
		None = 0,
	}

	/// <summary>
	/// OptimizedPalette is an alias of Optimized, so both names are 0.
	/// </summary>
	public enum PaletteType
	{
		Optimized = 0,
		RGB = 1,
		Binary = 2,
		System8Bit = 3,
		System = 4,
		Fixed = 5,
		Halftone = 6,
		Full = 7,
		Gray = 8,
		// Names Core (110) uses; new members.
		OptimizedPalette = Optimized,
	}

	public enum ParabolicType
	{
		None = 0,
	}

	public enum PerspectiveType
	{
		None = 0,
	}

	public enum PngFilter
	{
		Optimal = 0,
	}

	public enum PrintType
	{
		FullImage = 0,
		Rubberband = 1,
	}

	public enum ProgressionOrder
	{
		Default = 0,
	}

	public enum RedeyeGlare
	{
		None = 0,
	}

	public enum RedeyePrecision
	{
		None = 0,
	}

	public enum RedeyeShade
	{
		None = 0,
	}

	public enum RefreshMode
	{
		Standard = 0,
		Immediate = 1,
		FullAtOnce = 2,
	}

	public enum RegionType
	{
		None = 0,
	}

	public enum RenderIntent
	{
		Images = 0,
	}

	/// <summary>
	/// The values run from 0 to 4 with no aliases, so SmartSize here (4) is unrelated to
	/// AutoResizeType.SmartSize (18).
	/// </summary>
	public enum ResizeType
	{
		Empty = 0,
		StretchImage = 1,
		Quality = 2,
		// Names Core (110) uses; new members.
		LanczosFilter = 3,
		SmartSize = 4,
	}

	/// <summary>
	/// ErrorNone and Success are the same value, 0. Ok (4) and NoError (82) are separate values, so
	/// a comparison with Success does not match them. The members from 84 to 86 follow the error
	/// codes in the same numbering.
	/// </summary>
	public enum Result
	{
		ErrorNone = 0,
		Success = ErrorNone,
		ErrorInvalidPropertyValue = 1,
		ErrorInternalFailure = 2,
		ErrorInvalidOption = 3,
		Ok = 4,
		Fail = 5,
		ErrorPrintNotSupported = 6,
		ErrorFormatUnsupported = 7,
		ErrorMemLockFailed = 8,
		ErrorRead = 9,
		ErrorOutOfMemory = 10,
		ErrorWrite = 11,
		ErrorWriteToFile = 12,
		ErrorNoPicture = 13,
		ErrorFormatUnsupported8 = 14,
		ErrorInvalidOptionSpecified = 15,
		ErrorCanceled = 16,
		ErrorInvalidPaletteFile = 17,
		ErrorPaletteIndexOutOfRange = 18,
		ErrorClipboardPaste = 19,
		ErrorClipboardCopy = 20,
		ErrorInvalidPassword = 21,
		ErrorBadAngle = 22,
		ErrorBadRadius = 23,
		ErrorBadCroppingValues = 24,
		ErrorInvalidFileName = 25,
		ErrorCaptureFailed = 26,
		ErrorInvalidLicense = 27,
		ErrorNoLicense = 28,
		ErrorWebIntegratorLicense = 29,
		ErrorUnableToLoadWatermarkImage = 30,
		ErrorUnableToCrop = 31,
		ErrorNoWindow = 32,
		ErrorJpegCommentNotFound = 33,
		ErrorJpegCommentFailedToAdd = 34,
		ErrorTagNotFound = 35,
		ErrorTagItemNotFound = 36,
		ErrorInvalidHandle = 37,
		ErrorInvalidPointer = 38,
		ErrorInvalidAreaOrRegion = 39,
		ErrorInvalidImageId = 40,
		ErrorNoCurrentImage = 41,
		ErrorImageAccessTimeout = 42,
		ErrorProcessorPhausedThreadFailedToResume = 43,
		ErrorShutdown = 44,
		ErrorNoPictureRaw = 45,
		ErrorImageAccessFailed = 46,
		ErrorEventResponseTimeout = 47,
		ErrorProcessorPhausedThreadFailedToCreate = 48,
		ErrorTasksPending = 49,
		ErrorLoadLibraryFailForWinInet = 50,
		ErrorFtp = 51,
		ErrorInternetInValidCA = 52,
		ErrorInternetPostIsNonSecure = 53,
		ErrorInternetSecurityCertificateCNInvalid = 54,
		ErrorInternetSecurityCertificateDateInvalid = 55,
		ErrorInternetHttpToHttpsOnRedirect = 56,
		InternetHTTPNoConnection = 57,
		ErrorInvalidIcmProfile = 58,
		ErrorMissingOrBadCmykProfile = 59,
		ErrorIcmNotEnabled = 60,
		ErrorNoResources = 61,
		ErrorPrintOutOfRange = 62,
		ErrorAddingTagFailed = 63,
		ErrorFormatUnsupportedPdf = 64,
		ErrorInvalidBitDepth = 65,
		ErrorAnnotationNone = 66,
		ErrorNoPictureVirtual = 67,
		ErrorNoCadObject = 68,
		ErrorUnableToModifyTags = 69,
		ErrorUnableToCreateThumbnail = 70,
		ErrorInvalidPageNumber = 71,
		ErrorInvalidRawFileData = 72,
		ErrorUnableToDeskew = 73,
		OutOfMemory = 74,
		WriteFile = 75,
		ErrorInvalidPicPassword = 76,
		ErrorNoCurrentBuffer = 77,
		ErrorInvalidFormat = 78,
		ErrorNoImage = 79,
		ErrorFileRead = 80,
		ErrorCadFileOpenNotCalled = 81,
		NoError = 82,
		ErrorInvalidColorOrder = 83,
		Text = 84,
		MinimumCharacterConfidence = 85,
		Area = 86,
	}

	public enum RippleDirection
	{
		None = 0,
	}

	public enum SeparationType
	{
		Rgba = 0,
		Cmyk = 1,
	}

	public enum SharpenFilter
	{
		SharpenFilter1 = 0,
	}

	public enum ShearType
	{
		None = 0,
	}

	public enum SoftenFilter
	{
		SoftenFilter0 = 0,
	}

	/// <summary>
	/// Ssample411 (0) and SubSampling411 (4) are separate values rather than aliases.
	/// </summary>
	public enum SubSampling
	{
		Ssample411 = 0,
		Ratio01X01 = 1,
		Ratio4_4_4 = 2,
		Ratio4_2_0 = 3,
		SubSampling411 = 4,
		// Core (110) names 4:4:0 subsampling (added for the build).
		FourFourZero = 5,
	}

	public enum Tool
	{
		None = 0,
	}

	public enum ToolAction
	{
		Clicked = 0,
	}

	public enum ToolAttribute
	{
		ZoomInFactor = 0,
	}

	/// <summary>
	/// The numbering differs from MousePointer from position 1 on: ToolPanDefault takes 1 here,
	/// which moves ToolZoomOut to 3.
	/// </summary>
	public enum ToolCursor
	{
		ToolZoomIn = 0,
		ToolPanDefault = 1,
		ToolSelect = 2,
		ToolZoomOut = 3,
		ToolZoomRect = 4,
		ToolHandOpen = 5,
		ToolHandClose = 6,
		ToolMagnifier = 7,
		ToolPanNorth = 8,
		ToolPanNorthwest = 9,
		ToolPanNortheast = 10,
		ToolPanSouth = 11,
		ToolPanSoutheast = 12,
		ToolPanSouthwest = 13,
		ToolPanEast = 14,
		ToolPanWest = 15,
	}

	/// <summary>
	/// The numbers do not follow size: Small is 1 and Medium is 2, so comparing the values with
	/// &lt; or &gt; does not order the sizes.
	/// </summary>
	public enum ToolbarIconSize
	{
		Large = 0,
		Small = 1,
		Medium = 2,
	}

	/// <summary>
	/// GesturesEnabled is 0, so an unset TouchMode means gestures are on.
	/// </summary>
	public enum TouchMode
	{
		GesturesEnabled = 0,
		TouchDisabled = 1,
	}

	public enum TouchOperation
	{
		Pan = 0,
		Zoom = 1,
		Rotate = 2,
		ContextMenu = 3,
	}

	/// <summary>
	/// None is 0, so an unset TransformMode means no transform.
	/// </summary>
	public enum TransformMode
	{
		None = 0,
		ToSequentialJpeg = 1,
	}

	public enum TranslateType
	{
		ControlPointToImagePoint = 0,
	}

	public enum TransparencyMatch
	{
		None = 0,
	}

	public enum TwistRotation
	{
		None = 0,
	}

	public enum UnsharpenFilter
	{
		UnsharpenFilter1 = 0,
	}

	/// <summary>
	/// Only None (0) is named, so every value of this type in use is None.
	/// </summary>
	public enum ZoomToFitType
	{
		None = 0,
	}

}
