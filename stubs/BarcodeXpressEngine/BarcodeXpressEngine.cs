// Stand-in for the native BarcodeXpress barcode engine, the Windows DLL that the managed face in
// part 182 (Drarivan.BarcodeXpressSdk) loads and calls. That DLL cannot be had here, so this
// stand-in keeps only the entry points that creating a reader, setting the types and the maximum
// count, analysing an image handed over as a DIB, and reading each result back go through. The
// barcodes are read for real by ZXing.Net (the symbologies it knows; 2D row and column details,
// checksums and mode transitions are not reported). The Windows calls the face makes while it loads
// the engine (kernel32 GetNativeSystemInfo, LoadLibrary, FreeLibrary) are answered here too. No
// unlock key is valid here: the solution key and the OEM licence key are refused with the engine's
// invalid-licence result, and the engine reports the trial evaluation mode.
//
// The entry points are native symbols of the small library built from shim.c (copied to the output
// under the engine's file name); Install() points each at the managed function below and routes the
// BarcodeXpress face's native calls to that library.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Drarivan.BarcodeXpressSdk;
using ZXing;

namespace Drarivan.BarcodeXpressEngine
{
    public static unsafe class BarcodeXpressEngine
    {
        private const string ENGINE_FILE_NAME = "Drarivan.BarcodeXpress13.WorkerExports.dll";
        private const int SUCCESS = 0;
        private const int FAILURE = 1;

        private static readonly object InstallLock = new object();
        private static readonly ConcurrentDictionary<IntPtr, Reader> Readers = new ConcurrentDictionary<IntPtr, Reader>();
        private static IntPtr _library;
        private static long _lastHandle;

        /// <summary>ZXing's name for each symbology that BarcodeXpress names too.</summary>
        private static readonly Dictionary<BarcodeType, BarcodeFormat> Formats = new Dictionary<BarcodeType, BarcodeFormat>
        {
            [BarcodeType.Code39Barcode] = BarcodeFormat.CODE_39,
            [BarcodeType.Code93Barcode] = BarcodeFormat.CODE_93,
            [BarcodeType.Code128Barcode] = BarcodeFormat.CODE_128,
            [BarcodeType.CodabarBarcode] = BarcodeFormat.CODABAR,
            [BarcodeType.Interleaved2of5Barcode] = BarcodeFormat.ITF,
            [BarcodeType.EAN13Barcode] = BarcodeFormat.EAN_13,
            [BarcodeType.EAN8Barcode] = BarcodeFormat.EAN_8,
            [BarcodeType.UPCABarcode] = BarcodeFormat.UPC_A,
            [BarcodeType.UPCEBarcode] = BarcodeFormat.UPC_E,
            [BarcodeType.PDF417Barcode] = BarcodeFormat.PDF_417,
            [BarcodeType.DataMatrixBarcode] = BarcodeFormat.DATA_MATRIX,
            [BarcodeType.QRCodeBarcode] = BarcodeFormat.QR_CODE,
            [BarcodeType.AztecBarcode] = BarcodeFormat.AZTEC,
        };

        /// <summary>
        /// Loads the entry-point library, points its entry points at this stand-in and routes the
        /// BarcodeXpress face's native calls to it. Call once before the first BarcodeXpress is created.
        /// </summary>
        public static void Install()
        {
            lock (InstallLock)
            {
                if (_library != IntPtr.Zero)
                    return;

                var library = NativeLibrary.Load(Path.Combine(AppContext.BaseDirectory, ENGINE_FILE_NAME));
                var set = (delegate* unmanaged<byte*, IntPtr, int>)NativeLibrary.GetExport(library, "shim_set");
                void Register(string name, IntPtr function)
                {
                    var bytes = System.Text.Encoding.ASCII.GetBytes(name + "\0");
                    fixed (byte* name_pointer = bytes)
                    {
                        if (set(name_pointer, function) == 0)
                            throw new InvalidOperationException("No entry point " + name);
                    }
                }

                // These Windows calls never reach Windows. GetNativeSystemInfo writes only the
                // processor-architecture field and leaves the rest of SYSTEM_INFO as the caller
                // had it. LoadLibrary returns the entry-point library's handle whatever name is
                // asked for. FreeLibrary reports success without unloading anything.
                Register("GetNativeSystemInfo", (IntPtr)(delegate* unmanaged<ushort*, void>)&GetNativeSystemInfo);
                Register("LoadLibrary", (IntPtr)(delegate* unmanaged<byte*, IntPtr>)&LoadLibrary);
                Register("LoadLibraryA", (IntPtr)(delegate* unmanaged<byte*, IntPtr>)&LoadLibrary);
                Register("FreeLibrary", (IntPtr)(delegate* unmanaged<IntPtr, int>)&FreeLibrary);
                Register("WorkerCanDestroy", (IntPtr)(delegate* unmanaged<int>)&WorkerCanDestroy);
                Register("_WorkerCanDestroy", (IntPtr)(delegate* unmanaged<int>)&WorkerCanDestroy);
                Register("WorkerInitialize", (IntPtr)(delegate* unmanaged<IntPtr*, char*, int, IntPtr, IntPtr, int>)&Initialize);
                Register("WorkerInitializeBarcode", (IntPtr)(delegate* unmanaged<IntPtr, IntPtr*, int>)&InitializeBarcode);
                // The evaluation-mode setting, the Code 39 start/stop setting and the solution
                // name are accepted and ignored, since SetValue and SetText only return success,
                // so they change nothing about what is read.
                Register("WorkerSetEvalMode", (IntPtr)(delegate* unmanaged<IntPtr, int, int>)&SetValue);
                Register("WorkerGetEvalMode", (IntPtr)(delegate* unmanaged<IntPtr, int*, int>)&GetEvalMode);
                Register("WorkerSetSolutionName", (IntPtr)(delegate* unmanaged<IntPtr, char*, int>)&SetText);
                Register("WorkerSetOEMLicenseKey", (IntPtr)(delegate* unmanaged<IntPtr, char*, int>)&RefuseKey);
                Register("WorkerSetSolutionKey", (IntPtr)(delegate* unmanaged<IntPtr, uint, uint, uint, uint, int>)&SetSolutionKey);
                Register("WorkerSetMaximumBarcodes", (IntPtr)(delegate* unmanaged<IntPtr, int, int>)&SetMaximumBarcodes);
                Register("WorkerSetCode39StartStopPatternsAreMandatory", (IntPtr)(delegate* unmanaged<IntPtr, int, int>)&SetValue);
                Register("WorkerSetBarcodeTypes", (IntPtr)(delegate* unmanaged<IntPtr, long, int>)&SetBarcodeTypes);
                Register("WorkerAnalyzeBarcode", (IntPtr)(delegate* unmanaged<IntPtr, IntPtr, int*, int>)&AnalyzeBarcode);
                Register("WorkerDestroyBarcode", (IntPtr)(delegate* unmanaged<IntPtr, int>)&DestroyBarcode);
                Register("WorkerDestroyWorkspace", (IntPtr)(delegate* unmanaged<IntPtr, int>)&DestroyWorkspace);
                Register("WorkerGetResultArea", (IntPtr)(delegate* unmanaged<IntPtr, int, int*, int*, int*, int*, int>)&GetResultArea);
                Register("WorkerGetResultPoint1", (IntPtr)(delegate* unmanaged<IntPtr, int, int*, int*, int>)&GetResultPoint1);
                Register("WorkerGetResultPoint2", (IntPtr)(delegate* unmanaged<IntPtr, int, int*, int*, int>)&GetResultPoint2);
                Register("WorkerGetResultPoint3", (IntPtr)(delegate* unmanaged<IntPtr, int, int*, int*, int>)&GetResultPoint3);
                Register("WorkerGetResultPoint4", (IntPtr)(delegate* unmanaged<IntPtr, int, int*, int*, int>)&GetResultPoint4);
                Register("WorkerGetResultConfidence", (IntPtr)(delegate* unmanaged<IntPtr, int, int*, int>)&GetResultConfidence);
                Register("WorkerGetResultLength", (IntPtr)(delegate* unmanaged<IntPtr, int, int*, int>)&GetResultLength);
                Register("WorkerGetResultValue", (IntPtr)(delegate* unmanaged<IntPtr, int, IntPtr*, int>)&GetResultValue);
                Register("WorkerGetResultName", (IntPtr)(delegate* unmanaged<IntPtr, int, IntPtr*, int>)&GetResultName);
                Register("WorkerGetResultData", (IntPtr)(delegate* unmanaged<IntPtr, int, int, byte*, int>)&GetResultData);
                Register("WorkerGetResultDataAsByte", (IntPtr)(delegate* unmanaged<IntPtr, int, int, byte*, int>)&GetResultData);
                Register("WorkerGetResultType", (IntPtr)(delegate* unmanaged<IntPtr, int, long*, int>)&GetResultType);
                Register("WorkerGetResultSkew", (IntPtr)(delegate* unmanaged<IntPtr, int, int*, int>)&GetResultZero);
                Register("WorkerGetResultNumberCheckSumChars", (IntPtr)(delegate* unmanaged<IntPtr, int, int*, int>)&GetResultZero);
                Register("WorkerGetResultValidCheckSum", (IntPtr)(delegate* unmanaged<IntPtr, int, int*, int>)&GetResultZero);
                Register("WorkerGetResultModeTransitionLength", (IntPtr)(delegate* unmanaged<IntPtr, int, int*, int>)&GetResultZero);
                Register("WorkerGetResultModeTransition", (IntPtr)(delegate* unmanaged<IntPtr, int, int, int*, int*, int>)&GetResultModeTransition);
                Register("WorkerGetResult2DColumns", (IntPtr)(delegate* unmanaged<IntPtr, int, int*, int>)&GetResultZero);
                Register("WorkerGetResult2DColumnsDetected", (IntPtr)(delegate* unmanaged<IntPtr, int, int*, int>)&GetResultZero);
                Register("WorkerGetResult2DErrorCorrectionLevel", (IntPtr)(delegate* unmanaged<IntPtr, int, int*, int>)&GetResultZero);
                Register("WorkerGetResult2DRows", (IntPtr)(delegate* unmanaged<IntPtr, int, int*, int>)&GetResultZero);
                Register("WorkerGetResult2DRowsDetected", (IntPtr)(delegate* unmanaged<IntPtr, int, int*, int>)&GetResultZero);

                // Every kernel32 and engine import of the face's assembly resolves to the
                // entry-point library. Any other name returns IntPtr.Zero, which leaves it to the
                // runtime's normal probing.
                NativeLibrary.SetDllImportResolver(typeof(BarcodeXpress).Assembly, (name, assembly, search_path) =>
                    name.StartsWith("kernel32", StringComparison.OrdinalIgnoreCase) || name.StartsWith("Drarivan.BarcodeXpress13", StringComparison.Ordinal)
                        ? _library
                        : IntPtr.Zero);
                _library = library;
            }
        }

        private static IntPtr NewHandle() => new IntPtr(System.Threading.Interlocked.Increment(ref _lastHandle));

        // ---- Windows calls made while the engine is loaded ----

        /// <summary>Reports an x64 machine (processor architecture 9) in SYSTEM_INFO.</summary>
        [UnmanagedCallersOnly]
        private static void GetNativeSystemInfo(ushort* system_info) => *system_info = 9;

        [UnmanagedCallersOnly]
        private static IntPtr LoadLibrary(byte* file_name) => _library;

        [UnmanagedCallersOnly]
        private static int FreeLibrary(IntPtr module) => 1;

        [UnmanagedCallersOnly]
        private static int WorkerCanDestroy() => 1;

        // ---- workspace and reader ----

        [UnmanagedCallersOnly]
        private static int Initialize(IntPtr* workspace, char* component_name, int control_type, IntPtr design_run, IntPtr user)
        {
            *workspace = NewHandle();
            return SUCCESS;
        }

        [UnmanagedCallersOnly]
        private static int InitializeBarcode(IntPtr workspace, IntPtr* barcode)
        {
            var handle = NewHandle();
            Readers[handle] = new Reader();
            *barcode = handle;
            return SUCCESS;
        }

        [UnmanagedCallersOnly]
        private static int SetValue(IntPtr barcode, int value) => SUCCESS;

        /// <summary>The engine is never unlocked: it reports the trial evaluation mode (0).</summary>
        [UnmanagedCallersOnly]
        private static int GetEvalMode(IntPtr barcode, int* mode)
        {
            *mode = 0;
            return SUCCESS;
        }

        [UnmanagedCallersOnly]
        private static int SetText(IntPtr barcode, char* text) => SUCCESS;

        /// <summary>The engine's invalid-licence result (the face's ErrorHandler maps 9011 to InvalidLicenseException).</summary>
        private const int INVALID_LICENSE = 9011;

        [UnmanagedCallersOnly]
        private static int SetSolutionKey(IntPtr barcode, uint key1, uint key2, uint key3, uint key4) => INVALID_LICENSE;

        [UnmanagedCallersOnly]
        private static int RefuseKey(IntPtr barcode, char* key) => INVALID_LICENSE;

        [UnmanagedCallersOnly]
        private static int SetMaximumBarcodes(IntPtr barcode, int maximum)
        {
            if (!Readers.TryGetValue(barcode, out var reader))
                return FAILURE;
            reader.Maximum = maximum;
            return SUCCESS;
        }

        [UnmanagedCallersOnly]
        private static int SetBarcodeTypes(IntPtr barcode, long types)
        {
            if (!Readers.TryGetValue(barcode, out var reader))
                return FAILURE;
            reader.Types = types;
            return SUCCESS;
        }

        [UnmanagedCallersOnly]
        private static int DestroyBarcode(IntPtr barcode)
        {
            if (Readers.TryRemove(barcode, out var reader))
                reader.Clear();
            return SUCCESS;
        }

        [UnmanagedCallersOnly]
        private static int DestroyWorkspace(IntPtr workspace) => SUCCESS;

        // ---- analysis ----

        [UnmanagedCallersOnly]
        private static int AnalyzeBarcode(IntPtr barcode, IntPtr dib, int* count)
        {
            if (!Readers.TryGetValue(barcode, out var reader) || dib == IntPtr.Zero)
                return FAILURE;
            reader.Analyze(ReadDib(dib, out int width, out int height), width, height);
            *count = reader.Results.Count;
            return SUCCESS;
        }

        /// <summary>The grey level of every pixel of a packed DIB (1, 8 or 24 bits), rows top down.</summary>
        private static byte[] ReadDib(IntPtr dib, out int width, out int height)
        {
            var header = (byte*)dib;
            int header_size = *(int*)header;
            width = *(int*)(header + 4);
            int stored_height = *(int*)(header + 8);
            height = Math.Abs(stored_height);
            int bits = *(ushort*)(header + 14);
            int colours = *(int*)(header + 32);
            if (colours == 0 && bits <= 8)
                colours = 1 << bits;
            var palette = header + header_size;
            var pixels = palette + colours * 4;
            int stride = (width * bits + 31) / 32 * 4;
            var grey = new byte[width * height];
            for (int row = 0; row < height; row++)
            {
                var line = pixels + (stored_height > 0 ? height - 1 - row : row) * stride;
                for (int x = 0; x < width; x++)
                {
                    byte* colour;
                    if (bits == 24)
                        colour = line + x * 3;
                    else if (bits == 8)
                        colour = palette + line[x] * 4;
                    else
                        colour = palette + ((line[x >> 3] >> (7 - (x & 7))) & 1) * 4;
                    grey[row * width + x] = (byte)((colour[0] * 114 + colour[1] * 587 + colour[2] * 299) / 1000);
                }
            }
            return grey;
        }

        // ---- results ----

        private static bool TryResult(IntPtr barcode, int index, out Found found)
        {
            // The index must lie from 0 to count-1 of the last analysis. Any other index, or an
            // unknown reader handle, gives FAILURE (1).
            found = null;
            return Readers.TryGetValue(barcode, out var reader) && index >= 0 && index < reader.Results.Count && (found = reader.Results[index]) != null;
        }

        [UnmanagedCallersOnly]
        private static int GetResultArea(IntPtr barcode, int index, int* x, int* y, int* width, int* height)
        {
            if (!TryResult(barcode, index, out var found)) return FAILURE;
            *x = found.Left; *y = found.Top; *width = found.Right - found.Left; *height = found.Bottom - found.Top;
            return SUCCESS;
        }

        private static int Point(IntPtr barcode, int index, int corner, int* x, int* y)
        {
            if (!TryResult(barcode, index, out var found)) return FAILURE;
            // Upper-left, upper-right, lower-right, lower-left of the area.
            *x = corner == 1 || corner == 4 ? found.Left : found.Right;
            *y = corner <= 2 ? found.Top : found.Bottom;
            return SUCCESS;
        }

        [UnmanagedCallersOnly] private static int GetResultPoint1(IntPtr barcode, int index, int* x, int* y) => Point(barcode, index, 1, x, y);
        [UnmanagedCallersOnly] private static int GetResultPoint2(IntPtr barcode, int index, int* x, int* y) => Point(barcode, index, 2, x, y);
        [UnmanagedCallersOnly] private static int GetResultPoint3(IntPtr barcode, int index, int* x, int* y) => Point(barcode, index, 3, x, y);
        [UnmanagedCallersOnly] private static int GetResultPoint4(IntPtr barcode, int index, int* x, int* y) => Point(barcode, index, 4, x, y);

        /// <summary>ZXing reports no confidence; a symbol it decoded, checksum included, counts as certain.</summary>
        [UnmanagedCallersOnly]
        private static int GetResultConfidence(IntPtr barcode, int index, int* confidence)
        {
            if (!TryResult(barcode, index, out _)) return FAILURE;
            *confidence = 100;
            return SUCCESS;
        }

        [UnmanagedCallersOnly]
        private static int GetResultLength(IntPtr barcode, int index, int* length)
        {
            if (!TryResult(barcode, index, out var found)) return FAILURE;
            *length = found.Bytes.Length;
            return SUCCESS;
        }

        [UnmanagedCallersOnly]
        private static int GetResultValue(IntPtr barcode, int index, IntPtr* value)
        {
            if (!TryResult(barcode, index, out var found)) return FAILURE;
            *value = found.Value;
            return SUCCESS;
        }

        [UnmanagedCallersOnly]
        private static int GetResultName(IntPtr barcode, int index, IntPtr* name)
        {
            if (!TryResult(barcode, index, out var found)) return FAILURE;
            *name = found.Name;
            return SUCCESS;
        }

        [UnmanagedCallersOnly]
        private static int GetResultData(IntPtr barcode, int index, int position, byte* value)
        {
            if (!TryResult(barcode, index, out var found) || position < 0 || position >= found.Bytes.Length) return FAILURE;
            *value = found.Bytes[position];
            return SUCCESS;
        }

        [UnmanagedCallersOnly]
        private static int GetResultType(IntPtr barcode, int index, long* type)
        {
            if (!TryResult(barcode, index, out var found)) return FAILURE;
            *type = (long)found.Type;
            return SUCCESS;
        }

        /// <summary>Details the stand-in does not read (skew, checksum characters, 2D rows and columns) are 0.</summary>
        [UnmanagedCallersOnly]
        private static int GetResultZero(IntPtr barcode, int index, int* value)
        {
            if (!TryResult(barcode, index, out _)) return FAILURE;
            *value = 0;
            return SUCCESS;
        }

        /// <summary>
        /// Mode transitions are never available: every request fails, whatever the index, matching
        /// the 0 that GetResultModeTransitionLength reports.
        /// </summary>
        [UnmanagedCallersOnly]
        private static int GetResultModeTransition(IntPtr barcode, int index, int transition, int* position, int* type) => FAILURE;

        /// <summary>One barcode found, with its text kept in native memory for the face to read.</summary>
        private sealed class Found
        {
            public BarcodeType Type;
            public byte[] Bytes;
            public IntPtr Value;
            public IntPtr Name;
            public int Left, Top, Right, Bottom;
        }

        private sealed class Reader
        {
            public long Types = -1;
            public int Maximum = 100;
            public readonly List<Found> Results = new List<Found>();

            public void Analyze(byte[] grey, int width, int height)
            {
                Clear();
                // Types is read as a bit mask of BarcodeType values, and the default -1 selects
                // every mapped symbology. Symbologies with no ZXing format in the map are never
                // found, even when set. A mask naming none of the mapped ones ends with no
                // results.
                var formats = Formats.Where(f => (Types & (long)f.Key) != 0).Select(f => f.Value).ToList();
                if (formats.Count == 0)
                    return;
                var reader = new BarcodeReaderGeneric
                {
                    AutoRotate = true,
                    Options = { TryHarder = true, PossibleFormats = formats },
                };
                var decoded = reader.DecodeMultiple(new RGBLuminanceSource(grey, width, height, RGBLuminanceSource.BitmapFormat.Gray8)) ?? Array.Empty<ZXing.Result>();
                // Maximum caps how many ZXing results are kept, in ZXing's order; zero or a
                // negative maximum keeps none.
                foreach (var result in decoded.Take(Math.Max(Maximum, 0)))
                {
                    var points = result.ResultPoints ?? Array.Empty<ResultPoint>();
                    var text = result.Text ?? string.Empty;
                    // The data bytes are rebuilt from ZXing's decoded text as Latin-1, so
                    // characters outside Latin-1 become '?' and need not match the symbol's
                    // encoded bytes. The area is the axis-aligned box around ZXing's result
                    // points, not the symbol's own corners. For example, points spanning x 10.2 to
                    // 80.7 give Left 10 and Right 81.
                    Results.Add(new Found
                    {
                        Type = Formats.First(f => f.Value == result.BarcodeFormat).Key,
                        Bytes = System.Text.Encoding.Latin1.GetBytes(text),
                        Value = Marshal.StringToHGlobalAnsi(text),
                        Name = Marshal.StringToHGlobalAnsi(Formats.First(f => f.Value == result.BarcodeFormat).Key.ToString()),
                        Left = points.Length == 0 ? 0 : (int)points.Min(p => p.X),
                        Top = points.Length == 0 ? 0 : (int)points.Min(p => p.Y),
                        Right = points.Length == 0 ? 0 : (int)Math.Ceiling(points.Max(p => p.X)),
                        Bottom = points.Length == 0 ? 0 : (int)Math.Ceiling(points.Max(p => p.Y)),
                    });
                }
            }

            public void Clear()
            {
                foreach (var found in Results)
                {
                    // The native strings are freed on every new analysis and on DestroyBarcode, so
                    // a pointer handed out by GetResultValue or GetResultName stays valid only
                    // until then.
                    Marshal.FreeHGlobal(found.Value);
                    Marshal.FreeHGlobal(found.Name);
                }
                Results.Clear();
            }
        }
    }
}
