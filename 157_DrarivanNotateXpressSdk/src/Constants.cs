/*
 * Groups the integer codes the SDK uses into small internal static classes, one per kind of code:
 * annotation and element types, attribute selectors for tools, toolbars, objects and elements,
 * event kinds, and status or error codes. The values run without a gap from 1001 to 1141 in
 * declaration order, so no two constants here share a number and each code read back names exactly
 * one constant. Being const, each value is copied into the calling code when it compiles, so a
 * changed value only reaches callers once they are rebuilt.
 */
namespace Drarivan.NotateXpressSdk
{
	/// <summary>
	/// Inside this class an unqualified AnnotationAttributes means the nested group below (1002 to
	/// 1010), not the namespace-level class of the same name (1125 to 1129).
	/// </summary>
	internal static class NotateConstants
	{
		internal static class AnnotationTypes
		{
			public const int annotTYPIMAGE = 1001;
		}
		internal static class AnnotationAttributes
		{
			public const int attribPENWIDTH = 1002;
			public const int attribDIBHANDLE = 1003;
			public const int attribPENCOLOR = 1004;
			public const int attribFILLCOLOR = 1005;
			public const int attribHATCHCOLOR = 1006;
			public const int attribBACKSTYLE = 1007;
			public const int attribHATCHSTYLE = 1008;
			public const int attribAUTOSIZE = 1009;
			public const int attribTRANSPARENTCOLOR = 1010;
		}
		/// <summary>
		/// NOTATE_SUCCESS is 1011, unlike the success codes of ReturnCodes (1036),
		/// NotateXpressError (1052) and Errors (1100), so a result has to be compared with the
		/// success constant of its own group.
		/// </summary>
		internal static class NotateStatus
		{
			public const int NOTATE_SUCCESS = 1011;
			public const int NOTATE_NOT_CONTEXT = 1012;
		}
	}

	/// <summary>
	/// Two naming families sit side by side here, and they hold different values: PenWidth is 1019
	/// while WrkrTOOL_PEN_WIDTH is 1013, so code has to use the member that the receiving call
	/// reads.
	/// </summary>
	internal static class ToolAttributes
	{
		public const int WrkrTOOL_PEN_WIDTH = 1013;
		public const int WrkrTOOL_PEN_COLOR = 1014;
		public const int WrkrTOOL_FILL_COLOR = 1015;
		public const int WrkrTOOL_BACKGROUND = 1016;
		public const int WrkrTOOL_HATCH_STYLE = 1017;
		public const int WrkrTOOL_HATCH_COLOR = 1018;
		public const int PenWidth = 1019;
		public const int PenColor = 1020;
		public const int TxColor = 1021;
		public const int BackColor = 1022;
		public const int BackStyle = 1023;
		public const int PenStyle = 1024;
		public const int PenFillStyle = 1025;
		public const int TypeOfBeginPoint = 1026;
		public const int TypeOfEndPoint = 1027;
		public const int GaugeLength = 1028;
		public const int MeasurementUnit = 1029;
		public const int Precision = 1030;
		public const int ShowAbbreviation = 1031;
		public const int ShowGauge = 1032;
		public const int ShowAngle = 1033;
		public const int WrkrTOOL_PEN_STYLE = 1034;
		public const int WrkrTOOL_PEN_FILL_STYLE = 1035;
	}

	internal static class ReturnCodes
	{
		public const int SUCCESS = 1036;
		public const int NOTATEID_NOT_SET = 1037;
	}

	/// <summary>
	/// One value per annotation kind, from Text at 1038 to Protractor at 1051; ToolType.PROTRACTOR
	/// is a separate value (1053), not this one.
	/// </summary>
	internal static class NotateType
	{
		public const int Text = 1038;
		public const int Rectangle = 1039;
		public const int Ellipse = 1040;
		public const int Polygon = 1041;
		public const int Polyline = 1042;
		public const int Line = 1043;
		public const int Freehand = 1044;
		public const int Stamp = 1045;
		public const int Image = 1046;
		public const int Button = 1047;
		public const int Ruler = 1048;
		public const int BlockHighlight = 1049;
		public const int Note = 1050;
		public const int Protractor = 1051;
	}

	internal static class NotateXpressError
	{
		public const int NOERROR = 1052;
	}

	internal static class ToolType
	{
		public const int PROTRACTOR = 1053;
	}

	/// <summary>
	/// These default-item selectors do not equal the ToolAttributes members with similar names:
	/// PEN_WIDTH is 1054 while ToolAttributes.PenWidth is 1019.
	/// </summary>
	internal static class ToolDefaultItem
	{
		public const int PEN_WIDTH = 1054;
		public const int PEN_COLOR = 1055;
		public const int TEXT_COLOR = 1056;
		public const int BACK_COLOR = 1057;
		public const int BACK_STYLE = 1058;
		public const int PEN_STYLE = 1059;
		public const int PEN_FILL_STYLE = 1060;
		public const int BEGIN_POINT_STYLE = 1061;
		public const int END_POINT_STYLE = 1062;
		public const int GAUGE_LENGTH = 1063;
		public const int MEASUREMENT_UNIT = 1064;
		public const int LENGTH_PRECISION = 1065;
		public const int RULER_SHOW_ABBREVIATION = 1066;
		public const int RULER_SHOW_GAUGE = 1067;
		public const int RULER_SHOW_LENGTH = 1068;
	}

	internal static class ElementType
	{
		public const int StampElement = 1069;
	}

	/// <summary>
	/// Holds the same eleven names in the same order as ElementAttribute, but each value is 60
	/// lower: ToolbarAttribute.PenColor is 1074 and ElementAttribute.PenColor is 1134, so the two
	/// sets cannot stand in for each other.
	/// </summary>
	internal static class ToolbarAttribute
	{
		public const int PenWidth = 1070;
		public const int TextOrientation = 1071;
		public const int Text = 1072;
		public const int HighlightBack = 1073;
		public const int PenColor = 1074;
		public const int TextColor = 1075;
		public const int BackColor = 1076;
		public const int HatchColor = 1077;
		public const int BackStyle = 1078;
		public const int HatchStyle = 1079;
		public const int AutoSize = 1080;
	}

	internal static class ToolClass
	{
		public const int WrkrTOOL_CLASS_ELLIPSE = 1081;
		public const int WrkrTOOL_CLASS_FREEHAND = 1082;
	}

	/// <summary>
	/// Seventeen event kinds, one constant each, numbered 1083 to 1099.
	/// </summary>
	internal static class RunmodeTypes
	{
		public const int RunModeEvents = 1083;
		public const int GetLayerPasswordEvents = 1084;
		public const int UserDrawEvents = 1085;
		public const int StampingEvents = 1086;
		public const int CurrentLayerChangeEvents = 1087;
		public const int ItemChangedEvents = 1088;
		public const int UserGroupCreatedEvents = 1089;
		public const int UserGroupDestroyedEvents = 1090;
		public const int MenuEvents = 1091;
		public const int ToolbarEvents = 1092;
		public const int LayerRestoredEvents = 1093;
		public const int DroppedEvents = 1094;
		public const int MappingInputEvents = 1095;
		public const int MappingOutputEvents = 1096;
		public const int ToolbarCloseEvents = 1097;
		public const int ToolbarOpenEvents = 1098;
		public const int AnnotationsChangedEvents = 1099;
	}

	/// <summary>
	/// Each of the four single-member error groups from here on holds its own code (1100 to 1103),
	/// and none of them equals another group's value.
	/// </summary>
	internal static class Errors
	{
		public const int NX_SUCCESS = 1100;
	}

	internal static class NotateXpressErrors
	{
		public const int TOOLBAR_CONNECT_ERROR = 1101;
	}

	internal static class AxErrors
	{
		public const int NXSDK_E_NOTLICENSED = 1102;
	}

	internal static class DrarivanNotateSdkErrorCode
	{
		public const int WindowNotConnected = 1103;
	}

	/// <summary>
	/// Object attribute selectors run from 1104 to 1111, and the flag group below continues at
	/// 1112, so a selector and a flag never share a number.
	/// </summary>
	internal static class ObjectAttributes
	{
		public const int PenWidth = 1104;
		public const int PenColor = 1105;
		public const int FillColor = 1106;
		public const int HatchColor = 1107;
		public const int HighlightFill = 1108;
		public const int UserDraw = 1109;
		public const int BackStyle = 1110;
		public const int HatchStyle = 1111;
	}

	internal static class NotateXpressObjectAttributeFlags
	{
		public const int XprObjectAttribNumberPoints = 1112;
		public const int XprObjectUserLong = 1113;
		public const int XprObjectUserString = 1114;
		public const int XprObjectLocked = 1115;
		public const int XprObjectVisible = 1116;
		public const int XprObjectShowHandles = 1117;
		public const int XprObjectMoveable = 1118;
		public const int XprObjectSelected = 1119;
		public const int XprObjectSizeable = 1120;
		public const int XprObjectFixed = 1121;
		public const int XprObjectCreateTime = 1122;
		public const int XprObjectToolTip = 1123;
		public const int XprObjectZOrder = 1124;
	}

	/// <summary>
	/// Outside NotateConstants, the bare name AnnotationAttributes refers to this namespace-level
	/// class, not to NotateConstants.AnnotationAttributes.
	/// </summary>
	internal static class AnnotationAttributes
	{
		public const int WrkrANNOTATION_PEN_WIDTH = 1125;
		public const int WrkrANNOTATION_PEN_COLOR = 1126;
		public const int WrkrANNOTATION_PEN_STYLE = 1127;
		public const int WrkrANNOTATION_PEN_FILL_STYLE = 1128;
		public const int WrkrANNOTATION_FREEHAND_NUM_POINTS = 1129;
	}

	internal static class ElementAttribute
	{
		public const int PenWidth = 1130;
		public const int TextOrientation = 1131;
		public const int Text = 1132;
		public const int HighlightBack = 1133;
		public const int PenColor = 1134;
		public const int TextColor = 1135;
		public const int BackColor = 1136;
		public const int HatchColor = 1137;
		public const int BackStyle = 1138;
		public const int HatchStyle = 1139;
		public const int AutoSize = 1140;
	}

	/// <summary>
	/// This is the last value in the file, 1141, and it differs from both
	/// DrarivanNotateSdkErrorCode.WindowNotConnected (1103) and
	/// NotateXpressErrors.TOOLBAR_CONNECT_ERROR (1101).
	/// </summary>
	internal static class Utils
	{
		public const int WRAPPER_NOT_CONNECTED = 1141;
	}

}
