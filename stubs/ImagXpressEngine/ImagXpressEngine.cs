// Stand-in for the native ImagXpress imaging engine, the Windows DLL that the managed face in part
// 127 (Drarivan.ImagXpressSdk) loads and calls. That DLL cannot be had here, so this stand-in keeps
// only the entry points that creating a page of one colour, opening, querying, counting and saving a
// TIFF, inserting, deleting and compacting the pages of TIFF files, handing an image to another engine
// as a DIB, and creating and releasing an image processor (no processing is run on it) go through,
// and it does that work for real with BitMiracle.LibTiff.NET: images are 1, 8 or 24 bits per
// pixel, loaded from one page of a TIFF (cropped when the load options ask for it) and saved as TIFF
// (CCITT group 4 or LZW when asked for, else uncompressed; appended as a page when the TIFF options
// say multi-page; pages inserted or deleted by rewriting the file, each keeping its compression).
// Other formats, image processing, views and tags are not rebuilt. The Windows calls the managed
// face makes while it loads the engine (kernel32 GetNativeSystemInfo, LoadLibrary, FreeLibrary) are
// answered here too. No unlock key is valid here: the solution key and the OEM
// licence key are refused with the engine's invalid-licence result, so an unlock fails as it does
// for an engine without a licence.
//
// The entry points are native symbols of the small library built from shim.c (copied to the output
// under the engine's file name); Install() points each at the managed function below and routes the
// managed face's DllImports to that library.
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using BitMiracle.LibTiff.Classic;
using Drarivan.ImagXpressSdk;
using Compression = Drarivan.ImagXpressSdk.Compression;
using Orientation = BitMiracle.LibTiff.Classic.Orientation;

namespace Drarivan.ImagXpressEngine
{
    public static unsafe class ImagXpressEngine
    {
        private const string ENGINE_FILE_NAME = "Drarivan.ImagXpress13.Common.13.7.4.41.dll";
        private const int SUCCESS = 0;
        private const int FAILURE = 1;

        private static readonly object InstallLock = new object();
        private static readonly ConcurrentDictionary<IntPtr, EngineImage> Images = new ConcurrentDictionary<IntPtr, EngineImage>();
        private static IntPtr _library;
        private static long _lastHandle;

        /// <summary>
        /// Loads the entry-point library, points its entry points at this stand-in and routes the
        /// ImagXpress face's native calls to it. Call once before the first ImagXpress is created.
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

                // GetNativeSystemInfo writes only the first 16-bit field of SYSTEM_INFO, the
                // processor architecture, and leaves the rest of the structure as the caller had
                // it, unlike Windows, which fills every field.
                Register("GetNativeSystemInfo", (IntPtr)(delegate* unmanaged<ushort*, void>)&GetNativeSystemInfo);
                Register("LoadLibrary", (IntPtr)(delegate* unmanaged<byte*, IntPtr>)&LoadLibrary);
                Register("LoadLibraryA", (IntPtr)(delegate* unmanaged<byte*, IntPtr>)&LoadLibrary);
                Register("FreeLibrary", (IntPtr)(delegate* unmanaged<IntPtr, int>)&FreeLibrary);
                Register("WorkerCanDestroy", (IntPtr)(delegate* unmanaged<int>)&WorkerCanDestroy);
                Register("IX_WrkrInit", (IntPtr)(delegate* unmanaged<IntPtr*, byte*, int, IntPtr, IntPtr, int>)&WrkrInit);
                Register("IX_WrkrDelete", (IntPtr)(delegate* unmanaged<int>)&WrkrDelete);
                Register("IX_FreeWorkspace", (IntPtr)(delegate* unmanaged<IntPtr, int>)&FreeWorkspace);
                Register("IX_SetSolutionName", (IntPtr)(delegate* unmanaged<IntPtr, byte*, int>)&SetText);
                Register("IX_SetOEMLicenseKey", (IntPtr)(delegate* unmanaged<IntPtr, byte*, int>)&RefuseKey);
                Register("IX_SetSolutionKey", (IntPtr)(delegate* unmanaged<IntPtr, uint, uint, uint, uint, int>)&SetSolutionKey);
                Register("IX_CreateImageBuffer", (IntPtr)(delegate* unmanaged<IntPtr, int*, IntPtr*, int>)&CreateImageBuffer);
                Register("IX_RegisterImageBufferEventDelegate", (IntPtr)(delegate* unmanaged<IntPtr, IntPtr, int>)&RegisterDelegate);
                Register("IX_RegisterImageBufferChangedDelegate", (IntPtr)(delegate* unmanaged<IntPtr, IntPtr, int>)&RegisterDelegate);
                Register("IX_ReleaseImageBufferDelegates", (IntPtr)(delegate* unmanaged<IntPtr, int>)&ReleaseDelegates);
                Register("IX_DeleteImageBuffer", (IntPtr)(delegate* unmanaged<int, int>)&DeleteImageBuffer);
                Register("IX_DisposeImageBuffer", (IntPtr)(delegate* unmanaged<IntPtr, int>)&DisposeImageBuffer);
                Register("IX_LoadFile", (IntPtr)(delegate* unmanaged<IntPtr, byte*, int, int>)&LoadFile);
                Register("IX_LoadFileWithOptions", (IntPtr)(delegate* unmanaged<IntPtr, byte*, int, void*, LoadOptionsNative*, void*, void*, void*, void*, void*, void*, void*, void*, void*, void*, int>)&LoadFileWithOptions);
                Register("IX_QueryFile", (IntPtr)(delegate* unmanaged<IntPtr, byte*, int, ImageDescriptionNative*, LoadOptionsNative*, IntPtr*, int>)&QueryFile);
                Register("IX_GetImageDescription", (IntPtr)(delegate* unmanaged<IntPtr, ImageDescriptionNative*, int>)&GetImageDescription);
                Register("IX_NumPages", (IntPtr)(delegate* unmanaged<IntPtr, byte*, int*, int>)&NumPages);
                Register("IX_GetPages", (IntPtr)(delegate* unmanaged<IntPtr, int*, int>)&GetPages);
                Register("IX_SaveFile", (IntPtr)(delegate* unmanaged<IntPtr, byte*, void*, int>)&SaveFile);
                Register("IX_SaveFileWithOptions", (IntPtr)(delegate* unmanaged<IntPtr, byte*, void*, SaveOptionsNative*, void*, void*, void*, void*, void*, void*, void*, void*, void*, SaveOptionsTiffNative*, void*, void*, void*, void*, void*, void*, void*, void*, int>)&SaveFileWithOptions);
                Register("IX_DeleteAllTags", (IntPtr)(delegate* unmanaged<IntPtr, void>)&DeleteAllTags);
                Register("IX_FirstTag", (IntPtr)(delegate* unmanaged<IntPtr, byte, int>)&FirstTag);
                Register("IX_CreateImage", (IntPtr)(delegate* unmanaged<IntPtr, int, int, int, int, ResolutionNative*, int, int>)&CreateImage);
                Register("IX_GetDib", (IntPtr)(delegate* unmanaged<IntPtr, IntPtr*, int, int>)&GetDib);
                Register("GlobalFree", (IntPtr)(delegate* unmanaged<IntPtr, IntPtr>)&GlobalFree);
                Register("IX_InsertPages", (IntPtr)(delegate* unmanaged<IntPtr, byte*, int, int, byte*, int, int>)&InsertPages);
                Register("IX_DeletePage", (IntPtr)(delegate* unmanaged<IntPtr, byte*, int, int>)&DeletePage);
                Register("IX_DeletePages", (IntPtr)(delegate* unmanaged<IntPtr, byte*, int, int, int>)&DeletePages);
                Register("IX_CompactFile", (IntPtr)(delegate* unmanaged<IntPtr, byte*, byte*, int>)&CompactFile);
                Register("IX_ProcessorInit", (IntPtr)(delegate* unmanaged<int*, IntPtr, int>)&ProcessorInit);
                Register("IX_RegisterProcessorEventDelegate", (IntPtr)(delegate* unmanaged<int, IntPtr, int>)&ProcessorDelegate);
                Register("IX_ReleaseProcessorEventDelegate", (IntPtr)(delegate* unmanaged<int, int>)&ProcessorRelease);
                Register("IX_ProcessorDelete", (IntPtr)(delegate* unmanaged<int, int>)&ProcessorRelease);

                NativeLibrary.SetDllImportResolver(typeof(ImageX).Assembly, (name, assembly, search_path) =>
                    name.StartsWith("kernel32", StringComparison.OrdinalIgnoreCase) || name.StartsWith("Drarivan.ImagXpress13", StringComparison.Ordinal)
                        ? _library
                        : IntPtr.Zero);
                // The engines' shared image hand-over (part 118) frees the DIBs handed out here.
                NativeLibrary.SetDllImportResolver(System.Reflection.Assembly.Load("Drarivan.Common"), (name, assembly, search_path) =>
                    name.StartsWith("kernel32", StringComparison.OrdinalIgnoreCase) ? _library : IntPtr.Zero);
                _library = library;
            }
        }

        private static IntPtr NewHandle() => new IntPtr(System.Threading.Interlocked.Increment(ref _lastHandle));

        /// <summary>A file name, passed as UTF-16 as the face declares these entry points.</summary>
        private static string Text(byte* text) => Marshal.PtrToStringUni((IntPtr)text);

        // ---- Windows calls made while the engine is loaded ----

        /// <summary>Reports an x64 machine (processor architecture 9) in SYSTEM_INFO.</summary>
        [UnmanagedCallersOnly]
        private static void GetNativeSystemInfo(ushort* system_info) => *system_info = 9;

        /// <summary>
        /// The file name is not read: every name gives the entry-point library, and the call never
        /// fails. Windows loads the named module and returns null when it cannot.
        /// </summary>
        [UnmanagedCallersOnly]
        private static IntPtr LoadLibrary(byte* file_name) => _library;

        /// <summary>
        /// Nothing is unloaded and the result is always nonzero. Windows lowers the module's
        /// reference count and unloads it when that count reaches zero.
        /// </summary>
        [UnmanagedCallersOnly]
        private static int FreeLibrary(IntPtr module) => 1;

        [UnmanagedCallersOnly]
        private static int WorkerCanDestroy() => 1;

        // ---- workspace ----

        [UnmanagedCallersOnly]
        private static int WrkrInit(IntPtr* workspace, byte* component_dll, int control_type, IntPtr design_run, IntPtr user)
        {
            *workspace = NewHandle();
            return SUCCESS;
        }

        [UnmanagedCallersOnly]
        private static int WrkrDelete() => SUCCESS;

        [UnmanagedCallersOnly]
        private static int FreeWorkspace(IntPtr workspace) => SUCCESS;

        [UnmanagedCallersOnly]
        private static int SetText(IntPtr workspace, byte* text) => SUCCESS;

        [UnmanagedCallersOnly]
        private static int SetSolutionKey(IntPtr workspace, uint key1, uint key2, uint key3, uint key4) => (int)Result.ErrorInvalidLicense;

        [UnmanagedCallersOnly]
        private static int RefuseKey(IntPtr workspace, byte* key) => (int)Result.ErrorInvalidLicense;

        // ---- image buffers ----

        [UnmanagedCallersOnly]
        private static int CreateImageBuffer(IntPtr workspace, int* image_id, IntPtr* image_pointer)
        {
            var pointer = NewHandle();
            Images[pointer] = new EngineImage();
            *image_id = (int)pointer;
            *image_pointer = pointer;
            return SUCCESS;
        }

        [UnmanagedCallersOnly]
        private static int RegisterDelegate(IntPtr image_pointer, IntPtr function) => SUCCESS;

        [UnmanagedCallersOnly]
        private static int ReleaseDelegates(IntPtr image_pointer) => SUCCESS;

        [UnmanagedCallersOnly]
        private static int DeleteImageBuffer(int image_id) => Images.TryRemove(new IntPtr(image_id), out _) ? SUCCESS : FAILURE;

        [UnmanagedCallersOnly]
        private static int DisposeImageBuffer(IntPtr image_pointer)
        {
            Images.TryRemove(image_pointer, out _);
            return SUCCESS;
        }

        /// <summary>A new image of one colour (given as an OLE colour, 0x00BBGGRR).</summary>
        [UnmanagedCallersOnly]
        private static int CreateImage(IntPtr image_pointer, int width, int height, int bits_per_pixel, int ole_colour, ResolutionNative* resolution, int virtual_image)
        {
            if (!Images.ContainsKey(image_pointer) || width <= 0 || height <= 0 || (bits_per_pixel != 1 && bits_per_pixel != 8 && bits_per_pixel != 24))
                return (int)Result.ErrorInvalidOption;
            Images[image_pointer] = EngineImage.Filled(width, height, bits_per_pixel, ole_colour & 0xFF, (ole_colour >> 8) & 0xFF, (ole_colour >> 16) & 0xFF,
                resolution->horizontal, resolution->vertical);
            return SUCCESS;
        }

        // ---- loading ----

        [UnmanagedCallersOnly]
        private static int LoadFile(IntPtr image_pointer, byte* file_name, int page) => Load(image_pointer, Text(file_name), page, null);

        [UnmanagedCallersOnly]
        private static int LoadFileWithOptions(IntPtr image_pointer, byte* file_name, int page, void* internet, LoadOptionsNative* load,
            void* jpeg, void* metafile, void* pdf, void* pic, void* raw, void* tiff, void* jbig2, void* cad, void* jpeg_xr, void* camera_raw)
            => Load(image_pointer, Text(file_name), page, load);

        private static int Load(IntPtr image_pointer, string file_name, int page, LoadOptionsNative* load)
        {
            if (!Images.TryGetValue(image_pointer, out var image))
                return FAILURE;
            var crop = load == null ? Rectangle.Empty : new Rectangle(load->cropX, load->cropY, load->cropWidth, load->cropHeight);
            var loaded = EngineImage.FromTiff(file_name, page, crop);
            if (loaded == null)
                return (int)Result.ErrorFileRead;
            Images[image_pointer] = loaded;
            return SUCCESS;
        }

        [UnmanagedCallersOnly]
        private static int QueryFile(IntPtr workspace, byte* file_name, int page, ImageDescriptionNative* description, LoadOptionsNative* load, IntPtr* cad)
        {
            var image = EngineImage.FromTiff(Text(file_name), page, Rectangle.Empty);
            if (image == null)
                return (int)Result.ErrorFileRead;
            image.Describe(description);
            return SUCCESS;
        }

        [UnmanagedCallersOnly]
        private static int NumPages(IntPtr workspace, byte* file_name, int* page_count)
        {
            var image = EngineImage.FromTiff(Text(file_name), 1, Rectangle.Empty);
            if (image == null)
                return (int)Result.ErrorFileRead;
            *page_count = image.Pages;
            return SUCCESS;
        }

        [UnmanagedCallersOnly]
        private static int GetImageDescription(IntPtr image_pointer, ImageDescriptionNative* description)
        {
            if (!Images.TryGetValue(image_pointer, out var image))
                return FAILURE;
            image.Describe(description);
            return SUCCESS;
        }

        [UnmanagedCallersOnly]
        private static int GetPages(IntPtr image_pointer, int* page_count)
        {
            if (!Images.TryGetValue(image_pointer, out var image))
                return FAILURE;
            *page_count = image.Pages;
            return SUCCESS;
        }

        // ---- saving ----

        [UnmanagedCallersOnly]
        private static int SaveFile(IntPtr image_pointer, byte* file_name, void* annotations) => Save(image_pointer, Text(file_name), ImageXFormat.Tiff, null);

        [UnmanagedCallersOnly]
        private static int SaveFileWithOptions(IntPtr image_pointer, byte* file_name, void* internet, SaveOptionsNative* save, void* annotations,
            void* exif, void* gif, void* jls, void* jp2, void* jpeg, void* ljp, void* pdf, void* png, SaveOptionsTiffNative* tiff,
            void* wsq, void* jbig2, void* pic, void* dcx, void* icon, void* jpeg_xr, void* modca, void* bmp)
        {
            if (save->saveToBuffer != 0)
                return (int)Result.ErrorFormatUnsupported;
            return Save(image_pointer, Text(file_name), (ImageXFormat)save->format, tiff);
        }

        private static int Save(IntPtr image_pointer, string file_name, ImageXFormat format, SaveOptionsTiffNative* tiff)
        {
            if (!Images.TryGetValue(image_pointer, out var image) || image.Rows == null)
                return FAILURE;
            if (format != ImageXFormat.Tiff && format != ImageXFormat.Default)
                return (int)Result.ErrorFormatUnsupported;
            var compression = tiff == null ? Compression.None : (Compression)tiff->compression;
            bool multi_page = tiff != null && tiff->multiPage != 0;
            return image.SaveTiff(file_name, compression, multi_page) ? SUCCESS : (int)Result.ErrorFileRead;
        }

        // ---- device-independent bitmaps, the form in which the engines hand images to each other ----

        /// <summary>Hands out the image as a packed DIB in global memory; the receiver frees it with GlobalFree.</summary>
        [UnmanagedCallersOnly]
        private static int GetDib(IntPtr image_pointer, IntPtr* dib, int method)
        {
            if (!Images.TryGetValue(image_pointer, out var image) || image.Rows == null)
                return FAILURE;
            *dib = image.ToDib();
            return SUCCESS;
        }

        /// <summary>
        /// The block is freed with Marshal.FreeHGlobal, the match for the Marshal.AllocHGlobal in
        /// ToDib, and zero is always returned. Windows' GlobalFree frees GlobalAlloc memory,
        /// returning zero on success and the handle on failure.
        /// </summary>
        [UnmanagedCallersOnly]
        private static IntPtr GlobalFree(IntPtr memory)
        {
            Marshal.FreeHGlobal(memory);
            return IntPtr.Zero;
        }

        // ---- pages of TIFF files: inserted, deleted and compacted by rewriting the file ----

        /// <summary>Inserts pages of one file before a page (1 is the first) of another, which is made when missing.</summary>
        [UnmanagedCallersOnly]
        private static int InsertPages(IntPtr image_pointer, byte* source_file, int source_page, int page_count, byte* target_file, int target_page)
        {
            var source = ReadPages(Text(source_file));
            if (source == null || source_page < 1 || page_count < 1 || source_page - 1 + page_count > source.Count)
                return (int)Result.ErrorFileRead;
            var target_name = Text(target_file);
            var target = File.Exists(target_name) ? ReadPages(target_name) : new System.Collections.Generic.List<EngineImage>();
            if (target == null)
                return (int)Result.ErrorFileRead;
            target.InsertRange(Math.Clamp(target_page - 1, 0, target.Count), source.GetRange(source_page - 1, page_count));
            return WritePages(target_name, target);
        }

        [UnmanagedCallersOnly]
        private static int DeletePage(IntPtr image_pointer, byte* file_name, int page) => RemovePages(Text(file_name), page, 1);

        [UnmanagedCallersOnly]
        private static int DeletePages(IntPtr image_pointer, byte* file_name, int page, int page_count) => RemovePages(Text(file_name), page, page_count);

        /// <summary>Writes the pages of one file afresh to another, leaving out space no page uses.</summary>
        [UnmanagedCallersOnly]
        private static int CompactFile(IntPtr image_pointer, byte* source_file, byte* target_file)
        {
            var pages = ReadPages(Text(source_file));
            return pages == null ? (int)Result.ErrorFileRead : WritePages(Text(target_file), pages);
        }

        private static int RemovePages(string file_name, int page, int page_count)
        {
            var pages = ReadPages(file_name);
            if (pages == null || page < 1 || page_count < 1 || page - 1 + page_count > pages.Count)
                return (int)Result.ErrorFileRead;
            pages.RemoveRange(page - 1, page_count);
            return WritePages(file_name, pages);
        }

        private static System.Collections.Generic.List<EngineImage> ReadPages(string file_name)
        {
            var first = EngineImage.FromTiff(file_name, 1, Rectangle.Empty);
            if (first == null)
                return null;
            var pages = new System.Collections.Generic.List<EngineImage> { first };
            for (int page = 2; page <= first.Pages; page++)
            {
                var image = EngineImage.FromTiff(file_name, page, Rectangle.Empty);
                if (image == null)
                    return null;
                pages.Add(image);
            }
            return pages;
        }

        /// <summary>Each page keeps the compression it was read with.</summary>
        private static int WritePages(string file_name, System.Collections.Generic.List<EngineImage> pages)
        {
            File.Delete(file_name);
            foreach (var page in pages)
            {
                if (!page.SaveTiff(file_name, page.Compression, true))
                    return (int)Result.ErrorFileRead;
            }
            return SUCCESS;
        }

        // ---- processors: created and released; the stand-in runs no processing on them ----

        [UnmanagedCallersOnly]
        private static int ProcessorInit(int* processor_id, IntPtr workspace)
        {
            *processor_id = (int)NewHandle();
            return SUCCESS;
        }

        [UnmanagedCallersOnly]
        private static int ProcessorDelegate(int processor_id, IntPtr function) => SUCCESS;

        [UnmanagedCallersOnly]
        private static int ProcessorRelease(int processor_id) => SUCCESS;

        // ---- tags: the stand-in keeps none ----

        [UnmanagedCallersOnly]
        private static void DeleteAllTags(IntPtr image_pointer)
        {
        }

        [UnmanagedCallersOnly]
        private static int FirstTag(IntPtr image_pointer, byte level) => FAILURE;

        /// <summary>One image: its pixels as packed rows of 1, 8 or 24 bits, and where it came from.</summary>
        private sealed class EngineImage
        {
            public int Width;
            public int Height;
            public int BitsPerPixel;
            public bool MinIsWhite;
            public double ResolutionX;
            public double ResolutionY;
            public int Pages;
            public Compression Compression = Compression.None;
            public byte[][] Rows;

            public int Stride => (Width * BitsPerPixel + 7) / 8;

            /// <summary>A page of one colour; a 1-bit page is black or white, whichever is nearer.</summary>
            public static EngineImage Filled(int width, int height, int bits_per_pixel, int red, int green, int blue, double resolution_x, double resolution_y)
            {
                var image = new EngineImage { Width = width, Height = height, BitsPerPixel = bits_per_pixel, ResolutionX = resolution_x, ResolutionY = resolution_y, Pages = 1 };
                int grey = (red * 299 + green * 587 + blue * 114) / 1000;
                image.Rows = new byte[height][];
                for (int row = 0; row < height; row++)
                {
                    var bytes = new byte[image.Stride];
                    if (bits_per_pixel == 1)
                        Array.Fill(bytes, grey >= 128 ? (byte)0xFF : (byte)0);
                    else if (bits_per_pixel == 8)
                        Array.Fill(bytes, (byte)grey);
                    else
                        for (int x = 0; x < width; x++) { bytes[x * 3] = (byte)red; bytes[x * 3 + 1] = (byte)green; bytes[x * 3 + 2] = (byte)blue; }
                    image.Rows[row] = bytes;
                }
                return image;
            }

            /// <summary>Reads one page (1 is the first; 0 reads the first too). Null when the file is no readable TIFF.</summary>
            public static EngineImage FromTiff(string file_name, int page, Rectangle crop)
            {
                if (file_name == null || !File.Exists(file_name))
                    return null;
                using var tiff = Tiff.Open(file_name, "r");
                if (tiff == null)
                    return null;
                int pages = tiff.NumberOfDirectories();
                int index = Math.Max(page, 1) - 1;
                if (index >= pages || !tiff.SetDirectory((short)index))
                    return null;

                var image = new EngineImage
                {
                    Pages = pages,
                    Width = tiff.GetField(TiffTag.IMAGEWIDTH)[0].ToInt(),
                    Height = tiff.GetField(TiffTag.IMAGELENGTH)[0].ToInt(),
                    ResolutionX = tiff.GetField(TiffTag.XRESOLUTION)?[0].ToDouble() ?? 0,
                    ResolutionY = tiff.GetField(TiffTag.YRESOLUTION)?[0].ToDouble() ?? 0,
                };
                int bits = tiff.GetField(TiffTag.BITSPERSAMPLE)?[0].ToInt() ?? 1;
                int samples = tiff.GetField(TiffTag.SAMPLESPERPIXEL)?[0].ToInt() ?? 1;
                var photometric = (Photometric)(tiff.GetField(TiffTag.PHOTOMETRIC)?[0].ToInt() ?? 0);
                var compression = (BitMiracle.LibTiff.Classic.Compression)(tiff.GetField(TiffTag.COMPRESSION)?[0].ToInt() ?? 1);
                image.Compression = compression switch
                {
                    BitMiracle.LibTiff.Classic.Compression.CCITTFAX4 => Compression.Group4,
                    BitMiracle.LibTiff.Classic.Compression.LZW => Compression.Lzw,
                    BitMiracle.LibTiff.Classic.Compression.NONE => Compression.None,
                    _ => Compression.Unknown,
                };

                if (samples == 1 && (bits == 1 || bits == 8) && photometric != Photometric.PALETTE)
                {
                    image.BitsPerPixel = bits;
                    image.MinIsWhite = photometric == Photometric.MINISWHITE;
                    int stride = tiff.ScanlineSize();
                    image.Rows = new byte[image.Height][];
                    for (int row = 0; row < image.Height; row++)
                    {
                        image.Rows[row] = new byte[stride];
                        tiff.ReadScanline(image.Rows[row], row);
                    }
                }
                else
                {
                    // Every other layout is read as RGBA and kept as 24-bit RGB.
                    image.BitsPerPixel = 24;
                    var raster = new int[image.Width * image.Height];
                    if (!tiff.ReadRGBAImageOriented(image.Width, image.Height, raster, Orientation.TOPLEFT))
                        return null;
                    image.Rows = new byte[image.Height][];
                    for (int row = 0; row < image.Height; row++)
                    {
                        var bytes = new byte[image.Width * 3];
                        for (int x = 0; x < image.Width; x++)
                        {
                            int pixel = raster[row * image.Width + x];
                            bytes[x * 3] = (byte)Tiff.GetR(pixel);
                            bytes[x * 3 + 1] = (byte)Tiff.GetG(pixel);
                            bytes[x * 3 + 2] = (byte)Tiff.GetB(pixel);
                        }
                        image.Rows[row] = bytes;
                    }
                }

                if (crop.Width > 0 && crop.Height > 0)
                    image.Crop(Rectangle.Intersect(crop, new Rectangle(0, 0, image.Width, image.Height)));
                return image;
            }

            private void Crop(Rectangle area)
            {
                var rows = new byte[area.Height][];
                int stride = (area.Width * BitsPerPixel + 7) / 8;
                for (int row = 0; row < area.Height; row++)
                {
                    var source = Rows[area.Y + row];
                    var target = new byte[stride];
                    if (BitsPerPixel == 1)
                    {
                        for (int x = 0; x < area.Width; x++)
                        {
                            int from = area.X + x;
                            if ((source[from >> 3] & (0x80 >> (from & 7))) != 0)
                                target[x >> 3] |= (byte)(0x80 >> (x & 7));
                        }
                    }
                    else
                    {
                        int bytes_per_pixel = BitsPerPixel / 8;
                        Buffer.BlockCopy(source, area.X * bytes_per_pixel, target, 0, area.Width * bytes_per_pixel);
                    }
                    rows[row] = target;
                }
                Rows = rows;
                Width = area.Width;
                Height = area.Height;
            }

            public void Describe(ImageDescriptionNative* description)
            {
                description->width = Width;
                description->height = Height;
                description->bitsPerPixel = BitsPerPixel;
                description->format = (int)ImageXFormat.Tiff;
                description->compression = (int)Compression;
                description->colorSpace = (int)ColorSpace.Rgb;
                description->pages = Pages;
                description->horizontal = ResolutionX;
                description->vertical = ResolutionY;
                description->units = (int)GraphicsUnit.Inch;
                description->precision = 7;
            }

            /// <summary>
            /// A packed DIB: BITMAPINFOHEADER, the palette of a 1 or 8 bit image, and the rows bottom
            /// up, each padded to 4 bytes, 24-bit pixels as blue, green, red.
            /// </summary>
            public IntPtr ToDib()
            {
                const int HEADER_SIZE = 40;
                int colours = BitsPerPixel == 24 ? 0 : 1 << BitsPerPixel;
                int stride = (Width * BitsPerPixel + 31) / 32 * 4;
                int size = HEADER_SIZE + colours * 4 + stride * Height;
                var bytes = new byte[size];
                void Int(int offset, int value) => BitConverter.GetBytes(value).CopyTo(bytes, offset);
                Int(0, HEADER_SIZE);
                Int(4, Width);
                Int(8, Height);
                bytes[12] = 1;
                bytes[14] = (byte)BitsPerPixel;
                Int(20, stride * Height);
                Int(24, (int)Math.Round(ResolutionX / 0.0254));
                Int(28, (int)Math.Round(ResolutionY / 0.0254));
                Int(32, colours);
                for (int index = 0; index < colours; index++)
                {
                    // Grey levels; a 1-bit image that stores white as 0 gets its two entries swapped.
                    int level = BitsPerPixel == 1 ? (MinIsWhite ? 1 - index : index) * 255 : MinIsWhite ? 255 - index : index;
                    bytes[HEADER_SIZE + index * 4] = bytes[HEADER_SIZE + index * 4 + 1] = bytes[HEADER_SIZE + index * 4 + 2] = (byte)level;
                }
                int bits = HEADER_SIZE + colours * 4;
                for (int row = 0; row < Height; row++)
                {
                    int target = bits + (Height - 1 - row) * stride;
                    var source = Rows[row];
                    if (BitsPerPixel == 24)
                    {
                        for (int x = 0; x < Width; x++)
                        {
                            bytes[target + x * 3] = source[x * 3 + 2];
                            bytes[target + x * 3 + 1] = source[x * 3 + 1];
                            bytes[target + x * 3 + 2] = source[x * 3];
                        }
                    }
                    else
                    {
                        Buffer.BlockCopy(source, 0, bytes, target, Math.Min(source.Length, stride));
                    }
                }
                var dib = Marshal.AllocHGlobal(size);
                Marshal.Copy(bytes, 0, dib, size);
                return dib;
            }

            /// <summary>Writes the image as a TIFF page; with multi_page it is added to an existing file.</summary>
            public bool SaveTiff(string file_name, Compression compression, bool multi_page)
            {
                using var tiff = Tiff.Open(file_name, multi_page && File.Exists(file_name) ? "a" : "w");
                if (tiff == null)
                    return false;
                tiff.SetField(TiffTag.IMAGEWIDTH, Width);
                tiff.SetField(TiffTag.IMAGELENGTH, Height);
                tiff.SetField(TiffTag.BITSPERSAMPLE, BitsPerPixel == 24 ? 8 : BitsPerPixel);
                tiff.SetField(TiffTag.SAMPLESPERPIXEL, BitsPerPixel == 24 ? 3 : 1);
                tiff.SetField(TiffTag.PHOTOMETRIC, BitsPerPixel == 24 ? Photometric.RGB : MinIsWhite ? Photometric.MINISWHITE : Photometric.MINISBLACK);
                tiff.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
                tiff.SetField(TiffTag.ROWSPERSTRIP, Height);
                tiff.SetField(TiffTag.COMPRESSION, compression switch
                {
                    Compression.Group4 when BitsPerPixel == 1 => BitMiracle.LibTiff.Classic.Compression.CCITTFAX4,
                    Compression.Lzw => BitMiracle.LibTiff.Classic.Compression.LZW,
                    _ => BitMiracle.LibTiff.Classic.Compression.NONE,
                });
                if (ResolutionX > 0 && ResolutionY > 0)
                {
                    tiff.SetField(TiffTag.XRESOLUTION, ResolutionX);
                    tiff.SetField(TiffTag.YRESOLUTION, ResolutionY);
                    tiff.SetField(TiffTag.RESOLUTIONUNIT, ResUnit.INCH);
                }
                for (int row = 0; row < Height; row++)
                {
                    if (!tiff.WriteScanline(Rows[row], row))
                        return false;
                }
                return tiff.WriteDirectory();
            }
        }

        // Native layouts of the structures the managed face passes (a bool field is 4 bytes).

        [StructLayout(LayoutKind.Sequential)]
        private struct LoadOptionsNative
        {
            public int format, rotation, resizeWidth, resizeHeight, maintainAspectRatio, loadResizeAntiAlias;
            public int cropX, cropY, cropWidth, cropHeight;
            public int unicodeMode, preserveWangLayers, allLayers, annType;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct ImageDescriptionNative
        {
            public int width, height, bitsPerPixel, format, compression, colorSpace, pages;
            public double horizontal, vertical;
            public int units, precision;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct ResolutionNative
        {
            public double horizontal, vertical;
            public int units, precision;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct SaveOptionsNative
        {
            public int format;
            public int saveToBuffer;
            public IntPtr bufferHandle;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct SaveOptionsTiffNative
        {
            public int byteOrder, rowsPerStrip, compression, colorSpace, multiPage, useIfdOffset, ifdOffset;
        }
    }
}
