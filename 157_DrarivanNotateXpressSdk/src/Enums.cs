/*
 * Declares the SDK's enumerations for annotation modes, tools, styles, scaling, traits, menus and
 * result codes. Every member has an explicit value, numbered from 0 without gaps in declaration
 * order. Numeric values stored or passed elsewhere keep their meaning only as long as these
 * numbers do not change.
 */
namespace Drarivan.NotateXpressSdk
{
	/// <summary>
	/// When an enum has a single member at 0, that member is also the default, so an unset
	/// AngleUnit reads as Degrees.
	/// </summary>
	public enum AngleUnit
	{
		Degrees = 0,
	}

	public enum AnnotationMode
	{
		/// <summary>
		/// imNone is 0 and therefore the default mode.
		/// </summary>
		imNone = 0,
		imSelect = 1,
		Edit = 2,
		Interactive = 3,
		Standard = 4,
		Runtime = 5,
	}

	public enum AnnotationTool
	{
		/// <summary>
		/// None (0) and NoTool (1) are distinct values, as are RectangleTool (7) and
		/// atRectangleTool (5), so a comparison against one name never matches the other.
		/// </summary>
		None = 0,
		NoTool = 1,
		EllipseTool = 2,
		LineTool = 3,
		atFrameTool = 4,
		atRectangleTool = 5,
		atNoTool = 6,
		RectangleTool = 7,
		FreehandTool = 8,
		ImageTool = 9,
		StampTool = 10,
		TextTool = 11,
		PointerTool = 12,
	}

	public enum AnnotationType
	{
		NotateXpress = 0,
		NativeXnot = 1,
		Native = 2,
	}

	public enum AutoSize
	{
		None = 0,
		AutoSizeObject = 1,
		ToContents = 2,
		GrowWithText = 3,
	}

	public enum BackStyle
	{
		/// <summary>
		/// The background styles run from 0 to 14. Similar names such as TransparentBackground (3),
		/// Transparent (6) and BackTransparent (12) are separate values and never compare equal.
		/// </summary>
		bskTransparent = 0,
		bskSemiTransparent = 1,
		OpaqueBackground = 2,
		TransparentBackground = 3,
		SolidBackground = 4,
		Translucent = 5,
		Transparent = 6,
		Opaque = 7,
		Scaling_and_FixedInterior = 8,
		Scaling_and_Opaque = 9,
		TransparentSolid = 10,
		Stipple = 11,
		BackTransparent = 12,
		External = 13,
		Semitransparent = 14,
	}

	public enum CursorSelection
	{
		CursorSelectionAndElementCreation = 0,
	}

	public enum DebugErrorLevelInfo
	{
		None = 0,
	}

	public enum EndPointStyle
	{
		Plain = 0,
	}

	public enum ErrorLevelInfo
	{
		None = 0,
	}

	/// <summary>
	/// The default is ResolutionY (0), not Normal (4).
	/// </summary>
	public enum FontScaling
	{
		ResolutionY = 0,
		Pixels = 1,
		DocumentUnits = 2,
		Adjust = 3,
		Normal = 4,
		Points = 5,
	}

	public enum HatchStyle
	{
		None = 0,
	}

	/// <summary>
	/// Normal is 0 and Points is 4 here, against 4 and 5 in FontScaling, so casting a value between
	/// the two enums by number changes its meaning.
	/// </summary>
	public enum LineScaling
	{
		Normal = 0,
		LineScalingInch = 1,
		DocumentUnits = 2,
		Adjust = 3,
		Points = 4,
	}

	public enum Mapping
	{
		None = 0,
	}

	public enum MeasurementUnit
	{
		Inches = 0,
	}

	/// <summary>
	/// The ids of the built-in top-level items of the annotation context menu (the desktop hides each of them).
	/// This stand-in's menu has no built-in items, so none is named.
	/// </summary>
	public enum TopMenuId
	{
	}

	/// <summary>
	/// Permanent is 0 and thus the default; mtContext (1) and Context (3) are different values.
	/// </summary>
	public enum MenuType
	{
		Permanent = 0,
		mtContext = 1,
		Tool = 2,
		Context = 3,
		Toolbar = 4,
	}

	public enum NotateTrait
	{
		LayerActive = 0,
		LayerVisible = 1,
		LayerDescription = 2,
		LayerName = 3,
		DefaultDocComments = 4,
		DefaultDocTitle = 5,
		DefaultDocSubject = 6,
		DefaultDocAuthor = 7,
		DefaultUnicodeMode64 = 8,
		Type = 9,
		Edit = 10,
		FontScaling = 11,
		LineScaling = 12,
		ImageLoad = 13,
		ImageSave = 14,
		MultiLineEdit = 15,
		RulerRecalibrateXdpi = 16,
		RulerRecalibrateYdpi = 17,
		NoteIcon = 18,
		ToolTipTimeEdit = 19,
		ToolTipTimeInteractive = 20,
		TextToolArrows = 21,
		PageNumber = 22,
	}

	/// <summary>
	/// Success is 0 and every failure is non-zero, so a result can be tested against Success alone.
	/// A default-initialised result also reads as Success.
	/// </summary>
	public enum NotateXpressResult
	{
		Success = 0,
		Error_NotInitialized = 1,
		Error_ItemNotFound = 2,
		Error_FileOneLayer = 3,
		Error_ResourceNotDefined = 4,
		Error_ObjectNotConnected = 5,
		Error_UnableLoadAnnotationDll = 6,
		Error_InvalidHwnd = 7,
		Error_NoCurrentLayer = 8,
		Error_InvalidToolException = 9,
		Error_InvalidAnnotation = 10,
		Error_FileWrite = 11,
		Error_FileOpen = 12,
		Error_UnableToCreateStorage = 13,
		Error_StorageStream = 14,
		Error_InvalidColorType = 15,
		Error_InvalidLayer = 16,
		Error_InvalidFont = 17,
		Error_InvalidAttribute = 18,
		Error_NoSelection = 19,
		Error_NotSupported = 20,
		Error_Branding = 21,
		Error_InvalidVariant = 22,
		Error_InvalidPassword = 23,
		Error_InvalidPoint = 24,
		Error_OutOfMemory = 25,
		Error_InvalidContext = 26,
		Error_InvalidMode = 27,
		Error_Clipboard = 28,
		Error_InvalidContextId = 29,
		Error_InvalidWangType = 30,
		Error_DuplicateMenuId = 31,
		Error_InvalidCursorType = 32,
		Error_InvalidTiffAnnType = 33,
		Error_BrandingSourceDib = 34,
		Error_InvalidHatchStyle = 35,
		Error_GroupCreation = 36,
		Error_InvalidGroup = 37,
		Error_DuplicateItem = 38,
		Error_InvalidItem = 39,
		Error_InvalidErrorLevel = 40,
		Error_InvalidParameter = 41,
		Error_TmsAnnotationBadCoordinate = 42,
		Error_TmsAnnotationBadRecord = 43,
		Error_TmsAnnotationBadDirection = 44,
		Error_TmsAnnotationBadArrows = 45,
		Error_TmsAnnotationBadAlignment = 46,
		Error_TmsAnnotationBadRedactionFlag = 47,
		Error_TmsAnnotationBadColorMapFlag = 48,
		Error_TmsAnnotationBadTransparentFlag = 49,
		Error_TmsAnnotationBadActivateCode = 50,
		Error_TmsAnnotationBadBorderStyle = 51,
		Error_TmsAnnotationBadHeader = 52,
		Error_TmsAnnotationBadVersion = 53,
		Error_XmlInvalidHeader = 54,
		Error_XmlGeneral = 55,
		Error_XmlFatal = 56,
		Error_XmlInvalidPageData = 57,
		Error_PageNotFound = 58,
		Error_FileSecurity = 59,
	}

	/// <summary>
	/// PenFillTransparent (2) and Transparent (4) are separate values, as are Solid (0) and
	/// PenstyleSolid (1) in PenStyle below.
	/// </summary>
	public enum PenFillStyle
	{
		Opaque = 0,
		PenFillHatchedHorizontal = 1,
		PenFillTransparent = 2,
		PenFillHatchedVertical = 3,
		Transparent = 4,
	}

	public enum PenStyle
	{
		Solid = 0,
		PenstyleSolid = 1,
		PenstyleHatchedFine = 2,
		PenstyleDashed = 3,
		PenstyleDotted = 4,
		PenstyleHatchedCoarse = 5,
	}

	public enum TextJustification
	{
		Left = 0,
		Center = 1,
	}

	public enum TextOrientation
	{
		Horizontal = 0,
	}

	/// <summary>
	/// Large is 0, so a default ToolbarIconSize is Large.
	/// </summary>
	public enum ToolbarIconSize
	{
		Large = 0,
		Medium = 1,
		Small = 2,
	}

	/// <summary>
	/// TypedText (0) is the default and is distinct from Text (1).
	/// </summary>
	public enum WangType
	{
		TypedText = 0,
		Text = 1,
	}

}
