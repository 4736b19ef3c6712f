// Stand-in for the native NotateXpress annotation engine (a Windows DLL that cannot be had here).
// It keeps the entry points that the managed face in 157 calls, under the class name that face uses,
// and no more. Plain: it draws, loads and saves no annotation; every call answers success (0) with
// empty values, so the annotation layer can be created and holds no layers.
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Drarivan.NotateXpressSdk
{
	/// <summary>
	/// Every method here ignores its arguments, keeps no state between calls and sets each out
	/// parameter to its default: null for strings and objects, zero for numbers and handles, false
	/// for flags. Because nothing is stored, a value passed to a setter never comes back from the
	/// matching getter, and no registered callback ever runs. Parameters that the engine reads are
	/// typed object, so any argument type compiles. The overloads are told apart only by the type
	/// of their out or ref argument.
	/// </summary>
	public class WorkerImports
	{
		public const int ATTRIB_DRAW_HANDLES = 1;
		public const int ATTRIB_FIXED = 2;
		public const int ATTRIB_LOCK = 3;
		public const int ATTRIB_MOVEABLE = 4;
		public const int ATTRIB_SELECT = 5;
		public const int ATTRIB_SIZEABLE = 6;
		public const int ATTRIB_TOOLTIP = 7;
		public const int ATTRIB_USERLONG = 8;
		public const int ATTRIB_USERSTRING = 9;
		public const int ATTRIB_VISIBLE = 10;
		public const int BLOCK_HIGHLIGHT_TOOL = 11;
		public const int BUTTON_TOOL = 12;
		public const int ELLIPSE_TOOL = 13;
		public const int FREEHAND_TOOL = 14;
		public const int IMAGE_TOOL = 15;
		public const int LINE_TOOL = 16;
		public const int NOTE_TOOL = 17;
		public const int POLYGON_TOOL = 18;
		public const int POLYLINE_TOOL = 19;
		public const int PROTRACTOR_TOOL = 20;
		public const int RECTANGLE_TOOL = 21;
		public const int RULER_TOOL = 22;
		public const int STAMP_TOOL = 23;
		public const int TEXT_TOOL = 24;
		public const int TR_FILLCOLOR = 25;
		/// <summary>
		/// These callback delegate types exist so that code registering handlers compiles; no
		/// method in this stub ever invokes one.
		/// </summary>
		public delegate bool DesignRunProc(IntPtr pNotate);
		public delegate int LayersCollectionProc(int SpareVal);
		public delegate void RunmodeEventProc(IntPtr Instance, int Type, int Layer, int SequenceNumber, int Parm1, int Parm2, int Parm3, int Parm4);
		public delegate void GetLayerPasswordEventProc(IntPtr instance, string LayerName, ref string Password);
		public delegate void UserDrawEventProc(IntPtr instance, int hdc, int X, int Y, int Width, int Height, int LayerHandle, int SequenceNumber, int UserLong);
		public delegate void StampingEventProc(IntPtr instance);
		public delegate void CurrentLayerChangeEventProc(IntPtr Instance, int LayerHandle);
		public delegate void ItemChangedEventProc(IntPtr instance, int LayerHandle, int SequenceNumber, int Attribute);
		public delegate void UserGroupCreatedEventProc(IntPtr instance, int LayerHandle, int GroupId);
		public delegate void UserGroupDestroyedEventProc(IntPtr instance, int LayerHandle, int GroupId);
		public delegate void MenuEventProc(IntPtr instance, int Menu, int Tool, int TopMenuId, int SubMenuId, int User1, int User2, int LayerHandle, int SequenceNumber);
		public delegate void ToolbarEventProc(IntPtr instance, int Tool, int LayerHandle);
		public delegate void LayerRestoredEventProc(int Instance, int LayerHandle);
		public delegate void DroppedEventProc(IntPtr instance, string DroppedData);
		public delegate void MappingInputEventProc(IntPtr instance, double X, double Y, ref int NewX, ref int NewY);
		public delegate void MappingOutputEventProc(IntPtr instance, int X, int Y, [In, Out]ref double NewX, [In, Out]ref double NewY);
		public delegate void ToolbarCloseEventProc(IntPtr instance);
		public delegate void ToolbarOpenEventProc(IntPtr instance, IntPtr Handle);
		public delegate void AnnotationsChangedEventProc(IntPtr instance);
		/// <summary>
		/// With object parameters, value-type arguments are boxed and any type is accepted, so a
		/// mismatch in argument type or order shows up neither at compile time nor at run time
		/// here.
		/// </summary>
		public static int WrkrSetObjectAttributeString(object a0, object a1, object a2, object a3, object a4) { return default; }
		public static int WrkrGetObjectAttributeString(object a0, object a1, object a2, object a3, out string a4) { a4 = default; return default; }
		public static int WrkrPrgSetItemFont(object a0, object a1, object a2, object a3) { return default; }
		public static void DeleteObject(object a0) {  }
		/// <summary>
		/// The font handle comes back as IntPtr.Zero, not a usable handle, and DeleteObject above
		/// discards whatever it is given.
		/// </summary>
		public static int WrkrPrgGetItemFont(object a0, object a1, object a2, out IntPtr a3) { a3 = default; return default; }
		public static int WrkrSetObjectAttributeBool(object a0, object a1, object a2, object a3, object a4) { return default; }
		public static int WrkrGetObjectAttributeBool(object a0, object a1, object a2, object a3, out bool a4) { a4 = default; return default; }
		public static int WrkrSetObjectAttributeLong(object a0, object a1, object a2, object a3, object a4) { return default; }
		public static int WrkrGetObjectAttributeLong(object a0, object a1, object a2, object a3, out long a4) { a4 = default; return default; }
		public static int WrkrPrgSetElementAttributeString(object a0, object a1, object a2, object a3) { return default; }
		public static int WrkrElementSetFont(object a0, object a1, object a2) { return default; }
		public static int WrkrPrgSetElementAttributeBool(object a0, object a1, object a2, object a3) { return default; }
		public static int WrkrPrgSetElementAttributeLong(object a0, object a1, object a2, object a3) { return default; }
		public static int WrkrGetToolAttributeLong(object a0, object a1, object a2, object a3, out long a4) { a4 = default; return default; }
		public static int WrkrGetToolDefaultAttribute(object a0, object a1, object a2, out long a3) { a3 = default; return default; }
		public static int WrkrSetToolAttributeLong(object a0, object a1, object a2, object a3, object a4) { return default; }
		public static int WrkrSetToolDefaultAttribute(object a0, object a1, object a2, object a3) { return default; }
		public static int WrkrToolbarSetVisible(object a0, object a1, object a2) { return default; }
		public static int WrkrGetDefaultAttribute(object a0, object a1, out long a2) { a2 = default; return default; }
		public static int WrkrToolbarSetEnabled(object a0, object a1, object a2) { return default; }
		public static int WrkrToolbarSetTool(object a0, object a1, object a2) { return default; }
		public static int WrkrToolbarGetVisible(object a0, object a1, out bool a2) { a2 = default; return default; }
		public static int WrkrToolbarGetEnabled(object a0, object a1, out bool a2) { a2 = default; return default; }
		public static int WrkrToolbarGetTool(object a0, object a1, out int a2) { a2 = default; return default; }
		public static int WrkrToolbarDeleteTool(object a0, object a1, object a2) { return default; }
		public static int WrkrToolbarSetToolEnabled(object a0, object a1, object a2, object a3) { return default; }
		public static int WrkrToolbarGetToolEnabled(object a0, object a1, object a2, out bool a3) { a3 = default; return default; }
		public static int WrkrToolbarSetToolVisible(object a0, object a1, object a2, object a3) { return default; }
		public static int WrkrToolbarGetToolVisible(object a0, object a1, object a2, out bool a3) { a3 = default; return default; }
		public static int WrkrGetToolbarHeight(object a0, out int a1) { a1 = default; return default; }
		public static int WrkrSetToolbarHeight(object a0, object a1) { return default; }
		public static int WrkrGetToolbarWidth(object a0, out int a1) { a1 = default; return default; }
		public static int WrkrSetToolbarWidth(object a0, object a1) { return default; }
		public static int WrkrGetToolbarActivated(object a0, out bool a1) { a1 = default; return default; }
		public static int WrkrSetToolbarActivated(object a0, object a1) { return default; }
		public static int WrkrGetLargeIcons(object a0, out bool a1) { a1 = default; return default; }
		public static int WrkrGetSmallIcons(object a0, out bool a1) { a1 = default; return default; }
		public static int WrkrSetLargeIcons(object a0, object a1) { return default; }
		public static int WrkrSetSmallIcons(object a0, object a1) { return default; }
		public static int WrkrGetToolbarHwnd(object a0, out int a1) { a1 = default; return default; }
		public static int WrkrToolbarSetToolTip(object a0, object a1, object a2) { return default; }
		public static int WrkrToolbarGetToolTip(object a0, object a1, out string a2) { a2 = default; return default; }
		public static int WrkrGrpGetRect(object a0, object a1, object a2, out int a3, out int a4, out int a5, out int a6) { a3 = default; a4 = default; a5 = default; a6 = default; return default; }
		public static int WrkrGrpSetRect(object a0, object a1, object a2, object a3, object a4, object a5, object a6) { return default; }
		public static int WrkrGrpGetSelected(object a0, object a1, object a2, out bool a3) { a3 = default; return default; }
		public static int WrkrGrpSetSelected(object a0, object a1, object a2, object a3) { return default; }
		public static int WrkrGrpInvert(object a0, object a1, object a2) { return default; }
		public static int WrkrGrpMirror(object a0, object a1, object a2) { return default; }
		public static int WrkrGrpGetFirstItem(object a0, object a1, object a2, out int a3) { a3 = default; return default; }
		public static int WrkrGrpGetNextItem(object a0, object a1, object a2, out int a3) { a3 = default; return default; }
		public static int WrkrGrpRemoveItem(object a0, object a1, object a2, object a3) { return default; }
		public static int WrkrGrpAddItem(object a0, object a1, object a2, object a3) { return default; }
		public static int WrkrElementAddPoint(object a0, object a1, object a2, object a3) { return default; }
		public static int WrkrPrgGetItemPoint(object a0, object a1, object a2, object a3, out int a4, out double a5) { a4 = default; a5 = default; return default; }
		public static int WrkrPrgSetItemPoint(object a0, object a1, object a2, object a3, object a4, object a5) { return default; }
		/// <summary>
		/// The ref string is left exactly as the caller passed it, so the caller's own starting
		/// value stands in for the default attribute string.
		/// </summary>
		public static int WrkrGetDefaultAttributeString(object a0, object a1, ref string a2) { return default; }
		public static int WrkrSetDefaultAttributeString(object a0, object a1, object a2) { return default; }
		public static int WrkrIsLayerPasteAvailable(object a0, out bool a1) { a1 = default; return default; }
		public static int WrkrSetTIFFAnnotationType(object a0, object a1) { return default; }
		public static int WrkrSetPreserveWangLayers(object a0, object a1) { return default; }
		public static int WrkrSetSaveMapping(object a0, object a1) { return default; }
		public static int WrkrSetSaveUserData(object a0, object a1) { return default; }
		public static int WrkrSetDefaultAttribute(object a0, object a1, object a2) { return default; }
		public static int WrkrSetLoadUserData(object a0, object a1) { return default; }
		public static int WrkrSetLayerAttributeBool(object a0, object a1, object a2, object a3) { return default; }
		public static int WrkrSetPassword(object a0, object a1, object a2) { return default; }
		public static int WrkrSetLayerAttributeString(object a0, object a1, object a2, object a3) { return default; }
		public static int WrkrLayerUserDataAdd(object a0, object a1, object a2, object a3) { return default; }
		/// <summary>
		/// The saved stream comes back null rather than holding any data, and WrkrLoadStream below
		/// leaves its ref object unchanged and reads nothing from it.
		/// </summary>
		public static int WrkrSaveStream(object a0, out object a1) { a1 = default; return default; }
		public static int WrkrSaveLayerStream(object a0, object a1, out object a2) { a2 = default; return default; }
		public static int WrkrStoreAnnotation(object a0, object a1, object a2, object a3) { return default; }
		public static int WrkrRetrieveAnnotation(object a0, object a1) { return default; }
		public static int WrkrLoadStream(object a0, ref object a1, object a2) { return default; }
		public static int WrkrLoadLayerStream(object a0, out int a1, ref object a2) { a1 = default; return default; }
		public static int WrkrBrand(object a0, object a1) { return default; }
		public static int WrkrGetCurrentLayer(object a0, out int a1) { a1 = default; return default; }
		public static int WrkrPasteLayer(object a0, out int a1) { a1 = default; return default; }
		public static void WrkrSetIsRefuseEvents(object a0, object a1) {  }
		public static int WrkrCreateLayer(object a0, out int a1) { a1 = default; return default; }
		public static int WrkrDeleteLayer(object a0, object a1) { return default; }
		public static int WrkrGetLayerAttributeBool(object a0, object a1, object a2, out bool a3) { a3 = default; return default; }
		public static int WrkrGetPassword(object a0, object a1, out string a2) { a2 = default; return default; }
		public static int WrkrGetLayerAttributeString(object a0, object a1, object a2, out string a3) { a3 = default; return default; }
		public static int WrkrSelectLayer(object a0, object a1) { return default; }
		public static int WrkrCopyLayer(object a0, object a1) { return default; }
		public static int WrkrLayerUserDataFind(object a0, object a1, object a2, out string a3) { a3 = default; return default; }
		public static int WrkrLayerUserDataFindFirst(object a0, object a1, out string a2, out string a3) { a2 = default; a3 = default; return default; }
		public static int WrkrLayerUserDataFindNext(object a0, object a1, out string a2, out string a3) { a2 = default; a3 = default; return default; }
		public static int WrkrLayerUserDataDelete(object a0, object a1, object a2) { return default; }
		public static int WrkrGetToolAttributeString(object a0, object a1, object a2, object a3, ref int a4) { return default; }
		public static int WrkrGetToolDefaultAttributeString(object a0, object a1, object a2, ref int a3) { return default; }
		public static int WrkrSetToolAttributeString(object a0, object a1, object a2, object a3, object a4) { return default; }
		public static int WrkrSetToolDefaultAttributeString(object a0, object a1, object a2, object a3) { return default; }
		public static int WrkrGetLayerFont(object a0, object a1, object a2, out IntPtr a3) { a3 = default; return default; }
		public static int WrkrGetDefaultTextFont(object a0, out IntPtr a1) { a1 = default; return default; }
		public static int WrkrSetLayerFont(object a0, object a1, object a2, object a3) { return default; }
		public static int WrkrSetDefaultTextFont(object a0, object a1) { return default; }
		public static int WrkrGetToolAttributeBool(object a0, object a1, object a2, object a3, out int a4) { a4 = default; return default; }
		public static int WrkrGetToolDefaultAttributeBool(object a0, object a1, object a2, out int a3) { a3 = default; return default; }
		public static int WrkrSetToolAttributeBool(object a0, object a1, object a2, object a3, object a4) { return default; }
		public static int WrkrSetToolDefaultAttributeBool(object a0, object a1, object a2, object a3) { return default; }
		/// <summary>
		/// Does nothing, so no native library is loaded and no load failure can occur in this stub.
		/// </summary>
		public static void LoadWorkerDllFromResource() {  }
		/// <summary>
		/// The instance handle comes out as IntPtr.Zero, and that same zero is what later calls
		/// receive as their instance argument.
		/// </summary>
		public static void WrkrCreateANotate(out IntPtr a0) { a0 = default; }
		public static void SetDesignRun(object a0, object a1, object a2) {  }
		public static void WrkrSetupContextPtr(object a0) {  }
		public static void WrkrSetLayersCollectionProc(object a0, object a1, object a2) {  }
		/// <summary>
		/// The handler delegate and the other arguments are dropped, so the engine events this
		/// setter and those after it register for are never raised.
		/// </summary>
		public static void WrkrSetRunmodeEvent(object a0, object a1, object a2, object a3) {  }
		public static void WrkrSetGetLayerPasswordEvent(object a0, object a1, object a2, object a3) {  }
		public static void WrkrSetUserDrawEvent(object a0, object a1, object a2, object a3) {  }
		public static void WrkrSetStampingEvent(object a0, object a1, object a2, object a3) {  }
		public static void WrkrSetCurrentLayerChangeEvent(object a0, object a1, object a2, object a3) {  }
		public static void WrkrSetItemChangedEvent(object a0, object a1, object a2, object a3) {  }
		public static void WrkrSetUserGroupCreatedEvent(object a0, object a1, object a2, object a3) {  }
		public static void WrkrSetUserGroupDestroyedEvent(object a0, object a1, object a2, object a3) {  }
		public static void WrkrSetMenuEvent(object a0, object a1, object a2, object a3) {  }
		public static void WrkrSetToolbarEvent(object a0, object a1, object a2, object a3) {  }
		public static void WrkrSetLayerRestoredEvent(object a0, object a1, object a2, object a3) {  }
		public static void WrkrSetDroppedEvent(object a0, object a1, object a2, object a3) {  }
		public static void WrkrSetMappingInputEvent(object a0, object a1, object a2, object a3) {  }
		public static void WrkrSetMappingOutputEvent(object a0, object a1, object a2, object a3) {  }
		public static void WrkrSetToolbarCloseEvent(object a0, object a1, object a2, object a3) {  }
		public static void WrkrSetToolbarOpenEvent(object a0, object a1, object a2, object a3) {  }
		public static void WrkrSetAnnotationsChangedEvent(object a0, object a1, object a2, object a3) {  }
		public static void WrkrSetClientWindowRuntime(object a0, object a1) {  }
		public static void WrkrDestroyNotate(object a0) {  }
		/// <summary>
		/// The first and next calls both give layer 0 with status 0, so the only sign that the list
		/// is empty is the zero handle.
		/// </summary>
		public static int WrkrGetFirstLayer(object a0, out int a1) { a1 = default; return default; }
		public static int WrkrGetNextLayer(object a0, out int a1) { a1 = default; return default; }
		public static void WrkrGetIsRefuseEvents(object a0, out bool a1) { a1 = default; }
		public static int WrkrGetDebug(object a0, out bool a1) { a1 = default; return default; }
		public static int WrkrSetDebug(object a0, object a1) { return default; }
		public static int WrkrGetDebugLogFile(object a0, out string a1) { a1 = default; return default; }
		public static int WrkrSetDebugLogFile(object a0, object a1) { return default; }
		public static int WrkrGetErrorLevel(object a0, out int a1) { a1 = default; return default; }
		public static int WrkrSetErrorLevel(object a0, object a1) { return default; }
		public static int WrkrSetClientWindow(object a0, object a1) { return default; }
		public static void WrkrGetInstanceHandle(object a0, out IntPtr a1, object a2) { a1 = default; }
		public static int WrkrGetAllowPaint(object a0, out bool a1) { a1 = default; return default; }
		public static int WrkrSetAllowPaint(object a0, object a1) { return default; }
		public static int WrkrGetUpdate(object a0, out bool a1) { a1 = default; return default; }
		public static int WrkrSetUpdate(object a0, object a1) { return default; }
		public static int WrkrSetImageMappingDimensions(object a0, object a1, object a2) { return default; }
		public static int WrkrGetImageMappingDimensions(object a0, out int a1, out int a2) { a1 = default; a2 = default; return default; }
		public static int WrkrSetUseCursorType(object a0, object a1, object a2) { return default; }
		public static int WrkrGetUseCursorType(object a0, object a1, out int a2) { a2 = default; return default; }
		public static int WrkrSetUseCustomCursorType(object a0, object a1, object a2, object a3) { return default; }
		public static int WrkrGetUseCustomCursorType(object a0, object a1, object a2, out int a3) { a3 = default; return default; }
		public static int WrkrForceAllUpdate(object a0) { return default; }
		public static int WrkrMenuGetEnabled(object a0, object a1, object a2, out bool a3) { a3 = default; return default; }
		public static int WrkrMenuSetEnabled(object a0, object a1, object a2, object a3) { return default; }
		public static int WrkrMenuAddItem(object a0, object a1, object a2, object a3, object a4, object a5, object a6, object a7) { return default; }
		public static int WrkrMenuDeleteItem(object a0, object a1, object a2, object a3, object a4, out bool a5) { a5 = default; return default; }
		public static int WrkrMenuChangeItem(object a0, object a1, object a2, object a3, object a4, object a5, out bool a6) { a6 = default; return default; }
		public static int WrkrMenuGetItem(object a0, object a1, object a2, object a3, object a4, out string a5) { a5 = default; return default; }
		public static int WrkrMenuGetFirstItemID(object a0, object a1, object a2, out int a3, out int a4) { a3 = default; a4 = default; return default; }
		public static int WrkrMenuGetNextItemID(object a0, object a1, object a2, out int a3, out int a4) { a3 = default; a4 = default; return default; }
		public static int WrkrMenuGetItemChecked(object a0, object a1, object a2, object a3, object a4, out bool a5) { a5 = default; return default; }
		public static int WrkrMenuSetItemChecked(object a0, object a1, object a2, object a3, object a4, object a5, object a6) { return default; }
		public static int WrkrMenuGetItemEnabled(object a0, object a1, object a2, object a3, object a4, out bool a5) { a5 = default; return default; }
		public static int WrkrMenuSetItemEnabled(object a0, object a1, object a2, object a3, object a4, object a5, object a6) { return default; }
		public static int WrkrMenuGetItemVisible(object a0, object a1, object a2, object a3, object a4, out bool a5) { a5 = default; return default; }
		public static int WrkrMenuSetItemVisible(object a0, object a1, object a2, object a3, object a4, object a5, object a6) { return default; }
		public static int WrkrPageUserDataFind(object a0, object a1, out string a2) { a2 = default; return default; }
		public static int WrkrPageUserDataFindFirst(object a0, out string a1, out string a2) { a1 = default; a2 = default; return default; }
		public static int WrkrPageUserDataFindNext(object a0, out string a1, out string a2) { a1 = default; a2 = default; return default; }
		public static int WrkrPageUserDataAdd(object a0, object a1, object a2) { return default; }
		public static int WrkrPageUserDataDelete(object a0, object a1) { return default; }
		/// <summary>
		/// This overload differs from the one above only in its last out argument, int here and
		/// double there, so the caller's variable types choose between them.
		/// </summary>
		public static int WrkrPrgGetItemPoint(object a0, object a1, object a2, object a3, out int a4, out int a5) { a4 = default; a5 = default; return default; }
		public static int WrkrPrgGetRulerLength(object a0, object a1, object a2, out float a3) { a3 = default; return default; }
		public static int WrkrGetIsSelection(object a0, object a1, out bool a2) { a2 = default; return default; }
		public static int WrkrIsElementPasteAvailable(object a0, out bool a1) { a1 = default; return default; }
		public static int WrkrPrgGetFirstSelected(object a0, object a1, out int a2) { a2 = default; return default; }
		public static int WrkrPrgGetNextSelected(object a0, object a1, out int a2) { a2 = default; return default; }
		public static int WrkrDeleteElementSelected(object a0, object a1) { return default; }
		public static int WrkrCutElement(object a0, object a1) { return default; }
		public static int WrkrCopyElement(object a0, object a1) { return default; }
		public static int WrkrPasteElement(object a0, object a1) { return default; }
		public static int WrkrBringToFrontElement(object a0, object a1) { return default; }
		public static int WrkrSendToBackElement(object a0, object a1) { return default; }
		public static int WrkrReverse(object a0, object a1) { return default; }
		public static int WrkrPrgSelectAll(object a0, object a1, object a2) { return default; }
		public static int WrkrElementSetBoundingRect(object a0, object a1, object a2, object a3, object a4, object a5) { return default; }
		public static int WrkrElementUserDataAdd(object a0, object a1, object a2, object a3) { return default; }
		public static int WrkrPrgGetFirstItem(object a0, object a1, out int a2) { a2 = default; return default; }
		public static int WrkrPrgGetNextItem(object a0, object a1, out int a2) { a2 = default; return default; }
		public static int WrkrPrgDeleteItem(object a0, object a1, object a2) { return default; }
		public static int WrkrElementCreate(object a0, out int a1) { a1 = default; return default; }
		public static int WrkrElementLayerAppend(object a0, object a1, object a2, out int a3) { a3 = default; return default; }
		public static int WrkrElementDestroy(object a0, object a1) { return default; }
		public static int WrkrGetAllowUserGrouping(object a0, out bool a1) { a1 = default; return default; }
		public static int WrkrSetAllowUserGrouping(object a0, object a1) { return default; }
		public static int WrkrGrpSetYoked(object a0, object a1, object a2, object a3) { return default; }
		public static int WrkrGrpSetUserString(object a0, object a1, object a2, object a3) { return default; }
		public static int WrkrGrpUserDataAdd(object a0, object a1, object a2, object a3, object a4) { return default; }
		public static int WrkrGrpGetFirstGroupID(object a0, object a1, out int a2) { a2 = default; return default; }
		public static int WrkrGrpGetNextGroupID(object a0, object a1, out int a2) { a2 = default; return default; }
		public static int WrkrGrpDestroyGroup(object a0, object a1, object a2) { return default; }
		public static int WrkrGrpCreateGroup(object a0, object a1, object a2, object a3, out int a4) { a4 = default; return default; }
		/// <summary>
		/// This overload is picked by a ref string argument, the earlier one by ref int; in both,
		/// the ref value is returned unchanged.
		/// </summary>
		public static int WrkrGetToolAttributeString(object a0, object a1, object a2, object a3, ref string a4) { return default; }
		public static int WrkrGetToolDefaultAttributeString(object a0, object a1, object a2, ref string a3) { return default; }
		public static int WrkrGetDefaultStampFont(object a0, out IntPtr a1) { a1 = default; return default; }
		public static int WrkrSetDefaultStampFont(object a0, object a1) { return default; }
		/// <summary>
		/// This overload is picked by an out bool, the earlier one by an out int; the first gives
		/// false and the second 0.
		/// </summary>
		public static int WrkrGetToolAttributeBool(object a0, object a1, object a2, object a3, out bool a4) { a4 = default; return default; }
		public static int WrkrGetToolDefaultAttributeBool(object a0, object a1, object a2, out bool a3) { a3 = default; return default; }
		public static int WrkrPrgGetItemRect(object a0, object a1, object a2, out int a3, out int a4, out int a5, out int a6) { a3 = default; a4 = default; a5 = default; a6 = default; return default; }
		public static int WrkrPrgSetItemRect(object a0, object a1, object a2, object a3, object a4, object a5, object a6) { return default; }
		public static int WrkrGetObjectAttributeVariant(object a0, object a1, object a2, object a3, out DateTime a4) { a4 = default; return default; }
		public static int WrkrPrgGetItemGroupID(object a0, object a1, object a2, out int a3) { a3 = default; return default; }
		public static int WrkrNudgeUp(object a0, object a1, object a2) { return default; }
		public static int WrkrNudgeDn(object a0, object a1, object a2) { return default; }
		public static int WrkrPrgItemUserDataFind(object a0, object a1, object a2, object a3, out string a4) { a4 = default; return default; }
		public static int WrkrPrgItemUserDataFindFirst(object a0, object a1, object a2, out string a3, out string a4) { a3 = default; a4 = default; return default; }
		public static int WrkrPrgItemUserDataFindNext(object a0, object a1, object a2, out string a3, out string a4) { a3 = default; a4 = default; return default; }
		public static int WrkrPrgItemUserDataAdd(object a0, object a1, object a2, object a3, object a4) { return default; }
		public static int WrkrPrgItemUserDataDelete(object a0, object a1, object a2, object a3) { return default; }
		public static int WrkrGetDefaultRulerFont(object a0, out IntPtr a1) { a1 = default; return default; }
		public static int WrkrSetDefaultRulerFont(object a0, object a1) { return default; }
		public static int WrkrPrgGetProtractorAngle(object a0, object a1, object a2, out float a3) { a3 = default; return default; }
		public static int WrkrGetDefaultProtractorFont(object a0, out IntPtr a1) { a1 = default; return default; }
		public static int WrkrSetDefaultProtractorFont(object a0, object a1) { return default; }
		public static int WrkrGrpGetName(object a0, object a1, object a2, out string a3) { a3 = default; return default; }
		public static int WrkrGrpSetName(object a0, object a1, object a2, object a3) { return default; }
		public static int WrkrGrpGetUserLong(object a0, object a1, object a2, out int a3) { a3 = default; return default; }
		public static int WrkrGrpSetUserLong(object a0, object a1, object a2, object a3) { return default; }
		public static int WrkrGrpGetUserString(object a0, object a1, object a2, out string a3) { a3 = default; return default; }
		public static int WrkrGrpGetYoked(object a0, object a1, object a2, out bool a3) { a3 = default; return default; }
		public static int WrkrGrpUserDataFind(object a0, object a1, object a2, object a3, out string a4) { a4 = default; return default; }
		public static int WrkrGrpUserDataFindFirst(object a0, object a1, object a2, out string a3, out string a4) { a3 = default; a4 = default; return default; }
		public static int WrkrGrpUserDataFindNext(object a0, object a1, object a2, out string a3, out string a4) { a3 = default; a4 = default; return default; }
		public static int WrkrGrpUserDataDelete(object a0, object a1, object a2, object a3) { return default; }
		public static int WrkrSetDefaultNoteFont(object a0, object a1) { return default; }
		public static int WrkrGetDefaultNoteFont(object a0, out IntPtr a1) { a1 = default; return default; }
	}
}
