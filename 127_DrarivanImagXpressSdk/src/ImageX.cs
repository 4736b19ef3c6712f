/*
 * Wraps one native image buffer that the worker library creates inside an ImagXpress workspace,
 * and holds its id and pointer for the life of the object. Every constructor calls Initialize,
 * which creates the buffer and registers two native callbacks: one routes progress, status and
 * stream-read events, and one reports size changes that become GC memory pressure. Images can be
 * loaded from files, streams, byte arrays, Bitmaps, HBITMAPs and DIBs, and saved to files or
 * streams. Metadata edits sit in managed collections with dirty flags until SetWorkerTags, run
 * before each save, writes them into the native buffer. Dispose takes a type-wide lock, releases
 * managed state, then memory pressure, CAD state, delegates and the buffer.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace Drarivan.ImagXpressSdk;

public class ImageX : MarshalByRefObject, IDisposable
{
    /// <summary>
    /// Set in Dispose's finally block, so a second Dispose or a later finalizer run returns at
    /// once.
    /// </summary>
    private bool disposed;
    private ImagXpress _workspace;
    /// <summary>
    /// Becomes true only after a constructor's last step. The load helpers dispose on failure only
    /// when it is true, and the Page setter clears it for the duration of a reload.
    /// </summary>
    private bool imageXConstructedSuccessfully;
    /// <summary>
    /// Cached metadata collections; null means not yet read from the native buffer. Each getter
    /// fills its cache on first access, and ClearTags or SetWorkerTags set it back to null.
    /// </summary>
    private ImageXTagCollection _tags;
    private ImageXIptcCollection _iptcCol;
    private ImageCalsCollection _calsCol;
    private ImageModcaCollection _modcaCol;
    private LoadOptions _loadOptions;
    /// <summary>
    /// CheckPageNumber tests only the lower bound; MaximumPage appears only in the error message
    /// text.
    /// </summary>
    private const int MinimumPage = 0;
    private const int MaximumPage = int.MaxValue;
    /// <summary>
    /// Id and pointer both come from IX_CreateImageBuffer. ReleaseUnmanagedResources zeroes them,
    /// and zero is how later calls tell that nothing is left to release.
    /// </summary>
    internal int _imageId;
    /// <summary>
    /// Holds the byte count currently reported to the GC through AddMemoryPressure, so the same
    /// amount can be removed later.
    /// </summary>
    internal long _unmanagedMemorySize;
    private ImageXData _imageXData;
    /// <summary>
    /// Set when the matching collection is assigned through its setter; SetWorkerTags then deletes
    /// the native entries of that kind and re-adds them from the collection.
    /// </summary>
    private bool _dirtyTags;
    private bool _dirtyIptcDataSet;
    private bool _dirtyCalsTag;
    private bool _dirtyModcaTag;
    private bool _undoEnabled;
    /// <summary>
    /// True between a successful OpenCadFile and CadFileClose; ViewCadFile refuses to run without
    /// it.
    /// </summary>
    private bool _isCadFastOpen;
    // Held untyped so that an image can be created, loaded, saved and disposed where the Windows
    // Forms view class cannot be loaded; CurrentView gives it back as the view.
    private object _currentView;
    /// <summary>
    /// State for GetGraphics/ReleaseGraphics: the open Graphics, the bitmap it draws on, and the
    /// resolution captured when it was opened.
    /// </summary>
    private Graphics _currentGraphics;
    private Bitmap _currentGraphicsBitmap;
    private Resolution _currentGraphicsResolution;
    /// <summary>
    /// Bytes requested per Read in callback stream loads; callers may pick any value from 4096 to
    /// 1048576 inclusive.
    /// </summary>
    private const int DefaultStreamBufferSize = 65536;
    private const int MinimumStreamBufferSize = 4096;
    private const int MaximumStreamBufferSize = 1048576;
    /// <summary>
    /// Stream-load state written by HandleLoadCallbackEvent while native code is inside a callback
    /// load, and read back by LoadFromStream after the native call returns.
    /// </summary>
    private Stream _currentStream;
    private byte[] _streamBuffer;
    private Result _streamResult;
    private Exception _streamCaughtException;
    /// <summary>
    /// Delegates and weak handles for the two native callbacks; the delegate fields are what keep
    /// the callbacks alive.
    /// </summary>
    private ImageXEventsDelegate _eventsDelegate;
    private GCHandle _eventHandle;
    private ImageChangedDelegate _imageChangedDelegate;
    private GCHandle _imageChangedHandle;
    private string _fileName = string.Empty;
    private int _page = 1;
    internal IntPtr _imagePointer = IntPtr.Zero;
    /// <summary>
    /// Cached copy of the native auto-invalidate flag, refreshed on every get and set.
    /// </summary>
    private bool _autoInvalidate = true;

    /// <summary>
    /// Constructor.
    /// </summary>
    public ImageX(ImagXpress imagXpress)
    {
        Initialize(imagXpress);
        // Set only after Initialize returns, so failure paths inside loads know the object is
        // complete and may dispose it.
        imageXConstructedSuccessfully = true;
    }
    /// <summary>
    /// This method creates a new ImageX object with the specified color and bit depth.
    /// </summary>
    /// <param name="width">Image width in pixels.</param>
    /// <param name="height">Image height in pixels.</param>
    /// <param name="bitsPerPixel">Image bitdepth in bits per pixel.</param>
    /// <param name="backColor">Background color of image.</param>
    public ImageX(ImagXpress imagXpress, int width, int height, int bitsPerPixel, Color backColor)
    {
        Initialize(imagXpress);

        // The native call takes the background as an OLE color integer, not a Color.
        int intBackColor = ColorTranslator.ToOle(backColor);
        // This overload uses a fixed 100 by 100 per-inch resolution; the next constructor lets the
        // caller choose it.
        Resolution res = new(100, 100, GraphicsUnit.Inch, 7);
        Result result = WorkerImports.IX_CreateImage(_imagePointer, width, height, bitsPerPixel, intBackColor,
            ref res._data, false);
        if (result != Result.ErrorNone)
        {
            ErrorHandler.HandleError(this, result);
        }
        // Keeps this instance reachable until the native call above has returned, so the finalizer
        // cannot release the buffer while native code still uses it; later KeepAlive calls serve
        // the same purpose.
        System.GC.KeepAlive(this);
        imageXConstructedSuccessfully = true;
    }

    /// <summary>
    /// This method creates a new ImageX object with the specified image settings.
    /// </summary>
    /// <param name="width">Image width in pixel.</param>
    /// <param name="height">Image height in pixel.</param>
    /// <param name="bitsPerPixel">Image bitdepth in bits per pixel.</param>
    /// <param name="backColor">Background color of the image.</param>
    /// <param name="resolution">Resolution of the image.</param>
    /// <param name="virtualImage">Creates a virtual image that has no data.</param>
    public ImageX(ImagXpress imagXpress, int width, int height, int bitsPerPixel, Color backColor,
                  Resolution resolution, bool virtualImage)
    {
        Initialize(imagXpress);

        int intBackColor = ColorTranslator.ToOle(backColor);
        // virtualImage is passed straight through to the native create call along with the
        // caller's resolution data.
        Result result = WorkerImports.IX_CreateImage(_imagePointer, width, height, bitsPerPixel, intBackColor,
            ref resolution._data, virtualImage);
        if (result != Result.ErrorNone)
        {
            ErrorHandler.HandleError(this, result);
        }
        System.GC.KeepAlive(this);
        imageXConstructedSuccessfully = true;
    }

    /// <summary>
    /// Shared by the constructors and the static factories, so a null workspace gives an
    /// ArgumentNullException named imagXpress before any native call.
    /// </summary>
    private static void ValidateWorkspace(ImagXpress workspace)
    {
        if (workspace == null)
        {
            throw new ArgumentNullException("imagXpress", string.Format(CultureInfo.CurrentUICulture, "A valid ImagXpress component must be passed in."));
        }
    }

    /// <summary>
    /// Creates the native buffer and registers the callbacks. The type-wide lock puts creation and
    /// Dispose for all instances in one sequence.
    /// </summary>
    private void Initialize(ImagXpress workspace)
    {
        lock (typeof(ImageX))
        {
            ValidateWorkspace(workspace);
            _workspace = workspace;

            // Fills both _imageId and _imagePointer; the id is later freed with
            // IX_DeleteImageBuffer and the pointer with IX_DisposeImageBuffer.
            Result result = WorkerImports.IX_CreateImageBuffer(_workspace.Worker, out _imageId, out _imagePointer);
            if (result != Result.ErrorNone)
            {
                ErrorHandler.HandleError(this, result);
            }

            // ImageXData is built from the same id and pointer, and properties such as Width,
            // Resolution and BitsPerPixel read through it.
            _imageXData = new ImageXData(_imageId, _imagePointer);

            // With a zero pointer no callbacks are registered, and IsAttached stays false, so
            // release skips the pointer-based calls.
            if (_imagePointer != IntPtr.Zero)
            {
                // The delegate is stored in a field, which keeps it alive as long as this instance.
                // GetFunctionPointerForDelegate does not keep the delegate alive, and native code
                // may call back for as long as the buffer exists. The GCHandle is weak so that it
                // does not keep this instance reachable and the finalizer can still run.
                _eventsDelegate = OnImageXWorkerEvent;
                _eventHandle = GCHandle.Alloc(_eventsDelegate, GCHandleType.Weak);
                result = WorkerImports.IX_RegisterImageBufferEventDelegate(_imagePointer,
                    Marshal.GetFunctionPointerForDelegate(_eventsDelegate));
                if (result != Result.ErrorNone)
                {
                    ErrorHandler.HandleError(this, result);
                }

                // Same pattern as the event delegate: the field keeps the delegate alive and the
                // weak handle does not pin this instance.
                _imageChangedDelegate = OnImageChanged;
                _imageChangedHandle = GCHandle.Alloc(_imageChangedDelegate, GCHandleType.Weak);
                result = WorkerImports.IX_RegisterImageBufferChangedDelegate(_imagePointer,
                    Marshal.GetFunctionPointerForDelegate(_imageChangedDelegate));
                if (result != Result.ErrorNone)
                {
                    ErrorHandler.HandleError(this, result);
                }
            }
        }
        System.GC.KeepAlive(this);
    }

    #region Destructors & Destructor helpers

    /// <summary>
    /// The finalizer path releases only native resources; managed objects may already have been
    /// finalized themselves.
    /// </summary>
    ~ImageX()
    {
        Dispose(false);
    }

    public void Dispose()
    {
        // Finalization is suppressed before cleanup, so the finalizer does not run again once
        // cleanup has started.
        GC.SuppressFinalize(this);
        Dispose(true);
    }

    /// <summary>
    /// Idempotent: the disposed check and the finally that sets it sit inside the type-wide lock,
    /// so concurrent or repeated calls clean up at most once.
    /// </summary>
    private void Dispose(bool disposing)
    {
        lock (typeof(ImageX))
        {
            if (disposed)
            {
                return;
            }

            try
            {
                if (disposing)
                {
                    ReleaseManagedResources();
                }
                // Runs on both paths, so native memory and the buffer are freed even when only the
                // finalizer runs.
                ReleaseUnmanagedResources();

                // On the finalizer path the method returns before the GCHandles are freed; the
                // finally block still marks the object disposed.
                if (!disposing)
                {
                    return;
                }
                // The handles are freed only after ReleaseUnmanagedResources has unregistered the
                // native callbacks, so native code no longer holds the function pointers.
                if (_eventHandle.IsAllocated)
                {
                    _eventHandle.Free();
                }
                _eventsDelegate = null;
                if (_imageChangedHandle.IsAllocated)
                {
                    _imageChangedHandle.Free();
                }
                _imageChangedDelegate = null;
            }
            finally
            {
                disposed = true;
            }
        }
    }

    /// <summary>
    /// Drops every managed reference this instance holds. A Graphics left open by GetGraphics is
    /// disposed here without being written back to the image.
    /// </summary>
    private void ReleaseManagedResources()
    {
        if (_imageXData != null)
        {
            if (!_imageXData.IsDisposed)
            {
                _imageXData.Dispose();
            }
            _imageXData = null;
        }

        if (_currentGraphicsBitmap != null)
        {
            _currentGraphicsBitmap.Dispose();
            _currentGraphicsBitmap = null;
        }

        if (_currentGraphics != null)
        {
            _currentGraphics.Dispose();
            _currentGraphics = null;
        }

        // Stream and option references are cleared, so a disposed image keeps nothing the caller
        // passed in reachable.
        _currentGraphicsResolution = null;
        _currentStream = null;

        _currentView = null;
        _loadOptions = null;
        _streamBuffer = null;
        const string emptyString = "";
        _fileName = emptyString;

        // Unsaved metadata edits are thrown away, not written to the native buffer.
        ClearTags();

        // This has to be called last or else methods called by other classes to remove
        // their delegate might get AccessDeniedExceptions.
        EventHelper.RemoveAllEventHandlers(this);

        // We should not Dispose() Workspace because it may/should be managed outside
        // of this class.
        if (_workspace != null)
        {
            _workspace = null;
        }
    }

    private void ReleaseUnmanagedResources()
    {
        // The Destructor for an ImageX object can be called repeatedly during the shutdown of an app.
        // Let's only release these resources only if they exist.
        if (WorkerImports.IsWorkerDllLoaded())
        {
            // These calls need a live pointer: memory pressure is removed first, then any open CAD
            // file is closed, then callbacks are unregistered before the buffer itself is
            // disposed.
            if (IsAttached)
            {
                SetUnmanagedMemorySize(0);
                CadFileClose();
                WorkerImports.IX_ReleaseImageBufferDelegates(_imagePointer);
                WorkerImports.IX_DisposeImageBuffer(_imagePointer);
            }

            // The id is released separately, so a buffer whose pointer was never set still has its
            // id deleted.
            if (_imageId != 0)
            {
                WorkerImports.IX_DeleteImageBuffer(_imageId);
            }
        }

        // Zeroed even when the worker DLL is no longer loaded, so later calls see nothing to
        // release.
        _imagePointer = IntPtr.Zero;
        _imageId = 0;
    }
    #endregion

    /// <summary>
    /// True while the native pointer is set; ReleaseUnmanagedResources uses it to decide whether
    /// the pointer-based native calls are still needed.
    /// </summary>
    internal bool IsAttached
    {
        get
        {
            return _imagePointer != IntPtr.Zero;
        }
    }

    internal ImagXpress Workspace
    {
        get
        {
            return _workspace;
        }
    }
    #region Memory Management
    /// <summary>
    /// Native code reports the new image size and undo size in bytes, and their sum becomes the
    /// pressure reported to the GC.
    /// </summary>
    internal delegate void ImageChangedDelegate(long newImageSize, long newUndoImageSize);
    private void OnImageChanged(long newImageSize, long newUndoImageSize)
    {
        SetUnmanagedMemorySize(newImageSize + newUndoImageSize);
        System.GC.KeepAlive(this);
    }
    /// <summary>
    /// Removes the old amount, then adds the new one. Example: 0 to 4,000,000 adds 4,000,000;
    /// 4,000,000 to 6,000,000 removes 4,000,000 and adds 6,000,000; going to 0 removes 6,000,000
    /// and adds nothing. An equal value returns early.
    /// </summary>
    private void SetUnmanagedMemorySize(long newSize)
    {
        if (_unmanagedMemorySize == newSize)
        {
            return;
        }

        if (_unmanagedMemorySize != 0)
        {
            GC.RemoveMemoryPressure(_unmanagedMemorySize);
        }

        _unmanagedMemorySize = newSize;

        if (_unmanagedMemorySize == 0)
        {
            return;
        }

        GC.AddMemoryPressure(_unmanagedMemorySize);
    }
    #endregion

    #region Event Firing
    /// <summary>
    /// Native code passes EventData by reference; Id selects which member is valid.
    /// </summary>
    internal delegate void ImageXEventsDelegate(ref EventData eventData);
    /// <summary>
    /// Progress and status events go to the workspace, which is null once the object is disposed.
    /// Callback events go to the stream loader; any other id is ignored.
    /// </summary>
    private void OnImageXWorkerEvent(ref EventData eventData)
    {
        switch (eventData.Id)
        {
            case IxEventId.ProgressEvent:
                if (_workspace != null)
                {
                    _workspace.FireProgressEvent(this, eventData.progress);
                }
                break;
            case IxEventId.CBEvent:
                HandleLoadCallbackEvent(eventData.callback);
                break;
            case IxEventId.ImageStatusEvent:
                if (_workspace != null)
                {
                    _workspace.FireImageStatusEvent(this, eventData.imageStatus);
                }
                break;
        }
        System.GC.KeepAlive(this);
    }
    #endregion

    #region Streaming
    /// <summary>
    /// Serves native read requests during a callback stream load. Exceptions are stored, not
    /// thrown, because this runs inside a native callback. Any failure asks the native load to
    /// Cancel. A failing result is saved in _streamResult; later successful events leave it alone,
    /// and LoadFromStream reports it after the load returns.
    /// </summary>
    internal void HandleLoadCallbackEvent(CallbackEventInfo callbackEventInfo)
    {
        Result loadResult = Result.ErrorNone;
        bool dontUpdateResult = false;
        try
        {
            // No current stream means no load is under way, so the load is cancelled with
            // ErrorNoImage.
            if (_currentStream == null)
            {
                loadResult = Result.ErrorNoImage;
                dontUpdateResult = true;
                return;
            }

            switch (callbackEventInfo.id)
            {
                case CallbackEventId.Open:
                    {
                        if (!_currentStream.CanRead)
                        {
                            dontUpdateResult = true;
                            loadResult = Result.ErrorFileRead;
                        }
                    }
                    break;
                case CallbackEventId.Read:
                    {
                        // Reads up to the full buffer length, as set by
                        // numberOfBytesToRequestAtEachRead, and hands the bytes read, possibly
                        // zero, to native code.
                        int readCount = _currentStream.Read(_streamBuffer, 0, _streamBuffer.Length);
                        loadResult = WorkerImports.IX_WriteCallbackData(_imagePointer, _streamBuffer, readCount);
                        // Zero bytes from a still-readable stream is passed on as end of data; the
                        // load is cancelled only when the stream can no longer be read.
                        if (readCount <= 0 && !_currentStream.CanRead)
                        {
                            dontUpdateResult = true;
                            loadResult = Result.ErrorFileRead;
                        }
                    }
                    break;
                case CallbackEventId.Close:
                    {
                        // Dropping the stream here makes any later callback in the same load fail
                        // with ErrorNoImage.
                        _currentStream = null;
                    }
                    break;
            }
        }
        catch (Exception ex)
        {
            dontUpdateResult = true;
            _streamCaughtException = ex;
        }
        finally
        {
            if (dontUpdateResult)
            {
                Cancel();
            }
            // Only failures are recorded, so a success from a later event does not overwrite an
            // earlier error.
            if (loadResult != Result.ErrorNone)
            {
                _streamResult = loadResult;
            }
        }
    }
    #endregion

    internal ImageXView CurrentView
    {
        get
        {
            return (ImageXView)_currentView;
        }
        set
        {
            _currentView = value;
        }
    }
    #region Colors
    /// <summary>
    /// Starts from a default palette sized for the bit depth, then reads native entries from index
    /// 0 until Math.Min(native count, palette size) is reached or a call fails. Example: an 8bpp
    /// image whose native palette has 16 entries fills indexes 0 to 15 and keeps the rest of the
    /// 256 defaults.
    /// </summary>
    public ColorPalette Palette
    {
        get
        {
            Color color = Color.Empty;
            int intColor = 0;
            ColorPalette palette = CreateColorPalette(ImageXData.BitsPerPixel);
            {
                int numberPaletteEntries = 0;
                Result result = WorkerImports.IX_GetNumberPaletteEntries(_imagePointer, out numberPaletteEntries);
                if (result == Result.ErrorNone)
                {
                    // With no native entries the default palette is returned unchanged.
                    if (numberPaletteEntries > 0)
                    {
                        int numberPaletteEntriesToFetch = Math.Min(numberPaletteEntries,
                            palette.Entries.Length);
                        bool exitLoop = false;
                        int paletteIndex = 0;
                        while (!exitLoop)
                        {
                            result = WorkerImports.IX_GetPaletteColor(_imagePointer, paletteIndex, out intColor);
                            // Native palette colors are Win32 COLORREF values, so FromWin32 is the
                            // matching conversion.
                            color = ColorTranslator.FromWin32(intColor);
                            palette.Entries[paletteIndex] = color;
                            paletteIndex++;
                            exitLoop = result != Result.ErrorNone || paletteIndex >= numberPaletteEntriesToFetch;
                        }
                        if (result != Result.ErrorNone)
                        {
                            ErrorHandler.HandleError(this, result);
                        }
                    }
                }
                else
                {
                    ErrorHandler.HandleError(this, result);
                }
            }
            System.GC.KeepAlive(this);
            return palette;
        }
        // A null value is ignored. Otherwise the given entries are written to native indexes 0 up
        // to Math.Min(native count, given length), stopping early if a call fails, and the buffer
        // is invalidated once after all entries are written.
        set
        {
            ColorPalette palette = value;
            if (palette != null)
            {
                int numberPaletteEntries = 0;
                Result result = WorkerImports.IX_GetNumberPaletteEntries(_imagePointer, out numberPaletteEntries);
                if (result == Result.ErrorNone)
                {
                    if (numberPaletteEntries > 0)
                    {
                        Color color = Color.Empty;

                        int paletteIndex = 0;
                        {
                            int numberPaletteEntriesToFetch;
                            bool exitLoop = false;
                            while (!exitLoop)
                            {
                                numberPaletteEntriesToFetch = Math.Min(numberPaletteEntries, palette.Entries.Length);
                                {
                                    // ToWin32 mirrors the FromWin32 conversion used by the getter.
                                    int win32Color = ColorTranslator.ToWin32(palette.Entries[paletteIndex]);
                                    result = WorkerImports.IX_SetPaletteColor(_imagePointer, paletteIndex, win32Color);
                                    paletteIndex++;
                                }
                                exitLoop = result != Result.ErrorNone || paletteIndex >= numberPaletteEntriesToFetch;
                            }
                        }
                        if (result != Result.ErrorNone)
                        {
                            ErrorHandler.HandleError(this, result);
                        }

                        WorkerImports.IX_InvalidateImageBuffer(_imagePointer);
                    }
                }
                else
                {
                    ErrorHandler.HandleError(this, result);
                }
            }
            System.GC.KeepAlive(this);
        }
    }
    /// <summary>
    /// Only 1, 4 and 8 bits per pixel give indexed formats; every other value, including 16, 24 and
    /// 32, falls back to the 24bpp RGB palette.
    /// </summary>
    public static ColorPalette CreateColorPalette(int bitsPerPixel)
    {
        PixelFormat format;
        switch (bitsPerPixel)
        {
            case 1:
                format = PixelFormat.Format1bppIndexed;
                break;
            case 4:
                format = PixelFormat.Format4bppIndexed;
                break;
            case 8:
                format = PixelFormat.Format8bppIndexed;
                break;
            default:
                format = PixelFormat.Format24bppRgb;
                break;
        }
        return CreateColorPalette(format);
    }
    /// <summary>
    /// ColorPalette has no public constructor, so a 1x1 bitmap of the format is created only to
    /// obtain its palette and then disposed.
    /// </summary>
    public static ColorPalette CreateColorPalette(PixelFormat pixelFormat)
    {
        Bitmap bitmap = new(1, 1, pixelFormat);
        ColorPalette result = bitmap.Palette;
        bitmap.Dispose();
        return result;
    }
    #endregion

    /// <summary>
    /// Discards the cached collections and their dirty flags without writing anything to the native
    /// buffer; only the tag collection is also disposed.
    /// </summary>
    private void ClearTags()
    {
        if (_tags != null)
        {
            _tags.Clear();
            _tags.Dispose();
            _tags = null;
            _dirtyTags = false;
        }
        if (_iptcCol != null)
        {
            _iptcCol.Clear();
            _iptcCol = null;
            _dirtyIptcDataSet = false;
        }
        if (_calsCol != null)
        {
            _calsCol.Clear();
            _calsCol = null;
            _dirtyCalsTag = false;
        }
        if (_modcaCol != null)
        {
            _modcaCol.Clear();
            _modcaCol = null;
            _dirtyModcaTag = false;
        }
    }

    #region Load Image from File
    /// <summary>
    /// Loads page 0 with no load options.
    /// </summary>
    public static ImageX FromFile(ImagXpress imagXpress, string filename)
    {
        return FromFile(imagXpress, filename, 0);
    }
    public static ImageX FromFile(ImagXpress imagXpress, string filename, int pageNumber)
    {
        ImageX imageX = new(imagXpress);
        imageX.LoadFile(filename, pageNumber);
        return imageX;
    }
    /// <summary>
    /// Resets metadata, then records the file name and page so the Page setter can reload. Clearing
    /// _loadOptions makes that reload use this overload again. On failure a fully built image is
    /// disposed before the error is reported.
    /// </summary>
    private void LoadFile(string filename, int pageNumber)
    {
        ClearTags();
        _fileName = filename;
        _page = pageNumber;
        _loadOptions = null;
        Result result = WorkerImports.IX_LoadFile(_imagePointer, filename, pageNumber);
        if (result != Result.ErrorNone)
        {
            if (imageXConstructedSuccessfully)
            {
                Dispose();
            }
            ErrorHandler.HandleError(this, result);
        }
        System.GC.KeepAlive(this);
    }
    public static ImageX FromFile(ImagXpress imagXpress, string filename, LoadOptions loadOptions)
    {
        return FromFile(imagXpress, filename, 0, loadOptions);
    }
    public static ImageX FromFile(ImagXpress imagXpress, string filename, int pageNumber,
                                  LoadOptions loadOptions)
    {
        ImageX imageX = new(imagXpress);
        imageX.LoadFile(filename, pageNumber, loadOptions);
        return imageX;
    }
    /// <summary>
    /// Options are stored, then updated and validated before their structures are passed by
    /// reference to the native load.
    /// </summary>
    private void LoadFile(string filename, int pageNumber, LoadOptions loadOptions)
    {
        ClearTags();
        _fileName = filename;
        _page = pageNumber;
        _loadOptions = loadOptions;
        _loadOptions.Update();
        _loadOptions.Validate();
        // Inside this class LoadOptions in the last three arguments names this instance's
        // property, which returns the loadOptions just stored, so every structure comes from the
        // same options object.
        var result = WorkerImports.IX_LoadFileWithOptions(
            _imagePointer,
            filename,
            pageNumber,
            ref loadOptions.Internet._data,
            ref loadOptions._data,
            ref loadOptions.Jpeg._data,
            ref loadOptions.Metafile._data,
            ref loadOptions.Pdf._data,
            ref loadOptions.Pic._data,
            ref loadOptions.Raw._data,
            ref loadOptions.Tiff._data,
            ref loadOptions.Jbig2._data,
            ref LoadOptions.Cad._data,
            ref LoadOptions.JpegXR._data,
            ref LoadOptions.CameraRaw._data);

        if (result != Result.ErrorNone)
        {
            if (imageXConstructedSuccessfully)
            {
                Dispose();
            }
            ErrorHandler.HandleError(this, result);
        }
        // The CAD data handle is closed once the native load has returned.
        LoadOptions.Cad.CloseCadDataHandle();
        System.GC.KeepAlive(this);
    }
    #endregion

    /// <summary>
    /// Rejects negative pages after disposing a fully built instance; page 0 and above pass.
    /// </summary>
    internal void CheckPageNumber(int pageNumber)
    {
        if (pageNumber < MinimumPage)
        {
            if (imageXConstructedSuccessfully)
            {
                Dispose();
            }
            string range = string.Format(CultureInfo.CurrentUICulture, "Valid range is from {0} to {1}, inclusive.", MinimumPage, MaximumPage);
            throw new ArgumentOutOfRangeException("pageNumber", pageNumber, range);
        }
    }

    #region Load Image From Stream
    /// <summary>
    /// Defaults: page 0 and a 65536-byte read size.
    /// </summary>
    public static ImageX FromStream(ImagXpress imagXpress, Stream stream)
    {
        return FromStream(imagXpress, stream, 0);
    }
    public static ImageX FromStream(ImagXpress imagXpress, Stream stream, int pageNumber)
    {
        return FromStream(imagXpress, stream, pageNumber, DefaultStreamBufferSize);
    }
    public static ImageX FromStream(ImagXpress imagXpress, Stream stream, int pageNumber,
                                    int numberOfBytesToRequestAtEachRead)
    {
        ValidateWorkspace(imagXpress);

        ImageX imageX = new(imagXpress);
        imageX.LoadFromStream(stream, pageNumber, numberOfBytesToRequestAtEachRead, null, false);
        return imageX;
    }
    public static ImageX FromStream(ImagXpress imagXpress, Stream stream, LoadOptions loadOptions)
    {
        return FromStream(imagXpress, stream, 0, loadOptions);
    }
    public static ImageX FromStream(ImagXpress imagXpress, Stream stream, int pageNumber,
                                    LoadOptions loadOptions)
    {
        return FromStream(imagXpress, stream, pageNumber, DefaultStreamBufferSize, loadOptions);
    }
    public static ImageX FromStream(ImagXpress imagXpress, Stream stream, int pageNumber,
                                    int numberOfBytesToRequestAtEachRead, LoadOptions loadOptions)
    {
        ValidateWorkspace(imagXpress);

        ImageX imageX = new(imagXpress);
        imageX.LoadFromStream(stream, pageNumber, numberOfBytesToRequestAtEachRead, loadOptions, true);
        return imageX;
    }
    /// <summary>
    /// Checks stream, readability, page, read size and options in that order, disposing a fully
    /// built instance before each throw. Example: a read size of 1000 fails the 4096 to 1048576
    /// range and throws; 4096 passes.
    /// </summary>
    internal void LoadFromStream(Stream stream, int pageNumber, int numberOfBytesToRequestEachRead,
                               LoadOptions loadOptions, bool bCheckLoadOptions)
    {
        if (stream == null)
        {
            if (imageXConstructedSuccessfully)
            {
                Dispose();
            }
            throw new ArgumentNullException("stream");
        }
        if (!stream.CanRead)
        {
            if (imageXConstructedSuccessfully)
            {
                Dispose();
            }
            throw new IOException(String.Format(CultureInfo.CurrentUICulture, "The stream is not able to be read."));
        }
        CheckPageNumber(pageNumber);
        if (numberOfBytesToRequestEachRead < MinimumStreamBufferSize ||
            numberOfBytesToRequestEachRead > MaximumStreamBufferSize)
        {
            if (imageXConstructedSuccessfully)
            {
                Dispose();
            }
            string range = string.Format(CultureInfo.CurrentUICulture, "Valid range is from {0} to {1}, inclusive.", MinimumStreamBufferSize, MaximumStreamBufferSize);
            throw new ArgumentOutOfRangeException("numberOfBytesToRequestAtEachRead",
                numberOfBytesToRequestEachRead, range);
        }
        // Set by the options overloads, so passing null there is an argument error while the plain
        // overloads pass null on purpose.
        if (bCheckLoadOptions && loadOptions == null)
        {
            if (imageXConstructedSuccessfully)
            {
                Dispose();
            }
            throw new ArgumentNullException("loadOptions");
        }

        // Both result fields are reset before the load because the callbacks only write to them on
        // failure.
        ClearTags();
        _currentStream = stream;
        _page = pageNumber;

        _streamCaughtException = null;
        _streamResult = Result.ErrorNone;

        bool isCallbackMethodNeeded = true;
        int bytesCountInMemoryStream = 0;
        // For a MemoryStream, the backing array is handed to native code directly with Length as
        // the byte count, which skips the callback path. GetBuffer throws when the buffer is not
        // publicly visible; the empty catch then falls back to callbacks.
        if (stream is MemoryStream)
        {
            try
            {
                MemoryStream memoryStream = (MemoryStream)stream;
                _streamBuffer = memoryStream.GetBuffer();
                bytesCountInMemoryStream = (int)memoryStream.Length;
                isCallbackMethodNeeded = false;
            }
            catch (Exception)
            {
            }
        }

        Result result;
        // Callback path: the native load raises Open, Read and Close events, and
        // HandleLoadCallbackEvent fills this buffer from the stream for each Read.
        if (isCallbackMethodNeeded)
        {
            _streamBuffer = new byte[numberOfBytesToRequestEachRead];
            if (loadOptions == null)
            {
                result = WorkerImports.IX_LoadFromCallback(_imagePointer, pageNumber);
            }
            else
            {
                _loadOptions = loadOptions;
                _loadOptions.Update();
                _loadOptions.Validate();
                result = WorkerImports.IX_LoadFromCallbackWithOptions(_imagePointer, pageNumber,
                    ref _loadOptions._data, ref _loadOptions.Jpeg._data, ref _loadOptions.Metafile._data,
                    ref _loadOptions.Pdf._data, ref _loadOptions.Pic._data, ref _loadOptions.Raw._data,
                    ref _loadOptions.Tiff._data, ref _loadOptions.Jbig2._data, ref _loadOptions.Cad._data,
                    ref _loadOptions.JpegXR._data, ref _loadOptions.CameraRaw._data);
            }
        }
        else
        {
            if (loadOptions == null)
            {
                result = WorkerImports.IX_LoadBuffer(_imagePointer, _streamBuffer, bytesCountInMemoryStream,
                    pageNumber);
            }
            else
            {
                _loadOptions = loadOptions;
                _loadOptions.Update();
                _loadOptions.Validate();
                result = WorkerImports.IX_LoadBufferWithOptions(_imagePointer, _streamBuffer,
                    bytesCountInMemoryStream, pageNumber,
                    ref _loadOptions._data, ref _loadOptions.Jpeg._data, ref _loadOptions.Metafile._data,
                    ref _loadOptions.Pdf._data, ref _loadOptions.Pic._data, ref _loadOptions.Raw._data,
                    ref _loadOptions.Tiff._data, ref _loadOptions.Jbig2._data, ref _loadOptions.Cad._data,
                    ref _loadOptions.JpegXR._data, ref _loadOptions.CameraRaw._data);
            }
        }
        // Cleared after the native call, so neither the options nor a MemoryStream's array stay
        // referenced.
        _loadOptions = null;
        _streamBuffer = null;

        // A stream exception from a callback takes precedence, then a failure recorded by a
        // callback, and only then the native call's own result.
        if (_streamCaughtException != null)
        {
            throw _streamCaughtException;
        }
        if (_streamResult != Result.ErrorNone)
        {
            ErrorHandler.HandleError(this, _streamResult);
        }
        if (result != Result.ErrorNone)
        {
            if (imageXConstructedSuccessfully)
            {
                Dispose();
            }
            ErrorHandler.HandleError(this, result);
        }
        System.GC.KeepAlive(this);
    }
    #endregion

    #region Load From Byte Array
    public static ImageX FromByteArray(ImagXpress imagXpress, byte[] buffer)
    {
        return FromByteArray(imagXpress, buffer, 0);
    }
    public static ImageX FromByteArray(ImagXpress imagXpress, byte[] buffer, int pageNumber)
    {
        ValidateWorkspace(imagXpress);

        ImageX imageX = new(imagXpress);
        imageX.LoadFromBuffer(buffer, pageNumber, null, false);
        return imageX;
    }
    public static ImageX FromByteArray(ImagXpress imagXpress, byte[] buffer, LoadOptions loadOptions)
    {
        return FromByteArray(imagXpress, buffer, 0, loadOptions);
    }
    public static ImageX FromByteArray(ImagXpress imagXpress, byte[] buffer, int pageNumber,
                                       LoadOptions loadOptions)
    {
        ValidateWorkspace(imagXpress);

        ImageX imageX = new(imagXpress);
        imageX.LoadFromBuffer(buffer, pageNumber, loadOptions, true);
        return imageX;
    }
    /// <summary>
    /// Loads the whole array, using buffer.Length as the byte count; no callbacks are involved.
    /// </summary>
    private void LoadFromBuffer(byte[] buffer, int pageNumber, LoadOptions loadOptions, bool bCheckLoadOptions)
    {
        if (buffer == null)
        {
            if (imageXConstructedSuccessfully)
            {
                Dispose();
            }
            throw new ArgumentNullException("buffer");
        }
        CheckPageNumber(pageNumber);
        if (bCheckLoadOptions && loadOptions == null)
        {
            if (imageXConstructedSuccessfully)
            {
                Dispose();
            }
            throw new ArgumentNullException("loadOptions");
        }

        ClearTags();
        _page = pageNumber;

        if (loadOptions == null)
        {
            Result result = WorkerImports.IX_LoadBuffer(_imagePointer, buffer, buffer.Length, pageNumber);
            if (result != Result.ErrorNone)
            {
                if (imageXConstructedSuccessfully)
                {
                    Dispose();
                }
                ErrorHandler.HandleError(this, result);
            }
        }
        else
        {
            _loadOptions = loadOptions;
            _loadOptions.Update();
            _loadOptions.Validate();
            Result result = WorkerImports.IX_LoadBufferWithOptions(_imagePointer, buffer, buffer.Length, pageNumber,
                ref loadOptions._data, ref loadOptions.Jpeg._data, ref loadOptions.Metafile._data,
                ref loadOptions.Pdf._data, ref loadOptions.Pic._data, ref loadOptions.Raw._data,
                ref loadOptions.Tiff._data, ref loadOptions.Jbig2._data, ref loadOptions.Cad._data,
                ref loadOptions.JpegXR._data, ref loadOptions.CameraRaw._data);
            if (result != Result.ErrorNone)
            {
                if (imageXConstructedSuccessfully)
                {
                    Dispose();
                }
                ErrorHandler.HandleError(this, result);
            }

        }
        System.GC.KeepAlive(this);
    }
    #endregion

    #region Stream & Array Helpers
    /// <summary>
    /// Reads the stream from its current position to its end into a fresh array, keeping index +
    /// count equal to buffer.Length. Example: a first read of 64000 grows the array to 128000 with
    /// index 64000; a read of 10000 leaves count 54000 and index 74000; a read of 0 ends the loop
    /// and trims to 74000.
    /// </summary>
    private static void ReadStream(Stream stream, ref byte[] buffer)
    {
        int index = 0;

        // The BufferSize count
        const int bufferSize = 64000;
        int count = bufferSize;

        buffer = new byte[bufferSize];

        int bytesReturned;
        while ((bytesReturned = stream.Read(buffer, index, count)) != 0)
        {
            // Growth happens only when a read fills all the space that remains.
            if (bytesReturned == count)
            {
                count = bufferSize;
                buffer = (byte[])Redim(buffer, buffer.Length + count);
            }
            else
            {
                count -= bytesReturned;
            }
            index += bytesReturned;
        }
        buffer = (byte[])Redim(buffer, index);
    }
    /// <summary>
    /// Creates an array of the same element type and copies Math.Min(old, new) elements, so it can
    /// both truncate and extend; extended slots keep their default values.
    /// </summary>
    internal static Array Redim(Array origArray, int desiredSize)
    {
        Array newArray = Array.CreateInstance(origArray.GetType().GetElementType(), desiredSize);
        Array.Copy(origArray, 0, newArray, 0, Math.Min(origArray.Length, desiredSize));
        return newArray;
    }
    #endregion

    #region Conversion To/From
    /// <summary>
    /// Pixels of 24bpp, 1/4/8bpp indexed and 32bpp ARGB bitmaps are copied directly through
    /// LockBits. Any other format goes through a GDI HBITMAP. Either way the bitmap's DPI is then
    /// set as an inch resolution.
    /// </summary>
    public static ImageX FromBitmap(ImagXpress imagXpress, Bitmap bitmap)
    {

        int bitsPerPixel = 24;
        bool needsPalette = false;
        bool doFound;
        switch (bitmap.PixelFormat)
        {
            case PixelFormat.Format24bppRgb:
                bitsPerPixel = 24;
                needsPalette = false;
                doFound = true;
                break;
            case PixelFormat.Format1bppIndexed:
                bitsPerPixel = 1;
                needsPalette = true;
                doFound = true;
                break;
            case PixelFormat.Format4bppIndexed:
                bitsPerPixel = 4;
                needsPalette = true;
                doFound = true;
                break;
            case PixelFormat.Format8bppIndexed:
                bitsPerPixel = 8;
                needsPalette = true;
                doFound = true;
                break;
            case PixelFormat.Format32bppArgb:
                bitsPerPixel = 32;
                needsPalette = false;
                doFound = true;
                break;
            default:
                doFound = false;
                // do not create new ImageX object, will take HBitmap version.
                break;
        }
        if (doFound)
        {
            ImageX imageX = new(imagXpress);
            int numPaletteEntries = 0;
            int[] piColors;
            if (needsPalette)
            {
                numPaletteEntries = bitmap.Palette.Entries.Length;
                piColors = new int[numPaletteEntries];
                for (int pc = 0; pc < numPaletteEntries; pc++)
                {
                    // Palette entries are sent as ARGB integers; non-indexed formats send a
                    // one-element placeholder array with an entry count of 0.
                    piColors[pc] = bitmap.Palette.Entries[pc].ToArgb();
                }
            }
            else
            {
                piColors = new int[1];
            }
            Rectangle lockRect = new(0, 0, bitmap.Width, bitmap.Height);
            // The pixels are locked read-only and unlocked as soon as the native load returns, so
            // the native call must finish reading Scan0 before then.
            BitmapData bitmapData = bitmap.LockBits(lockRect, ImageLockMode.ReadOnly, bitmap.PixelFormat);
            Result result = WorkerImports.IX_LoadBitmap(imageX._imagePointer, bitmapData.Scan0,
                bitmapData.Height, bitmapData.Width, bitmapData.Stride,
                bitsPerPixel, piColors, numPaletteEntries);
            bitmap.UnlockBits(bitmapData);
            if (result != Result.ErrorNone)
            {
                if (imageX.imageXConstructedSuccessfully)
                {
                    imageX.Dispose();
                }
                // The error is reported against the type because the instance may already have
                // been disposed.
                ErrorHandler.HandleError(typeof(ImageX), result);
            }
            imageX.Resolution.Units = GraphicsUnit.Inch;
            imageX.Resolution.Dimensions = new SizeF(bitmap.HorizontalResolution, bitmap.VerticalResolution);
            return imageX;
        }
        else
        {
            // GetHbitmap creates a GDI bitmap that the caller must free; it is released with
            // DisposeHbitmap once the load has returned.
            IntPtr HBitmap = bitmap.GetHbitmap();
            ImageX imageX = FromHbitmap(imagXpress, HBitmap, IntPtr.Zero);
            DisposeHbitmap(HBitmap);
            imageX.Resolution.Units = GraphicsUnit.Inch;
            imageX.Resolution.Dimensions = new SizeF(bitmap.HorizontalResolution, bitmap.VerticalResolution);
            return imageX;
        }
    }
    public static ImageX FromHbitmap(ImagXpress imagXpress, IntPtr Hbitmap)
    {
        return FromHbitmap(imagXpress, Hbitmap, IntPtr.Zero);
    }

    /// <summary>
    /// Converts contents of an HBitmap into an ImageX object.  Used to exchange data between ImageX, GDI+, and .Net
    /// Framework.
    /// </summary>
    /// <param name="Hbitmap">Pointer to the HBitmap memory allocation that contains the image bits.</param>
    /// <param name="Hpalette">Pointer to an allocated palette handle (use “0” to disregard).</param>
    public static ImageX FromHbitmap(ImagXpress imagXpress, IntPtr Hbitmap, IntPtr Hpalette)
    {
        ImageX imageX = new(imagXpress);
        // Hpalette is passed through as given; the one-argument overload passes IntPtr.Zero.
        Result result = WorkerImports.IX_LoadHBitmap(imageX._imagePointer, Hbitmap, Hpalette);
        if (result != Result.ErrorNone)
        {
            if (imageX.imageXConstructedSuccessfully)
            {
                imageX.Dispose();
            }
            ErrorHandler.HandleError(typeof(ImageX), result); ;
        }
        return imageX;
    }
    public static ImageX FromHdib(ImagXpress imagXpress, IntPtr hdib)
    {
        return FromHdib(imagXpress: imagXpress, hdib: hdib, ownDib: false);
    }
    public static ImageX FromHdib(ImagXpress imagXpress, IntPtr hdib, bool ownDib)
    {
        ImageX imageX = new(imagXpress);
        // ownDib picks between CopyOwnHdib and NoCopyNoOwnHdib; the enum value is passed to the
        // native loader as an int.
        HdibMethods.HdibMethods.ExpectedPrivateFromHdibMethods tool = ownDib switch
        {
            true => HdibMethods.HdibMethods.ExpectedPrivateFromHdibMethods.CopyOwnHdib,
            false => HdibMethods.HdibMethods.ExpectedPrivateFromHdibMethods.NoCopyNoOwnHdib
        };
        Result result = WorkerImports.IX_LoadHDib(imageX._imagePointer, hdib, (int)tool);
        if (result != Result.ErrorNone)
        {
            if (imageX.imageXConstructedSuccessfully)
            {
                imageX.Dispose();
            }
            ErrorHandler.HandleError(typeof(ImageX), result); ;
        }
        return imageX;
    }

    /// <summary>
    /// Same native load as the public FromHdib, but into this existing buffer and with the caller
    /// choosing the method.
    /// </summary>
    private void FromHdib(IntPtr hdib, HdibMethods.HdibMethods.ExpectedPrivateFromHdibMethods method)
    {
        Result result = WorkerImports.IX_LoadHDib(_imagePointer, hdib, (int)method);
        if (result != Result.ErrorNone)
        {
            ErrorHandler.HandleError(typeof(ImageX), result);
        }
    }

    /// <summary>
    /// Creates a new image in the same workspace and copies the native contents into it. It then
    /// copies file name, page and a reference to the same LoadOptions object, and re-adds each JPEG
    /// comment. On a failed copy the new image is disposed before the error is reported.
    /// </summary>
    public ImageX Copy()
    {
        ImageX ix = new(_workspace);
        Result rc = WorkerImports.IX_CopyImage(ix._imagePointer, this._imagePointer);
        if (rc != Result.ErrorNone)
        {
            ix.Dispose();
            ix = null;
            ErrorHandler.HandleError(this, rc);
        }
        ix._fileName = Filename;
        ix._page = Page;
        ix._loadOptions = LoadOptions;
        // Comments are numbered from 1 to JpegCommentCount; that count is 0 when it cannot be
        // read, and then the loop does not run.
        for (int i = 1; i <= JpegCommentCount; i++)
        {
            ix.AddJpegComment(i, ReturnJpegComment(i));
        }
        System.GC.KeepAlive(this);
        return ix;
    }
    public static ImageXData QueryFile(ImagXpress imagXpress, string filename)
    {
        return QueryFile(imagXpress, filename, 0);
    }
    /// <summary>
    /// Reads image information into a new ImageXData through the workspace, with default load
    /// options, without creating an ImageX; UpdateFromQuery then fills the data object from the
    /// native result.
    /// </summary>
    public static ImageXData QueryFile(ImagXpress imagXpress, string filename, int pageNumber)
    {
        LoadOptions loadOptions = new();
        ValidateWorkspace(imagXpress);
        ImageXData imageXData = new();
        Result result = WorkerImports.IX_QueryFile(imagXpress.Worker, filename, pageNumber, ref imageXData._data,
            ref loadOptions._data, ref imageXData._handle);
        if (result != Result.ErrorNone)
        {
            ErrorHandler.HandleError(typeof(ImageX), result);
        }
        imageXData.UpdateFromQuery();
        return imageXData;
    }
    /// <summary>
    /// Same as the overload above but with caller-supplied load options.
    /// </summary>
    public static ImageXData QueryFile(ImagXpress imagXpress, string filename, int pageNumber, LoadOptions loadOptions)
    {
        ValidateWorkspace(imagXpress);
        ImageXData imageXData = new();
        Result result = WorkerImports.IX_QueryFile(imagXpress.Worker, filename, pageNumber, ref imageXData._data,
            ref loadOptions._data, ref imageXData._handle);
        if (result != Result.ErrorNone)
        {
            ErrorHandler.HandleError(typeof(ImageX), result);
        }
        imageXData.UpdateFromQuery();
        return imageXData;
    }
    public static ImageXData QueryFromStream(ImagXpress imagXpress, Stream stream, int pageNumber)
    {
        LoadOptions loadOptions = new();
        return QueryFromStream(imagXpress, stream, pageNumber, loadOptions);
    }
    /// <summary>
    /// The whole stream, from its current position on, is read into memory by ReadStream before the
    /// native query.
    /// </summary>
    public static ImageXData QueryFromStream(ImagXpress imagXpress, Stream stream, int pageNumber,
                                             LoadOptions loadOptions)
    {
        byte[] buffer = null;
        ValidateWorkspace(imagXpress);
        ImageXData imageXData = new();
        ReadStream(stream, ref buffer);
        Result result = WorkerImports.IX_QueryBufferPtr(imagXpress.Worker, buffer, buffer.Length, pageNumber,
            ref imageXData._data, ref loadOptions._data, ref imageXData._handle);
        if (result != Result.ErrorNone)
        {
            ErrorHandler.HandleError(typeof(ImageX), result);
        }
        imageXData.UpdateFromQuery();
        return imageXData;
    }
    /// <summary>
    /// Queries an in-memory copy of the data, using buffer.Length as the byte count.
    /// </summary>
    public static ImageXData QueryBuffer(ImagXpress imagXpress, byte[] buffer, int pageNumber, LoadOptions loadOptions)
    {
        ValidateWorkspace(imagXpress);
        ImageXData imageXData = new();
        Result result = WorkerImports.IX_QueryBufferPtr(imagXpress.Worker, buffer, buffer.Length, pageNumber,
            ref imageXData._data, ref loadOptions._data, ref imageXData._handle);
        if (result != Result.ErrorNone)
        {
            ErrorHandler.HandleError(typeof(ImageX), result);
        }
        imageXData.UpdateFromQuery();
        return imageXData;
    }
    public static ImageXData QueryBuffer(ImagXpress imagXpress, byte[] buffer, int pageNumber)
    {
        LoadOptions loadOptions = new();
        return QueryBuffer(imagXpress, buffer, pageNumber, loadOptions);
    }
    /// <summary>
    /// release selects CopyConvertedDibOwnNewDib or NoCopyConvertedDibOwnNewDib; the handle
    /// returned goes to the caller, and DisposeHdib is the matching release call.
    /// </summary>
    public IntPtr ToHdib(bool release)
    {
        IntPtr hDIB = IntPtr.Zero;
        HdibMethods.HdibMethods.ExpectedPrivateToHdibMethods tool = release ?
            HdibMethods.HdibMethods.ExpectedPrivateToHdibMethods.CopyConvertedDibOwnNewDib :
            HdibMethods.HdibMethods.ExpectedPrivateToHdibMethods.NoCopyConvertedDibOwnNewDib;
        Result result = WorkerImports.IX_GetDib(_imagePointer, out hDIB, (int)tool);
        if (result != Result.ErrorNone)
        {
            ErrorHandler.HandleError(this, result);
        }
        System.GC.KeepAlive(this);
        return hDIB;
    }

    private IntPtr ToHdib(HdibMethods.HdibMethods.ExpectedPrivateToHdibMethods method)
    {
        IntPtr hDIB = IntPtr.Zero;
        Result result = WorkerImports.IX_GetDib(_imagePointer, out hDIB, (int)method);
        if (result != Result.ErrorNone)
        {
            ErrorHandler.HandleError(this, result);
        }
        System.GC.KeepAlive(this);
        return hDIB;
    }

    /// <summary>
    /// Both transfers are carried out by HdibMethods with this image as the source.
    /// </summary>
    public void TransferTo(object Destination)
    {
        HdibMethods.HdibMethods.TransferTo(this, Destination);
    }

    public void CopyTo(object Destination)
    {
        HdibMethods.HdibMethods.CopyTo(this, Destination);
    }

    /// <summary>
    /// The caller owns the returned HBITMAP and frees it with DisposeHbitmap.
    /// </summary>
    public IntPtr ToHbitmap(bool release)
    {
        IntPtr hBitmap = IntPtr.Zero;
        Result result = WorkerImports.IX_GetHBitmap(_imagePointer, out hBitmap, release);
        if (result != Result.ErrorNone)
        {
            ErrorHandler.HandleError(this, result);
        }
        System.GC.KeepAlive(this);
        return hBitmap;
    }
    public static void DisposeHbitmap(IntPtr hbitmap)
    {
        Result result = WorkerImports.IX_DisposeGDIResource(hbitmap);
        if (result != Result.ErrorNone)
        {
            ErrorHandler.HandleError(typeof(ImageX), result);
        }
    }

    public static void DisposeHdib(IntPtr Hdib)
    {
        Result result = WorkerImports.IX_DisposeHDIB(Hdib);
        if (result != Result.ErrorNone)
        {
            ErrorHandler.HandleError(typeof(ImageX), result);
        }
    }

    /// <summary>
    /// Converts through an HBITMAP that is freed afterwards. When the image has no resolution, the
    /// bitmap keeps GDI+ defaults. A single zero dimension takes the other one's value: a 300 by 0
    /// resolution becomes 300 by 300. The values are then given inch units and applied as the
    /// bitmap's DPI.
    /// </summary>
    public Bitmap ToBitmap(bool release)
    {
        Resolution destRes = new(Resolution, 7);
        IntPtr HBITMAP = ToHbitmap(release);
        Bitmap ret = Image.FromHbitmap(HBITMAP);
        if (destRes.Dimensions.Width == 0.0 & destRes.Dimensions.Height == 0.0)
        {
            DisposeHbitmap(HBITMAP);
            return ret;
        }
        if (destRes.Dimensions.Width != 0.0)
        {
            destRes.Dimensions = (destRes.Dimensions.Height != 0.0) ? new SizeF(destRes.Dimensions.Width, destRes.Dimensions.Height) : new SizeF(destRes.Dimensions.Width, destRes.Dimensions.Width);
        }
        else
        {
            destRes.Dimensions = new SizeF(destRes.Dimensions.Height, destRes.Dimensions.Height);
        }

        Resolution dispRes = new(destRes, Resolution.Precision) { Units = GraphicsUnit.Inch };
        ret.SetResolution(dispRes.Dimensions.Width, dispRes.Dimensions.Height);
        DisposeHbitmap(HBITMAP);
        System.GC.KeepAlive(this);
        return ret;
    }
    #endregion

    #region Image Graphics
    /// <summary>
    /// Only one Graphics may be open per image. Indexed and 16bpp formats are drawn into a new
    /// 24bpp bitmap, since GDI+ cannot create a Graphics on indexed images. Drawing reaches the
    /// image only when ReleaseGraphics(true) is called.
    /// </summary>
    public Graphics GetGraphics()
    {
        if (_currentGraphics != null)
        {
            throw new ImageXException("Only one Graphics object at a time.");
        }
        // The resolution is captured now so that ReleaseGraphics can restore it after the pixels
        // are replaced.
        _currentGraphicsResolution = new Resolution(Resolution);

        Bitmap bitmap = ToBitmap(false);

        bool drawToNew = false;
        switch (bitmap.PixelFormat)
        {
            case PixelFormat.Format16bppRgb565:
            case PixelFormat.Format1bppIndexed:
            case PixelFormat.Format4bppIndexed:
            case PixelFormat.Format8bppIndexed:
            case PixelFormat.Format16bppGrayScale:
                drawToNew = true;
                break;
            default:
                break;
        }

        if (drawToNew)
        {
            _currentGraphicsBitmap = new Bitmap(bitmap.Width, bitmap.Height, PixelFormat.Format24bppRgb);
            Resolution resolution = new(Resolution);
            resolution.Units = GraphicsUnit.Inch;
            _currentGraphicsBitmap.SetResolution((float)resolution.Dimensions.Width, (float)resolution.Dimensions.Height);
        }
        else
        {
            _currentGraphicsBitmap = bitmap;
        }
        // The bitmap drawn on is kept in _currentGraphicsBitmap, and ReleaseGraphics writes that
        // bitmap back to the image.
        _currentGraphics = Graphics.FromImage(_currentGraphicsBitmap);

        if (drawToNew)
        {
            _currentGraphics.DrawImage(bitmap, new Point(0, 0));
            bitmap.Dispose();
        }
        System.GC.KeepAlive(this);
        return _currentGraphics;
    }
    public void ReleaseGraphics()
    {
        ReleaseGraphics(true);
        System.GC.KeepAlive(this);
    }
    /// <summary>
    /// Throws if no Graphics is open. With update set, the drawn bitmap replaces the native pixels
    /// through an HBITMAP, and the resolution captured at GetGraphics is restored. Either way the
    /// bitmap and Graphics are disposed, so GetGraphics can be called again.
    /// </summary>
    public void ReleaseGraphics(bool update)
    {
        if (_currentGraphics == null || _currentGraphicsBitmap == null)
        {
            throw new ImageXException("No current Graphics object.");
        }
        if (update)
        {
            IntPtr Hbitmap = _currentGraphicsBitmap.GetHbitmap();
            IntPtr Hpalette = IntPtr.Zero;
            Result result = WorkerImports.IX_SetHBitmap(_imagePointer, Hbitmap, Hpalette);
            if (result != Result.ErrorNone)
            {
                ErrorHandler.HandleError(this, result);
            }
            int savePrecision = _currentGraphicsResolution.Precision;
            // Precision is raised to 7 while the dimensions are copied, then set back, and this
            // image's precision is set to the captured value.
            _currentGraphicsResolution.Precision = 7;
            Resolution.Units = _currentGraphicsResolution.Units;
            Resolution.Dimensions = new SizeF(_currentGraphicsResolution.Dimensions);
            _currentGraphicsResolution.Precision = savePrecision;  // just to be safe
            Resolution.Precision = _currentGraphicsResolution.Precision;
            _currentGraphicsResolution = null;
            DisposeHbitmap(Hbitmap);
        }
        _currentGraphicsBitmap.Dispose();
        _currentGraphicsBitmap = null;
        _currentGraphics.Dispose();
        _currentGraphics = null;
        System.GC.KeepAlive(this);
    }
    #endregion

    #region Save Methods
    /// <summary>
    /// Uses default annotation save options tied to the current view, which may be null, and writes
    /// pending metadata edits into the native buffer first.
    /// </summary>
    public void Save(string filename)
    {
        SaveOptionsAnnotations saveOptions = new();
        saveOptions.View = CurrentView;
        SetWorkerTags();

        Result result = WorkerImports.IX_SaveFile(_imagePointer, filename, ref saveOptions._data);

        if (result != Result.ErrorNone)
        {
            ErrorHandler.HandleError(this, result);
        }
        System.GC.KeepAlive(this);
    }


    /// <summary>
    /// Pending metadata is written and the options are updated and validated before the format
    /// check. TIFF with JPEG or Jpeg7 compression is refused for 1bpp images before any native save
    /// starts.
    /// </summary>
    public void Save(string filename, SaveOptions saveOptions)
    {
        SetWorkerTags();
        saveOptions.Update();
        saveOptions.Validate();

        if (saveOptions.Format == ImageXFormat.Tiff)
        {
            if (saveOptions.Tiff.Compression == Drarivan.ImagXpressSdk.Compression.Jpeg ||
                saveOptions.Tiff.Compression == Drarivan.ImagXpressSdk.Compression.Jpeg7)
            {
                if (_imageXData.BitsPerPixel == 1)
                {
                    throw new ImagXpressException(Result.ErrorInvalidBitDepth,
                        "In order to save the image as a TIFF with JPEG compression, the bit depth of the image can't be 1bpp.  Upsample the image first using the Processor.ColorDepth() method.");
                }
            }
        }

        Result result = WorkerImports.IX_SaveFileWithOptions(_imagePointer, filename,
            ref saveOptions.Internet._data, ref saveOptions._data, ref saveOptions.Annotations._data,
            ref saveOptions.Exif._data, ref saveOptions.Gif._data, ref saveOptions.Jls._data, ref saveOptions.Jp2._data,
            ref saveOptions.Jpeg._data, ref saveOptions.Ljp._data, ref saveOptions.Pdf._data, ref saveOptions.Png._data,
            ref saveOptions.Tiff._data, ref saveOptions.Wsq._data, ref saveOptions.Jbig2._data, ref saveOptions.Pic._data,
            ref saveOptions.Dcx._data, ref saveOptions.Icon._data, ref saveOptions.JpegXR._data,
            ref saveOptions.Modca._data, ref saveOptions.Bmp._data);

        if (result != Result.ErrorNone)
        {
            ErrorHandler.HandleError(this, result);
        }
        System.GC.KeepAlive(this);
    }
    /// <summary>
    /// Builds default options for the format; the other overload updates and validates them again
    /// after setting saveToBuffer.
    /// </summary>
    public void SaveStream(Stream stream, ImageXFormat format)
    {
        SaveOptions saveOptions = new();
        saveOptions.Format = format;
        saveOptions.Update();
        saveOptions.Validate();

        SaveStream(stream, saveOptions);
        System.GC.KeepAlive(this);
    }
    /// <summary>
    /// With saveToBuffer set and an empty file name, the native save returns its output as a memory
    /// handle in bufferHandle, which is copied into the stream. The two fields are reset afterwards
    /// so the same options object can still be used for file saves.
    /// </summary>
    public void SaveStream(Stream stream, SaveOptions saveOptions)
    {
        SetWorkerTags();

        saveOptions._data.saveToBuffer = true;
        saveOptions.Update();
        saveOptions.Validate();

        string filename = string.Empty;
        Result result = WorkerImports.IX_SaveFileWithOptions(_imagePointer, filename,
            ref saveOptions.Internet._data, ref saveOptions._data, ref saveOptions.Annotations._data,
            ref saveOptions.Exif._data, ref saveOptions.Gif._data, ref saveOptions.Jls._data, ref saveOptions.Jp2._data,
            ref saveOptions.Jpeg._data, ref saveOptions.Ljp._data, ref saveOptions.Pdf._data, ref saveOptions.Png._data,
            ref saveOptions.Tiff._data, ref saveOptions.Wsq._data, ref saveOptions.Jbig2._data, ref saveOptions.Pic._data,
            ref saveOptions.Dcx._data, ref saveOptions.Icon._data, ref saveOptions.JpegXR._data,
            ref saveOptions.Modca._data, ref saveOptions.Bmp._data);

        if (result != Result.ErrorNone)
        {
            ErrorHandler.HandleError(this, result);
        }
        if (saveOptions._data.bufferHandle != IntPtr.Zero)
        {
            WriteStream(stream, saveOptions._data.bufferHandle);
        }
        saveOptions._data.bufferHandle = IntPtr.Zero;
        saveOptions._data.saveToBuffer = false;
        System.GC.KeepAlive(this);
    }
    /// <summary>
    /// Copies a locked native buffer into the stream in chunks of up to 64000 bytes. Example:
    /// 150000 bytes are written as 64000, 64000 and 22000, then length 0 ends the loop. The buffer
    /// is unlocked and freed even when the lock fails.
    /// </summary>
    private static void WriteStream(Stream stream, IntPtr hGlobal)
    {
        const int bufferSize = 64000;
        int bytesWrittenInStream = 0;
        IntPtr dataPointer = IntPtr.Zero;
        int dataSize = 0;

        Result result = WorkerImports.IX_LockBuffer(hGlobal, out dataPointer, out dataSize);
        if (result == Result.ErrorNone)
        {
            byte[] dataBuffer = new byte[bufferSize];

            var length = bufferSize >= dataSize ? dataSize : bufferSize;
            while (length != 0)
            {
                Marshal.Copy(dataPointer, dataBuffer, 0, length);
                stream.Write(dataBuffer, 0, length);

                bytesWrittenInStream += length;
                dataPointer = new IntPtr(dataPointer.ToInt64() + length);

                int diff = dataSize - bytesWrittenInStream;
                length = diff >= bufferSize ? bufferSize : diff;
            }
        }
        WorkerImports.IX_UnlockAndFreeBuffer(hGlobal);
    }
    #endregion

    #region Properties accessors
    /// <summary>
    /// The resolution properties read and write through ImageXData.Resolution, the same object the
    /// Resolution property returns.
    /// </summary>
    public float HorizontalResolution
    {
        get
        {
            return ImageXData.Resolution.Dimensions.Width;
        }
    }

    public float VerticalResolution
    {
        get
        {
            return ImageXData.Resolution.Dimensions.Height;
        }
    }

    public GraphicsUnit ResolutionUnits
    {
        get
        {
            return ImageXData.Resolution.Units;
        }
        set
        {
            ImageXData.Resolution.Units = value;
        }
    }
    /// <summary>
    /// Only 0 through 7 inclusive are accepted; out-of-range values throw before the resolution is
    /// changed.
    /// </summary>
    public int ResolutionPrecision
    {
        get
        {
            return ImageXData.Resolution.Precision;
        }
        set
        {
            Resolution resolution = ImageXData.Resolution;
            if (value < 0 || value > 7)
            {
                throw new ArgumentOutOfRangeException("ResolutionPrecision", string.Format(
                    CultureInfo.CurrentUICulture,
                    "Value supplied: {0} was not between Resolution.MinimumPrecision(0) and Resolution.MaximumPrecision(7)",
                    value));
            }
            resolution.Precision = value;
        }
    }
    #endregion

    #region Miscellaneous Methods
    /// <summary>
    /// Asks native code to stop its current operation; the stream callback also uses it to end a
    /// failing load.
    /// </summary>
    public void Cancel()
    {
        Result result = WorkerImports.IX_Cancel(_imagePointer);
        if (result != Result.ErrorNone)
        {
            ErrorHandler.HandleError(this, result);
        }
        System.GC.KeepAlive(this);
    }
    #endregion

    #region Properties
    public string Filename
    {
        get
        {
            return _fileName;
        }
    }
    /// <summary>
    /// Setting a page reloads _fileName, which file and CAD loads set, at that page, with the
    /// stored load options when there are any. Reloading also clears cached metadata.
    /// </summary>
    public int Page
    {
        get
        {
            return _page;
        }
        set
        {
            _page = value;
            // The caller keeps this object, so a failed reload must not dispose it.
            bool wasConstructed = imageXConstructedSuccessfully;
            imageXConstructedSuccessfully = false;
            try
            {
                if (_loadOptions == null)
                {
                    LoadFile(_fileName, value);
                }
                else
                {
                    LoadFile(_fileName, value, _loadOptions);
                }
            }
            finally
            {
                imageXConstructedSuccessfully = wasConstructed;
            }
            System.GC.KeepAlive(this);
        }
    }
    /// <summary>
    /// Returns the native page count, or -1 if the call fails without throwing.
    /// </summary>
    public int PageCount
    {
        get
        {
            int numberOfPages = -1;
            Result result = WorkerImports.IX_GetPages(_imagePointer, out numberOfPages);
            if (result != Result.ErrorNone)
            {
                ErrorHandler.HandleError(this, result);
            }
            System.GC.KeepAlive(this);
            return numberOfPages;
        }
    }
    public Resolution Resolution
    {
        get
        {
            return ImageXData.Resolution;
        }
    }
    public ImageXData ImageXData
    {
        get
        {
            return _imageXData;
        }
    }
    /// <summary>
    /// Width and the properties below return fixed defaults once the object is disposed and
    /// _imageXData is null.
    /// </summary>
    public int Width
    {
        get
        {
            if (_imageXData == null)
            {
                return 0;
            }
            return _imageXData.Width;
        }
    }
    public int Height
    {
        get
        {
            if (_imageXData == null)
            {
                return 0;
            }
            return _imageXData.Height;
        }
    }
    public ImageXFormat Format
    {
        get
        {
            if (_imageXData == null)
            {
                return ImageXFormat.Default;
            }
            return _imageXData.Format;
        }
    }
    public Compression Compression
    {
        get
        {
            if (_imageXData == null)
            {
                return Drarivan.ImagXpressSdk.Compression.Unknown;
            }
            return _imageXData.Compression;
        }
    }
    public ColorSpace ColorSpace
    {
        get
        {
            if (_imageXData == null)
            {
                return Drarivan.ImagXpressSdk.ColorSpace.Rgb;
            }
            return _imageXData.ColorSpace;
        }
    }
    public int BitsPerPixel
    {
        get
        {
            if (_imageXData == null)
            {
                return 0;
            }
            return _imageXData.BitsPerPixel;
        }
    }
    public LoadOptions LoadOptions
    {
        get
        {
            return _loadOptions;
        }
    }
    /// <summary>
    /// The getter reads the native flag and refreshes the cache; the setter writes the native flag
    /// first and updates the cache only after that call.
    /// </summary>
    public bool AutoInvalidate
    {
        get
        {
            Result result = WorkerImports.IX_GetImageAutoInvalidate(_imagePointer, out bool newAutoInvalidate);
            if (result != Result.ErrorNone)
            {
                ErrorHandler.HandleError(this, result);
            }

            _autoInvalidate = newAutoInvalidate;
            System.GC.KeepAlive(this);
            return _autoInvalidate;
        }
        set
        {
            Result result = WorkerImports.IX_SetImageAutoInvalidate(_imagePointer, value);
            if (result != Result.ErrorNone)
            {
                ErrorHandler.HandleError(this, result);
            }
            _autoInvalidate = value;
            System.GC.KeepAlive(this);
        }
    }
    public bool UndoEnabled
    {
        get
        {
            Result result = WorkerImports.IX_GetUndoEnabled(_imagePointer, out bool newUndoEnabled);
            if (result != Result.ErrorNone)
            {
                ErrorHandler.HandleError(this, result);
            }
            _undoEnabled = newUndoEnabled;
            System.GC.KeepAlive(this);
            return _undoEnabled;
        }
        set
        {
            Result result = WorkerImports.IX_SetUndoEnabled(_imagePointer, value);
            if (result != Result.ErrorNone)
            {
                ErrorHandler.HandleError(this, result);
            }

            _undoEnabled = value;
            System.GC.KeepAlive(this);
        }
    }
    #endregion
    #region Langauge Independent Methods

    /// <summary>
    /// This method takes the last operation done on the selected image and makes it "undone."
    /// </summary>
    public void Undo()
    {
        Result result = WorkerImports.IX_Undo(_imagePointer);
        if (result != Result.ErrorNone)
        {
            ErrorHandler.HandleError(this, result);
        }
        System.GC.KeepAlive(this);
    }
    #endregion

    #region Miscellaneous Static Methods
    /// <summary>
    /// Counts pages through the workspace without creating an ImageX.
    /// </summary>
    public static int NumPages(ImagXpress imagXpress, string fileName)
    {
        int numberOfPages = -1;
        Result result = WorkerImports.IX_NumPages(imagXpress.Worker, fileName, out numberOfPages);
        if (result != Result.ErrorNone)
        {
            ErrorHandler.HandleError(typeof(ImageX), result);
        }
        return numberOfPages;
    }
    /// <summary>
    /// This and the file operations below create a temporary ImageX only for its native buffer
    /// pointer, and dispose it in finally on both success and failure.
    /// </summary>
    public static void DeletePage(ImagXpress imagXpress, string filename, int pageNumber)
    {
        ImageX imageX = null;
        try
        {
            imageX = new ImageX(imagXpress);
            Result result = WorkerImports.IX_DeletePage(imageX._imagePointer, filename, pageNumber);
            if (result != Result.ErrorNone)
            {
                ErrorHandler.HandleError(typeof(ImageX), result);
            }
        }
        catch
        {
            throw;
        }
        finally
        {
            if (imageX != null)
            {
                imageX.Dispose();
            }
            System.GC.KeepAlive(imageX);
        }
    }
    public static void DeletePages(ImagXpress imagXpress, string filename, int pageNumber, int numberOfPages)
    {
        ImageX imageX = null;
        try
        {
            imageX = new ImageX(imagXpress);
            Result result = WorkerImports.IX_DeletePages(imageX._imagePointer, filename, pageNumber, numberOfPages);
            if (result != Result.ErrorNone)
            {
                ErrorHandler.HandleError(typeof(ImageX), result);
            }
        }
        catch
        {
            throw;
        }
        finally
        {
            if (imageX != null)
            {
                imageX.Dispose();
            }
            System.GC.KeepAlive(imageX);
        }
    }
    public static void CompactFile(ImagXpress imagXpress, string srcFileName, string dstFileName)
    {
        ImageX imageX = null;
        try
        {
            imageX = new ImageX(imagXpress);
            Result result = WorkerImports.IX_CompactFile(imageX._imagePointer, srcFileName, dstFileName);
            if (result != Result.ErrorNone)
            {
                ErrorHandler.HandleError(typeof(ImageX), result);
            }
        }
        catch
        {
            throw;
        }
        finally
        {
            if (imageX != null)
            {
                imageX.Dispose();
            }
            System.GC.KeepAlive(imageX);
        }
    }
    public static void InsertPage(ImagXpress imagXpress, string srcFileName, string dstFileName, int pageNumber)
    {
        ImageX imageX = null;
        try
        {
            imageX = new ImageX(imagXpress);
            Result result = WorkerImports.IX_InsertPage(imageX._imagePointer, srcFileName, dstFileName, pageNumber);
            if (result != Result.ErrorNone)
            {
                ErrorHandler.HandleError(typeof(ImageX), result);
            }
        }
        catch
        {
            throw;
        }
        finally
        {
            if (imageX != null)
            {
                imageX.Dispose();
            }
            System.GC.KeepAlive(imageX);
        }
    }
    public static void InsertPages(ImagXpress imagXpress, string sourceFileName, int sourcePageNumber,
                                   int numberOfPages, string destinationFileName, int destinationPageNumber)
    {
        ImageX imageX = null;
        try
        {
            imageX = new ImageX(imagXpress);
            Result result = WorkerImports.IX_InsertPages(imageX._imagePointer, sourceFileName,
                sourcePageNumber, numberOfPages, destinationFileName, destinationPageNumber);
            if (result != Result.ErrorNone)
            {
                ErrorHandler.HandleError(typeof(ImageX), result);
            }
        }
        catch
        {
            throw;
        }
        finally
        {
            if (imageX != null)
            {
                imageX.Dispose();
            }
            System.GC.KeepAlive(imageX);
        }
    }
    #endregion

    #region Tag
    /// <summary>
    /// Every get and set first runs the professional-edition license check. The getter reads tags
    /// from the native buffer on first use; assigning a non-null collection marks it for writing at
    /// the next save.
    /// </summary>
    public ImageXTagCollection Tags
    {
        get
        {
            Result result = WorkerImports.IX_IPLicenseCheck(Workspace.Worker, WorkerImports.ProfessionalEdition);
            if (result != Result.ErrorNone)
            {
                ErrorHandler.HandleError(this, result);
            }
            if (_tags == null)
            {
                FetchTagsFromCurrentImage(this);
                _dirtyTags = false;
            }
            System.GC.KeepAlive(this);
            return _tags;
        }
        set
        {
            Result result = WorkerImports.IX_IPLicenseCheck(Workspace.Worker, WorkerImports.ProfessionalEdition);
            if (result != Result.ErrorNone)
            {
                ErrorHandler.HandleError(this, result);
            }
            _tags = value;
            _dirtyTags = _tags != null;
            System.GC.KeepAlive(this);
        }
    }

    /// <summary>
    /// Walks tag levels 0 to 4. Each level starts with IX_FirstTag and continues with IX_NextTag
    /// until a call fails. _tags is set to null when level 0 has no tags and is recreated by the
    /// first tag found on a later level, so it ends as null only when no level yields a tag.
    /// </summary>
    internal void FetchTagsFromCurrentImage(ImageX image)
    {
        bool firstTime = true;
        object tDataRef = new UnknownWrapper(new object());

        _tags = new ImageXTagCollection();

        for (byte tLevel = 0; tLevel < 5; tLevel++)
        {
            Result tagResult = WorkerImports.IX_FirstTag(image._imagePointer, tLevel);
            if (tagResult != Result.ErrorNone && firstTime)
            {
                _tags = null;
                tDataRef = null;
            }
            firstTime = false;
            while (tagResult == Result.ErrorNone)
            {
                int tNumber = WorkerImports.IX_GetTagNumber(image._imagePointer);
                short tType = WorkerImports.IX_GetTagType(image._imagePointer);
                WorkerImports.IX_GetTagDataPtr(image._imagePointer, out tDataRef);

                if (_tags == null)
                {
                    _tags = new ImageXTagCollection();
                }
                _tags.NewAdd(new ImageXTag(tNumber, tLevel, tDataRef, (TagTypes)tType));

                tagResult = WorkerImports.IX_NextTag(image._imagePointer);
            }
        }
        System.GC.KeepAlive(this);
    }

    /// <summary>
    /// Dirty when the collection was replaced through the setter or reports changes of its own.
    /// </summary>
    internal bool IsTagsDirty
    {
        get
        {
            bool returnDirty = _dirtyTags;
            if (!returnDirty && _tags != null)
            {
                returnDirty = _tags.IsDirty;
            }
            return returnDirty;
        }
    }

    /// <summary>
    /// Native entries of each dirty kind are deleted first, then re-added from the managed
    /// collections. Each written collection is cleared and set to null, so the next getter reads
    /// the native buffer again. IsTagsDirty is sampled before anything else changes, and the
    /// general tags are written last.
    /// </summary>
    internal void SetWorkerTags()
    {
        bool tagstBeingSet = IsTagsDirty;
        if (_dirtyIptcDataSet)
        {
            WorkerImports.IX_IPTCDeleteAllDataSet(_imagePointer);
        }
        if (_dirtyCalsTag)
        {
            WorkerImports.IX_CALSDeleteAllTag(_imagePointer);
        }
        if (tagstBeingSet)
        {
            WorkerImports.IX_DeleteAllTags(_imagePointer);
        }
        if (_dirtyModcaTag)
        {
            WorkerImports.IX_MODCADeleteAllTag(_imagePointer);
        }
        if (_iptcCol != null && _dirtyIptcDataSet)
        {
            foreach (ImageXIptcData iptcData in _iptcCol)
            {
                WorkerImports.IX_IPTCAddDataSet(_imagePointer, iptcData.Record, iptcData.DataSet,
                    (int)iptcData.DataSetType, (int)iptcData.DataSetLength, iptcData.DataField);
            }
            _iptcCol.Clear();
            _dirtyIptcDataSet = false;
            _iptcCol = null;
        }
        if (_calsCol != null && _dirtyCalsTag)
        {
            foreach (ImageCalsTag calsTag in _calsCol)
            {
                WorkerImports.IX_CALSAddTag(_imagePointer, calsTag.CalsId, calsTag.CalsData);
            }
            _calsCol.Clear();
            _calsCol = null;
            _dirtyCalsTag = false;
        }
        if (_modcaCol != null && _dirtyModcaTag)
        {
            foreach (ImageModcaTag modcaTag in _modcaCol)
            {
                WorkerImports.IX_MODCAAddTag(_imagePointer, modcaTag.ModcaId, modcaTag.ModcaDataLength,
                    modcaTag.ModcaDataField);
            }
            _modcaCol.Clear();
            _modcaCol = null;
            _dirtyModcaTag = false;
        }
        if (_tags == null || !tagstBeingSet)
        {
            return;
        }

        foreach (ImageXTag tag in _tags)
        {
            object tData = null;
            int elements = tag.TagElementsCount;
            // The native call takes typed data, so each tag type is read with the accessor that
            // matches its element type; the two rational types use the 32-bit accessors.
            switch (tag.TagType)
            {
                case TagTypes.Byte: tData = tag.GetTagBytes(); break;
                case TagTypes.Ascii: tData = tag.GetTagBytes(); break;
                case TagTypes.Short: tData = tag.GetUInt16Tag(); break;
                case TagTypes.Long: tData = tag.GetUint32Tag(); break;
                case TagTypes.Rational: tData = tag.GetUint32Tag(); break;
                case TagTypes.Sbyte: tData = tag.GetSBytesTag(); break;
                case TagTypes.Undefine: tData = tag.GetTagBytes(); break;
                case TagTypes.Sshort: tData = tag.GetTagInt16(); break;
                case TagTypes.Slong: tData = tag.GetTagInt32(); break;
                case TagTypes.Srational: tData = tag.GetTagInt32(); break;
                case TagTypes.Float: tData = tag.GetTagFloat(); break;
                case TagTypes.Double: tData = tag.GetTagDouble(); break;
            }
            WorkerImports.IX_AddTag(_imagePointer, tag.TagNumber, tag.TagLevel, (short)tag.TagType, elements, tData);
        }
        // Clear(false) empties the collection before it is dropped.
        _tags.Clear(false);
        _dirtyTags = false;
        _tags = null;
        System.GC.KeepAlive(this);
    }
    #endregion
    #region JPEG Comment
    /// <summary>
    /// A failed native count is reported as 0, not as an error.
    /// </summary>
    public int JpegCommentCount
    {
        get
        {
            int jpgCmtCount;
            Result result = WorkerImports.IX_GetJpgCmtCount(_imagePointer, out jpgCmtCount);
            if (result != Result.ErrorNone)
            {
                return 0;
            }
            return jpgCmtCount;
        }
    }

    /// <summary>
    /// Native code returns the comment as a BSTR, which is converted to a string; Copy reads
    /// indexes 1 through JpegCommentCount.
    /// </summary>
    public string ReturnJpegComment(int Index)
    {
        try
        {
            IntPtr ipJpgBstr = IntPtr.Zero;
            Result result = WorkerImports.IX_GetJpegCmt(_imagePointer, Index, out ipJpgBstr);
            if (result != Result.ErrorNone)
            {
                ErrorHandler.HandleError(this, result);
            }
            string jpgCmt = Marshal.PtrToStringBSTR(ipJpgBstr);
            System.GC.KeepAlive(this);
            return jpgCmt;
        }
        catch
        {
            throw;
        }
    }
    public void DeleteJpegComment(int Index)
    {
        try
        {
            Result result = WorkerImports.IX_JpegCmtDelete(_imagePointer, Index);
            if (result != Result.ErrorNone)
            {
                ErrorHandler.HandleError(this, result);
            }
        }
        catch
        {
            throw;
        }
        System.GC.KeepAlive(this);
    }
    public void AddJpegComment(int Index, string comment)
    {
        try
        {
            Result result = WorkerImports.IX_JpegCmtAdd(_imagePointer, Index, comment);
            if (result != Result.ErrorNone)
            {
                ErrorHandler.HandleError(this, result);
            }
        }
        catch
        {
            throw;
        }
        System.GC.KeepAlive(this);
    }
    #endregion
    #region IPTC
    /// <summary>
    /// Runs the license check on both get and set. The getter stays null when the image has no
    /// datasets; otherwise it reads datasets until a get or next call fails. Assigning a different
    /// collection clears the old one. Assigning null clears the dirty flag, so the next save leaves
    /// the native datasets as they are.
    /// </summary>
    public ImageXIptcCollection IptcDataSet
    {
        get
        {
            Result ipLicense = WorkerImports.IX_IPLicenseCheck(Workspace.Worker, WorkerImports.ProfessionalEdition);
            if (ipLicense != Result.ErrorNone)
            {
                ErrorHandler.HandleError(this, ipLicense);
            }
            if (_iptcCol == null)
            {
                _dirtyIptcDataSet = false;
                byte record = 0;
                byte dataSet = 0;
                int dataSetType = 0;
                int dataSetLength = 0;
                object dataField = new UnknownWrapper(new object());
                Result result = WorkerImports.IX_IPTCFirstDataSet(_imagePointer);
                if (result == Result.ErrorNone)
                {
                    _iptcCol = new ImageXIptcCollection();
                }
                while (result == Result.ErrorNone)
                {
                    result = WorkerImports.IX_IPTCGetDataSet(_imagePointer, out record, out dataSet, out dataSetType,
                        out dataSetLength, out dataField);
                    if (result == Result.ErrorNone)
                    {
                        _iptcCol.Add(new ImageXIptcData(record, dataSet, dataSetType, dataSetLength, dataField));
                        result = WorkerImports.IX_IPTCNextDataSet(_imagePointer);
                    }
                }
            }
            System.GC.KeepAlive(this);
            return _iptcCol;
        }
        set
        {
            Result ipLicense = WorkerImports.IX_IPLicenseCheck(Workspace.Worker, WorkerImports.ProfessionalEdition);
            if (ipLicense != Result.ErrorNone)
            {
                ErrorHandler.HandleError(this, ipLicense);
            }
            if (_iptcCol != null && _iptcCol != value)
            {
                _iptcCol.Clear();
            }
            _iptcCol = value;
            _dirtyIptcDataSet = _iptcCol != null;
            System.GC.KeepAlive(this);
        }
    }
    #endregion
    #region Modca

    /// <summary>
    /// Same lazy read, license check and dirty rules as IptcDataSet, applied to the Modca tags.
    /// </summary>
    public ImageModcaCollection ModcaTags
    {
        get
        {
            Result ipLicense = WorkerImports.IX_IPLicenseCheck(Workspace.Worker, WorkerImports.ProfessionalEdition);
            if (ipLicense != Result.ErrorNone)
            {
                ErrorHandler.HandleError(this, ipLicense);
            }
            if (_modcaCol == null)
            {
                _dirtyModcaTag = false;
                int tagId = 0;
                int tagFieldLength = 0;
                object tagField = new UnknownWrapper(new object());
                Result result = WorkerImports.IX_MODCAFirstTag(_imagePointer);
                if (result == Result.ErrorNone)
                {
                    _modcaCol = new ImageModcaCollection();
                }
                while (result == Result.ErrorNone)
                {
                    result = WorkerImports.IX_MODCAGetCurrentTag(_imagePointer, out tagId, out tagFieldLength,
                        out tagField);
                    if (result == Result.ErrorNone)
                    {
                        _modcaCol.Add(new ImageModcaTag(tagId, tagFieldLength, tagField));
                        result = WorkerImports.IX_MODCANextTag(_imagePointer);
                    }
                }
            }
            System.GC.KeepAlive(this);
            return _modcaCol;
        }
        set
        {
            Result ipLicense = WorkerImports.IX_IPLicenseCheck(Workspace.Worker, WorkerImports.ProfessionalEdition);
            if (ipLicense != Result.ErrorNone)
            {
                ErrorHandler.HandleError(this, ipLicense);
            }
            if (_modcaCol != null && _modcaCol != value)
            {
                _modcaCol.Clear();
            }
            _modcaCol = value;
            _dirtyModcaTag = _modcaCol != null;
            System.GC.KeepAlive(this);
        }
    }
    #endregion
    #region META
    /// <summary>
    /// Returns a new ImageX whose native buffer holds the metadata read from the file page; the
    /// caller owns and disposes it. On failure the new instance is disposed before the error is
    /// reported.
    /// </summary>
    public static ImageX ReadAllMetaData(ImagXpress imagXpress, string filename, int pageNumber)
    {
        ImageX ix;
        try
        {
            ix = new ImageX(imagXpress);
            Result result = WorkerImports.IX_MetaGetPicList(ix._imagePointer, filename, pageNumber);
            if (result != Result.ErrorNone)
            {
                if (ix.imageXConstructedSuccessfully)
                {
                    ix.Dispose();
                }
                ErrorHandler.HandleError(typeof(ImageX), result);
            }
        }
        catch
        {
            throw;
        }
        return ix;
    }
    /// <summary>
    /// Pending metadata edits are written into dataCollection's native buffer before it is saved to
    /// the file page.
    /// </summary>
    public static void SaveAllMetaData(ImagXpress imagXpress, ImageX dataCollection, string filename, int pageNumber)
    {
        try
        {
            dataCollection.SetWorkerTags();
            Result result = WorkerImports.IX_MetaSetPicList(dataCollection._imagePointer, filename, pageNumber);
            if (result != Result.ErrorNone)
            {
                ErrorHandler.HandleError(typeof(ImageX), result);
            }
        }
        catch
        {
            throw;
        }
    }

    #endregion
    #region CALS
    /// <summary>
    /// Same lazy read and dirty rules as the IPTC and Modca properties, without the license check.
    /// </summary>
    public ImageCalsCollection CalTags
    {
        get
        {
            if (_calsCol == null)
            {
                _dirtyCalsTag = false;
                string calsId;
                string calsData;
                Result result = WorkerImports.IX_CALSFirstTag(_imagePointer);
                if (result == Result.ErrorNone)
                {
                    _calsCol = new ImageCalsCollection();
                }
                while (result == Result.ErrorNone)
                {
                    result = WorkerImports.IX_CALSGetCurrentTag(_imagePointer, out calsId, out calsData);
                    if (result == Result.ErrorNone)
                    {
                        _calsCol.Add(new ImageCalsTag(calsId, calsData));
                        result = WorkerImports.IX_CALSNextTag(_imagePointer);
                    }
                }
            }
            System.GC.KeepAlive(this);
            return _calsCol;
        }
        set
        {
            if (_calsCol != null && _calsCol != value)
            {
                _calsCol.Clear();
            }
            _calsCol = value;
            _dirtyCalsTag = _calsCol != null;
            System.GC.KeepAlive(this);
        }
    }
    #endregion

    #region CAD FILE OPEN and VIEW
    /// <summary>
    /// Opens a CAD file without loading it, using options when given. The open flag is set after
    /// the native call, and the options' CAD data handle is closed afterwards.
    /// </summary>
    private void OpenCadFile(string filename, LoadOptions loadOptions)
    {
        ClearTags();
        _fileName = filename;
        _loadOptions = loadOptions;
        if (_loadOptions != null)
        {
            _loadOptions.Update();
            _loadOptions.Validate();
            var result = WorkerImports.IX_CadOpenWithOptions(_imagePointer, filename,
                ref loadOptions.Internet._data, ref loadOptions._data, ref LoadOptions.Cad._data);
            if (result != Result.ErrorNone)
            {
                if (imageXConstructedSuccessfully)
                {
                    Dispose();
                }
                ErrorHandler.HandleError(this, result);
            }
        }
        else
        {
            var result = WorkerImports.IX_CadOpen(_imagePointer, filename);
            if (result != Result.ErrorNone)
            {
                if (imageXConstructedSuccessfully)
                {
                    Dispose();
                }
                ErrorHandler.HandleError(this, result);
            }
        }

        _isCadFastOpen = true;
        if (_loadOptions != null)
        {
            _loadOptions.Cad.CloseCadDataHandle();
        }
        System.GC.KeepAlive(this);
    }
    /// <summary>
    /// Requires an earlier OpenCadFile. The given options, or null, replace _loadOptions, and their
    /// CAD handle is closed after the view.
    /// </summary>
    private void ViewCadFile(LoadOptions loadOptions)
    {
        Result result;
        if (!_isCadFastOpen)
        {
            result = Result.ErrorCadFileOpenNotCalled;
            ErrorHandler.HandleError(this, result);
        }
        _loadOptions = loadOptions;
        if (_loadOptions != null)
        {
            _loadOptions.Update();
            _loadOptions.Validate();
            result = WorkerImports.IX_CadViewWithOptions(_imagePointer, ref loadOptions._data, ref LoadOptions.Cad._data);
            if (result != Result.ErrorNone)
            {
                ErrorHandler.HandleError(this, result);
            }
        }
        else
        {
            result = WorkerImports.IX_CadView(_imagePointer);
            if (result != Result.ErrorNone)
            {
                ErrorHandler.HandleError(this, result);
            }
        }

        if (_loadOptions != null)
        {
            _loadOptions.Cad.CloseCadDataHandle();
        }
        System.GC.KeepAlive(this);
    }
    /// <summary>
    /// Each overload returns a new image opened for CAD viewing; call CadFileView to render and
    /// CadFileClose when done.
    /// </summary>
    public static ImageX CadFileOpen(ImagXpress imagXpress, string filename)
    {
        ImageX imageX = new(imagXpress);
        imageX.OpenCadFile(filename, null);
        return imageX;
    }
    public static ImageX CadFileOpen(ImagXpress imagXpress, string filename, LoadOptions loadOptions)
    {
        ImageX imageX = new(imagXpress);
        imageX.OpenCadFile(filename, loadOptions);
        return imageX;
    }
    public void CadFileView()
    {
        ViewCadFile(null);
        System.GC.KeepAlive(this);
    }
    public void CadFileView(LoadOptions loadOptions)
    {
        ViewCadFile(loadOptions);
        System.GC.KeepAlive(this);
    }

    /// <summary>
    /// Issues the native close only while a CAD file is open, so repeated calls do nothing more;
    /// ReleaseUnmanagedResources calls it during disposal.
    /// </summary>
    public void CadFileClose()
    {
        if (_isCadFastOpen)
        {
            WorkerImports.IX_CadClose(_imagePointer);
        }
        _isCadFastOpen = false;
        System.GC.KeepAlive(this);
    }
    #endregion
}
