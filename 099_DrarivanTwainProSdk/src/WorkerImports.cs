/*
 * Declares the managed entry points into a single native common DLL, and manages a loader object
 * that initializes and terminates that DLL. WorkerInitialize returns a workspace handle through
 * its out parameter. WorkerInitializeTwainPro takes that workspace handle and returns a second
 * handle through its own out parameter. Most other imports take an IntPtr id as their first
 * argument, so a handle can only be passed after the call that produces it. Results mostly come
 * back through out parameters, while most imports also return an int for the caller to check. The
 * two methods with bodies share a static loader and a loaded flag, and change them only while
 * holding a lock on this type.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Drarivan.Loader.Net;

namespace Drarivan.TwainProSdk
{
    /// <summary>
    /// Every member is static or a nested type, so code uses the class only through its type name.
    /// The type object itself serves as the lock that the load and unload methods share.
    /// </summary>
    class WorkerImports
    {
        private const string TPGUID = "{9DC4DC6D-94A5-417D-983F-585E6FA75DC1}";

        // Delegates
        internal delegate bool DesignRunProc(IntPtr dwID);
        /// <summary>
        /// Both delegate types are marshaled to native code as function pointers: DesignRunProc
        /// goes to WorkerInitialize and NOTIFYPROC goes to WorkerSetNotify. Without an
        /// UnmanagedFunctionPointer attribute they use the platform's default Winapi calling
        /// convention, and DesignRunProc's bool return is marshaled as a 4-byte Win32 BOOL. The
        /// marshaled pointer stays valid only while the delegate object is alive. A caller must
        /// therefore hold a reference to any delegate it passes for as long as native code may call
        /// it, or the garbage collector can reclaim it.
        /// </summary>
        internal delegate int NOTIFYPROC(IntPtr dwID, int dwMsg, int dwData);

        //-----------------------------------------------------------------------------
        // Function: _WrkInitialize
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerInitialize")]
        internal static extern int WorkerInitialize(out System.IntPtr workspaceId,
            String componentName, int controlType, DesignRunProc pfnDR, IntPtr pUser);

        // Function: _WrkCanDestroy
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerCanDestroy")]
        internal static extern bool WorkerCanDestroy();

        // Function: _WrkDestroyWorkspace
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerDestroyWorkspace")]
        internal static extern int WorkerDestroyWorkspace(IntPtr workspaceId);

        // Function: _WrkInitializeTwainPro
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerInitializeTwainPro")]
        internal static extern int WorkerInitializeTwainPro(IntPtr workspaceId, out System.IntPtr twainproID);

        // Function: _WrkDestroyTwainPro
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerDestroyTwainPro")]
        internal static extern int WorkerDestroyTwainPro(IntPtr dwID);

        // Function:	_WrkGetDebug
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetDebug")]
        internal static extern int WorkerGetDebug(IntPtr dwID, out int pVal);

        // Function:	_WrkSetDebug
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetDebug")]
        internal static extern int WorkerSetDebug(IntPtr dwID, int newVal);

        // Function:	_WrkGetDebugLogFile
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", CharSet = CharSet.Unicode, EntryPoint = "WorkerGetDebugLogFile")]
        internal static extern int WorkerGetDebugLogFile(IntPtr dwID,
            [MarshalAs(UnmanagedType.BStr)] out String pVal);

        // Function:	_WrkSetDebugLogFile
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", CharSet = CharSet.Unicode, EntryPoint = "WorkerSetDebugLogFile")]
        internal static extern int WorkerSetDebugLogFile(IntPtr dwID, String newVal);

        // Function:	_WrkGetErrorLevel
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetErrorLevel")]
        internal static extern int WorkerGetErrorLevel(IntPtr dwID, out int pVal);

        // Function:	_WrkSetErrorLevel
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetErrorLevel")]
        internal static extern int WorkerSetErrorLevel(IntPtr dwID, int newVal);

        // Function: _WrkSetSolutionName
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetSolutionName")]
        internal static extern int WorkerSetSolutionName(IntPtr pWrkId, String solutionName);

        // Function: _WrkSetSolutionKey
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetSolutionKey")]
        internal static extern int WorkerSetSolutionKey(IntPtr pWrkId, UInt32 pw0, UInt32 pw1, UInt32 pw2, UInt32 pw3);

        // Function: _WrkSetOEMLicenseKey
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetOEMLicenseKey")]
        internal static extern int WorkerSetOEMLicenseKey(IntPtr pWrkId, String OEMkey);

        /// <summary>
        /// Takes the instance id and an int mode, both by value, with no marshaling conversion. Any
        /// return status comes back as a plain int, and the import does not turn a failure into an
        /// exception.
        /// </summary>
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetRunTime")]
        internal static extern int WorkerSetRunTime(IntPtr dwID, int dwMode);

        // Function:	_WrkGetEvaluationMode
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetEvaluationMode")]
        internal static extern int WorkerGetEvaluationMode(IntPtr dwID, out int pVal);

        // Function:	_WrkSetEvaluationMode
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetEvaluationMode")]
        internal static extern int WorkerSetEvaluationMode(IntPtr dwID, int newVal);
        
        // Function:	_WrkGetCloseSessionAfterAcquisition
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetCloseSessionAfterAcquisition")]
        internal static extern int WorkerGetCloseSessionAfterAcquisition(IntPtr dwID, out bool closeSession);

        // Function:	_WrkSetCloseSessionAfterAcquisition
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetCloseSessionAfterAcquisition")]
        internal static extern int WorkerSetCloseSessionAfterAcquisition(IntPtr dwID, bool closeSession);

        // Function:	_WrkOpenSession
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerOpenSession")]
        internal static extern int WorkerOpenSession(IntPtr dwID, int dsmVersion, out int dsmVersionInUse);

        /// <summary>
        /// Has the same shape as WorkerOpenSession: the requested DSM version goes in by value, and
        /// the version actually in use is written by native code into the out int after the call.
        /// Callers should read dsmVersionInUse rather than assume the request was honored. As with
        /// every import here, the int return is left for the caller to interpret.
        /// </summary>
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerStartSession")]
        internal static extern int WorkerStartSession(IntPtr dwID, int dsmVersion, out int dsmVersionInUse);
        
        // Function:	_WrkSetAppWindow
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetAppWindow")]
        internal static extern int WorkerSetAppWindow(IntPtr dwID, IntPtr hWnd);

        // Function:	_WrkCreateHelperWindow
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerCreateHelperWindow")]
        internal static extern int WorkerCreateHelperWindow(IntPtr wrkspaceId, out IntPtr hWnd);

        // Function:	_WrkSetNotify
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetNotify")]
        internal static extern int WorkerSetNotify(IntPtr dwID, NOTIFYPROC callback,
            IntPtr hWnd);

        /// <summary>
        /// Because CharSet is Unicode, fileName is passed as a UTF-16 string, so paths with
        /// characters outside the system ANSI code page reach native code unchanged. String
        /// parameters on imports that leave CharSet unset are marshaled as ANSI, which can alter
        /// such characters.
        /// </summary>
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", CharSet = CharSet.Unicode, EntryPoint = "WorkerSaveTwainProCompressedFile")]
        internal static extern int WorkerSaveTwainProCompressedFile(IntPtr dwID, String fileName);

        /// <summary>
        /// Shares the same signature and Unicode marshaling as the compressed-file save above. The
        /// name is used as it stands; the only difference visible here is the native entry point
        /// the call binds to.
        /// </summary>
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", CharSet = CharSet.Unicode, EntryPoint = "WorkerSaveFileBroken")]
        internal static extern int WorkerSaveFileBroken(IntPtr dwID, String fileName);

        // Function:	_WrkSaveSourceToFile
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", CharSet = CharSet.Unicode, EntryPoint = "WorkerSaveSourceToFile")]
        internal static extern int WorkerSaveSourceToFile(IntPtr dwID, String fileName);

        // Function:	_WrkSaveSettings
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", CharSet = CharSet.Unicode, EntryPoint = "WorkerSaveSettings")]
        internal static extern int WorkerSaveSettings(IntPtr dwID, String fileName, int dsmVersion, out int dsmVersionInUse);

        // Function:	_WrkLoadSettings
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", CharSet = CharSet.Unicode, EntryPoint = "WorkerLoadSettings")]
        internal static extern int WorkerLoadSettings(IntPtr dwID, String fileName, int dsmVersion, out int dsmVersionInUse);

        // Function:	_WrkGetIResX
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetIResX")]
        internal static extern int WorkerGetIResX(IntPtr dwID, out float pVal);

        // Function:	_WrkGetIResY
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetIResY")]
        internal static extern int WorkerGetIResY(IntPtr dwID, out float pVal);

        // Function:	_WrkGetIWidth
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetIWidth")]
        internal static extern int WorkerGetIWidth(IntPtr dwID, out int pVal);

        // Function:	_WrkGetIHeight
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetIHeight")]
        internal static extern int WorkerGetIHeight(IntPtr dwID, out int pVal);

        // Function:	_WrkGetIBPP
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetIBPP")]
        internal static extern int WorkerGetIBPP(IntPtr dwID, out int pVal);

        // Function:	_WrkGetIPixelType
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetIPixelType")]
        internal static extern int WorkerGetIPixelType(IntPtr dwID, out int pVal);

        // Function:	_WrkGetICompression
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetICompression")]
        internal static extern int WorkerGetICompression(IntPtr dwID, out int pVal);

        // Function:	_WrkGethDib
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGethDib")]
        internal static extern int WorkerGethDib(IntPtr dwID, out IntPtr pVal, int method);

        /// <summary>
        /// Native code writes an IntPtr into pVal. The marshaler copies back only the pointer
        /// value, so nothing here frees, wraps or reads the memory it refers to; whatever the
        /// caller does with it is up to the caller.
        /// </summary>
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetCompressedImageBroken")]
        internal static extern int WorkerGetCompressedImageBroken(IntPtr dwID, out IntPtr pVal);

        // Function:	_WrkGetTwainProCompressedImage
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetTwainProCompressedImage")]
        internal static extern int WorkerGetTwainProCompressedImage(IntPtr dwID, out IntPtr pVal);

        // Function:	_WrkGetSourceCompressedImage
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetSourceCompressedImage")]
        internal static extern int WorkerGetSourceCompressedImage(IntPtr dwID, out IntPtr pVal);

        // Function:	_WrkGethBitmap
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGethBitmap")]
        internal static extern int WorkerGethBitmap(IntPtr dwID, out IntPtr pVal);
        
        /// <summary>
        /// Passes the instance id and a raw IntPtr handle by value, so the marshaler does no
        /// conversion on either argument. No SafeHandle or other managed wrapper is involved, so
        /// the handle's lifetime is entirely what callers and native code make of it.
        /// </summary>
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerDisposeGDIResource")]
        internal static extern int WorkerDisposeGDIResource(IntPtr dwID, IntPtr gdiObject);

        // Function:	_WrkGetProductName
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetProductName")]
        internal static extern int WorkerGetProductName(IntPtr dwID, out IntPtr pVal);

        // Function:	_WrkSetProductName
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetProductName")]
        internal static extern int WorkerSetProductName(IntPtr dwID, String newVal);

        // Function:	_WrkGetProductFamily
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetProductFamily")]
        internal static extern int WorkerGetProductFamily(IntPtr dwID, out IntPtr pVal);

        // Function:	_WrkSetProductFamily
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetProductFamily")]
        internal static extern int WorkerSetProductFamily(IntPtr dwID, String newVal);

        // Function:	_WrkGetManufacturer
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetManufacturer")]
        internal static extern int WorkerGetManufacturer(IntPtr dwID, out IntPtr pVal);

        // Function:	_WrkSetManufacturer
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetManufacturer")]
        internal static extern int WorkerSetManufacturer(IntPtr dwID, String newVal);

		// Function:	_WrkGetVersionInfo
		[DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetVersionInfo")]
		internal static extern int WorkerGetVersionInfo(IntPtr dwID, out IntPtr pVal);

		// Function:	_WrkSetVersionInfo
		[DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetVersionInfo")]
		internal static extern int WorkerSetVersionInfo(IntPtr dwID, String newVal);


		// Function:	_WrkSelectSource
		[DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSelectSource")]
        internal static extern int WorkerSelectSource(IntPtr dwID, int dsmVersion, out int dsmVersionInUse);
        
        // Function:	_WrkGetMaxImages
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetMaxImages")]
        internal static extern int WorkerGetMaxImages(IntPtr dwID, out int pVal);

        // Function:	_WrkSetMaxImages
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetMaxImages")]
        internal static extern int WorkerSetMaxImages(IntPtr dwID, int newVal);

        // Function:	_WrkCloseSession
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerCloseSession")]
        internal static extern int WorkerCloseSession(IntPtr dwID);
        
        // Function:	_WrkGetShowUI
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetShowUI")]
        internal static extern int WorkerGetShowUI(IntPtr dwID, out bool pVal);

        // Function:	_WrkSetShowUI
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetShowUI")]
        internal static extern int WorkerSetShowUI(IntPtr dwID, bool newVal);

		// Function:	_WrkSetSaveJPEGLumFactor
		[DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetSaveJPEGLumFactor")]
		internal static extern int WorkerSetSaveJPEGLumFactor(IntPtr dwID, int newVal);

		// Function:	_WrkSetSaveJPEGChromFactor
		[DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetSaveJPEGChromFactor")]
		internal static extern int WorkerSetSaveJPEGChromFactor(IntPtr dwID, int newVal);

		// Function:	_WrkSetSaveJPEGSubSampling
		[DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetSaveJPEGSubSampling")]
		internal static extern int WorkerSetSaveJPEGSubSampling(IntPtr dwID, int newVal);

		// Function:	_WrkSetSaveJPEGProgressive
		[DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetSaveJPEGProgressive")]
		internal static extern int WorkerSetSaveJPEGProgressive(IntPtr dwID, bool newVal);

		// Function:	_WrkSetPICPassword
		[DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetPICPassword")]
		internal static extern int WorkerSetPICPassword(IntPtr dwID, String newVal);

		// Function:	_WrkSetFTPUserName
		[DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll",
			CharSet = CharSet.Unicode, EntryPoint = "WorkerSetFTPUserName")]
		internal static extern int WorkerSetFTPUserName(IntPtr dwID, String newVal);

        // Function:	_WrkSetFTPPassword
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll",
            CharSet = CharSet.Unicode, EntryPoint = "WorkerSetFTPPassword")]
        internal static extern int WorkerSetFTPPassword(IntPtr dwID, String newVal);

        // Function:	_WrkSetProxyServer
		[DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll",
			CharSet = CharSet.Unicode, EntryPoint = "WorkerSetProxyServer")]
		internal static extern int WorkerSetProxyServer(IntPtr dwID, String newVal);

		// Function:	_WrkCancelPendingXfers
		[DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerCancelPendingXfers")]
		internal static extern int WorkerCancelPendingXfers(IntPtr dwID);
		
		// Function:	_WrkGetPendingXfers
		[DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetPendingXfers")]
		internal static extern int WorkerGetPendingXfers(IntPtr dwID, out int pVal);

        /// <summary>
        /// Sends one int setting by value for the instance id. Like the other save-option setters
        /// around it, it takes no out parameter, so the int return is the only result the caller
        /// gets back.
        /// </summary>
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetSaveTIFFCompression")]
        internal static extern int WorkerSetSaveTIFFCompression(IntPtr dwID, int newVal);

        // Function:	_WrkSetSavePDFCompression
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetSavePDFCompression")]
        internal static extern int WorkerSetSavePDFCompression(IntPtr dwID, int newVal);

        // Function:	_WrkSetSavePDFSwapBlackAndWhite
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetSavePDFSwapBlackAndWhite")]
        internal static extern int WorkerSetSavePDFSwapBlackAndWhite(IntPtr dwID, bool newVal);

        // Function:	_WrkSetSaveJBIG2EncodeModeCompression
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetSaveJBIG2EncodeModeCompression")]
        internal static extern int WorkerSetSaveJBIG2EncodeModeCompression(IntPtr dwID, int newVal);

        // Function:	_WrkSetSaveJBIG2FileOrgCompression
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetSaveJBIG2FileOrgCompression")]
        internal static extern int WorkerSetSaveJBIG2FileOrgCompression(IntPtr dwID, int newVal);

        // Function:	_WrkSetSaveJBIG2InvertedRegion
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetSaveJBIG2InvertedRegion")]
        internal static extern int WorkerSetSaveJBIG2InvertedRegion(IntPtr dwID, bool newVal);

        // Function:	_WrkSetSaveJBIG2LoosenessCompression
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetSaveJBIG2LoosenessCompression")]
        internal static extern int WorkerSetSaveJBIG2LoosenessCompression(IntPtr dwID, int newVal);

        // Function:	_WrkSetSavePNGInterlaced
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetSavePNGInterlaced")]
        internal static extern int WorkerSetSavePNGInterlaced(IntPtr dwID, bool interlaced);

        // Function:	_WrkSetSavePNGSwapRedAndBlue
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetSavePNGSwapRedAndBlue")]
        internal static extern int WorkerSetSavePNGSwapRedAndBlue(IntPtr dwID, bool swapRedAndBlue);

        // Function:	_WrkSetSavePNGUseTransparencyColor
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetSavePNGUseTransparencyColor")]
        internal static extern int WorkerSetSavePNGUseTransparencyColor(IntPtr dwID, bool useTransparencyColor);

        // Function:	_WrkSetSavePNGUseBackgroundColor
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetSavePNGUseBackgroundColor")]
        internal static extern int WorkerSetSavePNGUseBackgroundColor(IntPtr dwID, bool useBackgroundColor);

        // Function:	_WrkSetSavePNGTransparencyColor
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetSavePNGTransparencyColor")]
        internal static extern int WorkerSetSavePNGTransparencyColor(IntPtr dwID, int transparencyColor);

        // Function:	_WrkSetSavePNGBackgroundColor
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetSavePNGBackgroundColor")]
        internal static extern int WorkerSetSavePNGBackgroundColor(IntPtr dwID, int backgroundColor);

        // Function:	_WrkSetSavePNGFilter
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetSavePNGFilter")]
        internal static extern int WorkerSetSavePNGFilter(IntPtr dwID, int filter);

        // Function:	_WrkSetSaveMultiPage
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetSaveMultiPage")]
        internal static extern int WorkerSetSaveMultiPage(IntPtr dwID, bool newVal);

        // Function:	_WrkGetDataSourceCount
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetDataSourceCount")]
        internal static extern int WorkerGetDataSourceCount(IntPtr dwID, out int pVal);

        // Function:	_WrkGetDataSourceList
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetDataSourceList")]
		internal static extern int WorkerGetDataSourceList(IntPtr dwID, int Index, out IntPtr pVal);

        // Function:	_WrkSetDataSource
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetDataSource")]
        internal static extern int WorkerSetDataSource(IntPtr dwID, int Index);

        // Function:	_WrkGetCurrentDataSource
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetCurrentDataSource")]
        internal static extern int WorkerGetCurrentDataSource(IntPtr dwID, out int pVal);

        // Function:	_WrkOpenDSM
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerOpenDSM")]
        internal static extern int WorkerOpenDSM(IntPtr dwID, int dsmVersion, out int dsmVersionInUse);

        // Function:	_WrkSelectDSMVersion
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSelectDSMVersion")]
        internal static extern int WorkerSelectDSMVersion(IntPtr dwID, int dsmVersion, out int dsmVersionInUse);

        // Function:	_WrkGetCustomDSData
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", CharSet = CharSet.Unicode, EntryPoint = "WorkerGetCustomDSData")]
        internal static extern int WorkerGetCustomDSData(IntPtr dwID, String customDSDataFileName);

        // Function:	_WrkSetCustomDSData
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", CharSet = CharSet.Unicode, EntryPoint = "WorkerSetCustomDSData")]
        internal static extern int WorkerSetCustomDSData(IntPtr dwID, String customDSDataFileName);


        // Function:	_WrkDisplayUI
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerDisplayUI")]
        internal static extern int WorkerDisplayUI(IntPtr dwID, int dsmVersion, out int dsmVersionInUse);

        // Function:	_WrkGetCapability
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetCapability")]
        internal static extern int WorkerGetCapability(IntPtr dwID, out int pVal);

        // Function:	_WrkSetCapability
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetCapability")]
        internal static extern int WorkerSetCapability(IntPtr dwID, int newVal);

        // Function:	_WrkGetCapType
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetCapType")]
        internal static extern int WorkerGetCapType(IntPtr dwID, out int pVal);

        // Function:	_WrkGetCapSupported
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetCapSupported")]
        internal static extern int WorkerGetCapSupported(IntPtr dwID, out bool pVal);

        // Function:	_WrkGetCapValue
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetCapValue")]
        internal static extern int WorkerGetCapValue(IntPtr dwID, out float pVal);

        // Function:	_WrkGetCapDefault
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetCapDefault")]
        internal static extern int WorkerGetCapDefault(IntPtr dwID, out float pVal);

        // Function:	_WrkGetCapMin
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetCapMin")]
        internal static extern int WorkerGetCapMin(IntPtr dwID, out float pVal);

        // Function:	_WrkGetCapMax
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetCapMax")]
        internal static extern int WorkerGetCapMax(IntPtr dwID, out float pVal);

        // Function:	_WrkGetCapStep
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetCapStep")]
        internal static extern int WorkerGetCapStep(IntPtr dwID, out float pVal);

        // Function:	_WrkGetCapNumItems
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetCapNumItems")]
        internal static extern int WorkerGetCapNumItems(IntPtr dwID, out int pVal);

        // Function:	_WrkGetCapItem
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetCapItem")]
        internal static extern int WorkerGetCapItem(IntPtr dwID, int Index, out float pVal);

        // Function:	_WrkGetTwainConditionCode
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetTwainConditionCode")]
        internal static extern int WorkerGetTwainConditionCode(IntPtr dwID, out int pVal);

        // Function:	_WrkGetTwainConditionDescription
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetTwainConditionDescription")]
        internal static extern int WorkerGetTwainConditionDescription(IntPtr dwID, out IntPtr pVal);

        // Function:	_WrkSetCapType
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetCapTypeOut")]
        internal static extern int WorkerSetCapTypeOut(IntPtr dwID, int newVal);

        // Function:	_WrkSetCapValue
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetCapValueOut")]
        internal static extern int WorkerSetCapValueOut(IntPtr dwID, float newVal);

        // Function:	_WrkSetCapMin
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetCapMinOut")]
        internal static extern int WorkerSetCapMinOut(IntPtr dwID, float newVal);

        // Function:	_WrkSetCapMax
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetCapMaxOut")]
        internal static extern int WorkerSetCapMaxOut(IntPtr dwID, float newVal);

        // Function:	_WrkSetCapStep
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetCapStepOut")]
        internal static extern int WorkerSetCapStepOut(IntPtr dwID, float newVal);

        // Function:	_WrkSetCapNumItems
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetCapNumItemsOut")]
        internal static extern int WorkerSetCapNumItemsOut(IntPtr dwID, int newVal);

        // Function:	_WrkSetCapItem
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetCapItemOut")]
        internal static extern int WorkerSetCapItemOut(IntPtr dwID, int Index, float newVal);

        // Function:	_WrkSetCapOut
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetCapOut")]
        internal static extern int WorkerSetCapOut(IntPtr dwID);

        // Function:	_WrkGetImageLayout
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetImageLayout")]
        internal static extern int WorkerGetImageLayout(IntPtr dwID, out float pImageLeft,
            out float pImageTop, out float pImageRight, out float pImageBottom);

        // Function:	_WrkSetImageLayout
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetImageLayout")]
        internal static extern int WorkerSetImageLayout(IntPtr dwID, float ImageLeft,
            float ImageTop, float ImageRight, float ImageBottom);

        // Function:	_WrkGetCapDesc
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetCapDesc")]
        internal static extern int WorkerGetCapDesc(IntPtr dwID, int Index, out IntPtr pVal);
        
        // Function:	_WrkGetCaption
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", CharSet = CharSet.Unicode, EntryPoint = "WorkerGetCaption")]
        internal static extern int WorkerGetCaption(IntPtr dwID,
            [MarshalAs(UnmanagedType.BStr)] out String pVal);

        // Function:	_WrkSetCaption
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", CharSet = CharSet.Unicode, EntryPoint = "WorkerSetCaption")]
        internal static extern int WorkerSetCaption(IntPtr dwID, String newVal);

        // Function:	_WrkGetCaptionLeft
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetCaptionLeft")]
        internal static extern int WorkerGetCaptionLeft(IntPtr dwID, out int pVal);

        // Function:	_WrkSetCaptionLeft
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetCaptionLeft")]
        internal static extern int WorkerSetCaptionLeft(IntPtr dwID, int newVal);

        // Function:	_WrkGetCaptionTop
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetCaptionTop")]
        internal static extern int WorkerGetCaptionTop(IntPtr dwID, out int pVal);

        // Function:	_WrkSetCaptionTop
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetCaptionTop")]
        internal static extern int WorkerSetCaptionTop(IntPtr dwID, int newVal);

        // Function:	_WrkGetCaptionWidth
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetCaptionWidth")]
        internal static extern int WorkerGetCaptionWidth(IntPtr dwID, out int pVal);

        // Function:	_WrkSetCaptionWidth
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetCaptionWidth")]
        internal static extern int WorkerSetCaptionWidth(IntPtr dwID, int newVal);

        // Function:	_WrkGetCaptionHeight
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetCaptionHeight")]
        internal static extern int WorkerGetCaptionHeight(IntPtr dwID, out int pVal);

        // Function:	_WrkSetCaptionHeight
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetCaptionHeight")]
        internal static extern int WorkerSetCaptionHeight(IntPtr dwID, int newVal);

        // Function:	_WrkGetHAlign
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetHAlign")]
        internal static extern int WorkerGetHAlign(IntPtr dwID, out int pVal);

        // Function:	_WrkSetHAlign
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetHAlign")]
        internal static extern int WorkerSetHAlign(IntPtr dwID, int newVal);

        // Function:	_WrkGetVAlign
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetVAlign")]
        internal static extern int WorkerGetVAlign(IntPtr dwID, out int pVal);

        // Function:	_WrkSetVAlign
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetVAlign")]
        internal static extern int WorkerSetVAlign(IntPtr dwID, int newVal);

        // Function:	_WrkGetShadowText
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetShadowText")]
        internal static extern int WorkerGetShadowText(IntPtr dwID, out bool pVal);

        // Function:	_WrkSetShadowText
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetShadowText")]
        internal static extern int WorkerSetShadowText(IntPtr dwID, bool newVal);

        // Function:	_WrkGetClipCaption
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetClipCaption")]
        internal static extern int WorkerGetClipCaption(IntPtr dwID, out bool pVal);

        // Function:	_WrkSetClipCaption
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetClipCaption")]
        internal static extern int WorkerSetClipCaption(IntPtr dwID, bool newVal);

        // Function:	_WrkGetForeColor
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetForeColor")]
        internal static extern int WorkerGetForeColor(IntPtr dwID, out int pVal);

        // Function:	_WrkSetForeColor
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetForeColor")]
        internal static extern int WorkerSetForeColor(IntPtr dwID, int newVal);

        // Function:	_WrkCopyToClipboard
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerCopyToClipboard")]
        internal static extern int WorkerCopyToClipboard(IntPtr dwID);

        // Function:	_WrkCutToClipboard
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerCutToClipboard")]
        internal static extern int WorkerCutToClipboard(IntPtr dwID);

        // Function:	_WrkGetEnableExtCaps
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetEnableExtCaps")]
        internal static extern int WorkerGetEnableExtCaps(IntPtr dwID, out bool pVal);

        // Function:	_WrkSetEnableExtCaps
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetEnableExtCaps")]
        internal static extern int WorkerSetEnableExtCaps(IntPtr dwID, bool newVal);

        // Function:	_WrkGetCloseOnCancel
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetCloseOnCancel")]
        internal static extern int WorkerGetCloseOnCancel(IntPtr dwID, out bool pVal);

        // Function:	_WrkSetCloseOnCancel
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetCloseOnCancel")]
        internal static extern int WorkerSetCloseOnCancel(IntPtr dwID, bool newVal);

        // Function:	_WrkGetCapAdvanced
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetCapAdvanced")]
        internal static extern int WorkerGetCapAdvanced(IntPtr dwID, out int pVal);

        // Function:	_WrkSetCapAdvanced
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetCapAdvanced")]
        internal static extern int WorkerSetCapAdvanced(IntPtr dwID, int newVal);

        // Function:	_WrkSetCapExtInfoCount
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetCapExtInfoCount")]
        internal static extern int WorkerSetCapExtInfoCount(IntPtr dwID, int newVal);

        // Function:	_WrkSetCapExtInfoIndex
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetCapExtInfoIndex")]
        internal static extern int WorkerSetCapExtInfoIndex(IntPtr dwID, int newVal);

        // Function:	_WrkGetCapExtInfoEnabled
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetCapExtInfoEnabled")]
        internal static extern int WorkerGetCapExtInfoEnabled(IntPtr dwID, out bool newVal);

        // Function:	_WrkSetCapExtInfoEnabled
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetCapExtInfoEnabled")]
        internal static extern int WorkerSetCapExtInfoEnabled(IntPtr dwID, bool newVal);

        // Function:	_WrkGetCapString
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetCapString")]
        internal static extern int WorkerGetCapString(IntPtr dwID, out IntPtr pVal);

        // Function:	_WrkGetCapItemString
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetCapItemString")]
        internal static extern int WorkerGetCapItemString(IntPtr dwID, int Index, out IntPtr pVal);

        // Function:	_WrkGetExtInfo
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetExtInfo")]
        internal static extern int WorkerGetExtInfo(IntPtr dwID);

        // Function:	_WrkGetTransferMode
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetTransferMode")]
        internal static extern int WorkerGetTransferMode(IntPtr dwID, out int pVal);

        // Function:	_WrkSetTransferMode
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetTransferMode")]
        internal static extern int WorkerSetTransferMode(IntPtr dwID, int newVal);

        // Function:	_WrkSetSaveFileType
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetSaveFileType")]
        internal static extern int WorkerSetSaveFileType(IntPtr dwID, int newVal);

        // Function:	_WrkSetCapStringOut
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetCapStringOut")]
        internal static extern int WorkerSetCapStringOut(IntPtr dwID, String newVal);
        

        // Function: _WrkLockBuffer
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerLockBuffer")]
        internal static extern int WorkerLockBuffer(IntPtr hBuffer, out IntPtr pBuffer, out int pnSize);

        // Function: _WrkUnlockAndFreeBuffer
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerUnlockAndFreeBuffer")]
        internal static extern int WorkerUnlockAndFreeBuffer(IntPtr hBuffer);

        // Function:	_WrkSetSaveUseIFDOffset
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetSaveUseIFDOffset")]
        internal static extern int WorkerSetSaveUseIFDOffset(IntPtr dwID, bool dwMode);

        // Function:	_WrkGetSaveIFDOffset
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetSaveIFDOffset")]
        internal static extern int WorkerGetSaveIFDOffset(IntPtr dwID, out int dwMode);

        // Function:	_WrkSetSaveIFDOffset
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetSaveIFDOffset")]
        internal static extern int WorkerSetSaveIFDOffset(IntPtr dwID, int dwMode);

        /// <summary>
        /// Reads four Single values for one indexed item. Single is the same type as float, so each
        /// out parameter is a 4-byte value that native code writes through a pointer. Index is
        /// passed by value with no range check in managed code, so any bounds checking happens on
        /// the native side.
        /// </summary>
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetCapItemFrame")]
        internal static extern int WorkerGetCapItemFrame(IntPtr dwID, int Index, 
            out Single leftValue, out Single topValue, 
            out Single rightValue, out Single bottomValue);
        
        /// <summary>
        /// The write counterpart of the indexed frame read: the same Index plus four Single values,
        /// all passed by value. The argument order left, top, right, bottom must match the native
        /// parameter order exactly, because the marshaler binds arguments by position, not by name.
        /// </summary>
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetCapItemFrameOut")]
        internal static extern int WorkerSetCapItemFrameOut(IntPtr dwID, int Index,
            Single leftValue, Single topValue, Single rightValue, Single bottomValue);
        
        /// <summary>
        /// Like the indexed frame read but with no Index argument, returning four Single values
        /// through out parameters in left, top, right, bottom order.
        /// </summary>
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetCapDefaultFrame")]
        internal static extern int WorkerGetCapDefaultFrame(IntPtr dwID,
            out Single leftValue, out Single topValue, out Single rightValue, out Single bottomValue);

        /// <summary>
        /// Passes a single int count by value. It is the only frame-related import here that
        /// carries neither an Index nor the four Single edges.
        /// </summary>
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetCapNumFrameItemsOut")]
        internal static extern int WorkerSetCapNumFrameItemsOut(IntPtr dwID, int newVal);

        /// <summary>
        /// Reads four Single edges with no index, using the same out-parameter layout as the
        /// default-frame read above. Because the signatures match, swapping one entry point for the
        /// other compiles without any error.
        /// </summary>
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerGetCapFrame")]
        internal static extern int WorkerGetCapFrame(IntPtr dwID,
            out Single leftValue, out Single topValue, out Single rightValue, out Single bottomValue);
        
        /// <summary>
        /// Writes four Single edges by value with no index. The argument order must match the
        /// native declaration, since positional binding would silently swap edges that were
        /// reordered here.
        /// </summary>
        [DllImport("Drarivan.TwainPRO9.Common.9.4.0.9.dll", EntryPoint = "WorkerSetCapFrameOut")]
        internal static extern int WorkerSetCapFrameOut(IntPtr dwID,
            Single leftValue, Single topValue, Single rightValue, Single bottomValue);


        /// <summary>
        /// Brings the loader into the initialized state at most once. The first successful call
        /// creates a WorkerLoader, calls WorkerLoaderInitialize, and sets the loaded flag. Later
        /// calls while the flag is true return early. If initialization throws, the flag stays
        /// false, so the next call retries with a new loader.
        /// </summary>
        internal static void LoadWorkerDllFromResource()
        {
            // Taking the lock on the type object serializes this method against UnloadWorkerDll on
            // every thread. The flag and the loader field are therefore always read and changed
            // together.
            lock (typeof(WorkerImports))
            {
                // A new loader is created whenever the flag is false. That covers the very first
                // call, a call after UnloadWorkerDll, and a call after an earlier failed
                // initialize. In each case the previous loader object in the field is replaced.
                if(!workerDllLoaded)
                {
                    workerLoader = new Loader.Net.WorkerLoader();
                }
                // Everything from the loaded check through setting the flag sits inside this try,
                // so both exception handlers below cover the initialize call.
                try
                {
                    // This return runs when a previous call already succeeded. Returning from
                    // inside the lock still releases it, because the lock statement expands to a
                    // try/finally that exits the monitor.
                    if(workerDllLoaded)
                    {
                        return;
                    }
                    
                    // The flag is set only after WorkerLoaderInitialize returns without throwing.
                    // If it throws, control jumps to a catch with workerDllLoaded still false.
                    workerLoader.WorkerLoaderInitialize();
                    workerDllLoaded = true;
                }
                catch(WorkerLoaderException e)
                {
                    // GetExtractionNameAndPath is asked of the same loader that just failed. If a
                    // file exists at that path, the failure is reported as an
                    // InternalErrorException instead of the loader's own exception.
                    if(File.Exists(workerLoader.GetExtractionNameAndPath()))
                    {
                        // The new exception carries only a fixed message. The caught
                        // WorkerLoaderException is not attached as an inner exception, so its
                        // details do not reach the caller on this path.
                        throw new InternalErrorException("Could not initialize TwainPRO, are all of the correct files on this PC?");
                    }
                    
                    // When no file exists at the extraction path, the caught loader exception
                    // itself propagates to the caller, and the loaded flag is left false.
                    throw e;
                }
                catch(Exception e)
                {
                    // Any exception type other than WorkerLoaderException also propagates to the
                    // caller. The flag stays false and the newly created loader stays in the field
                    // until the next load attempt replaces it.
                    throw e;
                }
            }
        }
        
        /// <summary>
        /// Terminates the loader if it is currently loaded and clears the flag. A call while not
        /// loaded returns without touching the loader, so calling it repeatedly, or before any
        /// load, has no effect.
        /// </summary>
        internal static void UnloadWorkerDll()
        {
            // This uses the same lock as LoadWorkerDllFromResource, so an unload cannot interleave
            // with a load that is halfway through.
            lock (typeof(WorkerImports))
            {
                // This check also protects the case where workerLoader is still null because no
                // load has ever run, since the flag starts false.
                if(!workerDllLoaded)
                {
                    return;
                }
                
                // If WorkerLoaderTerminate throws, the next line is skipped and the flag stays
                // true. A later unload then calls Terminate again on the same loader, and
                // LoadWorkerDllFromResource keeps returning early.
                workerLoader.WorkerLoaderTerminate();
                // Clearing the flag after a successful terminate makes the next load create a
                // fresh loader instead of reusing this one.
                workerDllLoaded = false;
            }
        }

        /// <summary>
        /// The field is null until the first load and is replaced by each load that runs while the
        /// flag is false. Unloading does not clear it, so after an unload it still refers to the
        /// terminated loader until the next load replaces it.
        /// </summary>
        private static WorkerLoader workerLoader;
        /// <summary>
        /// Defaults to false and is true only between a successful initialize and a successful
        /// terminate. It is read and written only inside the lock on this type.
        /// </summary>
        private static bool workerDllLoaded;
        
    }
}
