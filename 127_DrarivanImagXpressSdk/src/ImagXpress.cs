using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace Drarivan.ImagXpressSdk;

// The ImagXpress component.
[ToolboxBitmap(typeof(ImagXpress), "ImagXpress.ico")]
[ComVisible(true)]
public class ImagXpress : Component
{
    // The dll generates this event as part of image processing.
    public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);

    // The dll generates this event as part of image processing.
    public delegate void ImageStatusEventHandler(object sender, ImageStatusEventArgs e);

    // Object to represent the dll
    internal WorkerImports.DesignRunProc _designRun;

    // Handle to the current instance of the dll in memory
    IntPtr _worker = IntPtr.Zero;

    // Unused parameter.
    IntPtr UNUSED_PARAM = IntPtr.Zero;

    // Object to manage license to use the dll.
    private Licensing _licensing;

    // Used to detect redundant disposal calls.
    private bool _disposed = false;

    // List of objects that must be notified when the ImagXpress object is disposed.
    private List<IDisposable> _picObjectsList = null;

    // Pointer to delegate function used when firing progress event
    private ProgressEventHandler progressEventHandlerDelegate;

    // Pointer to delegate function used when firing imagestatus event
    private ImageStatusEventHandler imageStatusEventHandlerDelegate;

    // Object to use to lock code that must be processed in a single thread ata a time.
    private static object dllProtector = new Object();

    // Constructor
    public ImagXpress()
    {
        Initialize(null);
    }

    // Constructor
    public ImagXpress(IContainer container)
    {
        Initialize(container);
    }

    /// <summary>
    /// The lock is static, so initialization of all instances is serialized on the one native
    /// library. The library is loaded before IX_WrkrInit, and the Licensing object is built last
    /// because it needs the handle IX_WrkrInit fills in.
    /// </summary>
    private void Initialize(IContainer container)
    {
        // When dll is called, ensure that no other thread will call the dll while the current
        //    thread is in session.
        // A parameter is passed to the dll specifying the type
        //    of .NET object that calls the dll (needed to handle object destruction correctly).
        lock (dllProtector)
        {
            new WorkerImports();
            WorkerImports.LoadWorkerDllFromResource();

            // Stored in a field so the delegate stays alive while native code holds the callback;
            // a delegate reachable only from native code can be collected.
            _designRun = new WorkerImports.DesignRunProc(OnDesignRun);

            WorkerImports.IX_WrkrInit(
                out _worker,
                "Drarivan.ImagXpress13.Net.dll",
                IxControlType.DotNet,
                _designRun,
                UNUSED_PARAM);

            // Required for Windows.Forms Class Composition Designer support
            if (container != null)
            {
                container.Add(this);
            }

            // create an instance of internal licensining class
            _licensing = new Licensing(_worker);
        }
    }

    // Called by the constructor of .NET objects to force notification to the ImagXpress object if
    // an Image object is destroyed.
    internal void Add(IDisposable picObject)
    {
        // The list is created on the first Add, so a null list means nothing has registered yet.
        if (_picObjectsList == null)
            _picObjectsList = new List<IDisposable>();

        if (picObject == null)
            return;
        
        _picObjectsList.Add(picObject);
    }

    // Called by a .NET object when it needs to unhook itself before destroying itself.
    internal void Remove(IDisposable picObject)
    {
        if (_picObjectsList == null)
            return;

        if (picObject == null)
            return;

        _picObjectsList.Remove(picObject);
    }

    //Use C# destructor syntax for finalization code.
    ~ImagXpress() 
    {
        // Do not re-create Dispose clean-up code here. Calling Dispose(false) is
        //    optimal in terms of readability and maintainability. 
        Dispose(false);
    }

    /// <summary>
    /// Runs under the same static lock as initialization, so teardown of one instance cannot
    /// overlap a native init or another teardown.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        // Check to see if Dispose has already been called.Checking all
        //    disposed flags in a lock handles the cross thread dependencies.
        lock (dllProtector)
        {
            if (!_disposed)
            {
                try
                {
                    if (disposing && _picObjectsList != null)
                    {
                        while (_picObjectsList.Count > 0)
                        {
                            // Takes the last entry each time and re-reads Count, so the loop still
                            // ends if a disposed object has already taken itself out through
                            // Remove. In that case the Remove below finds nothing and does
                            // nothing.
                            IDisposable picObject = _picObjectsList[_picObjectsList.Count - 1];
                            picObject.Dispose();
                            _picObjectsList.Remove(picObject);
                        }
                    }

                    // Only do this step when using the class normally, otherwise this method
                    //  is being called in an unsafe manner while inside the Container machinery
                    //  and will cause an exception.
                    //
                    // See <https://github.com/dotnet/winforms/blob/fa67400bf084a2f01dfca699ada52ef8cf6c7e16/src/System.Windows.Forms/src/System/ComponentModel/Component.cs#L234-L242>
                    if (disposing)
                        EventHelper.RemoveAllEventHandlers(this);

                    ReleaseUnmanagedResources();
                }
                finally
                {
                    // In finally so the base cleanup runs and the object is marked disposed even
                    // when releasing native resources throws; a second Dispose call then does
                    // nothing.
                    base.Dispose(disposing);
                    _disposed = true;
                }
            }
        }
    }

    // Destroy object within dll.
    private void ReleaseUnmanagedResources()
    {
        // If the ImagXpress object or the control object is being destroyed before we have been replaced by a 
        //  real Dll, we won't have a _nativePtr. Don't close things we shouldn't.
        if (WorkerImports.IsWorkerDllLoaded())
        {
            // The native delete and free run only while a handle is held.
            if (IsAttached)
            {
                WorkerImports.IX_WrkrDelete();
                WorkerImports.IX_FreeWorkspace(_worker);
            }
            // Zeroing the handle makes IsAttached false, so later property calls skip the native
            // library instead of passing a freed handle.
            _worker = IntPtr.Zero;
        }

        // Runs whether or not the library was loaded.
        WorkerImports.UnloadWorkerDll();
    }

    // Returns true if the ImagXpress object has been initialized.
    internal bool IsAttached => _worker != IntPtr.Zero;

    // About Box
    public void AboutBox()
    {
        using Common.Net.AboutBox ab = new Common.Net.AboutBox();
        ab.ShowDialog();
    }

    // Returns if a Imagxpress object is in design mode. Method passed to the dll as a re-entrant call-back.
    internal bool OnDesignRun(int dwID)
    {
        // dwID is ignored; every query answers with this component's DesignMode.
        return DesignMode;
    }

    // Returns the Licensing object to the programmer.
    [Browsable(false)]
    public Licensing Licensing => _licensing;

    // Dll handle is returned to objects that need it.
    internal IntPtr Worker
    {
        get
        {
            // Zero both before init succeeds and after Dispose, so both cases throw here.
            if (_worker == IntPtr.Zero)
                throw new ImagXpressException("An instance of the ImagXpress class must be initialized before you perform this operation.");
            return _worker;
        }
    }

    // Returns the ImagXpress version number to the programmer.
    [Browsable(false)]
    public string Version => System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

    // Dynamically links or un-links the Error Reporting code
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool Debug
    {
        get
        {
            // Returns false when no native instance is attached.
            bool bval = false;
            if (IsAttached)
            {
                Result err;
                if ((err = WorkerImports.IX_GetDebug(_worker, out bval)) != Result.Success)
                    ErrorHandler.HandleError(this, err);
            }
            // Keeps this object from being finalized while the native call still uses _worker,
            // because the finalizer frees that workspace.
            GC.KeepAlive(this);
            return bval;
        }
        set
        {
            if (IsAttached)
            {
                Result err;
                if ((err = WorkerImports.IX_SetDebug(_worker, value)) != Result.Success)
                    ErrorHandler.HandleError(this, err);
            }
            GC.KeepAlive(this);
        }
    }

    // Dynamically switches the location for the Error Reporting log file.
    // If a log file is currently open, the old file is closed and a new file is opened at the new location.
    // If location is Null or "", then no log file is open.
    // If this is the first call to Error Reporting, then a debug log will be opened in the new location at a future event, such as ImageXView BrowseDir.
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string DebugLogFile
    {
        get
        {
            IntPtr pBuffer = IntPtr.Zero;
            string szDebugLogFile = string.Empty;
            if (IsAttached)
            {
                Result err;
                if ((err = WorkerImports.IX_GetDebugLogFile(_worker, out pBuffer)) != Result.Success)
                    ErrorHandler.HandleError(this, err);
                // Returns empty when detached. A zero pointer yields null, not an empty string.
                szDebugLogFile = Marshal.PtrToStringUni(pBuffer);
            }
            GC.KeepAlive(this);
            return szDebugLogFile;
        }
        set
        {
            if (IsAttached)
            {
                Result err;
                if ((err = WorkerImports.IX_SetDebugLogFile(_worker, value)) != Result.Success)
                    ErrorHandler.HandleError(this, err);
            }
            GC.KeepAlive(this);
        }
    }

    // Dynamically change the current Error Reporting error level.
    // Changing the error level also changes #if #endif processing.
    // Development code will not be used if this is set to 0.
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Drarivan.ImagXpressSdk.DebugErrorLevel DebugErrorLevel
    {
        get
        {
            Drarivan.ImagXpressSdk.DebugErrorLevel level = Drarivan.ImagXpressSdk.DebugErrorLevel.Production;
            if (IsAttached)
            {
                Result err;
                if ((err = WorkerImports.IX_GetErrorLevel(_worker, out level)) != Result.Success)
                    ErrorHandler.HandleError(this, err);
            }
            GC.KeepAlive(this);
            return level;
        }
        set
        {
            // Checked even when detached, so an undefined value throws either way.
            if (!Enum.IsDefined(typeof (Drarivan.ImagXpressSdk.DebugErrorLevel), value))
                throw new InvalidEnumArgumentException("DebugErrorLevel", (int) value, typeof (Drarivan.ImagXpressSdk.DebugErrorLevel));
            if (IsAttached)
            {
                Result err;
                if ((err = WorkerImports.IX_SetErrorLevel(_worker, value)) != Result.Success)
                    ErrorHandler.HandleError(this, err);
            }
            GC.KeepAlive(this);
        }
    }

    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(10)]
    [Description("Gets or sets how often the progress event will fire.")]
    public int ProgressPercent
    {
        get
        {
            // The out argument is overwritten by the native call; 10 is only the initial value.
            int percent = 10;
            WorkerImports.IX_GetProgressPercent(_worker, out percent);
            return percent;
        }
        set
        {
            int percent = value;
            // Accepted range is 1 to 100 inclusive; for example, 0 and 101 are both reported
            // through ErrorHandler.
            if (percent < 1 || percent > 100)
            {
                var message = string.Format(System.Globalization.CultureInfo.CurrentUICulture, "Invalid percent: {0}, range is 1 to 100", percent);
                var argEx = new ArgumentOutOfRangeException(message);
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, message, argEx);
            }
            WorkerImports.IX_SetProgressPercent(_worker, percent);
        }
    }

    // Asynchronous event that fires periodically during image processing by the dll.
    public event ProgressEventHandler ProgressEvent
    {
        add
        {
            progressEventHandlerDelegate += value;
            // Native progress reporting is on only while at least one handler is subscribed.
            // Removing the last handler leaves the delegate null and turns it off.
            WorkerImports.IX_SetProgressEnabled(_worker, progressEventHandlerDelegate != null);
        }
        remove
        {
            progressEventHandlerDelegate -= value;
            WorkerImports.IX_SetProgressEnabled(_worker, progressEventHandlerDelegate != null);
        }
    }

    // Called by managed C/C objects to forward the Progress event to the programmer.
    // causing a .NET event to get a .NET event, all .NET events must proxy native events
    internal void FireProgressEvent(ImageX image, ProgressEventInfo progressEventInfo)
    {
        // Raise the event by using the () operator.
        if (progressEventHandlerDelegate != null)
            progressEventHandlerDelegate(this, new ProgressEventArgs(image, progressEventInfo));
    }

    // Asynchronous event that fires periodically during image processing by the dll.
    public event ImageStatusEventHandler ImageStatusEvent
    {
        add
        {
            imageStatusEventHandlerDelegate += value;
            // Same rule as ProgressEvent: native image-status reporting follows whether any
            // handler remains.
            WorkerImports.IX_SetImageStatusEnabled(_worker, imageStatusEventHandlerDelegate != null);
        }
        remove
        {
            imageStatusEventHandlerDelegate -= value;
            WorkerImports.IX_SetImageStatusEnabled(_worker, imageStatusEventHandlerDelegate != null);
        }
    }

    // Called by managed C/C objects to forward the ImageStatus event to the programmer.
    // causing a .NET event to get a .NET event, all .NET events must proxy native events	
    internal void FireImageStatusEvent(ImageX image, ImageStatusEventInfo imageStatusEventInfo)
    {
        // Raise the event by using the () operator.
        if (imageStatusEventHandlerDelegate != null)
            imageStatusEventHandlerDelegate(this, new ImageStatusEventArgs(image, imageStatusEventInfo));
    }

}
