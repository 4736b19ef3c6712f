/*
 * Declares the managed entry points into the native barcode worker library and keeps a
 * process-wide, reference-counted load of that library. Callers pair LoadWorkerDllFromResource
 * with UnloadWorkerDll: every successful load adds one to _Instance, and the WorkerLoader created
 * by the first load is terminated only when the count falls back to zero. The native calls follow
 * a handle chain: WorkerInitialize yields a workspace handle, WorkerInitializeBarcode turns it
 * into a barcode handle, and most other imports take that barcode handle. Get calls write through
 * out parameters, Set calls pass a new value, and after an analysis call reports a count, the
 * WorkerGetResult* calls take a resultIndex to read one detected barcode.
 */
using System;
using System.Runtime.InteropServices;
using Drarivan.Loader.Net;

namespace Drarivan.BarcodeXpressSdk
{
    /// <summary>
    /// All members are static, so the load state and the loader object are shared by every caller
    /// in the process; LoadWorkerDllFromResource and UnloadWorkerDll serialize on the lock for this
    /// type.
    /// </summary>
    internal class WorkerImports
    {
        private const string barcodeGuid = "{BA7125B0-A017-46C5-8BA6-BAA2A459157B}";

        /// <summary>
        /// Created by the first successful LoadWorkerDllFromResource call and used again by
        /// UnloadWorkerDll to terminate it, and by the load failure path to look up the extraction
        /// path.
        /// </summary>
        private static WorkerLoader workerLoader;
        private static IntPtr hModule;
        /// <summary>
        /// Number of LoadWorkerDllFromResource calls that have not yet been balanced by
        /// UnloadWorkerDll; failed loads take their increment back, so it counts only successful
        /// loads.
        /// </summary>
        private static int _Instance;

        /// <summary>
        /// Handed to WorkerInitialize as a native callback; the bool return marshals as a 4-byte
        /// Win32 BOOL. A delegate passed to native code must stay referenced by managed code for as
        /// long as the native side may call it, or the garbage collector can reclaim it.
        /// </summary>
        internal delegate bool DesignRunProc(IntPtr workspaceID);

        /// <summary>
        /// With no CharSet given, the string marshals as ANSI and the runtime binds this to
        /// LoadLibraryA.
        /// </summary>
        [DllImport("Kernel32.dll")]
        private static extern IntPtr LoadLibrary(string strDllName);

        /// <summary>
        /// Win32 FreeLibrary returns a BOOL, read here as an IntPtr where nonzero means success.
        /// </summary>
        [DllImport("Kernel32.dll")]
        private static extern IntPtr FreeLibrary(IntPtr hModule);

        /// <summary>
        /// The procedure name marshals as an ANSI string, which is the form GetProcAddress expects.
        /// </summary>
        [DllImport("Kernel32.dll")]
        private static extern IntPtr GetProcAddress(IntPtr hModule, string strProcName);

        /// <summary>
        /// The bool result marshals as a 4-byte Win32 BOOL. These externs are not guarded by
        /// workerDllLoaded: the runtime binds each one by library name on its first call, and if
        /// that library cannot be found at that moment, the call throws DllNotFoundException.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern bool _WorkerCanDestroy();

        /// <summary>
        /// Reads barcodes from a DIB handle using the settings already applied to barcodeID; the
        /// number found comes back in pCount, and each found barcode is then read with the
        /// WorkerGetResult* calls by index.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerAnalyzeBarcode( IntPtr barcodeID,  IntPtr hDIB, out int pCount);

        /// <summary>
        /// Takes raw pixels instead of a DIB, so the caller describes the layout: stride is the
        /// byte length of one row, and for 100 pixels at 1 bit each a row needs 13 bytes, or 16 if
        /// rows are padded to 4 bytes as Windows bitmaps are. The palette array is passed as a
        /// pointer to its first element, so colorsUsed is the only count the native side gets.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerAnalyzeBarcodeBitmap( IntPtr barcodeID,  int height,  int width,  int stride,  int color,  IntPtr pPixels, out int pCount, int bitsPerPixel,[In] int[] palette,  int colorsUsed);

        /// <summary>
        /// Same as the general bitmap variant without the bit-depth and palette arguments; pPixels
        /// must hold height rows of stride bytes each.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerAnalyzeBarcodeBitmap1bpp( IntPtr barcodeID,  int height,  int width,  int stride,  int color,  IntPtr pPixels, out int pCount);

        /// <summary>
        /// The text marshals as a null-terminated UTF-16 copy that the native side can read only
        /// during the call.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerBarcodeReadFromStream( IntPtr barcodeID, [MarshalAs(UnmanagedType.LPWStr)] string Stream);

        /// <summary>
        /// The result is a raw native pointer; converting it to a string and any release of its
        /// memory are left to the caller.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerBarcodeWriteToStream( IntPtr barcodeID, out IntPtr Stream);

        /// <summary>
        /// The output image comes back as a DIB handle, the same kind of handle
        /// WorkerAnalyzeBarcode reads.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerCreateBarcode( IntPtr barcodeID, out IntPtr hDIB);

        /// <summary>
        /// Same as WorkerCreateBarcode but hands back a bitmap handle instead of a DIB.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerCreateBarcodeHBitmap( IntPtr barcodeID, out IntPtr hBitmap);

        /// <summary>
        /// Takes the handle from WorkerInitializeBarcode; the handle should not be passed to any
        /// other import afterwards.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerDestroyBarcode( IntPtr barcodeID);

        /// <summary>
        /// Takes the workspace handle from WorkerInitialize, which is the parent of the barcode
        /// handles made from it.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerDestroyWorkspace( IntPtr workspaceID);

        /// <summary>
        /// Getter pattern used from here on: the int return is the call status and the property
        /// value is written to the out parameter.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetAdditionalReadingPass( IntPtr barcodeID, out int pVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetAdjustBarWidth( IntPtr barcodeID, out int pVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetAppendCheckSum( IntPtr barcodeID, out int pVal);

        /// <summary>
        /// Reads back the four values given to WorkerSetArea in the same order: x, y, width,
        /// height.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetArea( IntPtr barcodeID, out int pX, out int pY, out int pWidth, out int pHeight);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetAustralianPostCustomDecodeMode( IntPtr barcodeID, out int pVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetAutoSize( IntPtr barcodeID, out int pVal);

        /// <summary>
        /// C# long is 64 bits, so the native side writes an 8-byte value here; WorkerSetBarcodeType
        /// passes 64 bits as well.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetBarcodeType( IntPtr barcodeID, out long pVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetBarcodeTypes( IntPtr barcodeID, out long pVal);

        /// <summary>
        /// Returns a native string pointer rather than a managed string; the caller has to convert
        /// it.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetBarcodeValue( IntPtr barcodeID, out IntPtr pVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetBarWidth( IntPtr barcodeID, out int pVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetCheckSum( IntPtr barcodeID, out int pVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetDebug( IntPtr barcodeID, out int pVal);

        /// <summary>
        /// Like the other IntPtr getters, the log file name comes back as a raw pointer for the
        /// caller to convert.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetDebugLogFile( IntPtr barcodeID, out IntPtr pVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetErrorLevel( IntPtr barcodeID, out int pVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetEvalMode( IntPtr barcodeID, out int pVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetGrayscaleProcessing( IntPtr barcodeID, out int pVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetHeight( IntPtr barcodeID, out int pVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetHorizontalTextGap( IntPtr barcodeID, out int pVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetHorizontalWhiteSpace( IntPtr barcodeID, out int pVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetIncludeControlCharacters( IntPtr barcodeID, out int pVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetInkColor( IntPtr barcodeID, out int pVal);

        /// <summary>
        /// Reads the column count actually produced by the last 2D barcode creation, which may
        /// differ from the requested value set by WorkerSetMakeBarcode2DColumns.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetMakeBarcode2DColumnsCreated( IntPtr barcodeID, out int pColumns);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetMakeBarcode2DRows( IntPtr barcodeID, out int Rows);

        /// <summary>
        /// Counterpart of WorkerGetMakeBarcode2DRows that reports the rows produced rather than the
        /// rows requested.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetMakeBarcode2DRowsCreated( IntPtr barcodeID, out int pRows);

        /// <summary>
        /// Reports the length of the data value set by WorkerSetMakeBarcodeDataValue.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetMakeBarcodeDataValueLength( IntPtr barcodeID, out int pDataValueLength);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetMakeBarcodeErrorCorrectionLevel( IntPtr barcodeID, out int pErrorCorrectionLevel);

        /// <summary>
        /// Reports the level used by the last creation, as distinct from the level requested
        /// through WorkerSetMakeBarcodeErrorCorrectionLevel.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetMakeBarcodeErrorCorrectionLevelUsed( IntPtr barcodeID, out int pErrorCorrectionLevel);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetMaximumBarcodes( IntPtr barcodeID, out int pVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetMinimumBarcodeSize( IntPtr barcodeID, out int pVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetMinimumBarHeight( IntPtr barcodeID, out int pVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetMinimumBarWidth( IntPtr barcodeID, out int pVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetOrientation( IntPtr barcodeID, out int pVal);

        /// <summary>
        /// The font comes back as a raw handle or pointer; the signature does not say who owns it.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetOutsideTextFont( IntPtr barcodeID, out IntPtr pVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetOutsideVerticalTextOffset( IntPtr barcodeID, out int pVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetRequiredHeight( IntPtr barcodeID, out int pVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetRequiredWidth( IntPtr barcodeID, out int pVal);

        /// <summary>
        /// Result getters from here on take resultIndex to pick one of the barcodes counted by the
        /// last analysis call.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetResult2DColumns( IntPtr barcodeID,  int resultIndex, out int pColumns);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetResult2DColumnsDetected( IntPtr barcodeID,  int resultIndex, out int pCount);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetResult2DErrorCorrectionLevel( IntPtr barcodeID,  int resultIndex, out int pECL);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetResult2DRows( IntPtr barcodeID,  int resultIndex, out int pRows);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetResult2DRowsDetected( IntPtr barcodeID,  int resultIndex, out int pCount);

        /// <summary>
        /// Per-result counterpart of WorkerGetArea, returning x, y, width and height for one
        /// detected barcode.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetResultArea( IntPtr barcodeID,  int resultIndex, out int pX, out int pY, out int pWidth, out int pHeight);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetResultConfidence( IntPtr barcodeID,  int resultIndex, out int pConfidence);

        /// <summary>
        /// With no CharSet given, the default Ansi setting marshals this char as one byte converted
        /// through the system code page; WorkerGetResultDataAsByte returns the same position as the
        /// raw byte.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetResultData( IntPtr barcodeID,  int resultIndex,  int charIndex, out char pValue);

        /// <summary>
        /// Returns the byte at charIndex with no character conversion, for data that is not text.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetResultDataAsByte( IntPtr barcodeID,  int resultIndex,  int charIndex, out byte pValue);

        /// <summary>
        /// Gives the number of positions that can be read one by one with WorkerGetResultData or
        /// WorkerGetResultDataAsByte for the same resultIndex.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetResultLength( IntPtr barcodeID,  int resultIndex, out int pLength);

        /// <summary>
        /// Reads one mode transition of a result; the number of transitions comes from
        /// WorkerGetResultModeTransitionLength, and each entry yields a position and a type.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetResultModeTransition( IntPtr barcodeID,  int resultIndex,  int transitionIndex, out int modeTransitionIndex, out int modeTransitionType);

        /// <summary>
        /// Gives the number of transitionIndex values to pass to WorkerGetResultModeTransition.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetResultModeTransitionLength( IntPtr barcodeID,  int resultIndex, out int pLength);

        /// <summary>
        /// The name comes back as a native string pointer for the caller to convert.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetResultName( IntPtr barcodeID,  int resultIndex, out IntPtr pName);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetResultNumberCheckSumChars( IntPtr barcodeID,  int resultIndex, out int pValue);

        /// <summary>
        /// WorkerGetResultPoint1 to WorkerGetResultPoint4 each return one x,y corner of the result,
        /// so four calls are needed for the full outline.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetResultPoint1( IntPtr barcodeID,  int resultIndex, out int pX, out int pY);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetResultPoint2( IntPtr barcodeID,  int resultIndex, out int pX, out int pY);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetResultPoint3( IntPtr barcodeID,  int resultIndex, out int pX, out int pY);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetResultPoint4( IntPtr barcodeID,  int resultIndex, out int pX, out int pY);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetResultSkew( IntPtr barcodeID,  int resultIndex, out int pSkew);

        /// <summary>
        /// Returns a 64-bit value, matching WorkerGetBarcodeType.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetResultType( IntPtr barcodeID,  int resultIndex, out long pType);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetResultValidCheckSum( IntPtr barcodeID,  int resultIndex, out int pValue);

        /// <summary>
        /// The decoded value comes back as a native string pointer; per-position access is
        /// available through WorkerGetResultData.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetResultValue( IntPtr barcodeID,  int resultIndex, out IntPtr pValue);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetReturnPossibleBarcodes( IntPtr barcodeID, out int pVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetRoyalMailVariableLengthDecoding( IntPtr barcodeID, out int pVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetCode39StartStopPatternsAreMandatory( IntPtr barcodeID, out int pVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetShowText( IntPtr barcodeID, out int pVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetTextFont( IntPtr barcodeID, out IntPtr pVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetTextNotchPercent( IntPtr barcodeID, out int pVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetTraceDistance( IntPtr barcodeID, out int pVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetVerticalTextGap( IntPtr barcodeID, out int pVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetVerticalWhiteSpace( IntPtr barcodeID, out int pVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerGetWidth( IntPtr barcodeID, out int pVal);

        /// <summary>
        /// First call in the handle chain: it writes the workspace handle that
        /// WorkerInitializeBarcode needs. componentName marshals as UTF-16, and pfnDR becomes a
        /// native function pointer, so the delegate behind it has to stay referenced while the
        /// workspace exists.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerInitialize( out IntPtr workspaceID, [ MarshalAs( UnmanagedType.LPWStr ) ]string componentName, int controlType, DesignRunProc pfnDR, IntPtr pUser);

        /// <summary>
        /// Second step of the chain: a workspace handle from WorkerInitialize goes in and the
        /// barcode handle used by most other imports comes out.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerInitializeBarcode( IntPtr workspaceID, out IntPtr barcodeID);

        /// <summary>
        /// Setter pattern used from here on: the new value goes in by value and the int return is
        /// the call status.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetAdditionalReadingPass( IntPtr barcodeID,  int newVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetAdjustBarWidth( IntPtr barcodeID,  int newVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetAppendCheckSum( IntPtr barcodeID,  int newVal);

        /// <summary>
        /// Arguments in the same order WorkerGetArea returns them: x, y, width, height.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetArea( IntPtr barcodeID,  int newX,  int newY,  int newWidth,  int newHeight);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetAustralianPostCustomDecodeMode( IntPtr barcodeID,  int newVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetAutoSize( IntPtr barcodeID,  int newVal);

        /// <summary>
        /// Passes a 64-bit value, the same width WorkerGetBarcodeType reads back.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetBarcodeType( IntPtr barcodeID,  long newVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetBarcodeTypes( IntPtr barcodeID,  long newVal);

        /// <summary>
        /// The value marshals as a null-terminated UTF-16 copy valid only for the call, unlike the
        /// getter, which returns a raw pointer.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetBarcodeValue( IntPtr barcodeID, [ MarshalAs(UnmanagedType.LPWStr)] string newVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetCheckSum( IntPtr barcodeID,  int newVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetDebug( IntPtr barcodeID,  int newVal);

        /// <summary>
        /// The path marshals as a UTF-16 copy for the duration of the call.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetDebugLogFile( IntPtr barcodeID, [ MarshalAs(UnmanagedType.LPWStr)] string newVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetErrorLevel( IntPtr barcodeID,  int newVal);

        /// <summary>
        /// The enum marshals as its underlying integer type, while WorkerGetEvalMode reads the
        /// value back as a plain int.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetEvalMode( IntPtr barcodeID,  EvaluationMode mode);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetGrayscaleProcessing( IntPtr barcodeID,  int newVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetHeight( IntPtr barcodeID,  int newVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetHorizontalTextGap( IntPtr barcodeID,  int newVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetHorizontalWhiteSpace( IntPtr barcodeID,  int newVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetIncludeControlCharacters( IntPtr barcodeID,  int newVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetInkColor( IntPtr barcodeID,  int newVal);

        /// <summary>
        /// Sets the requested column count; WorkerGetMakeBarcode2DColumnsCreated reports what the
        /// last creation actually used.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetMakeBarcode2DColumns( IntPtr barcodeID,  int aColumns);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetMakeBarcode2DRows( IntPtr barcodeID,  int Rows);

        /// <summary>
        /// The byte array is passed as a pointer to its first element for the duration of the call,
        /// so the native side gets no length except aDataValue, which must not exceed
        /// pDataValue.Length.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetMakeBarcodeDataValue( IntPtr barcodeID, byte[] pDataValue,  int aDataValue);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetMakeBarcodeErrorCorrectionLevel( IntPtr barcodeID,  int aErrorCorrectionLevel);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetMaximumBarcodes( IntPtr barcodeID,  int newVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetMinimumBarcodeSize( IntPtr barcodeID,  int newVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetMinimumBarHeight( IntPtr barcodeID,  int newVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetMinimumBarWidth( IntPtr barcodeID,  int newVal);

        /// <summary>
        /// The string marshals as a null-terminated UTF-16 copy valid only during the call.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetOEMLicenseKey( IntPtr barcodeID, [ MarshalAs(UnmanagedType.LPWStr) ]string unlockString);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetOrientation( IntPtr barcodeID,  int newVal);

        /// <summary>
        /// Takes a raw font handle or pointer; nothing in the signature says whether the native
        /// side keeps it after the call.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetOutsideTextFont( IntPtr barcodeID,  IntPtr newVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetOutsideVerticalTextOffset( IntPtr barcodeID,  int newVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetReturnPossibleBarcodes( IntPtr barcodeID,  int newVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetRoyalMailVariableLengthDecoding( IntPtr barcodeID,  int newVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetCode39StartStopPatternsAreMandatory( IntPtr barcodeID,  int newVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetShowText( IntPtr barcodeID,  int newVal);

        /// <summary>
        /// Four 32-bit unsigned values passed by value in the order given.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetSolutionKey( IntPtr barcodeID,  uint dw1,  uint dw2,  uint dw3,  uint dw4);

        /// <summary>
        /// The name marshals as a UTF-16 copy valid only during the call.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetSolutionName( IntPtr barcodeID, [ MarshalAs(UnmanagedType.LPWStr) ]string solutionName);

        /// <summary>
        /// Same raw handle convention as WorkerSetOutsideTextFont.
        /// </summary>
        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetTextFont( IntPtr barcodeID,  IntPtr newVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetTextNotchPercent( IntPtr barcodeID,  int newVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetTraceDistance( IntPtr barcodeID,  int newVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetVerticalTextGap( IntPtr barcodeID,  int newVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetVerticalWhiteSpace( IntPtr barcodeID,  int newVal);

        [ DllImport("Drarivan.BarcodeXpress13.WorkerExports.dll") ]                  
        internal static extern int WorkerSetWidth( IntPtr barcodeID,  int newVal);

        /// <summary>
        /// Takes one reference on the worker library, creating and initializing the WorkerLoader on
        /// the first successful call; each successful call must be balanced by one UnloadWorkerDll.
        /// </summary>
        internal static void LoadWorkerDllFromResource()
        {
            // Holding the lock keeps the count, the flag and the loader consistent when several
            // threads load or unload at once.
            lock (typeof(WorkerImports))
            {
                // The count goes up before the loaded check, so calls that find the library
                // already loaded are counted too. For example, two successful calls leave
                // _Instance at 2, and two UnloadWorkerDll calls are then needed to terminate the
                // loader.
                System.Threading.Interlocked.Increment(ref _Instance);
                try
                {
                    // Later callers stop here, already counted, without touching the existing
                    // loader.
                    if (workerDllLoaded) { return; }
                    workerLoader = new WorkerLoader();
                    // The flag is set only after this returns; if it throws, workerDllLoaded stays
                    // false and the next call starts again with a new WorkerLoader.
                    workerLoader.WorkerLoaderInitialize();
                    workerDllLoaded = true;
                }
                catch (WorkerLoaderException workerLoaderException)
                {
                    // Takes back this call's increment so the count reflects successful loads
                    // only.
                    System.Threading.Interlocked.Decrement(ref _Instance);
                    // If a file exists at the loader's extraction path, the failure is reported as
                    // InternalErrorException with a general message; otherwise the original
                    // WorkerLoaderException goes to the caller.
                    if (System.IO.File.Exists(workerLoader.GetExtractionNameAndPath()))
                    {
                        throw new InternalErrorException("Could not initialize BarcodeXpress, are all of the correct files on this PC?");
                    }
                    else
                        throw workerLoaderException;
                }
                catch (Exception e)
                {
                    // Any other failure also takes back the increment before the exception is
                    // thrown again.
                    System.Threading.Interlocked.Decrement(ref _Instance);
                    throw e;
                }
            }
        }

        /// <summary>
        /// Drops one reference taken by LoadWorkerDllFromResource and terminates the loader when
        /// the last one is released.
        /// </summary>
        internal static void UnloadWorkerDll()
        {
            lock (typeof(WorkerImports))
            {
                // Because && short-circuits, the count is not decremented when the library is not
                // loaded. Tracing: after two loads the count is 2; the first unload takes it to 1
                // and the library stays loaded, and the second takes it to 0 and enters this
                // block.
                if (workerDllLoaded && (System.Threading.Interlocked.Decrement(ref _Instance) == 0))
                {
                    // The loader is terminated before the flag is cleared, all under the lock, so
                    // no load call can see the flag as true while termination is still running.
                    workerLoader.WorkerLoaderTerminate();
                    // Clearing the flag makes the next LoadWorkerDllFromResource build and
                    // initialize a new WorkerLoader.
                    workerDllLoaded = false;
                }
            }
        }

        /// <summary>
        /// Declared after the methods that use it; it is read and written only while the type lock
        /// is held.
        /// </summary>
        private static bool workerDllLoaded = false;
    }
}
