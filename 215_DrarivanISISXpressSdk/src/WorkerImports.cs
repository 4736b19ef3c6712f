/*
 * Declares the P/Invoke entry points into a native worker library that handles scanner sessions,
 * scan settings, image retrieval and licensing, and keeps one process-wide, reference-counted load
 * of that library. Callers first call LoadWorkerDllFromResource. Under a type-wide lock it raises
 * an instance count and, until a load has succeeded, has a WorkerLoader initialize the library.
 * Each matching UnloadWorkerDll lowers the count and terminates that loader when the count reaches
 * zero. Most imports take the handle that WrkrScanInit writes out, return an int status that this
 * class passes through unread, and hand back text only as raw pointers.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.IO;
using Drarivan.Loader.Net;

namespace Drarivan.ISISXpressSdk
{
    /// <summary>
    /// This class makes calls to the unmanaged worker DLL
    /// </summary>
    class WorkerImports
    {
        private const string isisGuid = "{7C4856E1-97EF-4E78-AA1C-299A69354D37}";
        /// <summary>
        /// Shared by every caller in the process and touched by both load and unload only while
        /// holding the lock on the WorkerImports type.
        /// </summary>
        private static WorkerLoader workerLoader;
        /// <summary>
        /// Counts LoadWorkerDllFromResource calls not yet matched by UnloadWorkerDll. It is raised
        /// on every load call, including one that then throws, but UnloadWorkerDll lowers it only
        /// while the library is marked loaded. Interlocked is used even though every access also
        /// sits inside the type lock.
        /// </summary>
        private static int _Instance;
        /// <summary>
        /// Becomes true only after WorkerLoaderInitialize returns without throwing, and false again
        /// after termination. It decides both whether a load must initialize and whether an unload
        /// may decrement the count.
        /// </summary>
        private static bool workerDllLoaded = false;

        #region Unmanaged DLL imports

        // delegate declarations
        internal delegate bool DesignRunProc(IntPtr dwID);
        /// <summary>
        /// These are callback signatures for native code: DesignRunProc is passed to
        /// WrkrWorkspaceInit and NotifyProc to WrkrScanSetNotify. The marshaller turns each
        /// delegate into a function pointer that the garbage collector cannot see being held
        /// natively. The caller must therefore keep a managed reference to the delegate for as long
        /// as the library may call it.
        /// </summary>
        internal delegate int NotifyProc(IntPtr dwID, int dwMsg, int dwData);


        // function declarations
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrScanInit")]
        internal extern static int WrkrScanInit(out IntPtr dwID, int dwMode, IntPtr workSpace);

        /// <summary>
        /// Writes a new workspace pointer through workSpace, which WrkrScanInit then takes as its
        /// third argument. componentName marshals as an ANSI string because no CharSet is given,
        /// and that default applies to every string parameter here except in the two debug-log
        /// imports.
        /// </summary>
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrWorkspaceInit")]
        internal extern static int WrkrWorkspaceInit(out IntPtr workSpace, string componentName, int controlType, DesignRunProc pfnDR, IntPtr pUser);

        /// <summary>
        /// Takes the workspace pointer that WrkrWorkspaceInit wrote out.
        /// </summary>
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrWorkspaceDestroy")]
        internal extern static int WrkrWorkspaceDestroy(IntPtr workSpace);

        /// <summary>
        /// Like most imports below, the first argument is the handle that WrkrScanInit wrote
        /// through its dwID out parameter.
        /// </summary>
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrSetRuntime")]
        internal extern static int WrkrSetRuntime(IntPtr dwID, int dwMode);

        /// <summary>
        /// Takes the same handle that WrkrScanInit produced for this scanner session.
        /// </summary>
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrScanDestroy")]
        internal extern static int WrkrScanDestroy(IntPtr dwID);

        /// <summary>
        /// Registers the NotifyProc callback together with a 32-bit user value. The delegate must
        /// stay referenced by the caller while registered.
        /// </summary>
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrScanSetNotify")]
        internal extern static int WrkrScanSetNotify(IntPtr dwID, NotifyProc pfnNP, int dwUser);

        /// <summary>
        /// UnmanagedType.Bool marshals a 4-byte Win32 BOOL, where zero is false and any nonzero
        /// value is true. The same pattern is used for every bool getter and setter in this class.
        /// </summary>
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetDebug")]
        internal extern static int WrkrGetDebug(IntPtr dwID, [Out, MarshalAs(UnmanagedType.Bool)] out bool pVal);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrPutDebug")]
        internal extern static int WrkrPutDebug(IntPtr dwID, [In, MarshalAs(UnmanagedType.Bool)] bool newVal);

        /// <summary>
        /// The error level is exchanged as a plain 32-bit int, read through an out parameter and
        /// written by value.
        /// </summary>
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetErrorLevel")]
        internal extern static int WrkrGetErrorLevel(IntPtr dwID, out int pVal);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrPutErrorLevel")]
        internal extern static int WrkrPutErrorLevel(IntPtr dwID, int newVal);

        /// <summary>
        /// The name comes back as a raw pointer to native text. The marshaller neither copies nor
        /// frees it, so turning it into a managed string is left to the caller, and this holds for
        /// every out IntPtr text getter here.
        /// </summary>
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetScanName")]
        internal extern static int WrkrGetScanName(IntPtr dwID, out IntPtr pVal);

        /// <summary>
        /// A by-value string is copied into a temporary ANSI buffer that lasts only for the
        /// duration of the call.
        /// </summary>
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrPutScanName")]
        internal extern static int WrkrPutScanName(IntPtr dwID, string newVal);

        /// <summary>
        /// The window handle here is an IntPtr, unlike the int handle that WrkrSettingsDialog
        /// takes.
        /// </summary>
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrSetScanName")]
        internal extern static int WrkrSetScanName(IntPtr dwID, IntPtr hWnd);

        /// <summary>
        /// Has the same signature as WrkrSetScanName: a session handle plus a window handle.
        /// </summary>
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrSetScanNameConnected")]
        internal extern static int WrkrSetScanNameConnected(IntPtr dwID, IntPtr hWnd);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrLoadPipe")]
        internal extern static int WrkrLoadPipe(IntPtr dwID);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetUseCompression")]
        internal extern static int WrkrGetUseCompression(IntPtr dwID, [Out, MarshalAs(UnmanagedType.Bool)] out bool pVal);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrPutUseCompression")]
        internal extern static int WrkrPutUseCompression(IntPtr dwID, [In, MarshalAs(UnmanagedType.Bool)] bool newVal);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrSaveSettings")]
        internal extern static int WrkrSaveSettings(IntPtr dwID, string szFileName);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrLoadSettings")]
        internal extern static int WrkrLoadSettings(IntPtr dwID, string szFileName);

        /// <summary>
        /// WindowHandle is a 32-bit int, which can carry a window handle only in a 32-bit process.
        /// That is the only kind of process LoadWorkerDllFromResource accepts.
        /// </summary>
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrSettingsDialog")]
        internal extern static int WrkrSettingsDialog(IntPtr dwID, int WindowHandle, int SetupOptions);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetScannerLoaded")]
        internal extern static int WrkrGetScannerLoaded(IntPtr dwID, [Out, MarshalAs(UnmanagedType.Bool)] out bool pVal);

        /// <summary>
        /// Takes only the session handle, as does WrkrScanSingle below.
        /// </summary>
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrScanBatch")]
        internal extern static int WrkrScanBatch(IntPtr dwID);
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrScanSingle")]
        internal extern static int WrkrScanSingle(IntPtr dwID);
        /// <summary>
        /// The cancel flag is sent as a 4-byte BOOL.
        /// </summary>
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrCancel")]
        internal extern static int WrkrCancel(IntPtr dwID, [In, MarshalAs(UnmanagedType.Bool)] bool newVal);

        /// <summary>
        /// Writes a 32-bit int result through pVal.
        /// </summary>
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrClearScanAheadPages")]
        internal extern static int WrkrClearScanAheadPages(IntPtr dwID, out int pVal);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetDriverDirectory")]
        internal extern static int WrkrGetDriverDirectory(IntPtr dwID, out IntPtr pVal);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrPutDriverDirectory")]
        internal extern static int WrkrPutDriverDirectory(IntPtr dwID, string newVal);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetDriverDirectoryDefault")]
        internal extern static int WrkrGetDriverDirectoryDefault(IntPtr dwID, out IntPtr pVal);

        /// <summary>
        /// The scan file name, directory, root and schema each come as a get/put pair. The getter
        /// returns a raw text pointer and the setter takes an ANSI string.
        /// </summary>
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetScanFileName")]
        internal extern static int WrkrGetScanFileName(IntPtr dwID, out IntPtr pVal);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrPutScanFileName")]
        internal extern static int WrkrPutScanFileName(IntPtr dwID, string newVal);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetSaveFileType")]
        internal extern static int WrkrGetSaveFileType(IntPtr dwID, out int pVal);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrPutSaveFileType")]
        internal extern static int WrkrPutSaveFileType(IntPtr dwID, int newVal);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetScanFileDir")]
        internal extern static int WrkrGetScanFileDir(IntPtr dwID, out IntPtr pVal);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrPutScanFileDir")]
        internal extern static int WrkrPutScanFileDir(IntPtr dwID, string newVal);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetScanFileRoot")]
        internal extern static int WrkrGetScanFileRoot(IntPtr dwID, out IntPtr pVal);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrPutScanFileRoot")]
        internal extern static int WrkrPutScanFileRoot(IntPtr dwID, string newVal);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetScanFileSchema")]
        internal extern static int WrkrGetScanFileSchema(IntPtr dwID, out IntPtr pVal);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrPutScanFileSchema")]
        internal extern static int WrkrPutScanFileSchema(IntPtr dwID, string newVal);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetCreateFile")]
        internal extern static int WrkrGetCreateFile(IntPtr dwID, [Out, MarshalAs(UnmanagedType.Bool)] out bool pVal);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrPutCreateFile")]
        internal extern static int WrkrPutCreateFile(IntPtr dwID, [In, MarshalAs(UnmanagedType.Bool)] bool newVal);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetUseSchema")]
        internal extern static int WrkrGetUseSchema(IntPtr dwID, [Out, MarshalAs(UnmanagedType.Bool)] out bool pVal);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrPutUseSchema")]
        internal extern static int WrkrPutUseSchema(IntPtr dwID, [In, MarshalAs(UnmanagedType.Bool)] bool newVal);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetScanMultiPage")]
        internal extern static int WrkrGetScanMultiPage(IntPtr dwID, [Out, MarshalAs(UnmanagedType.Bool)] out bool pVal);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrPutScanMultiPage")]
        internal extern static int WrkrPutScanMultiPage(IntPtr dwID, [In, MarshalAs(UnmanagedType.Bool)] bool newVal);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetCreateDib")]
        internal extern static int WrkrGetCreateDib(IntPtr dwID, [Out, MarshalAs(UnmanagedType.Bool)] out bool pVal);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrPutCreateDib")]
        internal extern static int WrkrPutCreateDib(IntPtr dwID, [In, MarshalAs(UnmanagedType.Bool)] bool newVal);

        /// <summary>
        /// Writes a pointer through pVal. The method argument is passed straight through to the
        /// native side.
        /// </summary>
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGethDib")]
        internal extern static int WrkrGethDib(IntPtr dwID, out IntPtr pVal, int method);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetFlipDib")]
        internal extern static int WrkrGetFlipDib(IntPtr dwID, [Out, MarshalAs(UnmanagedType.Bool)] out bool pVal);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrPutFlipDib")]
        internal extern static int WrkrPutFlipDib(IntPtr dwID, [In, MarshalAs(UnmanagedType.Bool)] bool newVal);

        /// <summary>
        /// Image width and height come back as separate 32-bit ints.
        /// </summary>
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetIWidth")]
        internal extern static int WrkrGetIWidth(IntPtr dwID, out int pVal);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetIHeight")]
        internal extern static int WrkrGetIHeight(IntPtr dwID, out int pVal);

        /// <summary>
        /// The current setting is selected by an int. Its value, choices, range and defaults are
        /// then read through the imports that follow.
        /// </summary>
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetScanSetting")]
        internal extern static int WrkrGetScanSetting(IntPtr dwID, out int pVal);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrPutScanSetting")]
        internal extern static int WrkrPutScanSetting(IntPtr dwID, int newVal);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetScanChoiceType")]
        internal extern static int WrkrGetScanChoiceType(IntPtr dwID, out int pVal);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetSettingSupported")]
        internal extern static int WrkrGetSettingSupported(IntPtr dwID, [Out, MarshalAs(UnmanagedType.Bool)] out bool pVal);

        /// <summary>
        /// A setting's value can be read as text (Ascii) or as a 32-bit int (Long). Each form has
        /// its own get and put import.
        /// </summary>
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetScanSettingAscii")]
        internal extern static int WrkrGetScanSettingAscii(IntPtr dwID, out IntPtr pVal);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrPutScanSettingAscii")]
        internal extern static int WrkrPutScanSettingAscii(IntPtr dwID, string newVal);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetScanSettingLong")]
        internal extern static int WrkrGetScanSettingLong(IntPtr dwID, out int pVal);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrPutScanSettingLong")]
        internal extern static int WrkrPutScanSettingLong(IntPtr dwID, int newVal);

        /// <summary>
        /// Range limits and the number of choices are each returned as a 32-bit int.
        /// </summary>
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetScanChoiceMin")]
        internal extern static int WrkrGetScanChoiceMin(IntPtr dwID, out int pVal);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetScanChoiceMax")]
        internal extern static int WrkrGetScanChoiceMax(IntPtr dwID, out int pVal);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetScanNumChoices")]
        internal extern static int WrkrGetScanNumChoices(IntPtr dwID, out int pVal);

        /// <summary>
        /// Selects a list position by int, used before reading the choice getters below.
        /// </summary>
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrSetListIndex")]
        internal extern static int WrkrSetListIndex(IntPtr dwID, int newVal);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetScanChoiceAscii")]
        internal extern static int WrkrGetScanChoiceAscii(IntPtr dwID, out IntPtr pVal);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetScanChoiceLong")]
        internal extern static int WrkrGetScanChoiceLong(IntPtr dwID, out int pVal);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetAdvanced")]
        internal extern static int WrkrGetAdvanced(IntPtr dwID, out int pVal);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrPutAdvanced")]
        internal extern static int WrkrPutAdvanced(IntPtr dwID, int newVal);

        /// <summary>
        /// Rational values travel as a separate numerator and denominator, never as one number. For
        /// example, a numerator of 1 with a denominator of 2 represents one half.
        /// </summary>
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetRational")]
        internal extern static int WrkrGetRational(IntPtr dwID, out int pNumerator, out int pDenominator);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrPutRational")]
        internal extern static int WrkrPutRational(IntPtr dwID, int Numerator, int Denominator);

        /// <summary>
        /// The step and the range bounds use the same two-int numerator and denominator form.
        /// </summary>
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetRationalStep")]
        internal extern static int WrkrGetRationalStep(IntPtr dwID, out int pNumerator, out int pDenominator);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetRangeMinimumRational")]
        internal extern static int WrkrGetRangeMinimumRational(IntPtr dwID, out int pNumerator, out int pDenominator);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetRangeMaximumRational")]
        internal extern static int WrkrGetRangeMaximumRational(IntPtr dwID, out int pNumerator, out int pDenominator);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetScanChoiceRational")]
        internal extern static int WrkrGetScanChoiceRational(IntPtr dwID, out int pNumerator, out int pDenominator);

        /// <summary>
        /// Takes an extra int index argument after the out value.
        /// </summary>
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetScanSettingLongDefault")]
        internal extern static int WrkrGetScanSettingLongDefault(IntPtr dwID, out int pVal, int index);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetScanSettingAsciiDefault")]
        internal extern static int WrkrGetScanSettingAsciiDefault(IntPtr dwID, out IntPtr pVal);

        /// <summary>
        /// Like WrkrGetScanSettingLongDefault, this takes a trailing int index, here after both out
        /// parts of the rational value.
        /// </summary>
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetRationalDefault")]
        internal extern static int WrkrGetRationalDefault(IntPtr dwID, out int pNumerator, out int pDenominator, int index);

        /// <summary>
        /// Returns the error text as a raw pointer that the caller must convert.
        /// </summary>
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetScanErrorString")]
        internal extern static int WrkrGetScanErrorString(IntPtr dwID, out IntPtr pVal);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrSetSolutionName")]
        internal extern static int WrkrSetSolutionName(IntPtr pWrkId, string solutionName);

        /// <summary>
        /// The key is passed as four separate unsigned 32-bit words.
        /// </summary>
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrSetSolutionKey")]
        internal extern static int WrkrSetSolutionKey(IntPtr pWrkId, UInt32 pw0, UInt32 pw1, UInt32 pw2, UInt32 pw3);

        /// <summary>
        /// The key text is marshalled as an ANSI string.
        /// </summary>
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrSetOEMLicenseKey")]
        internal extern static int WrkrSetOEMLicenseKey(IntPtr pWrkId, string OEMkey);
        
        /// <summary>
        /// Returns the mode directly as the int result instead of through an out parameter.
        /// </summary>
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetEvalMode")]
        internal extern static int WrkrGetEvalMode(IntPtr dwID);

        /// <summary>
        /// The enum is marshalled by value as its underlying integer.
        /// </summary>
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrSetEvalMode")]
        internal extern static int WrkrSetEvalMode(IntPtr dwID, EvaluationChoice mode);

        /// <summary>
        /// Writes two raw text pointers, one through driverPtr and one through scannerModelPtr. The
        /// First and Next variants, and their Connected counterparts, share this exact signature.
        /// </summary>
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetFirstDriverAndScanner")]
        internal extern static int WrkrGetFirstDriverAndScanner(IntPtr dwID, out System.IntPtr driverPtr, out System.IntPtr scannerModelPtr);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetNextDriverAndScanner")]
        internal extern static int WrkrGetNextDriverAndScanner(IntPtr dwID, out System.IntPtr driverPtr, out System.IntPtr scannerModelPtr);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetFirstConnectedDriverAndScanner")]
        internal extern static int WrkrGetFirstConnectedDriverAndScanner(IntPtr dwID, out System.IntPtr driverPtr, out System.IntPtr scannerModelPtr);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetNextConnectedDriverAndScanner")]
        internal extern static int WrkrGetNextConnectedDriverAndScanner(IntPtr dwID, out System.IntPtr driverPtr, out System.IntPtr scannerModelPtr);

        /// <summary>
        /// Writes a bitmap handle as an IntPtr.
        /// </summary>
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetHBitmap")]
        internal extern static int WrkrGetHBitmap(IntPtr dwID, out System.IntPtr hBitmap);

        /// <summary>
        /// The X and Y resolution and the bit depth each come back as a 32-bit int through an out
        /// parameter.
        /// </summary>
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGethDibXResolutionPels")]
        internal extern static int WrkrGethDibXResolutionPels(System.IntPtr dwId, out int xResolution);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGethDibYResolutionPels")]
        internal extern static int WrkrGethDibYResolutionPels(System.IntPtr dwId, out int yResolution);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGethDibBitDepth")]
        internal extern static int WrkrGethDibBitDepth(System.IntPtr dwId, out int bitDepth);

        /// <summary>
        /// CharSet.Unicode makes the string parameter of WrkrSetDebugLogFile go out as UTF-16.
        /// CharSet has no effect on the out IntPtr of this getter, which stays a raw pointer.
        /// </summary>
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetDebugLogFile", CharSet = CharSet.Unicode)]
        internal extern static int WrkrGetDebugLogFile(System.IntPtr dwId, out System.IntPtr debugLogPtr);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrSetDebugLogFile", CharSet = CharSet.Unicode)]
        internal extern static int WrkrSetDebugLogFile(System.IntPtr dwId, string debugLogFile);

        /// <summary>
        /// The networked-scanner flag is exchanged as a 4-byte BOOL in both directions.
        /// </summary>
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetUsingNetworkedScanner")]
        internal extern static int WrkrGetUsingNetworkedScanner(System.IntPtr dwId, [Out, MarshalAs(UnmanagedType.Bool)] out bool usingNetworkedScanner);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrPutUsingNetworkedScanner")]
        internal extern static int WrkrPutUsingNetworkedScanner(System.IntPtr dwId, [In, MarshalAs(UnmanagedType.Bool)] bool usingNetworkedScanner);

        /// <summary>
        /// Takes only the session handle.
        /// </summary>
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrUnloadScanner")]
        internal extern static int WrkrUnloadScanner(System.IntPtr dwId);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetCreateFileInMemory")]
        internal extern static int WrkrGetCreateFileInMemory(IntPtr dwID, [Out, MarshalAs(UnmanagedType.Bool)] out bool pVal);

        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrPutCreateFileInMemory")]
        internal extern static int WrkrPutCreateFileInMemory(IntPtr dwID, [In, MarshalAs(UnmanagedType.Bool)] bool newVal);

        /// <summary>
        /// Writes a buffer pointer through pVal and a size through sizeImage. The pointer is raw,
        /// and the marshaller copies nothing from it.
        /// </summary>
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrGetCreateFileInMemoryImage")]
        internal extern static int WrkrGetCreateFileInMemoryImage(IntPtr dwID, out IntPtr pVal, out int sizeImage);

        /// <summary>
        /// Writes a pointer and an unsigned size. The pointer has the same type that
        /// WrkrReleaseSupportedTags takes by ref.
        /// </summary>
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint="WrkrQuerySupportedTags")]
        internal extern static int WrkrQuerySupportedTags(IntPtr dwID, out IntPtr pVal, out UInt32 supportedTagsSize);

        /// <summary>
        /// Passing by ref lets the native side both read the caller's pointer and overwrite the
        /// caller's variable.
        /// </summary>
        [DllImport("Drarivan.ISISXpress7.Common.7.3.2.54.dll", EntryPoint = "WrkrReleaseSupportedTags")]
        internal extern static int WrkrReleaseSupportedTags(IntPtr dwID, ref IntPtr pVal);
        #endregion

        /// <summary>
        /// Every call must be balanced by one UnloadWorkerDll, because the count is raised even
        /// when the library is already loaded or when loading fails.
        /// </summary>
        internal static void LoadWorkerDllFromResource()
        {
            // Locking on the Type object serializes load and unload across all threads. Any other
            // code that locks typeof(WorkerImports) contends for this same lock.
            lock(typeof(WorkerImports))
            {
                // increment the count of instances that need this Dll loaded.
                Interlocked.Increment(ref _Instance);
                // The loader is made only while the engine is not loaded, so UnloadWorkerDll
                // terminates through the loader that initialized it.
                if (!workerDllLoaded)
                    workerLoader = new WorkerLoader();
                // Returning from inside the try still releases the lock on the way out.
                try
                {
                    // if the dll is already loaded, we're done!
                    if (workerDllLoaded == true)
                        return;

                    // IntPtr.Size is 8 in a 64-bit process and 4 in a 32-bit one. The check comes
                    // before initialization, so a 64-bit process never reaches
                    // WorkerLoaderInitialize.
                    if (IntPtr.Size == 8)
                    {
                        // This PlatformNotSupportedException is not a WorkerLoaderException, so
                        // the general catch below rethrows it.
                        throw new PlatformNotSupportedException("ISISXpress doesn't support 64-bit, please target x86 in your application.");
                    }

                    // If initialization throws, the flag stays false. The next load call then
                    // builds a fresh WorkerLoader and tries again.
                    workerLoader.WorkerLoaderInitialize();
                    // Set only once initialization has returned, so a failed attempt never makes
                    // UnloadWorkerDll terminate.
                    workerDllLoaded = true;
                }
                catch (WorkerLoaderException e)
                {
                    // When the file at the loader's extraction path exists, the loader failure is
                    // reported as an IsisDriverException pointing at the installed dependency
                    // files. The original exception is not attached to it.
                    if (File.Exists(workerLoader.GetExtractionNameAndPath()))
                    {
                        // The message text is all the caller gets here, since the
                        // WorkerLoaderException is not passed as an inner exception.
                        throw new IsisDriverException("Could not initialize ISIS Xpress, please ensure the PixTools dependency files have been properly installed on this machine, please see \"Distributing ISIS Xpress\" in the help file for more details.");
                    }
                    // When the extracted file is absent, the original WorkerLoaderException
                    // propagates instead.
                    throw e;
                }
                catch (System.Exception e)
                {
                    // Rethrows every other exception, including the 64-bit
                    // PlatformNotSupportedException raised above.
                    throw e;
                }
            }
        }

        // unload worker dll (hopefully)
        internal static void UnloadWorkerDll()
        {
            // lock protect this until we're done
            lock(typeof(WorkerImports))
            {
                // if our instance count isn't 0, don't bother.
                if (!workerDllLoaded ||
                    Interlocked.Decrement(ref _Instance) != 0)
                    return;

                // This is reached only when the library is loaded and the decrement makes the
                // count zero. When the library is not loaded, the short-circuit skips the
                // decrement entirely. For example, two loads raise the count to 2 with one
                // initialization. The first unload brings it to 1 and returns, and the second
                // brings it to 0 and terminates here.
                workerLoader.WorkerLoaderTerminate();
                // Cleared after termination, so the next load creates a new loader and initializes
                // the library again.
                workerDllLoaded = false;
            }
        }
    }
}
