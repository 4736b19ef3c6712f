/*
 * Declares the managed entry points into one native printing library and controls that library's
 * loader for the whole process. Most imports take an opaque IntPtr workspace handle first, return
 * an int result, and hand values back through out parameters. The handle comes from PP_WrkrInit or
 * PS_Initialize, and later calls use it to set printer and page properties, draw, print text and
 * images, and run print or preview jobs. Alongside the imports, LoadWorkerDllFromResource and
 * UnloadWorkerDll share a static use count, a loaded flag and a WorkerLoader under one lock. The
 * first caller initializes the loader, and the release that brings the count to zero terminates
 * it.
 */
using System;
using System.IO;
using System.Threading;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using Drarivan.Loader.Net;

namespace Drarivan.PrintProSdk
{
	/// <summary>
	/// Only static members are used here, so every caller in the process shares the same count,
	/// flag, loader and lock below.
	/// </summary>
	internal class WorkerImports
	{
		#region DLL Imports
		/// <summary>
		/// Callback type handed to PP_WrkrInit. The function pointer that marshaling creates from a
		/// delegate stays valid only while that delegate object is reachable. Whoever passes one
		/// must therefore keep a reference to it for as long as the native side may call it,
		/// because a delegate held only as a call argument can be collected once the call returns.
		/// </summary>
		internal delegate bool DesignRunProc(int dwID);

		private const string _printProGuid = "{804DDC16-552E-4FF5-A792-28A859B77B5B}";
		/// <summary>
		/// Number of current users of the loaded worker library. Every entry to
		/// LoadWorkerDllFromResource raises it; a failed load or UnloadWorkerDll lowers it. For
		/// example, two loads and one unload leave it at 1, so the library stays up.
		/// </summary>
		private static int _instance = 0;
		/// <summary>
		/// True only between a successful WorkerLoaderInitialize and the matching
		/// WorkerLoaderTerminate. It lets later loads skip initialization and lets UnloadWorkerDll
		/// ignore calls when nothing is loaded.
		/// </summary>
		private static bool _loaded = false;
		/// <summary>
		/// One lock guards both loading and unloading. The check of _loaded, the change of
		/// _instance and the initialize or terminate call therefore act as one step, so two threads
		/// cannot both initialize, and one cannot terminate while another loads.
		/// </summary>
		private static object _workerImportLock = new object();
		/// <summary>
		/// Created anew on each real load attempt and kept afterwards, so UnloadWorkerDll
		/// terminates the same loader and the failure path can ask it for its extraction path.
		/// </summary>
		private static WorkerLoader _workerLoader;

		/// <summary>
		/// Creates a workspace whose handle comes back through pWrkId and becomes the first
		/// argument of the calls that follow. The component name is marshaled as a
		/// platform-dependent string, unlike the BSTR strings most other imports use. pUser goes
		/// through as a raw pointer.
		/// </summary>
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_WrkrInit(out IntPtr pWrkId, 
			[MarshalAs(UnmanagedType.LPTStr)] string pComponentDllName, 
			int controlType, 
			DesignRunProc pfnDR, 
			IntPtr pUser);

		/// <summary>
		/// The solution name, the solution key and the OEM key are each applied to a handle already
		/// produced by PP_WrkrInit, so that call has to come first.
		/// </summary>
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetSolutionName(
			IntPtr pWrkId, 
			[MarshalAs(UnmanagedType.LPTStr)] string solutionName);

		/// <summary>
		/// The key goes across as four separate unsigned 32-bit values rather than as one buffer,
		/// so their order in the call must match the native parameter order.
		/// </summary>
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetSolutionKey(
			IntPtr pWrkId, 
			UInt32 pw0, 
			UInt32 pw1, 
			UInt32 pw2, 
			UInt32 pw3);
		
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetOEMLicenseKey(
			IntPtr pWrkId, 
			[MarshalAs(UnmanagedType.LPTStr)] string OEMkey);
		
		// Property accessors:
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetDebug(IntPtr dwID, [MarshalAs(UnmanagedType.Bool)] out bool pbEnabled);
		/// <summary>
		/// PP_GetDebug and PP_SetDebug marshal their flag as a 4-byte Win32 BOOL, while most other
		/// flags in this class use the 2-byte VARIANT_BOOL form. The attribute on each import must
		/// match the native parameter, or a flag read back can come out wrong.
		/// </summary>
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetDebug(IntPtr dwID, [MarshalAs(UnmanagedType.Bool)] bool bEnabled);
		/// <summary>
		/// BStr strings travel as COM BSTRs. For out strings such as the log file name, the
		/// marshaler copies the text into a managed string and frees the native BSTR, so callers
		/// receive an ordinary string and release nothing themselves.
		/// </summary>
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetDebugLogFile(IntPtr dwID, [MarshalAs(UnmanagedType.BStr)] out string ppszFilename);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetDebugLogFile(IntPtr dwID, [MarshalAs(UnmanagedType.BStr)]  string pszFilename);
		/// <summary>
		/// Enum-typed parameters such as DebugErrorLevel are marshaled as their underlying integer
		/// value, so each enum member must keep the numeric value the native function expects.
		/// </summary>
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetErrorLevel(IntPtr dwID, out DebugErrorLevel pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetErrorLevel(IntPtr dwID, DebugErrorLevel newVal);
		/// <summary>
		/// Alignment has only a setter import in this class, so its current value cannot be read
		/// back through here.
		/// </summary>
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetAlignment(IntPtr dwID, Alignment ieVal);
		/// <summary>
		/// With VariantBool, true crosses as -1 and false as 0 in a 2-byte value, in both the in
		/// and out directions.
		/// </summary>
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetAutoMargin(IntPtr dwID, [MarshalAs(UnmanagedType.VariantBool)] out bool pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetAutoMargin(IntPtr dwID, [MarshalAs(UnmanagedType.VariantBool)] bool bVal);
		/// <summary>
		/// Margins, positions and sizes are single-precision floats, so values computed as double
		/// are narrowed to float before the call.
		/// </summary>
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetBMargin(IntPtr dwID, out float pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetBMargin(IntPtr dwID, float fVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetBackStyle(IntPtr dwID, out BackStyle pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetBackStyle(IntPtr dwID, BackStyle ieVal);
		/// <summary>
		/// Colors cross as raw 32-bit integers, so any conversion from a managed color type has to
		/// happen before the call.
		/// </summary>
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetBackColor(IntPtr dwID, [MarshalAs(UnmanagedType.I4)] out int pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetBackColor(IntPtr dwID, [MarshalAs(UnmanagedType.I4)] int clrVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetCollate(IntPtr dwID, [MarshalAs(UnmanagedType.VariantBool)] out bool pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetCollate(IntPtr dwID, [MarshalAs(UnmanagedType.VariantBool)] bool bVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetColorMode(IntPtr dwID, out PrintColorMode pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetColorMode(IntPtr dwID, PrintColorMode ieVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetCopies(IntPtr dwID, out int pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetCopies(IntPtr dwID, int iVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetCurrentX(IntPtr dwID, out float pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetCurrentX(IntPtr dwID, float fVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetCurrentY(IntPtr dwID, out float pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetCurrentY(IntPtr dwID, float fVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetDisplayX(IntPtr dwID, out float pVal);
		/// <summary>
		/// DisplayX and DisplayY have getters only; they cannot be set through these imports.
		/// </summary>
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetDisplayY(IntPtr dwID, out float pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetDitherType(IntPtr dwID, out int pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetDitherType(IntPtr dwID, int ieVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetDocName(IntPtr dwID, [MarshalAs(UnmanagedType.BStr)] out string pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetDocName(IntPtr dwID, [MarshalAs(UnmanagedType.BStr)] string strVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetDrawMode(IntPtr dwID, out DrawMode pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
        internal static extern int PP_SetDrawMode(IntPtr dwID, DrawMode ieVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetDrawStyle(IntPtr dwID, out DrawStyle pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetDrawStyle(IntPtr dwID, DrawStyle ieVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetDrawWidth(IntPtr dwID, out int pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetDrawWidth(IntPtr dwID, int iVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetDuplex(IntPtr dwID, out PrintDuplex pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetDuplex(IntPtr dwID, PrintDuplex ieVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetDuplexCap(IntPtr dwID, [MarshalAs(UnmanagedType.VariantBool)] out bool pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetEvaluationMode(IntPtr dwID, out EvaluationMode pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetEvaluationMode(IntPtr dwID, EvaluationMode ieVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetFillColor(IntPtr dwID, [MarshalAs(UnmanagedType.I4)] out int pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetFillColor(IntPtr dwID, [MarshalAs(UnmanagedType.I4)] int clrVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetFillStyle(IntPtr dwID, out FillStyle pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetFillStyle(IntPtr dwID, FillStyle ieVal);
		/// <summary>
		/// PP_SetFont receives a bare pointer, so the caller builds and owns whatever it points to
		/// and must keep that memory valid for the duration of the call.
		/// </summary>
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetFont(IntPtr dwID, IntPtr pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetForeColor(IntPtr dwID, [MarshalAs(UnmanagedType.I4)] out int pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetForeColor(IntPtr dwID, [MarshalAs(UnmanagedType.I4)] int clrVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetHardwareMargin(IntPtr dwID, [MarshalAs(UnmanagedType.VariantBool)] out bool pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetHardwareMargin(IntPtr dwID, [MarshalAs(UnmanagedType.VariantBool)] bool bUseHardwareMargins);
		/// <summary>
		/// Device context handles come back as bare IntPtr values with no wrapper, and nothing in
		/// this class closes or releases them.
		/// </summary>
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GethDC(IntPtr dwID, out IntPtr pVal);
		/// <summary>
		/// PP_SethDib hands a DIB pointer to the native side; the signature says nothing about who
		/// owns it after the call.
		/// </summary>
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SethDib(IntPtr dwID, IntPtr pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GethMetaDC(IntPtr dwID, out IntPtr pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetIcmIntent(IntPtr dwID, out IcmIntent pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetIcmIntent(IntPtr dwID, IcmIntent ieVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetIcmMethod(IntPtr dwID, out IcmMethod pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetIcmMethod(IntPtr dwID, IcmMethod ieVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetIcmMonitorProfileName(IntPtr dwID, [MarshalAs(UnmanagedType.BStr)] out string pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetIcmMonitorProfileName(IntPtr dwID, [MarshalAs(UnmanagedType.BStr)] string strVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetIcmPrinterProfileName(IntPtr dwID, [MarshalAs(UnmanagedType.BStr)] out string pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetIcmPrinterProfileName(IntPtr dwID, [MarshalAs(UnmanagedType.BStr)] string strVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetIcmProfileRenderIntent(IntPtr dwID, out IcmRenderIntent pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetIcmProfileRenderIntent(IntPtr dwID, IcmRenderIntent ieVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetIcmWantProof(IntPtr dwID, [MarshalAs(UnmanagedType.VariantBool)] out bool pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetIcmWantProof(IntPtr dwID, [MarshalAs(UnmanagedType.VariantBool)] bool bVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetLmargin(IntPtr dwID, out float pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetLmargin(IntPtr dwID, float fVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetMaxDpi(IntPtr dwID, out int pVal);
		/// <summary>
		/// Supported resolutions are read in two steps. PP_GetNumSupportedDpis gives the count,
		/// then PP_GetSupportedDpis is called once per index within that count, returning the
		/// horizontal and vertical values separately.
		/// </summary>
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetNumSupportedDpis(IntPtr dwID, out int numSupportedDpis);
        [DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetSupportedDpis(IntPtr dwID, int supportedDpiIndex, out int xDpi, out int yDpi);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetMediaType(IntPtr dwID, out int pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetMediaType(IntPtr dwID, int ieVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetNumBins(IntPtr dwID, out int pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetNumCopies(IntPtr dwID, out int pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetNumPapers(IntPtr dwID, out int pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetNumPrinters(IntPtr dwID, out int pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetOrientation(IntPtr dwID, out Orientation pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetOrientation(IntPtr dwID, Orientation ieVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetOutputFileName(IntPtr dwID, [MarshalAs(UnmanagedType.BStr)] string strVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetPage(IntPtr dwID, out int pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetPaperBin(IntPtr dwID, out int pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetPaperBin(IntPtr dwID, int ieVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetPaperSize(IntPtr dwID, out int pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetPaperSize(IntPtr dwID, int ieVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetPdFromPage(IntPtr dwID, out int pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetPdFromPage(IntPtr dwID, int iVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetPdMaxPage(IntPtr dwID, int iVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetPdMinPage(IntPtr dwID, int iVal);
		/// <summary>
		/// The print-dialog range is an enum, but PP_SetPdRangeEnable takes a plain int rather than
		/// a boolean.
		/// </summary>
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetPdRange(IntPtr dwID, out PrintRangeSelection pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetPdRange(IntPtr dwID, PrintRangeSelection iVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetPdRangeEnable(IntPtr dwID, int iVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetPdToPage(IntPtr dwID, out int pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetPdToPage(IntPtr dwID, int iVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetPHeight(IntPtr dwID, out float pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetPrinterDriverName(IntPtr dwID, [MarshalAs(UnmanagedType.BStr)] out string pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetPrinterName(IntPtr dwID, [MarshalAs(UnmanagedType.BStr)] out string pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetPrinterPortName(IntPtr dwID, [MarshalAs(UnmanagedType.BStr)] out string pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetPrinterNum(IntPtr dwID, out int pVal);
		/// <summary>
		/// Preview images come back as two kinds of handle, DIB and DDB, each as a bare IntPtr with
		/// no wrapper that frees it.
		/// </summary>
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetPrintPreviewDib(IntPtr dwID, out IntPtr pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetPrintPreviewDdb(IntPtr dwID, out IntPtr pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetPrintPreviewOnly(IntPtr dwID, [MarshalAs(UnmanagedType.VariantBool)] bool preview);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetPrintPreviewScale(IntPtr dwID, out PrintPreviewScale pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetPrintPreviewScale(IntPtr dwID, PrintPreviewScale ieVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetPrintQuality(IntPtr dwID, out int pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetPrintQuality(IntPtr dwID, int ieVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetPrintToFile(IntPtr dwID, [MarshalAs(UnmanagedType.VariantBool)] bool bVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetPWidth(IntPtr dwID, out float pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetRequestedDpi(IntPtr dwID, out int pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetRequestedDpi(IntPtr dwID, int iVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetResX(IntPtr dwID, out int pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetResY(IntPtr dwID, out int pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetSaveFileType(IntPtr dwID, SaveFileType ieVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetScaleHeight(IntPtr dwID, out float pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetScaleWidth(IntPtr dwID, out float pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetTemplateFile(IntPtr dwID, [MarshalAs(UnmanagedType.BStr)] out string pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetTemplateFile(IntPtr dwID, [MarshalAs(UnmanagedType.BStr)] string strVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetTMargin(IntPtr dwID, out float pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetTMargin(IntPtr dwID, float fVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetTTOptions(IntPtr dwID, out TrueTypeOption pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetTTOptions(IntPtr dwID, TrueTypeOption ieVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetTwipsPerPixelX(IntPtr dwID, out float pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetTwipsPerPixelY(IntPtr dwID, out float pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetWordWrap(IntPtr dwID, [MarshalAs(UnmanagedType.VariantBool)] bool bVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetZoom(IntPtr dwID, out int pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetZoom(IntPtr dwID, int iVal);

		// Support methods
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_PaperID(IntPtr dwID, int PaperNum, out int pVal);
		/// <summary>
		/// Each paper and bin lookup takes one int key (a number or an ID) and returns one value
		/// through an out parameter. The name lookups return BSTRs, which the marshaler frees after
		/// copying.
		/// </summary>
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_PaperName(IntPtr dwID, int PaperNum, [MarshalAs(UnmanagedType.BStr)] out string pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_PaperNum(IntPtr dwID, int PaperID, out int pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_BinID(IntPtr dwID, int BinNum, out int pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_BinName(IntPtr dwID, int BinNum, [MarshalAs(UnmanagedType.BStr)] out string pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_BinNum(IntPtr dwID, int BinID, out int pVal);
		/// <summary>
		/// Arc and pie angles are doubles while coordinates are floats. Nothing checks the argument
		/// list against the native function, so the order and types here must match it exactly.
		/// </summary>
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_DrawArc(IntPtr dwID, float X1, float Y1, float X2, float Y2, double StartAngle, double EndAngle,
			[MarshalAs(UnmanagedType.I4)] int penColor);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_DrawCircle(IntPtr dwID, float X, float Y, float Radius,
			[MarshalAs(UnmanagedType.I4)] int penColor, double Aspect);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_DrawCurve(IntPtr dwID, float X1, float Y1, float X2, float Y2, float X3, float Y3, float X4, float Y4,
			[MarshalAs(UnmanagedType.I4)] int penColor);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_DrawLine(IntPtr dwID, float X1, float Y1, float X2, float Y2,
			[MarshalAs(UnmanagedType.I4)] int penColor, [MarshalAs(UnmanagedType.VariantBool)] bool Box, [MarshalAs(UnmanagedType.VariantBool)] bool Fill);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_DrawPie(IntPtr dwID, float X1, float Y1, float X2, float Y2, double StartAngle, double EndAngle,
			[MarshalAs(UnmanagedType.I4)] int penColor);
		/// <summary>
		/// The points go across as six fixed coordinate pairs rather than as an array, with
		/// numPoints passed after the pen color.
		/// </summary>
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_DrawPolygon(IntPtr dwID, float X1, float Y1, float X2, float Y2, float X3, float Y3, float X4, float Y4, float X5, float Y5,
			float X6, float Y6, [MarshalAs(UnmanagedType.I4)] int penColor, int numPoints);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_DrawRoundRect(IntPtr dwID, float X1, float Y1, float X2, float Y2, float RoundW, float RoundH,
			[MarshalAs(UnmanagedType.I4)] int penColor);
		/// <summary>
		/// The end, preview and kill calls take only the handle, so pairing them with
		/// PP_StartPrintDoc or PP_StartPrintPreview is up to the callers.
		/// </summary>
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_EndPrintDoc(IntPtr dwID);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_EndPrintPreview(IntPtr dwID);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_GetPrintPreview(IntPtr dwID, int pageNum);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_KillPrintDoc(IntPtr dwID);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_NewPage(IntPtr dwID);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_PrintDialog(IntPtr dwID);
		/// <summary>
		/// The two rectangles are passed as separate position and size floats, and the Aspect flag
		/// crosses as a VARIANT_BOOL.
		/// </summary>
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_PrintDIB(IntPtr dwID, float X1, float Y1, float Width1, float Height1,
			float X2, float Y2, float Width2, float Height2, [MarshalAs(UnmanagedType.VariantBool)] bool Aspect);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_PrintTemplateDIB(IntPtr dwID, int LineItem);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_PrintText(IntPtr dwID, [MarshalAs(UnmanagedType.BStr)] string prntStr);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_PrintTextAligned(IntPtr dwID, [MarshalAs(UnmanagedType.BStr)] string prntStr,
			float X1, float Y1, float X2, float Y2);
		/// <summary>
		/// The rotation angle here is an int, whereas the arc and pie angles are doubles.
		/// </summary>
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_PrintTextRotated(IntPtr dwID, float X, float Y, [MarshalAs(UnmanagedType.BStr)] string prntStr,
			int Angle, RotationPivotMode Mode);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SelectDefaultPrinter(IntPtr dwID);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SelectPrinter(IntPtr dwID, int PrinterNum);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SelectPrinterByName(IntPtr dwID, [MarshalAs(UnmanagedType.BStr)] string PrinterName);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetDefaultPrinter(IntPtr dwID);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_SetupDialog(IntPtr dwID);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_StartPrintDoc(IntPtr dwID);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_StartPrintPreview(IntPtr dwID);
		/// <summary>
		/// The measured width and height come back through the out float; the int return value is a
		/// separate result.
		/// </summary>
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_TextWidth(IntPtr dwID, [MarshalAs(UnmanagedType.BStr)] string textStr, out float pVal);
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_TextHeight(IntPtr dwID, [MarshalAs(UnmanagedType.BStr)] string textStr, out float pVal);

		// Cleanup methods
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern void PP_FreeWorkspace(ref IntPtr pObj);

		// Instantiates/destroys variables defined in PrintPro common
		//   Called internally from PrintPro
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PS_Destroy(ref IntPtr dwPrintProID);
		/// <summary>
		/// bAllocateBuffer has no MarshalAs attribute, so it gets the default bool marshaling as a
		/// 4-byte BOOL. PS_Destroy takes the same kind of handle by reference.
		/// </summary>
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PS_Initialize(out IntPtr pPrintProId,
			// Type is tPrintPageEvalCallback, defined in PrnCommon
			// It's a special callback for PrintPro
			// Only called internally, so null is OK
			IntPtr pPeg,
			// If true, this will allocate a buffer with 128 values in it as an
			// area where PrintPro will store error strings.
			bool bAllocateBuffer);
		/// <summary>
		/// Pixel data is given as a pointer to the first scan line plus width, height and stride,
		/// so that memory must stay fixed for the call. The palette array is marshaled as a pointer
		/// to its first element with no length attached, which is why paletteLength is passed
		/// separately and must not exceed the array's length. The resulting DIB handle comes back
		/// in outHDib.
		/// </summary>
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_PixelDataToDib(IntPtr pScanLine0, int width, int height, int stride, UInt32 bitsPerPixel, [MarshalAs(UnmanagedType.LPArray)]Int32[] palette, UInt32 paletteLength, PrintPro.BitmapToDibPixelFormat pixelFormat, out IntPtr outHDib);
		/// <summary>
		/// Takes the DIB handle by reference, so the native side can see and change the caller's
		/// own variable.
		/// </summary>
		[DllImport("Drarivan.PrintPro8.Common.8.3.2.27.dll")]
		internal static extern int PP_DestroyDib(ref IntPtr pDib);
		#endregion
	
		/// <summary>
		/// Loads the worker dll once per process under a lock and counts the instances that use it,
		/// so that several PrintPro instances can share the same loaded worker dll.
		/// </summary>
		internal static void LoadWorkerDllFromResource()
		{
			// Everything below runs under the shared lock, so a concurrent UnloadWorkerDll cannot
			// terminate the loader between the flag check and the count change.
			lock (_workerImportLock)
			{
				// The count rises before anything can fail, so each failure path below must lower
				// it again. An already-loaded library still counts this caller: a second instance
				// moves the count from 1 to 2 and returns.
				Interlocked.Increment(ref _instance);
				try
				{
					// Only a caller that finds nothing loaded goes on to initialization; the
					// others leave after being counted.
					if (_loaded)
					{
						return;
					}
					// The new loader is stored before it is initialized, so the catch block can
					// still query it if initialization throws.
					_workerLoader = new WorkerLoader();
					_workerLoader.WorkerLoaderInitialize();
					// Set only after initialization returns without throwing, so a failed attempt
					// leaves the next caller to try again.
					_loaded = true;
				}
				catch (WorkerLoaderException wle)
				{
					// This caller's count is undone because the load did not complete.
					Interlocked.Decrement(ref _instance);
					// If a file already exists at the extraction path, the loader error is
					// swallowed. This call then returns normally, but _loaded stays false and the
					// count has been lowered, so the next load attempt runs initialization again.
					if (!File.Exists(_workerLoader.GetExtractionNameAndPath()))
					{
						// With no file at that path, the loader error is passed on to the caller.
						throw wle;
					}
				}
				catch (Exception e)
				{
					// Any other exception also releases this caller's count before being passed
					// on.
					Interlocked.Decrement(ref _instance);
					throw e;
				}
			}
		}

		/// <summary>
		/// See comments for LoadWorkerDllFromResource.  Releases one use of the worker dll and
		/// unloads it when the last instance is released.
		/// </summary>
		internal static void UnloadWorkerDll()
		{
			// Uses the same lock as loading, so counting down and terminating cannot interleave
			// with a load.
			lock (_workerImportLock)
			{
				// When nothing is loaded, the call is ignored and the count is left untouched.
				if (!_loaded)
				{
					return;
				}
				// Decrement returns the new value, and any nonzero result means another user still
				// holds the library. Going from 2 to 1 returns here; only the step from 1 to 0
				// continues to termination.
				if (Interlocked.Decrement(ref _instance) != 0)
				{
					return;
				}
				// Terminates the same loader that the successful load stored.
				_workerLoader.WorkerLoaderTerminate();
				// Clearing the flag lets a later LoadWorkerDllFromResource create and initialize a
				// fresh loader.
				_loaded = false;
			}
		}
	}
}
