using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Microsoft.Win32;

namespace Drarivan.ImagXpressSdk
{
    #region Processor Class
    /// <summary>
    /// The Processor component provides methods for all of the fundamental 
    /// image processing tasks required by the machine vision, industrial 
    /// imaging, medical imaging, and document imaging industries. The methods 
    /// included in the Processor, Medical, and Document components allow the 
    /// user to perform any processing task on the ImageX object.
    /// </summary>
    /// <remarks>
    /// Refer to the Processor  object in the User's Guide for a list of 
    /// features and a code example.
    /// 
    /// Aside from the Workspace property, this component is dependent upon the 
    /// ImageX component. The processor can update the ImageX component and 
    /// will be an invaluable tool for the manipulation of images and their 
    /// data that the ImageX component loads and stores.
    /// 
    /// More than one instance of the Processor component can be instantiated 
    /// on a form or in code. For instance, a user may wish to have two or more 
    /// processors that are processing two different images 
    /// (one being a thumbnail) simultaneously.
    /// </remarks>
    [ToolboxBitmap(typeof(Processor),"ImagXpress.ico"),]
    public class Processor : Component
    {
        #region Protected Instance Attributes Variables
        // workspace this component is attached to
        private ImagXpress _workspace = null;               
        // a flag that indicates whether this processor has been initialized or not
        private Boolean _initialized =false; 
        // the image attached to this processor
        private ImageX _image=null;                        
        // processor id
        private int ProcessorId;    
        // flag to determined whether component has been disposed
        private Boolean disposed=false;
        // internal error 
        private Result _error=Result.Success;               
        // properties

        // Binarize
        private BinarizeMode _mode = BinarizeMode.None;     // BinarizeMode for Binarize Method
        private int _lowThreshold = 0;          // low threshold
        private int _highThreshold = 1;         // high threshold
        private int _gridAngle = 0;             // grid angle
        private int _gridPitch = 1;             // grid pitch
        private int _eccentricity = 0;          // eccentricity
        private int _lceFactor = 0;             // local contrast enhancement factor
        private BinarizeBlur _blur = BinarizeBlur.None; // blurn type to use
        // Redeye
        private RedeyeCollection _redeyes;                 // collection for redeye rectangle
        // ContrastMethod
        private const ContrastMethod DefaultContrastMethodValue = ContrastMethod.DefaultContrast;
        private ContrastMethod _contrastMethod = DefaultContrastMethodValue;
        // ProgressPercent
        private const int DefaultProgressPercentValue = 10;
        private int _progressPercent = DefaultProgressPercentValue;
        // EnableArea
        private const Boolean DefaultAreaEnabledValue = false;
        private Boolean _bAreaEnabled = DefaultAreaEnabledValue;
        // EnableRegion
        private const Boolean DefaultRgnEnabledValue = false;
        private Boolean _bRgnEnabled = DefaultRgnEnabledValue;
        // Region
        private System.Drawing.Drawing2D.GraphicsPath _region;
        // Area
        private System.Drawing.Rectangle _area = new System.Drawing.Rectangle(0,0,0,0);
        // delegate to register event
        internal delegate void ProcessorEventsDelegate(ref EventData eventData);
        private ProcessorEventsDelegate _eventsDelegate;
        private ProgressEventHandler progressEventHandlerDelegate;
        private string errmsg = string.Empty;
        // BackgroundColor
        private Color DefaultBkgroundColorValue = Color.Black;
        private Color _bkgroundColor = Color.Black;
        // LogPalette
        private IntPtr DefaultLogPaletteValue = IntPtr.Zero;
        private IntPtr _logPalette = IntPtr.Zero;
        // workspace must be protected by lock to ensure accessibility
        private static object dllProtector = new object();
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the Processor class when using code.
        /// </summary>
        public Processor()
		{
		}

        /// <summary>
        /// Gets or sets the ImagXpress workspace component.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden), DefaultValue((string)null), Description("Gets or sets the ImagXpress workspace component.")]
        public ImagXpress Workspace
        {
            get
            {
                return _workspace;
            }
            set
            {
                // Once a workspace is attached it cannot be replaced; later assignments, including
                // null, are ignored.
                if (_workspace != null)
                {
                    return;
                }
                // The first assignment attaches and then re-sends stored property values.
                // bFinalCheck is true, so a null value throws.
                DelayedInitialize(null, value, true);
            }
        }

        // Method to restore the properties to their defaults value when a 
        // datafile is loaded in the Workspace property
        // This method is private and is used by the DelayedInitialize method
        // Its called after InitializeComponent of the Form.
        private void InitialUpdateProperties()
        {
            // Background Color
            if(! _bkgroundColor.Equals(DefaultBkgroundColorValue))
            {
                BackgroundColor = _bkgroundColor;
            }
            // Contrast Method
            if(_contrastMethod != DefaultContrastMethodValue)
            {
                ContrastMethod = _contrastMethod;
            }
            // Progress Percent
            if(_progressPercent != DefaultProgressPercentValue)
            {
                ProgressPercent = _progressPercent;
            }
            // Region
            if ( _bRgnEnabled )
            {
                EnableRegion = _bRgnEnabled;
            }
            if ( _region != null )
            {
                SetRegion( _region );
            }
            // Area
            if ( _bAreaEnabled )
            {
                EnableArea = _bAreaEnabled;
            }
            // An empty rectangle means no area was ever set, so it is skipped.
            if ( _area != System.Drawing.Rectangle.Empty )
            {
                SetArea( _area );
            }
            // LogPalette
            if ( _logPalette != DefaultLogPaletteValue )
            {
                LogPalette = _logPalette;
            }
        }

        /// <summary>
        /// Initializes a new instance of the Processor class.
        /// </summary>
        public Processor(IContainer container)
        {
            Initialize(container, null, false);
        }

        /// <summary>
        /// Initializes a new instance of the Processor class.
        /// </summary>
        public Processor(ImagXpress imagXpress)
        {
            Initialize(null, imagXpress, true);
        }

        /// <summary>
        /// Initializes a new instance of the Processor class.
        /// </summary>
        public Processor(ImagXpress imagXpress, ImageX image)
        {
            Initialize(null, imagXpress, true);
            _image = image;
        }

        /// <summary>
        /// Initializes a new instance of the Processor class.
        /// </summary>
        public Processor(IContainer container, ImagXpress imagXpress)
        {
            Initialize(container, imagXpress, false);
        }

        /// <summary>
        /// Initializes a new instance of Processor class.
        /// </summary>
        public Processor(IContainer container, ImagXpress imagXpress, ImageX Image)
        {
            Initialize(container, imagXpress, false);
            _image = Image;
        }
        #endregion

        #region UnManaged Memory Releaser
        ~Processor()
        {
            Dispose(false);
        }
        #endregion

        #region Initialization and Dispose Routines

        /// <summary>
        /// Serializes first-time setup across every Processor instance, because the lock object is
        /// static. _initialized makes repeated calls no-ops once a processor id has been obtained.
        /// </summary>
        private void Initialize(IContainer container, ImagXpress workspace, Boolean bFinalCheck)
        {
            lock(dllProtector)
            {         
                if (_initialized == false)
                {
                    Boolean bGood = false;
                    // An explicitly passed workspace takes priority; the container scan below runs
                    // only when none was given.
                    if (workspace != null)
                    {
                        bGood = (workspace !=null) ? true : false;    
                    }                    
                    // find out any existing watcher components.
                    if (container != null)
                    {
                        container.Add(this);
                        // this section only find an existing watcher component on form that 
                        // shares the same container with this viewer.
                        //
                        // such that a container scope rule would apply in finding an existing watcher component.
                        //
                        // please note IContainer.Components returns all the nested components.
                        // In the case that a component contains another component, this foreach loop 
                        // would treat them as the same. Potential bug here.
                        if (! bGood)
                        {
                            // The first ImagXpress found in the container is used, so a form with
                            // several workspaces binds to whichever one the container lists first.
                            foreach (IComponent comp in container.Components)
                            {
                                if (comp is ImagXpress)
                                {
                                    workspace = (ImagXpress) comp;
                                    bGood = true;
                                    break;
                                }
                            }
                        }
                    }
                    //
                    // for the case that a watcher object is direct under form (container is null)
                    // without visual designer support (I mean not dropped onto the form), 
                    // then user has to specify the watcher manually.
                    if (bGood)
                    { 
                        // The workspace keeps its own list of attached processors;
                        // ReleaseManagedResources removes this entry again.
                        _workspace = workspace;
                        // maintain a global list
                        _workspace.Add(this);
                    }
                    else if (bFinalCheck == true) // hmm, our last chance
                    {
                        if (container != null)
                        {
                            bool bInDesignMode = false;
                            // Work Around: DesignMode of Component is not set upon Initialize, hack
                            if (this.Site != null && this.Site.GetType().FullName == "System.ComponentModel.Design.DesignerHost+Site")
                            {
                                bInDesignMode = true;
                            }
                            // The component removes itself from the container before throwing, so
                            // the designer does not keep a component that has no workspace.
                            container.Remove(this);
                            //
                            // our 2nd chance, display a nice messagebox for hint user to drop ImagXpress Component
                            if (bInDesignMode == true)
                            {
                                // A local function is a method of its own: Initialize then compiles
                                // where the Windows Forms assembly is absent (the server here).
                                ShowHint();
                                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                                static void ShowHint() =>
                                System.Windows.Forms.MessageBox.Show(
                                    "Please drop an ImagXpress component on the form first!"
                                    );
                            }
                        }
                        // okay, throw an exception to notify user what wrong has been done
                        throw new Drarivan.ImagXpressSdk.ProcessorException(
                            "A valid ImagXpress component must be dropped onto the form first or " +
                            "call the proper constructor with a valid ImagXpress component " +
                            "when creating the Processor component dynamically.");
                    } 
                    // _workspace is still null here only when bFinalCheck was false and nothing
                    // was found; the component then stays unattached until CheckForWorkspace
                    // retries.
                    if (_workspace != null)
                    {
                        // Processor
                        if((_error = WorkerImports.IX_ProcessorInit(out ProcessorId, _workspace.Worker))!=Result.Success)
                        {
                            ErrorHandler.HandleError(this, _error);
                        }
                        // The delegate is stored in a field so it stays reachable for as long as
                        // the native side may call back into it.
                        _eventsDelegate = new ProcessorEventsDelegate(OnProcessorWorkerEvent);
                        if((_error = WorkerImports.IX_RegisterProcessorEventDelegate(ProcessorId, _eventsDelegate))!=Result.Success)
                        {
                            ErrorHandler.HandleError(this, _error);
                        }
                        _initialized = true;
                    }
                }
            }
			// Keeps this instance reachable until setup has returned, so the finalizer cannot
			// release the processor id during initialization.
			GC.KeepAlive(this);
         }

        /// <summary>
        /// Used when attaching after construction. It also re-sends any non-default property values
        /// that were stored while the processor was still unattached.
        /// </summary>
        private void DelayedInitialize(IContainer container, ImagXpress workspace, Boolean bFinalCheck)
        {
            Initialize(container, workspace, bFinalCheck);
            InitialUpdateProperties();
        }


        /// <summary>
        /// The override only forwards to the base class. It exists to attach the Visible
        /// serialization attribute to Site.
        /// </summary>
        [DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public override ISite Site
        {
            set
            {
                base.Site = value;
            }
            get
            {
                return base.Site;
            }
        }


        /// <summary>
        /// The static lock also serializes teardown with other processors' setup. The finally block
        /// runs base.Dispose and sets the flag even if releasing resources throws, so a second
        /// Dispose does nothing.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            lock(dllProtector)
            {
                if(!disposed)
                {
                    try
                    {
                        // Managed objects are touched only on an explicit Dispose. From the
                        // finalizer (disposing false) they may already have been collected.
                        if (disposing)
                        {
                            ReleaseManagedResources();
                        }
                        ReleaseUnmanagedResources();
                    }
                    finally
                    {
                        base.Dispose(disposing);
                        disposed = true;
                    }
                }
            }
        }

        private void ReleaseManagedResources()
        {
            if (_region != null)
            {
                _region.Dispose();
                _region=null;
            }
            if (_redeyes != null)
            {
                _redeyes.Dispose();
                _redeyes=null;
            }
            _image = null;
            EventHelper.RemoveAllEventHandlers(this);
			if ( _workspace != null )
			{
				_workspace.Remove(this);
			}	
	  		_workspace = null;  
        }

        /// <summary>
        /// Native calls are made only while the worker library is loaded and an id exists. Clearing
        /// ProcessorId afterwards makes IsAttached false, so later property setters only store
        /// their values.
        /// </summary>
        private void ReleaseUnmanagedResources()
        {
            if (WorkerImports.IsWorkerDllLoaded() && IsAttached)
            {
                // The callback is unregistered before the processor is deleted, so the worker
                // cannot call into a delegate that belongs to a deleted processor.
                if (_eventsDelegate != null)
                {
                    WorkerImports.IX_ReleaseProcessorEventDelegate(ProcessorId);
                }
                WorkerImports.IX_ProcessorDelete(ProcessorId);
            }
            ProcessorId = 0;
        }

        internal Boolean IsAttached
        {
            get 
            {
                // A zero id means the processor was never attached or has already been released.
                return (ProcessorId != 0) ? true : false;
            }
        }

        internal Boolean HasValidWorkspace
        {
            get 
            {
                return (_workspace != null) ? true : false;
            }
        }
        #endregion

        #region Safety Checks
        private void SafetyChecks()
        {
            CheckForWorkspace();
            CheckForImage();
        }

        /// <summary>
        /// Attaches lazily on first use. When there is no workspace but the component is sited, the
        /// site's container is searched for an ImagXpress. Without a site there is nothing to
        /// search, so it throws.
        /// </summary>
        private void CheckForWorkspace()
        {
            if ( HasValidWorkspace == false)
            {
                // Container must be the form that this component sits on
                // Following work around is special to Whidbey: DesignMode 
                // of Component returns false even in Designer, because Site is not set yet!?!?
                if(this.Site == null)
                {
                    // runtime error
                    throw new Drarivan.ImagXpressSdk.ProcessorException(
                        "A valid ImagXpress workspace component must be attached to this component " +
                        "before calling any properties or methods."
                        );
                }
                DelayedInitialize(this.Site.Container, null, true);
            }
        }
        #endregion 

        #region Events Handler
        /// <summary>
        /// Only progress events are forwarded; other worker event ids are dropped here.
        /// </summary>
        private void OnProcessorWorkerEvent(ref EventData eventData)
        {
            if (eventData.Id == IxEventId.ProgressEvent)
            {
                if ( progressEventHandlerDelegate != null  )
                {                
                    progressEventHandlerDelegate(this, 
                        new ProgressEventArgs( Image, eventData.progress));
                }
            }
        }
        #endregion

        #region Public Events & Properties

        public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);

        public event ProgressEventHandler ProgressEvent 
        {
            // Native progress reporting is switched on only while at least one handler is
            // subscribed. Adding the first handler enables it, and removing the last one disables
            // it.
            add
            {
                progressEventHandlerDelegate += value;

                Boolean doProgressEvent = progressEventHandlerDelegate != null;
                if((_error=WorkerImports.IX_SetProcessorProgressEnabled(ProcessorId, doProgressEvent))!=Result.Success)
                {
                    ErrorHandler.HandleError(this, _error);
                }
            }
            remove
            {
                progressEventHandlerDelegate -= value;

                Boolean doProgressEvent=progressEventHandlerDelegate != null;
                if((_error=WorkerImports.IX_SetProcessorProgressEnabled(ProcessorId, doProgressEvent))!=Result.Success)
                {
                    ErrorHandler.HandleError(this, _error);
                }
            }
        }

        /// <summary>
        /// Gets and sets the ProgressEvent frequency.
        /// </summary>
        [Browsable(true), DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Visible), DefaultValue(DefaultProgressPercentValue), Description("Gets and sets the ProgressEvent frequency.")]
        public int ProgressPercent
        {
            // When attached, the getter refreshes the cached value from the worker, so it reflects
            // what the native side actually uses.
            get { 
                if(IsAttached)
                {
                    if((_error=WorkerImports.IX_GetProcessorProgressPercent(ProcessorId, out _progressPercent))!=Result.Success)
                    {
                        ErrorHandler.HandleError(this, _error);
                    }
                }
                return _progressPercent;
            }
            set
            {
                // The valid range is 1 to 100 inclusive, e.g. 10 asks for a progress event at
                // every 10 percent.
                if (value < 1 || value > 100)
                {
                    string msg = string.Format( 
                        CultureInfo.CurrentUICulture, 
                        "Invalid percent: {0}, range is 1 to 100", 
                        value );
                    ArgumentOutOfRangeException ex = new ArgumentOutOfRangeException(msg);
                    ErrorHandler.HandleError(this, Result.ErrorInvalidOption, msg, ex);
                }

                if(IsAttached)
                {
                    if((_error=WorkerImports.IX_SetProcessorProgressPercent(ProcessorId, value))!=Result.Success)
                    {
                        ErrorHandler.HandleError(this, _error);
                    }
                }
                _progressPercent = value;
				GC.KeepAlive(this);
            }
        }

        private void CheckForImage()
        {
            if (_image == null)
            {
                ErrorHandler.HandleError(this, Result.ErrorNoCurrentBuffer);
            }
        }

        /// <summary>
        /// Gets and sets the image to be processed.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public ImageX Image 
        {  
            get 
            {
                return _image;
            } 
            // Setting an image first makes sure a workspace is attached, so a sited component
            // attaches here without a separate call.
            set 
            {
                CheckForWorkspace();
                // get a reference to the image
                _image = value;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Determines the ideal low and high contrast values for the passed image.
        /// </summary>
        /// <remarks>
        /// The low and high contrast values are set to the ideal levels for 
        /// the passed image. The values are set based upon the ContrastMethod 
        /// property of the Processor, as well as the image type. 
        /// 
        /// Refer to the AutoContrast object in the User's Guide for details.
        /// 
        /// A line by line explanation of the code example given is available 
        /// in the User's Guide.
        /// </remarks>
        public void AutoContrast()
        {
            // Each processing method starts with SafetyChecks: a workspace must be attached and an
            // image must be set before _image._imagePointer is read.
            SafetyChecks();

            if((_error = WorkerImports.IX_AutoContrast(_image._imagePointer, ProcessorId))!=Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			// GC.KeepAlive(this) at the end of each method keeps the instance reachable until the
			// native call has returned, so the finalizer cannot delete ProcessorId while that call
			// is still running.
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Performs an image auto level on the passed bitmap (imHdle).
        /// </summary>
        /// <remarks>
        /// The image being auto leveled must be inherently a Grayscale or RGB 
        /// type of image.
        /// </remarks>
        public void AutoLevel()
        {
            SafetyChecks();

            if((_error = WorkerImports.IX_AutoLevel(_image._imagePointer, ProcessorId))!=Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Changes the bitmap (imHdle) brightness by the specified amount (units).
        /// </summary>
        /// <remarks>
        /// To increase brightness, specify 0 for units to -100. To decrease 
        /// brightness, specify 0 for units to 100.
        /// </remarks>
        public void Brightness(System.Int16 intensity)
        {
            SafetyChecks();

            if(intensity < -100 || intensity > 100)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid intensity: {0}, range is -100 to 100", 
                    intensity );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg) );
            }

            if((_error = WorkerImports.IX_Brightness(_image._imagePointer, ProcessorId, intensity))!=Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Changes the bitmap (imHdle) contrast by the specified amount (units).
        /// </summary>
        /// <remarks>
        /// To increase contrast, specify 0 for units to -100. To decrease 
        /// contrast, specify 0 for units to 100.
        /// </remarks>
        public void Contrast(System.Int16 intensity)
        {
            SafetyChecks();

            if(intensity < -100 || intensity > 100)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid intensity: {0}, range is -100 to 100", 
                    intensity );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }

            if((_error = WorkerImports.IX_Contrast(_image._imagePointer, ProcessorId, intensity))!=Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Changes the bitmap (imHdle) gamma by the specified amount (units).
        /// </summary>
        public void Gamma(float gamma)
        {
            SafetyChecks();
            // Gamma must lie between 0.1 and 10.0 inclusive; 1.0 lies in the middle of that range.
            if (gamma < 0.1 || gamma > 10.0)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid gamma: {0}, range is 0.1 to 10.0", 
                    gamma );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg)); 
           }

            if((_error = WorkerImports.IX_Gamma(_image._imagePointer, ProcessorId, gamma))!=Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
       }

        /// <summary>
        /// Converts the color depth of the bitmap.
        /// </summary>
        public void ColorDepth(int bitsPerPixel, PaletteType paletteType, DitherType ditherType)
        {
            SafetyChecks();
            
            // Only 1, 4, 8 and 24 bits per pixel are accepted; for example 16 or 32 is reported as
            // an invalid option.
            switch (bitsPerPixel)
            {
                case 1:
                case 4:
                case 8:
                case 24:
                    break;
                default:
                    errmsg = string.Format(
                        CultureInfo.CurrentUICulture,
                        "Invalid Bits: {0}, bits must be 1, 4, 8, or 24",
                        bitsPerPixel );
                    ErrorHandler.HandleError( this, Result.ErrorInvalidOption, errmsg, new ArgumentException( errmsg ) );
                    break;
            }

            if( ( _error = WorkerImports.IX_ColorDepth( _image._imagePointer, ProcessorId, bitsPerPixel, paletteType, ditherType ) ) != Result.Success )
            {
                ErrorHandler.HandleError( this, _error );
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Allows user to change the hue, saturation, and luminance values of a bitmap (imHdle) absolutely or relatively.
        /// </summary>
        public void AdjustHSL(AdjustType adjustType, int hue, int saturation, int luminance)
        {
            SafetyChecks();
            
            int upperBound; 
            int lowerBound;
            // Relative adjustments are limited to plus or minus 100. Absolute ones are limited to
            // plus or minus 360, matching the span of a hue angle.
            if(adjustType == AdjustType.Relative)
            {
                upperBound = 100;  
                lowerBound = -100; 
            }
            else
            {
                upperBound = 360;  
                lowerBound = -360; 
            }

            // The else-if chain reports only the first out-of-range value among hue, saturation
            // and luminance.
            if(hue > upperBound || hue < lowerBound)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid hue: {0}, range is {1} to {2}", 
                    hue, lowerBound, upperBound );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg)); 
            }
            else if(saturation > upperBound || saturation < lowerBound)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid saturation: {0}, range is {1} to {2}", 
                    saturation, lowerBound, upperBound );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg)); 
            }
            else if(luminance > upperBound || luminance < lowerBound)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid luminance: {0}, range is {1} to {2}", 
                    luminance, lowerBound, upperBound );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg)); 
            }

            if(( _error = WorkerImports.IX_AdjustHSL(_image._imagePointer, ProcessorId, adjustType, hue, 
                saturation, luminance)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Allows user to change the red, green, and blue values of a bitmap (imHdle) absolutely or relatively.
        /// </summary>
        public void AdjustRGB(AdjustType adjustType, int red, int green, int blue)
        {
            SafetyChecks();
            int upperBound; 
            int lowerBound;
            // Relative adjustments are limited to plus or minus 100; absolute ones to plus or
            // minus 255, one 8-bit channel span.
            if(adjustType == AdjustType.Relative)
            {
                upperBound = 100;  
                lowerBound = -100;  
            }
            else          
            {
                upperBound = 255;  
                lowerBound = -255; 
            }

            if(red > upperBound || red < lowerBound)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid red: {0}, range is {1} to {2}", 
                    red, lowerBound, upperBound );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg)); 
            }
            else if(green > upperBound || green < lowerBound)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid green: {0}, range is {1} to {2}", 
                    green, lowerBound, upperBound );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg)); 
            }
            else if(blue > upperBound || blue < lowerBound)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid blue: {0}, range is {1} to {2}", 
                    blue, lowerBound, upperBound );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg)); 
            }

            if((_error = WorkerImports.IX_AdjustRGB(_image._imagePointer, ProcessorId, adjustType, red, 
                green, blue)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Performs an optimized conversion of the bitmap (imHdle) to grayscale.
        /// </summary>
        /// <remarks>
        /// This conversion method uses the Drarivan standard conversion values 
        /// to determine the grayscale values of the destination image. For 
        /// other conversion methods, refer to the UniMedical() and 
        /// MasterGrayScaleConversion() methods.
        /// 
        /// This algorithm produces images that are very similar to that 
        /// produced by the ApplyGrayScaleTransform() method when the Window or 
        /// the Level values correspond exactly to the Contrast and Brightness 
        /// values and LUTType is set to 8.
        /// </remarks>
        public void ApplyGrayscaleTransform(int brightness, int contrast)
        {
            SafetyChecks();

            if((_error = WorkerImports.IX_ApplyGrayscaleStandard(_image._imagePointer, ProcessorId, 
                brightness, contrast)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Performs a medical grayscale transform (or WindowLevel) on a bitmap (imHdle).
        /// </summary>
        /// <remarks>
        /// The bitmap must be a grayscale image as medical images only deal with 
        /// grayscale images. If the medical image is 8 bits of grayscale, this 
        /// method will yield better results.
        /// </remarks>
        public void ApplyGrayscaleTransform(Medical medical)
        {
            SafetyChecks();

            // Either lookup table may be null. Its length is then sent as 0, which tells the
            // worker how many entries it may read.
            object LUT1 = medical._modalityLookupTable._table;
            int LUT1Size = 0;
            object LUT2 = medical._valuesOfInterestLookupTable._table;
            int LUT2Size = 0;

            if(medical._modalityLookupTable._table != null)
            {
                LUT1Size =medical._modalityLookupTable._table.Length;
            }
            if(medical._valuesOfInterestLookupTable._table != null)
            {
                LUT2Size = medical._valuesOfInterestLookupTable._table.Length;
            }
            if((_error = WorkerImports.IX_ApplyGrayscaleMedical(_image._imagePointer, ProcessorId,
                ref medical._data, ref medical._modalityLookupTable._data, ref LUT1, LUT1Size, 
                ref medical._valuesOfInterestLookupTable._data, ref LUT2, LUT2Size)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns the 32-bit count of pixels of a passed colorValue in a passed bitmap (imHdle).
        /// </summary>
        /// <remarks>
        /// Please note that this method currently only works on 4, 8, and 24 
        /// bit DIBs. 
        /// </remarks>
        public Int64 ColorCount(Color color)
        {
            SafetyChecks();

            uint count = 0;
            if((_error = WorkerImports.IX_ColorCount(_image._imagePointer, ProcessorId, 
                ColorTranslator.ToWin32(color), ref count)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
            
            // The native count is an unsigned 32-bit value. Widening it to Int64 keeps counts
            // above int.MaxValue positive, e.g. 0xFFFFFFFF becomes 4294967295 instead of -1.
            unchecked
            {
                UInt64 value = count & (uint)0xFFFFFFFF;
                GC.KeepAlive(this);
                return (Int64)value;
            }
        }

        /// <summary>
        /// Returns the number of unique colors in a bitmap (imHdle).
        /// </summary>
        /// <remarks>
        /// If the bitmap is mono, 2 is returned. If the bitmap is gray scale, 
        /// 256 is returned.
        /// </remarks>
        public Int64 UniqueColors()
        {
            SafetyChecks();

            uint count=0;
            if((_error = WorkerImports.IX_UniqueColors(_image._imagePointer, ProcessorId, 
                ref count)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
            
            // Same unsigned-to-Int64 widening as ColorCount, so a count of 3000000000 is returned
            // as that positive value.
            unchecked
            {
                UInt64 value = count & (uint)0xFFFFFFFF;
				GC.KeepAlive(this);
                return (Int64)value;
            }
        }

        /// <summary>
        /// Explicitly replaces all pixels of a fromColor (range) with the specified color in the bitmap (imHdle).
        /// </summary>
        public void ReplaceColors(Color fromColor, Color toColor, Color replacementColor)
        {
            SafetyChecks();

            if((_error = WorkerImports.IX_ReplaceColors(_image._imagePointer, ProcessorId, ColorTranslator.ToWin32(fromColor), 
                ColorTranslator.ToWin32(toColor), ColorTranslator.ToWin32(replacementColor))) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }
           
        /// <summary>
        /// Returns the red, green and blue frequency arrays of color values in a bitmap (imHdle).
        /// </summary>
        /// <remarks>
        /// A line by line explanation of the code example given is available 
        /// in the User's Guide.    
        /// </remarks>
        public void RGBColorCount(out int [] redCounts,out int [] greenCounts,out int [] blueCounts)
        {
            SafetyChecks();
            // Each array holds one entry per channel level 0 to 255 and must have that length
            // before the worker fills it.
            redCounts = new int[256];
            greenCounts = new int[256];
            blueCounts = new int[256];

            if((_error = WorkerImports.IX_RGBColorCount(_image._imagePointer, ProcessorId,redCounts,greenCounts,blueCounts))!= Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			// The arrays are passed to native code, so they are kept reachable until after the
			// call.
			GC.KeepAlive(redCounts);
			GC.KeepAlive(greenCounts);
			GC.KeepAlive(blueCounts);
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Performs an auto crop on the bitmap (imHdle), about the optional border value as appropriate.
        /// </summary>
        /// <remarks>
        /// To determine equality to the Border, the Percent Crop value is 
        /// utilized. 
        /// 
        /// The algorithm used in the AutoCrop method is designed to find the 
        /// borders of text. It is capable of recognizing horizontal lines in 
        /// the text. If a bitmap has text and a table border, the AutoCrop 
        /// method will find the table border instead of the text.
        /// </remarks>
        public void AutoCrop(float percentCrop, Point border)
        {
            const int MAX_BORDER = int.MaxValue; // (32767)
            const int MIN_BORDER = 0;
            float MAX_CROP = (float)1.0;
            float MIN_CROP = (float)0.0;

            SafetyChecks();

            if (percentCrop > MAX_CROP || percentCrop < MIN_CROP)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid percentCrop: {0}, range is {1} to {2}", 
                    percentCrop, MIN_CROP, MAX_CROP );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg)); 
            }
            else if(border.X > MAX_BORDER || border.X < MIN_BORDER)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid border.X: {0}, range is {1} to {2}", 
                    border.X, MIN_BORDER, MAX_BORDER );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg)); 
            }
            else if(border.Y > MAX_BORDER || border.Y < MIN_BORDER)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid border.Y: {0}, range is {1} to {2}", 
                    border.Y, MIN_BORDER, MAX_BORDER );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg)); 
            }

            if((_error = WorkerImports.IX_AutoCrop(_image._imagePointer, ProcessorId,percentCrop, border))!=Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Sets the bitmaps Top, Bottom, Left, and/or Right border to background.
        /// </summary>
        public void CropBorder(float percentToCrop, CropType cropType)
        {
            float MAX_CROP = (float)1.0;
            float MIN_CROP = (float)0.0;

            SafetyChecks();

            if (percentToCrop > MAX_CROP || percentToCrop < MIN_CROP)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid percentToCrop: {0}, range is {1} to {2}", 
                    percentToCrop, MIN_CROP, MAX_CROP );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg)); 
            }

            if((_error = WorkerImports.IX_CropBorder(_image._imagePointer, ProcessorId, 
                percentToCrop, cropType)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Crops the bitmap (imHdle) using a passed rectangle specification (cropRect).
        /// </summary>
        public void Crop(Rectangle cropRectangle)
        {
            const int MAX_SIZE = int.MaxValue; // (32767)
            const int MIN_WIDTH = 1;
            const int MIN_HEIGHT = 1;
            const int MIN_SIZE = 0;

            // The rectangle is copied into the worker's struct field by field in x, y, width,
            // height order.
            ProcessorRect cropRect;
            cropRect.x = (int)cropRectangle.X;
            cropRect.y = (int)cropRectangle.Y;
            cropRect.width = (int)cropRectangle.Width;
            cropRect.height = (int)cropRectangle.Height;

            SafetyChecks();

            // Width and height must each be at least 1, so an empty crop rectangle is rejected.
            if (cropRect.width < MIN_WIDTH || cropRect.width > MAX_SIZE)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid cropRectangle.Width: {0}, valid range is from {1} to {2}", 
                    cropRectangle.Width, MIN_WIDTH, MAX_SIZE );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            else if (cropRect.height < MIN_HEIGHT || cropRect.height > MAX_SIZE)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid cropRectangle.Height: {0}, valid range is from {1} to {2}", 
                    cropRectangle.Height, MIN_HEIGHT, MAX_SIZE );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            else if ((cropRect.x + cropRect.width) > MAX_SIZE || cropRect.x < MIN_SIZE)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid cropRectangle.X: {0} and/or cropRectangle.Width: {1} - valid range is from {2} to {3} " +
                    "for X to (X + Width)", 
                    cropRectangle.X, cropRectangle.Width, MIN_SIZE, MAX_SIZE );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            else if ((cropRect.y + cropRect.height) > MAX_SIZE || cropRect.y < MIN_SIZE)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid cropRectangle.Y: {0 } and/or cropRectangle.Height: {1} - valid range is from {2} to {3} " +
                    "for Y to (Y + Height)", 
                    cropRectangle.Y, cropRectangle.Height, MIN_SIZE, MAX_SIZE );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }

            if((_error = WorkerImports.IX_Crop(_image._imagePointer, ProcessorId,cropRect)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Performs a flip of the bitmap (imHdle) horizontally.
        /// </summary>
        public void Flip()
        {
            SafetyChecks();

            if((_error = WorkerImports.IX_Flip(_image._imagePointer, ProcessorId))!=Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Performs a mirror of the bitmap (imHdle) vertically.
        /// </summary>
        public void Mirror()
        {
            SafetyChecks();

            if((_error = WorkerImports.IX_Mirror(_image._imagePointer, ProcessorId))!=Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Negates the bitmap (imHdle).
        /// </summary>
        public void Negate()
        {
            SafetyChecks();

            if((_error = WorkerImports.IX_Negate(_image._imagePointer, ProcessorId))!=Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }
 
        /// <summary>
        /// Rotates the bitmap (imHdle) by a specified double angle.
        /// </summary>
        public void Rotate(System.Double rotationAngle)
        {
           const System.Double MAX_ANGLE = 360.0;
            const System.Double MIN_ANGLE = -360.0;

            SafetyChecks();

            if (rotationAngle > MAX_ANGLE || rotationAngle < MIN_ANGLE)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid rotationAngle: {0}, range is {1} to {2}", 
                    rotationAngle, MIN_ANGLE, MAX_ANGLE );
                // Angles outside plus or minus 360 report ErrorBadAngle rather than the generic
                // invalid-option result.
                ErrorHandler.HandleError(this, Result.ErrorBadAngle, errmsg, new ArgumentException( errmsg )); 
            }


            if((_error = WorkerImports.IX_Rotate(_image._imagePointer, ProcessorId, rotationAngle))!=Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Performs an image resize to the new Size specifications (newSize) using a ResizeType (resizeType).
        /// </summary>
        /// <param name="newSize">Represents the new width and height of the 
        /// resulting image.</param>
        /// <param name="resizeType">Specifies image resizing method.</param>
        public void Resize(Size newSize, ResizeType resizeType)
        {
            // Both scale-resize options are off by default.
            Resize(newSize, resizeType, false, false);
        }

        /// <summary>
        /// Performs an image resize to the new Size specifications (newSize) using a ResizeType (resizeType).
        /// </summary>
        /// <param name="newSize">Represents the new width and height of the 
        /// resulting image.</param>
        /// <param name="resizeType">Specifies image resizing method.</param>
        /// <param name="scaleResizeToGray">Performs a scale resize to a gray 
        /// scale image without using a palette.</param>
        /// <param name="scaleResizePreserveBlack">Performs a scale resize 
        /// utilizing preserve black. When processing images, preserve black 
        /// will favor minimizing eclipsing of data over other smoothing 
        /// methods. This option has no affect unless used in conjunction with 
        /// the scaleResizeToGray option.</param>
        public void Resize(Size newSize, ResizeType resizeType, Boolean scaleResizeToGray, Boolean scaleResizePreserveBlack)
        {
            const int MAX_SIZE = int.MaxValue; // 32767
            const int MIN_SIZE = 0;

            SafetyChecks();

            if (newSize.Width > MAX_SIZE || newSize.Width < MIN_SIZE)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid newSize.Width: {0}, range is {1} to {2}", 
                    newSize.Width, MIN_SIZE, MAX_SIZE );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            else if (newSize.Height > MAX_SIZE || newSize.Height < MIN_SIZE)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid newSize.Height: {0}, range is {1} to {2}", 
                    newSize.Height, MIN_SIZE, MAX_SIZE );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }

            if((_error = WorkerImports.IX_Resize(_image._imagePointer, ProcessorId, 
                newSize, resizeType, scaleResizeToGray, scaleResizePreserveBlack)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
		}

        /// <summary>
        /// Blends the bitmap (imHdle) by the percentage of blend specified.
        /// </summary>
        public void Blend(System.Int32 blendPercent)
        {
            const System.Int32 MAX_PERCENT = 100;
            const System.Int32 MIN_PERCENT = 0;

            SafetyChecks();

            if (blendPercent > MAX_PERCENT || blendPercent < MIN_PERCENT)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid blendPercent: {0}, range is {1} to {2}", 
                    blendPercent, MIN_PERCENT, MAX_PERCENT );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }

            if((_error = WorkerImports.IX_Blend(_image._imagePointer, ProcessorId, blendPercent))!=Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Transforms the bitmap (imHdle) into a button using a ButtonStyle (style), a bevel width (bevelWidth), and a given intensity (bevelIntensity).
        /// </summary>
        public void Buttonize(ButtonStyle style, System.Int32 bevelWidth, System.Int32 bevelIntensity)
        {
            const System.Int32 MAX_INTENSITY = 100;
            const System.Int32 MIN_INTENSITY = 1;

            SafetyChecks();

            if (bevelIntensity > MAX_INTENSITY || bevelIntensity < MIN_INTENSITY)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid bevelIntensity: {0}, range is {1} to {2}", 
                    bevelIntensity, MIN_INTENSITY, MAX_INTENSITY );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }

            if((_error = WorkerImports.IX_Buttonize(_image._imagePointer, ProcessorId, style, bevelWidth, 
                bevelIntensity)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Performs a Gaussian blur in the bitmap (imHdle), blurring the edges of objects together.
        /// </summary>
        /// <remarks>
        /// The higher the Shades of Gray on images, the less effective the Blur 
        /// method is.
        /// </remarks>
        public void Blur()
        {
            SafetyChecks();

            if((_error = WorkerImports.IX_Blur(_image._imagePointer, ProcessorId))!=Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Makes the bitmap (imHdle) look like the original has been scattered.
        /// </summary>
        public void Diffuse()
        {
            SafetyChecks();

            if((_error = WorkerImports.IX_Diffuse(_image._imagePointer, ProcessorId))!=Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Performs a dilation of the bitmap (imHdle).
        /// </summary>
        public void Dilate()
        {
            SafetyChecks();

            if((_error = WorkerImports.IX_Dilate(_image._imagePointer, ProcessorId))!=Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Removes specks from the bitmap (imHdle).
        /// </summary>
        /// <remarks>
        /// This method is a misnomer for the Erode method as it erodes with 
        /// predetermined constants based upon the binarization of the image.
        /// </remarks>
        public void Despeckle()
        {
            SafetyChecks();

            if((_error = WorkerImports.IX_Despeckle(_image._imagePointer, ProcessorId))!=Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Automatically deskews a passed bitmap (imHdle).
        /// </summary>
        public void Deskew(DeskewType deskewType)
        {
            SafetyChecks();

           if((_error = WorkerImports.IX_Deskew(_image._imagePointer, ProcessorId, deskewType))!=Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Automatically deskews a passed bitmap (imHdle).
        /// </summary>
        public void Deskew()
        {
            SafetyChecks();

            if((_error = WorkerImports.IX_Deskew(_image._imagePointer, ProcessorId, DeskewType.Normal))!=Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Applies an emboss effect filter to the bitmap (imHdle).
        /// </summary>
        public void Emboss()
        {
            SafetyChecks();

            if((_error = WorkerImports.IX_Emboss(_image._imagePointer, ProcessorId))!=Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Performs equalization on the bitmap (imHdle).
        /// </summary>
        public void Equalize()
        {
            SafetyChecks();

            if((_error = WorkerImports.IX_Equalize(_image._imagePointer, ProcessorId))!=Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Performs an erosion on the bitmap (imHdle).
        /// </summary>
        public void Erode()
        {
            SafetyChecks();

            if((_error = WorkerImports.IX_Erode(_image._imagePointer, ProcessorId))!=Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Performs procurement with specified ImageX (bitmap2Handle) object on the base bitmap (imHdle).
        /// </summary>
        // Added for the build: Core's callers give one merge percentage, used as both limits.
        public void Merge(ref ImageX sourceImage, MergeSize mergeSize, MergeStyle mergeStyle, bool transparent,
            Color transparentColor, System.Int32 mergePercent)
        {
            Merge(ref sourceImage, mergeSize, mergeStyle, transparent, transparentColor, mergePercent, mergePercent);
        }

        public void Merge(ref ImageX sourceImage, MergeSize mergeSize, MergeStyle mergeStyle, bool transparent,
            Color transparentColor, System.Int32 mergePercentHigh, System.Int32 mergePercentLow)
        {
            const System.Int32 MAX_PERCENT = 100;
            const System.Int32 MIN_PERCENT = 0;

            SafetyChecks();
            
            // Both merge percentages are checked independently and may be given in either order
            // relative to each other.
            if (mergePercentHigh < MIN_PERCENT || mergePercentHigh > MAX_PERCENT)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid mergePercentHigh: {0}, range is {1} to {2}", 
                    mergePercentHigh, MIN_PERCENT, MAX_PERCENT );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            if (mergePercentLow < MIN_PERCENT || mergePercentLow > MAX_PERCENT)
            {
            errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid mergePercentLow: {0}, range is {1} to {2}", 
                    mergePercentLow, MIN_PERCENT, MAX_PERCENT );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }

            // The transparent color is passed in OLE form here, while most other methods use the
            // Win32 form. A system color therefore reaches the worker as its OLE system-color
            // value.
            if((_error = WorkerImports.IX_Merge(_image._imagePointer, sourceImage._imagePointer, ProcessorId, 
                mergeSize, mergeStyle, transparent, ColorTranslator.ToOle(transparentColor), mergePercentHigh, 
                mergePercentLow)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Performs a motion blur on the bitmap (imHdle) creating an effect similar to that of a camera capturing a horizontally moving target.
        /// </summary>
        /// <remarks>
        /// The higher the relative velocity, the faster the moving image will 
        /// appear.
        /// 
        /// This method will have no effect on images with a transparent alpha 
        /// channel.
        /// </remarks>
        public void MotionBlur(System.Int32 intensity, System.Int32 velocityX, System.Int32 velocityY)
        {
            const System.Int32 MIN_INTENSITY = 1;
            const System.Int32 MAX_INTENSITY = 25;
            const System.Int32 MIN_VELOCITY = -10;
            const System.Int32 MAX_VELOCITY = 10;

            SafetyChecks();

            if (intensity > MAX_INTENSITY || intensity < MIN_INTENSITY)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid intensity: {0}, range is {1} to {2}", 
                    intensity, MIN_INTENSITY, MAX_INTENSITY );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            if (velocityX > MAX_VELOCITY || velocityX < MIN_VELOCITY)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid intensity: {0}, range is {1} to {2}", 
                    velocityX, MIN_VELOCITY, MAX_VELOCITY );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            else if (velocityY > MAX_VELOCITY || velocityY < MIN_VELOCITY)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid intensity: {0}, range is {1} to {2}", 
                    velocityY, MIN_VELOCITY, MAX_VELOCITY );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }

            if((_error = WorkerImports.IX_MotionBlur(_image._imagePointer, ProcessorId, intensity, velocityX, 
                velocityY)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }       

        /// <summary>
        /// Applies a median filter to the image.
        /// </summary>
        public void Median()
        {
            SafetyChecks();

            if((_error = WorkerImports.IX_Median(_image._imagePointer, ProcessorId))!=Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Performs a mosaic on the bitmap (imHdle) using the passed block specifications (blockSize).
        /// </summary>
        public void Mosaic(System.Int32 blockSize)
        {
            const System.Int32 MIN_SIZE = 1;
            const System.Int32 MAX_SIZE = 63;

            SafetyChecks();

            if (blockSize > MAX_SIZE || blockSize < MIN_SIZE)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid blockSize: {0}, range is {1} to {2}", 
                    blockSize, MIN_SIZE, MAX_SIZE );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }

            if((_error = WorkerImports.IX_Mosaic(_image._imagePointer, ProcessorId, blockSize))!=Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Adds noise to the bitmap (imHdle).
        /// </summary>
        public void Noise(System.Int32 frequency, System.Int32 intensity)
        {
            const System.Int32 MIN_INTENSITY = 1;
            const System.Int32 MAX_INTENSITY = 255;
            const System.Int32 MIN_FREQUENCY = 1;
            const System.Int32 MAX_FREQUENCY = 20;

            SafetyChecks();

            if (intensity > MAX_INTENSITY || intensity < MIN_INTENSITY)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid intensity: {0}, range is {1} to {2}", 
                    intensity, MIN_INTENSITY, MAX_INTENSITY );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            if (frequency > MAX_FREQUENCY || frequency < MIN_FREQUENCY)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid frequency: {0}, range is {1} to {2}", 
                    frequency, MIN_FREQUENCY, MAX_FREQUENCY );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }

            if((_error = WorkerImports.IX_Noise(_image._imagePointer, ProcessorId, frequency, intensity))!=Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Generates an outline of the bitmap (imHdle).
        /// </summary>
        public void Outline()
        {
            SafetyChecks();

            if((_error = WorkerImports.IX_Outline(_image._imagePointer, ProcessorId))!=Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }    

        /// <summary>
        /// Caricatures the bitmap (imHdle).
        /// </summary>
        /// <remarks>
        /// The black picture on right type caricature occurs when a maximum 
        /// string length has been exceeded. The maximum string length is 255 
        /// characters; the best workaround is to reduce the size of the image.
        /// </remarks>
        public void Parabolic(ParabolicType type)
        {
            SafetyChecks();

            if((_error = WorkerImports.IX_Parabolic(_image._imagePointer, ProcessorId, type))!=Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Performs a perspective transform on bitmap (imHdle) utilizing the specified PerspectiveType (perspectiveType) and Percent (percent) for perspective.
        /// </summary>
        public void Perspective(PerspectiveType perspectiveType, System.Int32 percent)
        {
            const System.Int32 MAX_PERCENT = 100;
            const System.Int32 MIN_PERCENT = 0;

            SafetyChecks();

            if (percent > MAX_PERCENT || percent < MIN_PERCENT)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid percent: {0}, range is {1} to {2}", 
                    percent, MIN_PERCENT, MAX_PERCENT );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }

            if((_error = WorkerImports.IX_Perspective(_image._imagePointer, ProcessorId, 
                perspectiveType, percent)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Performs a pinch or bloat on the bitmap (imHdle).
        /// </summary>
        public void Pinch(System.Int32 intensity)
        {   
            const System.Int32 MAX_INTENSITY = 100;
            const System.Int32 MIN_INTENSITY = -100;

            SafetyChecks();

            if (intensity > MAX_INTENSITY || intensity < MIN_INTENSITY)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid intensity: {0}, range is {1} to {2}", 
                    intensity, MIN_INTENSITY, MAX_INTENSITY );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }

            if((_error = WorkerImports.IX_Pinch(_image._imagePointer, ProcessorId, intensity))!=Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Alters the tonal ranges/levels in the bitmap (imHdle).
        /// </summary>
        /// <remarks>
        /// Posterization of this magnitude is best used on low-contrast images 
        /// and grayscale ramps, and should not be used on RGB images.
        /// </remarks>
        public void Posterize(System.Int32 numberOfLevels)
        {
            const System.Int32 MAX_LEVELS = 255;
            const System.Int32 MIN_LEVELS = 2;

            SafetyChecks();

            if (numberOfLevels > MAX_LEVELS || numberOfLevels < MIN_LEVELS)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid numberOfLevels: {0}, range is {1} to {2}", 
                    numberOfLevels, MIN_LEVELS, MAX_LEVELS );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }

            if((_error = WorkerImports.IX_Posterize(_image._imagePointer, ProcessorId, numberOfLevels))!=Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }
        
        /// <summary>
        /// Enables the warping of an image using a quadrilateral bounding box.
        /// </summary>
        public void PolynomialWarp(Point boundingPoint1, Point boundingPoint2, Point boundingPoint3, Point boundingPoint4)
        {
            const int MAX_SIZE = int.MaxValue; // 32767
            const int MIN_SIZE = 0;

            SafetyChecks();

            if (boundingPoint1.X > MAX_SIZE || boundingPoint1.X < MIN_SIZE)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid boundingPoint1.X: {0}, range is {1} to {2}", 
                    boundingPoint1.X, MIN_SIZE, MAX_SIZE );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            else if (boundingPoint1.Y > MAX_SIZE || boundingPoint1.Y < MIN_SIZE)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid boundingPoint1.Y: {0}, range is {1} to {2}", 
                    boundingPoint1.Y, MIN_SIZE, MAX_SIZE );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            else if (boundingPoint2.X > MAX_SIZE || boundingPoint2.X < MIN_SIZE)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid boundingPoint2.X: {0}, range is {1} to {2}", 
                    boundingPoint2.X, MIN_SIZE, MAX_SIZE );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            else if (boundingPoint2.Y > MAX_SIZE || boundingPoint2.Y < MIN_SIZE)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid boundingPoint2.Y: {0}, range is {1} to {2}", 
                    boundingPoint2.Y, MIN_SIZE, MAX_SIZE );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            else if (boundingPoint3.X > MAX_SIZE || boundingPoint3.X < MIN_SIZE)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid boundingPoint3.X: {0}, range is {1} to {2}", 
                    boundingPoint3.X, MIN_SIZE, MAX_SIZE );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            else if (boundingPoint3.Y > MAX_SIZE || boundingPoint3.Y < MIN_SIZE)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid boundingPoint3.Y: {0}, range is {1} to {2}", 
                    boundingPoint3.Y, MIN_SIZE, MAX_SIZE );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            else if (boundingPoint4.X > MAX_SIZE || boundingPoint4.X < MIN_SIZE)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid boundingPoint4.X: {0}, range is {1} to {2}", 
                    boundingPoint4.X, MIN_SIZE, MAX_SIZE );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            else if (boundingPoint4.Y > MAX_SIZE || boundingPoint4.Y < MIN_SIZE)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid boundingPoint4.Y: {0}, range is {1} to {2}", 
                    boundingPoint4.Y, MIN_SIZE, MAX_SIZE );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }

            if((_error = WorkerImports.IX_PolynomialWarp(_image._imagePointer, ProcessorId, boundingPoint1, boundingPoint2, 
                boundingPoint3, boundingPoint4)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Removes black or white dust from the bitmap (imHdle).
        /// </summary>
        public void RemoveDust(System.Int32 defectThreshold, System.Int32 defectFilterAdjustment, 
            System.Int32 defectSmoothingAdjustment, DefectType defectType)
        {
            // DefectThreshold
            const System.Int32 MIN_THRESHOLD = -255;
            const System.Int32 MAX_THRESHOLD = 255;
            // DefectFilterAdjustment
            const System.Int32 MIN_FILTER = -6;
            const System.Int32 MAX_FILTER = 2;
            // DefectSmoothingAdjustment
            const System.Int32 MIN_SMOOTHING = -5;
            const System.Int32 MAX_SMOOTHING = 100;

            SafetyChecks();

            if (defectThreshold > MAX_THRESHOLD || defectThreshold < MIN_THRESHOLD)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid defectThreshold: {0}, range is {1} to {2}", 
                    defectThreshold, MIN_THRESHOLD, MAX_THRESHOLD );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            if (defectFilterAdjustment > MAX_FILTER || defectFilterAdjustment < MIN_FILTER)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid defectFilterAdjustment: {0}, range is {1} to {2}", 
                    defectFilterAdjustment, MIN_FILTER, MAX_FILTER );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            if (defectSmoothingAdjustment > MAX_SMOOTHING  || defectSmoothingAdjustment < MIN_SMOOTHING )
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid defectSmoothingAdjustment: {0}, range is {1} to {2}", 
                    defectSmoothingAdjustment, MIN_SMOOTHING, MAX_SMOOTHING );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }

            if((_error = WorkerImports.IX_RemoveDust(_image._imagePointer, ProcessorId, defectThreshold, 
                defectFilterAdjustment, defectSmoothingAdjustment, defectType)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Removes black or white scratches from the bitmap (imHdle).
        /// </summary>
        public void RemoveScratches(Point scratchStartingPoint, Point scratchEndingPoint, 
            System.Int32 scratchLineWidth, System.Int32 scratchThreshold, 
            System.Int32 scratchFilterAdjustment, System.Int32 scratchSmoothingAdjustment, 
            DefectType scratchType)
        {
            const System.Int32 MAX_THRESHOLD = 255;
            const System.Int32 MIN_THRESHOLD = -255;
            const System.Int32 MIN_FILTER = -6;
            const System.Int32 MAX_FILTER = 2;
            const System.Int32 MAX_SMOOTHING = 100;
            const System.Int32 MIN_SMOOTHING = -5;
            const System.Int32 MIN_SIZE = 0;
            const System.Int32 MAX_SIZE = int.MaxValue; // (32767)
            const System.Int32 MIN_LINE_WIDTH = 1;
            const System.Int32 MAX_LINE_WIDTH = MAX_SIZE;

            SafetyChecks();

            if (scratchStartingPoint.X > MAX_SIZE || scratchStartingPoint.X < MIN_SIZE)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid scratchStartingPoint.X: {0}, range is {1} to {2}", 
                    scratchStartingPoint.X, MIN_SIZE, MAX_SIZE );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            else if (scratchStartingPoint.Y > MAX_SIZE || scratchStartingPoint.Y < MIN_SIZE)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid scratchStartingPoint.Y: {0}, range is {1} to {2}", 
                    scratchStartingPoint.Y, MIN_SIZE, MAX_SIZE );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            else if (scratchEndingPoint.X > MAX_SIZE || scratchEndingPoint.X < MIN_SIZE)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid scratchEndingPoint.X: {0}, range is {1} to {2}", 
                    scratchEndingPoint.X, MIN_SIZE, MAX_SIZE );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            else if (scratchEndingPoint.Y > MAX_SIZE || scratchEndingPoint.Y < MIN_SIZE)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid scratchEndingPoint.Y: {0}, range is {1} to {2}", 
                    scratchEndingPoint.Y, MIN_SIZE, MAX_SIZE );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }

            // A zero-length scratch, with the start equal to the end, is rejected even when both
            // points are in range.
            if (scratchStartingPoint == scratchEndingPoint)
            {
                errmsg = string.Format(
                    CultureInfo.CurrentUICulture,
                    "Scratch starting and ending points can't be the same." );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg)); 
            }

            if (scratchLineWidth > MAX_LINE_WIDTH || scratchLineWidth < MIN_LINE_WIDTH)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid scratchLineWidth: {0}, range is {1} to {2}", 
                    scratchLineWidth, MIN_LINE_WIDTH, MAX_LINE_WIDTH );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            if (scratchThreshold > MAX_THRESHOLD || scratchThreshold < MIN_THRESHOLD)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid scratchThreshold: {0}, range is {1} to {2}", 
                    scratchThreshold, MIN_THRESHOLD, MAX_THRESHOLD );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            if (scratchFilterAdjustment > MAX_FILTER || scratchFilterAdjustment < MIN_FILTER)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid scratchFilterAdjustment: {0}, range is {1} to {2}", 
                    scratchFilterAdjustment, MIN_FILTER, MAX_FILTER );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            if (scratchSmoothingAdjustment > MAX_SMOOTHING || scratchSmoothingAdjustment < MIN_SMOOTHING)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid scratchSmoothingAdjustment: {0}, range is {1} to {2}", 
                    scratchSmoothingAdjustment, MIN_SMOOTHING, MAX_SMOOTHING );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }

            if((_error = WorkerImports.IX_RemoveScratches(_image._imagePointer, ProcessorId,
                scratchStartingPoint, scratchEndingPoint, scratchLineWidth, 
                scratchThreshold, scratchFilterAdjustment, scratchSmoothingAdjustment, scratchType)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Removes Red-Eye from the bitmap (imHdle).
        /// </summary>
        public void RemoveRedeye(RedeyePrecision precision, RedeyeShade eyeShade, 
            RedeyeGlare eyeGlare)
        {
            SafetyChecks();

            if((_error = WorkerImports.IX_RemoveRedeye(_image._imagePointer, ProcessorId, precision, 
                eyeShade, eyeGlare)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Automatically removes Red-Eye from the bitmap (imHdle).
        /// </summary>
        public void AutoRemoveRedeye(RedeyeShade eyeShade, RedeyeGlare eyeGlare, Boolean bUseRedeyeRectangles)
        {
            SafetyChecks();

            // set redeye rectangles to IX
            if(bUseRedeyeRectangles == true)
            {
                int rectCount;
                int x,y,width,height,conf;
                RedeyeRectangle rect;
                if(_redeyes != null)
                {
                    rectCount = _redeyes.Count;
                    if(rectCount == 0)
                    {
                        ErrorHandler.HandleError(this, Result.ErrorInvalidOption);
                    }
                    for(int i=0;i<rectCount;i++)
                    {
                        rect = _redeyes[i];
                        x = rect.Xposition;
                        y = rect.Yposition;
                        width = rect.Width;
                        height = rect.Height;
                        conf = rect.Confidence;
                        int rect_index;
                        if((_error = WorkerImports.IX_AddRedeyeRectangle(_image._imagePointer, ProcessorId, out rect_index,
                            x,y,width,height,conf)) != Result.Success)
                        {
                            ErrorHandler.HandleError(this, _error);
                        }

                    }
                }
                else
                {
                    ErrorHandler.HandleError(this, Result.ErrorInvalidOption);
                }

            }
            // call the algorithm to remove the redeye
            if((_error = WorkerImports.IX_AutoRemoveRedeye(_image._imagePointer, ProcessorId, eyeShade, 
                eyeGlare, bUseRedeyeRectangles)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
            // In rectangle mode the caller's rectangles are left as they are, and detection
            // results are not copied back.
            if(bUseRedeyeRectangles == true)
            {
                if((_error = WorkerImports.IX_DeleteAllRedeyeRectangles(_image._imagePointer, ProcessorId)) != Result.Success)
                {
                    ErrorHandler.HandleError(this, _error);
                }
                GC.KeepAlive(this);
                return;
            }

            // get rect vector and store in redeye collection properties
            if(_redeyes != null)
            {
                // The existing collection is emptied in place rather than replaced, so references
                // held by callers see the new results.
                while(_redeyes.Count>0)
                {
                    _redeyes.RemoveRectangle(0);
                }
            }
            else
            {
                _redeyes = new RedeyeCollection();
            }
            int redEyeCount;
            int X,Y,Width,Height,conf2,i2;
            RedeyeRectangle rect2;
            if((_error = WorkerImports.IX_GetRedeyeTotalCount(_image._imagePointer, ProcessorId,out redEyeCount)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
            i2=0;
            // Results are read by index from 0 to redEyeCount - 1 and appended in that order.
            while(i2<redEyeCount)
            {
                rect2 = new RedeyeRectangle();
                if((_error = WorkerImports.IX_GetRedeyeRectangle(_image._imagePointer, ProcessorId, i2, 
                    out X, out Y, out Width,out Height,out conf2)) != Result.Success)
                {
                    ErrorHandler.HandleError(this, _error);
                }
                rect2.Xposition = X;
                rect2.Yposition = Y;
                rect2.Width = Width;
                rect2.Height = Height;
                rect2.Confidence = conf2;
                _redeyes.Add(rect2);
                i2++;
            }

            // delete the rects in IpRect
            if((_error = WorkerImports.IX_DeleteAllRedeyeRectangles(_image._imagePointer, ProcessorId)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Gets and sets the Redeye rectangles to be used.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public RedeyeCollection Redeyes 
        {  
            get 
            {
                return _redeyes;
            } 
            set 
            {
                _redeyes = value;
            }
        }

        /// <summary>
        /// Performs a ripple on the bitmap (imHdle).
        /// </summary>
        public void Ripple(System.Int32 frequency, System.Int32 intensity, RippleDirection direction)
        {
            const System.Int32 MAX_FREQ = 100;
            const System.Int32 MIN_FREQ = 1;
            const System.Int32 MIN_INTENSITY = -100;
            const System.Int32 MAX_INTENSITY = 100;

            SafetyChecks();

            if (frequency > MAX_FREQ || frequency < MIN_FREQ)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid frequency: {0}, range is {1} to {2}", 
                    frequency, MIN_FREQ, MAX_FREQ );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            if (intensity > MAX_INTENSITY || intensity < MIN_INTENSITY)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid intensity: {0}, range is {1} to {2}", 
                    intensity, MIN_INTENSITY, MAX_INTENSITY );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }

            if((_error = WorkerImports.IX_Ripple(_image._imagePointer, ProcessorId, frequency, intensity, 
                direction)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Performs an image sharpening operation on the bitmap (imHdle).
        /// </summary>
        /// <remarks>
        /// Using the Sharpen method is similar to running the selected filter 
        /// multiple times.
        /// </remarks>
        public void Sharpen(System.Int32 intensity)
        {
            // use default filter1
            const SharpenFilter filter = SharpenFilter.SharpenFilter1;
            // The upper limit is taken from DefaultProgressPercentValue, so intensity is valid
            // from 1 to 10. Changing that default also changes this range.
            const System.Int32 MAX_INTENSITY = DefaultProgressPercentValue; 
            const System.Int32 MIN_INTENSITY = 1;

            SafetyChecks();

            if (intensity > MAX_INTENSITY || intensity < MIN_INTENSITY)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid intensity: {0}, range is {1} to {2}", 
                    intensity, MIN_INTENSITY, MAX_INTENSITY );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }

            if((_error = WorkerImports.IX_Sharpen(_image._imagePointer, ProcessorId, intensity, filter))!=Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Performs an image sharpening operation on the bitmap (imHdle).
        /// </summary>
        /// <remarks>
        /// Using the Sharpen method is similar to running the selected filter 
        /// multiple times.
        /// </remarks>
        public void Sharpen(System.Int32 intensity, SharpenFilter filter)
        {
            // Same 1 to 10 range, tied to DefaultProgressPercentValue.
            const System.Int32 MAX_INTENSITY = DefaultProgressPercentValue; 
            const System.Int32 MIN_INTENSITY = 1;

            SafetyChecks();

            if (intensity > MAX_INTENSITY || intensity < MIN_INTENSITY)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid intensity: {0}, range is {1} to {2}", 
                    intensity, MIN_INTENSITY, MAX_INTENSITY );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }

            if((_error = WorkerImports.IX_Sharpen(_image._imagePointer, ProcessorId, intensity, filter))!=Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Performs an image Softening operation of intensity (intensity) on the bitmap (imHdle).
        /// </summary>
        /// <remarks>
        /// Using the Soften method is similar to running the selected filter 
        /// multiple times.
        /// </remarks>
        public void Soften(System.Int32 intensity)
        {
            // default is SoftenFilter0
            const SoftenFilter filter = SoftenFilter.SoftenFilter0;
            // Same 1 to 10 range, tied to DefaultProgressPercentValue.
            const System.Int32 MAX_INTENSITY = DefaultProgressPercentValue; 
            const System.Int32 MIN_INTENSITY = 1;

            SafetyChecks();

            if (intensity > MAX_INTENSITY || intensity < MIN_INTENSITY)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid intensity: {0}, range is {1} to {2}", 
                    intensity, MIN_INTENSITY, MAX_INTENSITY );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }

            if((_error = WorkerImports.IX_Soften(_image._imagePointer, ProcessorId, intensity, filter))!=Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Performs an image Softening operation of intensity (intensity) on the bitmap (imHdle).
        /// </summary>
        /// <remarks>
        /// Using the Soften method is similar to running the selected filter 
        /// multiple times.
        /// </remarks>
        public void Soften(System.Int32 intensity, SoftenFilter filter)
        {
            // Same 1 to 10 range, tied to DefaultProgressPercentValue.
            const System.Int32 MAX_INTENSITY = DefaultProgressPercentValue; 
            const System.Int32 MIN_INTENSITY = 1;

            SafetyChecks();

            if (intensity > MAX_INTENSITY || intensity < MIN_INTENSITY)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid intensity: {0}, range is {1} to {2}", 
                    intensity, MIN_INTENSITY, MAX_INTENSITY );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }

            if((_error = WorkerImports.IX_Soften(_image._imagePointer, ProcessorId, intensity, filter))!=Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }
        
        /// <summary>
        /// Performs a Solarize on a passed bitmap (imHdle).
        /// </summary>
        public void Solarize(System.Int32 threshold)
        {
            const System.Int32 MAX_THRESHOLD = 255;
            const System.Int32 MIN_THRESHOLD = 0;

            SafetyChecks();

            if (threshold > MAX_THRESHOLD || threshold < MIN_THRESHOLD)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid threshold: {0}, range is {1} to {2}", 
                    threshold, MIN_THRESHOLD, MAX_THRESHOLD );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }

            if((_error = WorkerImports.IX_Solarize(_image._imagePointer, ProcessorId, threshold))!=Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Performs a swirl on the passed bitmap (imHdle).
        /// </summary>
        public void Swirl(System.Double degrees)
        {
            const System.Double MAX_DEGREES = 360.0;
            const System.Double MIN_DEGREES = 0.0;

            SafetyChecks();

            // Unlike Rotate, swirl degrees cannot be negative: the range is 0 to 360.
            if (degrees > MAX_DEGREES || degrees < MIN_DEGREES)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid degrees: {0}, range is {1} to {2}", 
                    degrees, MIN_DEGREES, MAX_DEGREES );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }

            if((_error = WorkerImports.IX_Swirl(_image._imagePointer, ProcessorId, degrees))!=Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Tiles an image with the provided tile image dimensions.
        /// </summary>
        /// <remarks>
        /// A line by line explanation of the code example given is available 
        /// in the User's Guide.
        /// </remarks>
        public void Tile(Size tileSize)
        {
            const int MAX_SIZE = int.MaxValue; // 32767
            const int MIN_SIZE = 1;

            SafetyChecks();

            if (tileSize.Width > MAX_SIZE || tileSize.Width < MIN_SIZE)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid tileSize.Width: {0}, range is {1} to {2}", 
                    tileSize.Width, MIN_SIZE, MAX_SIZE );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            else if (tileSize.Height > MAX_SIZE || tileSize.Height < MIN_SIZE)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid  tileSize.Height: {0}, range is {1} to {2}", 
                    tileSize.Height, MIN_SIZE, MAX_SIZE );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }

            if((_error = WorkerImports.IX_Tile(_image._imagePointer, ProcessorId, tileSize))!=Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Performs a twist in the passed direction on the passed block of the bitmap (imHdle).
        /// </summary>
        public void Twist(System.Int32 blockSize, TwistRotation rotation)
        {
            // The smallest block size is 2 here, while Mosaic accepts 1.
            const System.Int32 MIN_SIZE = 2;
            const System.Int32 MAX_SIZE = 63;

            SafetyChecks();

            if (blockSize > MAX_SIZE || blockSize < MIN_SIZE)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid blockSize: {0}, range is {1} to {2}", 
                    blockSize, MIN_SIZE, MAX_SIZE );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }

            if((_error = WorkerImports.IX_Twist(_image._imagePointer, ProcessorId, blockSize, rotation))!=Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Performs an image sharpening operation on the bitmap (imHdle).
        /// </summary>
        /// <remarks>
        /// Using the Unsharpen method is similar to running the selected filter 
        /// multiple times.
        /// </remarks>
        public void Unsharpen(System.Int32 intensity)
        {
            // default is UnsharpenFilter1
            const UnsharpenFilter filter = UnsharpenFilter.UnsharpenFilter1;
            // Same 1 to 10 range, tied to DefaultProgressPercentValue.
            const System.Int32 MAX_INTENSITY = DefaultProgressPercentValue; 
            const System.Int32 MIN_INTENSITY = 1;

            SafetyChecks();

            if (intensity > MAX_INTENSITY || intensity < MIN_INTENSITY)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid intensity: {0}, range is {1} to {2}", 
                    intensity, MIN_INTENSITY, MAX_INTENSITY );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }

            if((_error = WorkerImports.IX_Unsharpen(_image._imagePointer, ProcessorId, intensity, filter))!=Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Performs an image sharpening operation on the bitmap (imHdle).
        /// </summary>
        /// <remarks>
        /// Using the Unsharpen method is similar to running the selected filter 
        /// multiple times.
        /// </remarks>
        public void Unsharpen(System.Int32 intensity, UnsharpenFilter filter)
        {
            // Same 1 to 10 range, tied to DefaultProgressPercentValue.
            const System.Int32 MAX_INTENSITY = DefaultProgressPercentValue; 
            const System.Int32 MIN_INTENSITY = 1;

            SafetyChecks();

            if (intensity > MAX_INTENSITY || intensity < MIN_INTENSITY)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid intensity: {0}, range is {1} to {2}", 
                    intensity, MIN_INTENSITY, MAX_INTENSITY );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }

            if((_error = WorkerImports.IX_Unsharpen(_image._imagePointer, ProcessorId, intensity, filter))!=Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        ///  Creates a region that the processing functions can use.
        /// </summary>
        /// <remarks>
        /// If the passed region is valid, the processing functions that utilize the image 
        /// area are restricted to the area as defined by the region. If the region is null,
        /// the region is disabled and processing functions operate against the entire image.
        /// </remarks>
        public void SetRegion(GraphicsPath region)
        {
            SafetyChecks();
            // r != null ?
            if ( region != null )
            {
                // prepare _region object
                _region = new GraphicsPath(region.PathPoints, region.PathTypes);
                // The path is copied, so the caller may dispose its own instance. It is closed so
                // the worker receives a closed outline.
                _region.CloseFigure();
                // flatten the curve
                _region.Flatten();
                // call to imagXpress
                PointF [] pts = _region.PathPoints;
                Point pt = new Point();
                foreach (PointF ptF in pts)
                {
                    // Casting to int truncates toward zero, e.g. (10.7, 3.2) becomes (10, 3).
                    pt.X = (int)ptF.X;
                    pt.Y = (int)ptF.Y;
                    WorkerImports.IX_RgnAddPoint(ProcessorId, pt.X,pt.Y);
                }
                _bRgnEnabled = true;
                // The region is built only after all of its points have been added.
                WorkerImports.IX_RgnCreate(ProcessorId);
            }
            else
            { 
                // disable Region
                _region = region;
                _bRgnEnabled = false;
                WorkerImports.IX_RgnDelete(ProcessorId);
            }
            // update Area   
            WorkerImports.IX_GetIPArea(ProcessorId, out _bAreaEnabled);
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Deletes the existing region.
        /// </summary>
        public void DeleteRegion() 
        {
            Result error;
            if((error = WorkerImports.IX_RgnDelete(ProcessorId))!=Result.Success)
            {
                ErrorHandler.HandleError(this, error);
            }
			GC.KeepAlive(this);
        }


        /// <summary>
        /// Creates a rectangluar area that the processing functions can use.
        /// </summary>
        /// <remarks>
        /// If the passed area is valid, the processing functions that utilize the image 
        /// area are restricted to the area as defined by the rectangle. If the area is a 
        /// default rectangle (an empty rectangle), the area is disabled and the processing functions
        /// operate against the entire image.
        /// </remarks>
        public void SetArea(RectangleF boundingArea)
        {
            // Negative coordinates throw directly instead of going through ErrorHandler.
            if(boundingArea.X < 0 || boundingArea.Y < 0 ||
               boundingArea.Width < 0 || boundingArea.Height < 0)
            {
               throw new System.ArgumentException(
                   "Please specify a rectangle with positive coordinates.");
            }
            // The values are truncated to int, e.g. a width of 0.8 becomes 0, which disables the
            // area.
            _area = new Rectangle((int)boundingArea.X,(int)boundingArea.Y,(int)boundingArea.Width,(int)boundingArea.Height);
            // A zero width or height turns the area off rather than setting an empty one.
            if ((_area.Width != 0) && (_area.Height != 0))
            {
                _bAreaEnabled = true;
                WorkerImports.IX_Area(ProcessorId, _bAreaEnabled, _area.X, _area.Y, _area.Width, _area.Height);
            }
            else
            {
                // disable _area
                _bAreaEnabled = false;
                WorkerImports.IX_SetIPArea(ProcessorId, _bAreaEnabled);
            }
            
            // check to see if Region is disabled
            WorkerImports.IX_GetRgnEnabled(ProcessorId, out _bRgnEnabled);
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Gets and sets whether the region is enabled.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden), DefaultValue(DefaultRgnEnabledValue), Description("Gets and sets whether the region is enabled.")]
        public Boolean EnableRegion
        {
            set 
            {
                _bRgnEnabled = value;
                WorkerImports.IX_SetRgnEnabled(ProcessorId, value);
                // check to see if Area is disabled
                WorkerImports.IX_GetIPArea(ProcessorId, out _bAreaEnabled);
				GC.KeepAlive(this);
            }
            get
            {
                return _bRgnEnabled;
            }
        }
        /// <summary>
        /// Gets and sets whether the area is enabled.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden), DefaultValue(DefaultAreaEnabledValue), Description("Gets and sets whether the area is enabled.")]
        public Boolean EnableArea
        {
            set 
            {
                _bAreaEnabled = value;
                WorkerImports.IX_SetIPArea(ProcessorId, value);
                // check to see if Region is disabled
                WorkerImports.IX_GetRgnEnabled(ProcessorId, out _bRgnEnabled);
				GC.KeepAlive(this);
            }
            get
            {
                return _bAreaEnabled;
            }
        }

        /// <summary>
        /// Gets and sets the contrast method to use.
        /// </summary>
        [Browsable(true), DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Visible), DefaultValue( DefaultContrastMethodValue ), Description("Gets and sets the contrast method to use.")]
        public ContrastMethod ContrastMethod
        {
            get { return _contrastMethod; }
            set 
            { 
                _contrastMethod = value;
                if(IsAttached)
                {
                    WorkerImports.IX_SetContrastMethod(ProcessorId, value);
                }
				GC.KeepAlive(this);
            }
        }
                
        /// <summary>
        /// Gets and sets the palette for use when the ColorDepth method is called.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden), DefaultValue(typeof(IntPtr), "Zero"), Description("Gets and sets the palette for use when the ColorDepth method is called.")]
        public IntPtr LogPalette
        {
            get { return _logPalette; }
            set 
            { 
                _logPalette = value;
                if(IsAttached)
                {
                    WorkerImports.IX_SetLogPaletteFile(ProcessorId, _logPalette);
                }
				GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Creates a rectangluar area that the processing functions can use.
        /// </summary>
        /// <remarks>
        /// The region is formed using a total inverse or a non-inverted copy 
        /// of the passed boundingArea. See the Concepts section of the online 
        /// manual for more information about this method.
        /// </remarks>
        public void SetRegion(RectangleF boundingArea, RegionType regionType)
        {
            ProcessorRect bndArea;
            bndArea.x = (int)boundingArea.X;
            bndArea.y = (int)boundingArea.Y;
            // The width and height fields receive the right and bottom edges, not extents, e.g.
            // X=10 and Width=30 gives 40 here.
            bndArea.width = (int)boundingArea.Right;
            bndArea.height = (int)boundingArea.Bottom;
            WorkerImports.IX_RgnCreateFromRect(ProcessorId, bndArea, regionType);
            // Both cached flags are refreshed, because creating the region may change either one.
            WorkerImports.IX_GetRgnEnabled(ProcessorId, out _bRgnEnabled);
            WorkerImports.IX_GetIPArea(ProcessorId, out _bAreaEnabled);
			GC.KeepAlive(this);
        }
        
        /// <summary>
        /// Gets and sets the background color.
        /// </summary>
        /// <remarks>
        /// The background color is the color used to fill areas beyond the 
        /// boundaries of an image.
        /// </remarks>
        [Browsable(true), DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Visible), DefaultValue(typeof(Color), "Black"), Description("Gets and sets the background color.")]
        public Color BackgroundColor
        {
            get	
            { 
                return _bkgroundColor;
            }
            set 
            { 
                _bkgroundColor = value;
                if(IsAttached)
                {
                    WorkerImports.IX_SetBackGroundColor(ProcessorId, ColorTranslator.ToWin32(value));
                }
				GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Performs a convolution and/or deconvolution on the passed bitmap (imHdle).
        /// </summary>
        /// <remarks>
        /// A line by line explanation of the code example given is available 
        /// in the User's Guide.
        /// </remarks>
        public void Matrix(short[] nIPMatrixV, System.Int16 nIPMatrixD, System.Int16 nIPMatrixI)
        {
            const int MAX_SIZE = 8;
            const int MIN_SIZE = 0;
            const int MAX_DIVISOR = 999;
            const int MIN_DIVISOR = -999;
            const int MAX_OFFSET = 10;
            const int MIN_OFFSET = 0;

            int arrayLowerBound = nIPMatrixV.GetLowerBound(0);
            int arrayUpperBound = nIPMatrixV.GetUpperBound(0);

            SafetyChecks();

            // The matrix must have exactly nine elements, indexed 0 to 8.
            if (arrayLowerBound != MIN_SIZE || arrayUpperBound != MAX_SIZE )
            {
                errmsg = string.Format( 
                CultureInfo.CurrentUICulture, 
                "Invalid Array Bounds: {0} to {1}, range is 0 to 8", 
                arrayLowerBound, arrayUpperBound );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            // The divisor may be negative, but zero is rejected.
            if (nIPMatrixD > MAX_DIVISOR || nIPMatrixD < MIN_DIVISOR || nIPMatrixD == 0)
            {
                errmsg = string.Format( 
                CultureInfo.CurrentUICulture, 
                "Invalid nIPMatrixD parameter: {0}, range is -999 to 999, excluding 0.", 
                nIPMatrixD );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            if (nIPMatrixI > MAX_OFFSET || nIPMatrixI < MIN_OFFSET )
            {
                errmsg = string.Format( 
                CultureInfo.CurrentUICulture, 
                "Invalid nIPMatrixI parameter: {0}, range is from 0 to 10.", 
                nIPMatrixI );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }

            if((_error = WorkerImports.IX_Matrix(_image._imagePointer, ProcessorId, nIPMatrixV, nIPMatrixD, 
                nIPMatrixI)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }
        #endregion

        #region Safety Range Checks
        /// <summary>
        /// Unlike the processing methods, this throws ArgumentOutOfRangeException directly instead
        /// of going through ErrorHandler. Both bounds are inclusive.
        /// </summary>
        internal void CheckParameter(string propertyName, int value, int minValue, int maxValue)
        {
            if ( ( value < minValue) ||  ( value > maxValue) )
            {
                string message = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Value should be greater than or equal to {0} and less than or equal to {1}", 
                    minValue, maxValue );
                throw new System.ArgumentOutOfRangeException( propertyName, message );
            }
        }

        #endregion

        #region Functions with many parameters
       /// <summary>
       /// Performs Binarization on the passed bitmap (imHdle).
       /// </summary>
       public void Binarize(BinarizeMode mode, int lowThreshold, int highThreshold, 
           int gridAngle, int gridPitch, int eccentricity, int lceFactor, BinarizeBlur blur)
        {
            const int MIN_SIZE = 0;
            const int MAX_SIZE = 255;
            const int MIN_ANGLE = 0;
            const int MAX_ANGLE = 360;
            const int MIN_PITCH = 1;
            const int MAX_PITCH = 32;
            const int MAX_ECCEN = 256;
            const int MIN_ECCEN = -256;

            SafetyChecks();

            // Mode and blur are stored before the checks. Each threshold and grid value is stored
            // after its own check, so the Binarize properties reflect this call.
            _mode = mode;
            _blur = blur;
            if(lowThreshold < MIN_SIZE || lowThreshold > MAX_SIZE)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid lowThreshold: {0}, range is {1} to {2}", 
                    lowThreshold, MIN_SIZE, MAX_SIZE );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg)); 
            }
            _lowThreshold = lowThreshold;

            // The lower bound of highThreshold is the lowThreshold just passed, e.g. low 100
            // allows high values from 100 to 255.
            if(highThreshold < lowThreshold || highThreshold > MAX_SIZE) 
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid highThreshold: {0}, range is {1} to {2}", 
                    highThreshold, lowThreshold, MAX_SIZE );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg)); 
            }
            _highThreshold = highThreshold;

            if(lceFactor < MIN_SIZE || lceFactor > MAX_SIZE)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid lceFactor: {0}, range is {1} to {2}", 
                    lceFactor, MIN_SIZE, MAX_SIZE );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg)); 
            }
            _lceFactor = lceFactor;

            if(gridAngle < MIN_ANGLE || gridAngle > MAX_ANGLE)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid gridAngle: {0}, range is {1} to {2}", 
                    gridAngle, MIN_ANGLE, MAX_ANGLE );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg)); 
            }
            _gridAngle = gridAngle;

            if(gridPitch < MIN_PITCH || gridPitch > MAX_PITCH) 
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid gridPitch: {0}, range is {1} to {2}", 
                    gridPitch, MIN_PITCH, MAX_PITCH );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg)); 
            }
            _gridPitch = gridPitch;

            if(eccentricity < MIN_ECCEN || eccentricity > MAX_ECCEN)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid eccentricity: {0}, range is {1} to {2}", 
                    eccentricity, MIN_ECCEN, MAX_ECCEN );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg)); 
            }
            _eccentricity = eccentricity;

            if((_error = WorkerImports.IX_Binarize(_image._imagePointer, ProcessorId, mode, lowThreshold, 
                highThreshold, gridAngle, gridPitch, eccentricity, lceFactor, blur)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }
        
        /// <summary>
        /// Automatically performs Binarization on the passed bitmap (imHdle).
        /// </summary>
        public void AutoBinarize()
        {
            SafetyChecks();

            // The worker writes the chosen parameters straight into the same fields that Binarize
            // fills, so the Binarize properties report the automatic choice.
            if((_error = WorkerImports.IX_AutoBinarize(_image._imagePointer, ProcessorId, 
                out _mode, out _lowThreshold, 
                out _highThreshold, out _gridAngle, 
                out _gridPitch, out _eccentricity, 
                out _lceFactor, out _blur)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Automatically performs Binarization2 on the passed bitmap (imHdle).
        /// </summary>
        public void AutoBinarize2()
        {
            SafetyChecks();

            if((_error = WorkerImports.IX_AutoBinarize2(_image._imagePointer, 
                ProcessorId))!=Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }
                
        /// <summary>
        /// Gets the binarize mode used in AutoBinarize or Binarize.
        /// </summary>
        [Browsable(false), Description("Gets the binarize mode used in AutoBinarize or Binarize.")]
        public BinarizeMode BinarizeMode
        {
            get {return _mode;}
        }

        /// <summary>
        /// Gets the low threshold value set by the AutoBinarize or Binarize methods.
        /// </summary>
        [Browsable(false), Description("Gets the low threshold value set by the AutoBinarize or Binarize methods.")]
        public int BinarizeLowThreshold
        {
            get {return _lowThreshold;}
        }

        /// <summary>
        /// Gets the high threshold value set by the AutoBinarize or Binarize methods.
        /// </summary>
        [Browsable(false), Description("Gets the high threshold value set by the AutoBinarize or Binarize methods.")]
        public int BinarizeHighThreshold
        {
            get {return _highThreshold;}
        }

        /// <summary>
        /// Gets the grid angle value set by the AutoBinarize or Binarize methods.
        /// </summary>
        [Browsable(false), Description("Gets the grid angle value set by the AutoBinarize or Binarize methods.")]
        public int BinarizeGridAngle
        {
            get {return _gridAngle;}
        }

        /// <summary>
        /// Gets the grid pitch value set by the AutoBinarize or Binarize methods.
        /// </summary>
        [Browsable(false), Description("Gets the grid pitch value set by the AutoBinarize or Binarize methods.")]
        public int BinarizeGridPitch
        {
            get {return _gridPitch;}
        }

        /// <summary>
        /// Gets the eccentricity value set by the AutoBinarize or Binarize methods.
        /// </summary>
        [Browsable(false), Description("Gets the eccentricity value set by the AutoBinarize or Binarize methods.")]
        public int BinarizeEccentricity
        {
            get {return _eccentricity;}
        }

        /// <summary>
        /// Gets the local contrast enhancement factor set by AutoBinarize or Binarize methods.
        /// </summary>
        [Browsable(false), Description("Gets the local contrast enhancement factor set by AutoBinarize or Binarize methods.")]
        public int BinarizeLceFactor
        {
            get {return _lceFactor;}
        }

        /// <summary>
        /// Gets the blur value set by the AutoBinarize or Binarize methods.
        /// </summary>
        [Browsable(false), Description("Gets the blur value set by the AutoBinarize or Binarize methods.")]
        public BinarizeBlur BinarizeBlur
        {
            get {return _blur;}
        }

        /// <summary>
        /// Builds separations from the bitmap (imHdle).
        /// </summary>
        /// <remarks>
        /// A line by line explanation of the code example given is available 
        /// in the User's Guide.
        /// </remarks>
        public void ColorSeparation(SeparationType enumIPSeparationType,
            out IntPtr hPlane1, out IntPtr hPlane2, out IntPtr hPlane3, out IntPtr hPlane4)
        {
            SafetyChecks();

            if((_error = WorkerImports.IX_ColorSeparation(_image._imagePointer, 
                ProcessorId, enumIPSeparationType, out hPlane1, out hPlane2, out hPlane3, 
                out hPlane4)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }
        /// <summary>
        /// Builds separations from the bitmap (imHdle).
        /// </summary>
        /// <remarks>
        /// A line by line explanation of the code example given is available 
        /// in the User's Guide.
        /// </remarks>
        public void ColorSeparation(SeparationType enumIPSeparationType,
            out Bitmap bitmap1, out Bitmap bitmap2, out Bitmap bitmap3, out Bitmap bitmap4)
        {
            IntPtr hPlane1;
            IntPtr hPlane2;
            IntPtr hPlane3;
            IntPtr hPlane4;

            ColorSeparation(enumIPSeparationType, out hPlane1, out hPlane2, out hPlane3, out hPlane4);

            // FromHbitmap makes a managed copy, so each native handle is released right after
            // conversion.
            bitmap1 = Bitmap.FromHbitmap(hPlane1);
            WorkerImports.IX_DisposeGDIResource(hPlane1);

            bitmap2 = Bitmap.FromHbitmap(hPlane2);
            WorkerImports.IX_DisposeGDIResource(hPlane2);
            bitmap3 = Bitmap.FromHbitmap(hPlane3);
            WorkerImports.IX_DisposeGDIResource(hPlane3);

            // Only Rgba and Cmyk separations produce a fourth plane; for other types bitmap4 is
            // null and hPlane4 is not touched.
            if ((enumIPSeparationType == SeparationType.Rgba) || (enumIPSeparationType == SeparationType.Cmyk))
            {
                bitmap4 = Bitmap.FromHbitmap(hPlane4);
                WorkerImports.IX_DisposeGDIResource(hPlane4);
            }
            else
            {
                bitmap4 = null;
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Joins the bitmap1Handle, bitmap2Handle, and bitmap3Handle to the ImageX component on which the method is performed.
        /// </summary>
        public void ColorJoin(JoinType nJoinType, IntPtr hPlane1, IntPtr hPlane2, 
            IntPtr hPlane3, IntPtr hPlane4)
        {
            SafetyChecks();

            if(hPlane1 == IntPtr.Zero)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid parameter hPlane1: {0}", hPlane1 );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));    
            }
            if(hPlane2 == IntPtr.Zero)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid parameter hPlane2: {0}", hPlane2 );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));    
            }
            if(hPlane3 == IntPtr.Zero)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid parameter hPlane3: {0}", hPlane3 );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));    
            }
            // hPlane4 is required only for Cmyk and Argb joins; other join types accept
            // IntPtr.Zero.
            if(hPlane4 == IntPtr.Zero)
            {
                if (nJoinType == JoinType.Cmyk ||
                    nJoinType == JoinType.Argb)
                {
                    errmsg = string.Format( 
                        CultureInfo.CurrentUICulture, 
                        "Invalid parameter hPlane4: {0}", hPlane4 );
                    ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));    
                }           
            }

            if((_error = WorkerImports.IX_ColorJoinHandle(_image._imagePointer, ProcessorId, nJoinType,hPlane1,
                hPlane2, hPlane3, hPlane4)) != (Result.Success))
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Joins the bitmap1Handle, bitmap2Handle, and bitmap3Handle to the ImageX component on which the method is performed.
        /// </summary>
        public void ColorJoin(JoinType nJoinType, Bitmap bitmap1, Bitmap bitmap2, 
            Bitmap bitmap3, Bitmap bitmap4)
        {
            IntPtr pBits4 = System.IntPtr.Zero;
    
            SafetyChecks();

            // All planes must be 24bpp RGB and have the same size, because one rectangle and the
            // first bitmap's stride are used for every plane.
            if(bitmap1.PixelFormat != PixelFormat.Format24bppRgb)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid bitmap1 PixelFormat: {0}, should be: {1}", 
                    bitmap1.PixelFormat, PixelFormat.Format24bppRgb );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));    
            }
            if(bitmap2.PixelFormat != PixelFormat.Format24bppRgb)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid bitmap2 PixelFormat: {0}, should be: {1}", 
                    bitmap2.PixelFormat, PixelFormat.Format24bppRgb );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));    
            }
            if(bitmap3.PixelFormat != PixelFormat.Format24bppRgb)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid bitmap3 PixelFormat: {0}, should be: {1}", 
                    bitmap3.PixelFormat, PixelFormat.Format24bppRgb );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));    
            }
            if (bitmap1.Width != bitmap2.Width || 
                bitmap2.Width != bitmap3.Width)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid,  Widths are not equal: {0}, {1}, {2}", 
                    bitmap1.Width, bitmap2.Width, bitmap3.Width );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));    
            }
            if (bitmap1.Height != bitmap2.Height ||
                bitmap2.Height != bitmap3.Height) 
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid,  Heights are not equal: {0}, {1}, {2}", 
                    bitmap1.Height, bitmap2.Height, bitmap3.Height );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));    
            }

            BitmapData bitmapData4 = null;
            if (nJoinType == JoinType.Argb ||
                nJoinType == JoinType.Cmyk) 
            {
                if(bitmap4.PixelFormat != PixelFormat.Format24bppRgb)
                {
                    errmsg = string.Format( 
                        CultureInfo.CurrentUICulture, 
                        "Invalid bitmap4 PixelFormat: {0}, should be: {1}", 
                        bitmap4.PixelFormat, PixelFormat.Format24bppRgb );
                    ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));    
                }
                if (bitmap1.Width != bitmap4.Width ||
                    bitmap1.Height != bitmap4.Height)
                {
                    errmsg = string.Format( 
                        CultureInfo.CurrentUICulture, 
                        "Invalid,  Width or Heights are not equal: {0}, {1}, {2}, {3}", 
                        bitmap1.Width, bitmap4.Width, bitmap1.Height, bitmap4.Height );
                    ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));    
                }
            }

            // The locked rectangle comes from bitmap1. The earlier size checks make it valid for
            // the other bitmaps.
            Rectangle rect = new Rectangle(0,0,bitmap1.Width,bitmap1.Height);
            BitmapData bitmapData1 = bitmap1.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
            IntPtr pBits1 = bitmapData1.Scan0;

            BitmapData bitmapData2 = bitmap2.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
            IntPtr pBits2 = bitmapData2.Scan0;

            BitmapData bitmapData3 = bitmap3.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
            IntPtr pBits3 = bitmapData3.Scan0;                    

            if (nJoinType == JoinType.Argb ||
                nJoinType == JoinType.Cmyk) 
            {                    
                bitmapData4 = bitmap4.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb); 
                pBits4 = bitmapData4.Scan0;
            }

            // Only bitmapData1's width, height and stride are passed. The other planes share them,
            // because they have the same format and width.
            if((_error = WorkerImports.IX_ColorJoin(_image._imagePointer, 
                ProcessorId, nJoinType, bitmapData1.Width, bitmapData1.Height,
                bitmapData1.Stride, pBits1, pBits2, pBits3, 
                pBits4)) != Result.Success)
            {
                // The bits are unlocked before the error is reported, because ErrorHandler may
                // throw and leave the bitmaps locked.
                bitmap1.UnlockBits(bitmapData1);
                bitmap2.UnlockBits(bitmapData2);
                bitmap3.UnlockBits(bitmapData3);
                if (nJoinType == JoinType.Argb ||
                    nJoinType == JoinType.Cmyk)
                { 
                    bitmap4.UnlockBits(bitmapData4);
                }
                ErrorHandler.HandleError(this, _error);
            }
            // On success the same bitmaps are unlocked here; bitmap4 only when it was locked
            // above.
            bitmap1.UnlockBits(bitmapData1);
            bitmap2.UnlockBits(bitmapData2);
            bitmap3.UnlockBits(bitmapData3);

            if (nJoinType == JoinType.Argb ||
                nJoinType == JoinType.Cmyk) 
            {
                bitmap4.UnlockBits(bitmapData4);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Gets the rotation angle of skew in the image.
        /// </summary>
        [Browsable(false)]
        public double RotationAngle
        {
            get
            {
                // Every result property reads from the worker against the current image, so an
                // image must be set before any of them is read.
                SafetyChecks();

                double rotAngle;
                Result ret;
                if((ret = WorkerImports.IX_GetIPRotationAngle(_image._imagePointer, 
                    ProcessorId,out rotAngle))!=Result.Success)
                {
                    ErrorHandler.HandleError(this, ret);
                }
				GC.KeepAlive(this);
                return rotAngle;
            }
        }

        /// <summary>
        /// Gets the degree of confidence in accuracy of the results.
        /// </summary>
        [Browsable(false)]
        public short Confidence
        {
            get
            {
                SafetyChecks();

                short iconf;
                Result ret;
                if((ret = WorkerImports.IX_GetIPConfidence(_image._imagePointer, ProcessorId,out iconf))
                    !=Result.Success)
                {
                    ErrorHandler.HandleError(this, ret);
                }
				GC.KeepAlive(this);
                return iconf;
            }
        }

        /// <summary>
        /// Gets the degree of aggregate item placement variation.
        /// </summary>
        [Browsable(false)]
        public short Variation
        {
            get
            {
                SafetyChecks();

                short ivar;
                Result ret;
                if((ret = WorkerImports.IX_GetIPVariation(_image._imagePointer, ProcessorId,out ivar))
                    !=Result.Success)
                {
                    ErrorHandler.HandleError(this, ret);
                }
				GC.KeepAlive(this);
                return ivar;
            }
        }

        /// <summary>
        /// Gets a value indicating whether or not the image as been successfully modified.
        /// </summary>
        [Browsable(false)]
        public Boolean ImageWasModified
        {
            get
            {
                SafetyChecks();

                bool bImageWasModified;
                Result ret;
                if((ret = WorkerImports.IX_GetIPImageWasModified(_image._imagePointer, 
                    ProcessorId, out bImageWasModified))!=Result.Success)
                {
                    ErrorHandler.HandleError(this, ret);
                }
				GC.KeepAlive(this);
                return bImageWasModified;
            }
        }

        /// <summary>
        /// The number of lines found in the image.
        /// </summary>

        [Browsable(false)]
        public int CountOfLinesFound
        {
            get
            {
                SafetyChecks();

                int fndline;
                Result ret;
                if((ret = WorkerImports.IX_GetIPCountOfLinesFound(_image._imagePointer, ProcessorId,
                    out fndline))!=Result.Success)
                {
                    ErrorHandler.HandleError(this, ret);
                }
				GC.KeepAlive(this);
                return fndline;
            }
        }

        /// <summary>
        /// The number of objects found in the image.
        /// </summary>

        [Browsable(false)]
        public int CountOfObjectsFound
        {
            get
            {
                SafetyChecks();

                int iobj;
                Result ret;
                if((ret = WorkerImports.IX_GetIPCountOfObjectsFound(_image._imagePointer, 
                    ProcessorId,out iobj))!=Result.Success)
                {
                    ErrorHandler.HandleError(this, ret);
                }
				GC.KeepAlive(this);
                return iobj;
            }
        }

        /// <summary>
        /// The number of specks found in the image.
        /// </summary>
        [Browsable(false)]
        public int CountOfSpecsFound
        {
            get
            {
                SafetyChecks();
                int nCount;
                Result ret;
                if((ret = WorkerImports.IX_GetIPCountOfSpecsFound(_image._imagePointer, ProcessorId,
                    out nCount))!=Result.Success)
                {
                    ErrorHandler.HandleError(this, ret);
                }
				GC.KeepAlive(this);
                return nCount;
            }
        }

        /// <summary>
        /// A check to see if the bitmap contains a blank page.
        /// </summary>
        [Browsable(false)]
        public Boolean BlankPageDetected
        {
            get
            {
                SafetyChecks();

                bool bBlankDetected;
                Result ret;
                if((ret = WorkerImports.IX_GetIPBlankPageDetected(_image._imagePointer, ProcessorId,
                    out bBlankDetected))!=Result.Success)
                {
                    ErrorHandler.HandleError(this, ret);
                }
				GC.KeepAlive(this);
                return bBlankDetected;
            }
        }
        #endregion

        #region Document Processing Methods

        /// <summary>
        /// Performs document deskew on the passed bitmap (imHdle).
        /// </summary>
        public void DocumentDeskew(double MinimumAngle, System.Int16 MinimumConfidence,
            Color PadColor,  Boolean MaintainOriginalSize, System.Int16 Quality)
        {
            // The minimum angle is limited to 0 to 5 degrees, while confidence and quality are
            // limited to percentages.
            const System.Double MAX_ANGLE = 5.0;
            const System.Double MIN_ANGLE = 0.0;
            const System.Int16 MAX_CONFIDENCE = 100;
            const System.Int16 MIN_CONFIDENCE = 0;
            const System.Int16 MAX_QUALITY = 100;
            const System.Int16 MIN_QUALITY = 1;

            SafetyChecks();

            if (MinimumAngle < MIN_ANGLE || MinimumAngle > MAX_ANGLE)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid MinimumAngle: {0}, range is {1} to {2}", 
                    MinimumAngle, MIN_ANGLE, MAX_ANGLE );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            if (MinimumConfidence > MAX_CONFIDENCE || MinimumConfidence < MIN_CONFIDENCE)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid MinimumConfidence: {0}, range is {1} to {2}", 
                    MinimumConfidence, MIN_CONFIDENCE, MAX_CONFIDENCE );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            // Only pure White and Pure Black are accepted, compared by Color equality, so a named
            // color and an ARGB value may compare differently.
            if (PadColor != Color.White && PadColor != Color.Black)
            {
                errmsg = string.Format( 
                CultureInfo.CurrentUICulture, 
                "Invalid Color: {0}, valid values are only {1} and {2}", 
                PadColor.ToString(), Color.White.ToString(), Color.Black.ToString() );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            if (Quality > MAX_QUALITY || Quality < MIN_QUALITY)
            {
                errmsg = string.Format( 
                CultureInfo.CurrentUICulture, 
                "Invalid Quality: {0}, range is {1} to {2}", 
                Quality, MIN_QUALITY, MAX_QUALITY );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }

            // The pad color reaches the worker as 0 for black and int.MaxValue for white.
            int padColor = 0;
            if(PadColor == Color.White)
            {
                padColor = int.MaxValue;
            }

            if((_error = WorkerImports.IX_DocumentDeskew(_image._imagePointer, ProcessorId, 
                MinimumAngle, MinimumConfidence, padColor, MaintainOriginalSize, 
                Quality)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Performs document despeckle on the passed bitmap (imHdle).
        /// </summary>
        public void DocumentDespeckle( System.Int16 SpeckWidth = 2, System.Int16 SpeckHeight = 2)
        {
            const System.Int16 MIN_SPECK = 1;
            const System.Int16 MAX_SPECK = 100;

            SafetyChecks();

            if (SpeckWidth > MAX_SPECK || SpeckWidth < MIN_SPECK)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid SpeckWidth: {0}, range is {1} to {2}", 
                    SpeckWidth, MIN_SPECK, MAX_SPECK );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            if (SpeckHeight > MAX_SPECK || SpeckHeight < MIN_SPECK)
            {
                errmsg = string.Format( 
                CultureInfo.CurrentUICulture, 
                "Invalid SpeckHeight: {0}, range is {1} to {2}", 
                SpeckHeight, MIN_SPECK, MAX_SPECK );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }

            if((_error = WorkerImports.IX_DocumentDespeckle(_image._imagePointer, ProcessorId, 
                SpeckWidth, SpeckHeight)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Performs document line removal on the passed bitmap (imHdle).
        /// </summary>
        public void DocumentLineRemoval(
            int MinLength = 50, 
            System.Int16 MaxThickness = 20, 
            double MinAspectRatio = 10.0, 
            System.Int16 MaxGap = 1, 
            System.Int16 MaxCharRepairSize = 20)
        {
            // MinLength below 26 is rejected, even though the default is 50.
            const int MIN_LENGTH = 26;
            const int MAX_LENGTH = 20000;
            const System.Int16 MIN_THICKNESS = 1;
            const System.Int16 MAX_THICKNESS = 50;
            const System.Int16 MAX_GAP = 20;
            const System.Int16 MIN_GAP = 0;
            const System.Int16 MIN_CHAR_REPAIR = 0;
            const System.Int16 MAX_CHAR_REPAIR = 100;
            const double MIN_ASPECT_RATIO = 1.0;
            const double MAX_ASPECT_RATIO = 1000;

            SafetyChecks();

            if (MinLength > MAX_LENGTH || MinLength < MIN_LENGTH)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid MinLength: {0}, range is {1} to {2}", 
                    MinLength, MIN_LENGTH, MAX_LENGTH );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            if (MaxThickness > MAX_THICKNESS || MaxThickness < MIN_THICKNESS)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid MaxThickness: {0}, range is {1} to {2}", 
                    MaxThickness, MIN_THICKNESS, MAX_THICKNESS );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            if (MaxGap > MAX_GAP || MaxGap < MIN_GAP)
            {
                errmsg = string.Format( 
                CultureInfo.CurrentUICulture, 
                "Invalid MaxGap: {0}, range is {1} to {2}", 
                MaxGap, MIN_GAP, MAX_GAP );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            if (MaxCharRepairSize > MAX_CHAR_REPAIR || 
                MaxCharRepairSize < MIN_CHAR_REPAIR)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid MaxCharRepairSize: {0}, range is {1} to {2}", 
                    MaxCharRepairSize, MIN_CHAR_REPAIR, MAX_CHAR_REPAIR );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            if (MinAspectRatio < MIN_ASPECT_RATIO || MinAspectRatio > MAX_ASPECT_RATIO)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid MinAspectRatio: {0}, range is {1} to {2}", 
                    MinAspectRatio, MIN_ASPECT_RATIO, MAX_ASPECT_RATIO );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }

            if((_error = WorkerImports.IX_DocumentLineRemoval(_image._imagePointer, ProcessorId, 
                MinLength, MaxThickness, MinAspectRatio, MaxGap, MaxCharRepairSize)) != 
                Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Performs document dilate on the passed bitmap (imHdle).
        /// </summary>
        public void DocumentDilate(System.Int16 Amount = 1, EnhancementDirection Direction = EnhancementDirection.All)
        {
            const System.Int16 MIN_AMOUNT = 1;
            const System.Int16 MAX_AMOUNT = 500;

            SafetyChecks();

            if (Amount > MAX_AMOUNT || Amount < MIN_AMOUNT)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid Amount: {0}, range is {1} to {2}", 
                    Amount, MIN_AMOUNT, MAX_AMOUNT );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }

            if((_error = WorkerImports.IX_DocumentDilate(_image._imagePointer, ProcessorId, 
                Amount, Direction)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Performs document erode on the passed bitmap (imHdle).
        /// </summary>
        public void DocumentErode(System.Int16 Amount = 1, EnhancementDirection Direction = EnhancementDirection.All)
        {
            const System.Int16 MIN_AMOUNT = 1;
            const System.Int16 MAX_AMOUNT = 500;

            SafetyChecks();

            if (Amount > MAX_AMOUNT || Amount < MIN_AMOUNT)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid Amount: {0}, range is {1} to {2}", 
                    Amount, MIN_AMOUNT, MAX_AMOUNT );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }

            if((_error = WorkerImports.IX_DocumentErode(_image._imagePointer, ProcessorId, 
                Amount, Direction)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }
        
        /// <summary>
        /// Performs document zoom smooth on the passed bitmap (imHdle).
        /// </summary>
        public void DocumentZoomSmooth()
        {
            SafetyChecks();

            if((_error = WorkerImports.IX_DocumentZoomSmooth(_image._imagePointer, 
                ProcessorId)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Performs document shear on the passed bitmap (imHdle).
        /// </summary>
        public void DocumentShear(Double ShearAngle, Color PadColor, ShearType ShearType)
        {
            const Double MIN_ANGLE = -70.0;
            const Double MAX_ANGLE = 70.0;

            SafetyChecks();

            if (ShearAngle < MIN_ANGLE || ShearAngle > MAX_ANGLE)
            {
                errmsg = string.Format( 
                CultureInfo.CurrentUICulture, 
                "Invalid ShearAngle: {0}, range is {1} to {2}", 
                ShearAngle, MIN_ANGLE, MAX_ANGLE );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }

            if((_error = WorkerImports.IX_DocumentShear(_image._imagePointer, ProcessorId, ShearAngle, 
                ColorTranslator.ToWin32(PadColor), ShearType)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Performs document blob removal on the passed bitmap (imHdle).
        /// </summary>
        public void DocumentBlobRemoval(Rectangle Area, 
            int MinPixelCount = 300, int MaxPixelCount = 10000, 
            System.Int16 MinDensity = 50)
        {
            const int MIN_SIZE = 1;
            const int MAX_SIZE = int.MaxValue; // 32767
            const System.Int16 Min_DENSITY = 0;
            const System.Int16 MAX_DENSITY = 100;

            SafetyChecks();

            if (MinPixelCount > MAX_SIZE || MinPixelCount < MIN_SIZE)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid MinPixelCount: {0}, range is {1} to {2}", 
                    MinPixelCount, MIN_SIZE, MAX_SIZE );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            if (MaxPixelCount > MAX_SIZE || MaxPixelCount < MIN_SIZE)
            {
                errmsg = string.Format( 
                CultureInfo.CurrentUICulture, 
                "Invalid MaxPixelCount: {0}, range is {1} to {2}", 
                MaxPixelCount, MIN_SIZE, MAX_SIZE );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            if (MinDensity > MAX_DENSITY || MinDensity < Min_DENSITY)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid MinDensity: {0}, range is {1} to {2}", 
                    MinDensity, Min_DENSITY, MAX_DENSITY );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            // An area at the origin is accepted even with zero size. Any other position requires a
            // nonzero width and height.
            if (!(Area.Left == 0 && Area.Top == 0))
            {
                if ((Area.Width == 0) || (Area.Height == 0))
                {
                    errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid Area, width and height must be greater than 0." );
                    ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
                }
            }

            if((_error = WorkerImports.IX_DocumentBlobRemoval(_image._imagePointer, ProcessorId, 
                Area, MinPixelCount, MaxPixelCount, MinDensity)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Performs document blank page detect on the passed bitmap (imHdle).
        /// </summary>
        public void DocumentBlankPageDetect(int Margin, int MinObjectDimension,
            int GapFill, Boolean IgnoreBorder)
        {
            const int MAX_SIZE = int.MaxValue; // 32767
            const int MIN_SIZE = 0;
            const int MAX_DIM = int.MaxValue; //32767
            const int MIN_DIM = 1;

            SafetyChecks();

            // Margin is converted to left, top, right, bottom.            
            if (Margin > MAX_SIZE || Margin < MIN_SIZE)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid Margin: {0}, range is {1} to {2}", 
                    Margin, MIN_SIZE, MAX_SIZE );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            if (GapFill > MAX_SIZE || GapFill < MIN_SIZE)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid GapFill: {0}, range is {1} to {2}", 
                    GapFill, MIN_SIZE, MAX_SIZE );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            if (MinObjectDimension > MAX_DIM || MinObjectDimension < MIN_DIM)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid MinObjectDimension: {0}, range is {1} to {2}", 
                    MinObjectDimension, MIN_DIM, MAX_DIM );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }

            // The single margin is applied to all four sides: left, top, right and bottom.
            if((_error = WorkerImports.IX_DocumentBlankPageDetect(_image._imagePointer, ProcessorId, 
                Margin, Margin, Margin, Margin, 
                MinObjectDimension, GapFill, IgnoreBorder)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Performs document blank page detect on the passed bitmap (imHdle).
        /// </summary>
        public void DocumentBlankPageDetect(int LeftMargin = 0, int TopMargin = 0, int RightMargin = 0, int BottomMargin = 0,
            int MinObjectDimension = 10, int GapFill = 5, Boolean IgnoreBorder = false)
        {
            const int MAX_SIZE = int.MaxValue; // 32767
            const int MIN_SIZE = 0;
            const int MAX_DIM = int.MaxValue; // 32767
            const int MIN_DIM = 1;

            SafetyChecks();

            if (LeftMargin > MAX_SIZE || LeftMargin < MIN_SIZE)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid Left Margin: {0}, range is {1} to {2}", 
                    LeftMargin, MIN_SIZE, MAX_SIZE );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            if (TopMargin > MAX_SIZE || TopMargin < MIN_SIZE)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid Top Margin: {0}, range is {1} to {2}", 
                    TopMargin, MIN_SIZE, MAX_SIZE );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            if (RightMargin > MAX_SIZE || RightMargin < MIN_SIZE)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid Right Margin: {0}, range is {1} to {2}", 
                    RightMargin, MIN_SIZE, MAX_SIZE );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            if (BottomMargin > MAX_SIZE || BottomMargin < MIN_SIZE)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid Bottom Margin: {0}, range is {1} to {2}", 
                    BottomMargin, MIN_SIZE, MAX_SIZE );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            if (GapFill > MAX_SIZE || GapFill < MIN_SIZE)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid GapFill: {0}, range is {1} to {2}", 
                    GapFill, MIN_SIZE, MAX_SIZE );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            if (MinObjectDimension > MAX_DIM || MinObjectDimension < MIN_DIM)
            {
                errmsg = string.Format( 
                    CultureInfo.CurrentUICulture, 
                    "Invalid MinObjectDimension: {0}, range is {1} to {2}", 
                    MinObjectDimension, MIN_DIM, MAX_DIM );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }

            if((_error = WorkerImports.IX_DocumentBlankPageDetect(
                _image._imagePointer, ProcessorId, 
                LeftMargin, TopMargin, RightMargin, BottomMargin, 
                MinObjectDimension, GapFill, IgnoreBorder)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Performs the Document Border Crop by cropping to the detected border.
        /// This method is deprecated and will be removed in a future release.
        /// Please use DocumentBorderCrop(bool) instead.
        /// </summary>
        [Obsolete("This method is deprecated, use DocumentBorderCrop(bool) instead.")]
        public void DocumentBorderCrop()
        {
            SafetyChecks();

            if((_error = WorkerImports.IX_DocumentBorderCrop(_image._imagePointer, 
                ProcessorId, true)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }
        /// <summary>
        /// Performs the Document Border Crop by cropping to the detected border.
        /// </summary>
        /// <param name="deskewBorder">deskewBorder Indicates whether to "deskew" the border during crop.</param>
        /// <seealso cref="Drarivan.ImagXpressSdk.Processor.DocumentBorderCrop()" />
        public void DocumentBorderCrop(Boolean deskewBorder = true) 
        {
            SafetyChecks();

            if((_error = WorkerImports.IX_DocumentBorderCrop(_image._imagePointer, 
                ProcessorId, deskewBorder)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }

        #endregion

        #region Not HTML documented
        // ProcessorEX started from here
        /// <summary>
        /// Performs document color balance adjustments
        /// </summary>
        /// <param name="color">Color to rebalance</param>
        /// <param name="red">how much red to add to the specified color</param>
        /// <param name="green">how much green to add to the specified color</param>
        /// <param name="blue">how much blue to add to the specified color</param>
        public void AdjustColorBalance(System.Int16 color, System.Int16 red, System.Int16 green, System.Int16 blue)
        {
            SafetyChecks();

            // The bounds are locals rather than constants because MIN_VAL is reassigned below.
            System.Int16 MIN_VAL =0;
            System.Int16 MAX_VAL = 100;
            if (color > MAX_VAL || color < MIN_VAL)
            {
                errmsg = string.Format( 
                CultureInfo.CurrentUICulture, 
                "Invalid color: {0}, range is {1} to {2}", 
                color, MIN_VAL, MAX_VAL );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            // The same variables are reused: color ranges from 0 to 100, while the red, green and
            // blue additions range from -100 to 100.
            MIN_VAL = -100;
            if (red > MAX_VAL || red < MIN_VAL)
            {
                errmsg = string.Format( 
                CultureInfo.CurrentUICulture, 
                "Invalid red: {0}, range is {1} to {2}", 
                red, MIN_VAL, MAX_VAL );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            if (green > MAX_VAL || green < MIN_VAL)
            {
                errmsg = string.Format( 
                CultureInfo.CurrentUICulture, 
                "Invalid green: {0}, range is {1} to {2}", 
                green, MIN_VAL, MAX_VAL );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            if (blue > MAX_VAL || blue < MIN_VAL)
            {
                errmsg = string.Format( 
                CultureInfo.CurrentUICulture, 
                "Invalid blue: {0}, range is {1} to {2}", 
                blue, MIN_VAL, MAX_VAL );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }

            if((_error = WorkerImports.IX_AdjustColorBalance(_image._imagePointer, ProcessorId, 
                color, red, green, blue)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }
        
        /// <summary>
        /// Performs document lightness adjustments
        /// </summary>
        /// <param name="shadows">How much to lighten the shadows</param>
        /// <param name="highlights">How much to lighten the highlights</param>
        public void AdjustLightness(System.Int16 shadows, System.Int16 highlights)
        {
            SafetyChecks();

            System.Int16 MIN_VAL =0;
            System.Int16 MAX_VAL = 100;

            if (shadows > MAX_VAL || shadows < MIN_VAL)
            {
                errmsg = string.Format( 
                CultureInfo.CurrentUICulture, 
                "Invalid shadows: {0}, range is {1} to {2}", 
                shadows, MIN_VAL, MAX_VAL );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }
            if (highlights > MAX_VAL || highlights < MIN_VAL)
            {
                errmsg = string.Format( 
                CultureInfo.CurrentUICulture, 
                "Invalid shadows: {0}, range is {1} to {2}", 
                highlights, MIN_VAL, MAX_VAL );
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, errmsg, new ArgumentException(errmsg));
            }

            if((_error = WorkerImports.IX_AdjustLightness(_image._imagePointer, 
                ProcessorId, shadows, highlights)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }
        
        /// <summary>
        /// Performs document color balance adjustments
        /// </summary>
        public void AutoColorBalance()
        {
            SafetyChecks();

            if((_error = WorkerImports.IX_AutoColorBalance(_image._imagePointer, 
                ProcessorId)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }
        
        /// <summary>
        /// Performs document lightness adjustments
        /// </summary>
        public void AutoLightness()
        {
            SafetyChecks();

            if((_error = WorkerImports.IX_AutoLightness(_image._imagePointer, 
                ProcessorId)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }
        
        /// <summary>
        /// Adds an alpha channel to the bitmap handle
        /// </summary>
        public void AlphaAdd(IntPtr hPlane)
        {
            SafetyChecks();

            if((_error = WorkerImports.IX_AlphaAddHandle(_image._imagePointer,
                ProcessorId, hPlane)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }
        
        /// <summary>
        /// Adds an alpha channel to the passed bitmap
        /// </summary>
        public void AlphaAdd(System.Drawing.Bitmap Plane)
        {
            SafetyChecks();

            // Only 24bpp RGB planes are accepted; other formats are reported as ErrorInvalidFormat
            // and the plane is not locked.
            if (Plane.PixelFormat != PixelFormat.Format24bppRgb)
            {
                ErrorHandler.HandleError(this, Result.ErrorInvalidFormat);
            }
            else
            {
                Rectangle rect = new Rectangle(0, 0, Plane.Width, Plane.Height);
                BitmapData deviceData = Plane.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);                    

                if((_error = WorkerImports.IX_AlphaAdd(_image._imagePointer, ProcessorId, Plane.Width, 
                    Plane.Height, deviceData.Stride, 
                    deviceData.Scan0)) != Result.Success)
                {
                    // The plane is unlocked before the error is reported, because ErrorHandler may
                    // throw.
                    Plane.UnlockBits(deviceData);
                    ErrorHandler.HandleError(this, _error);
                }
                Plane.UnlockBits(deviceData);
            }
			GC.KeepAlive(this);
        }
        
        /// <summary>
        /// Returns the alpha values in a bitmap handle
        /// </summary>
        [Obsolete("This method is deprecated, use GetAlphaChannelAsHBitmap() instead.")]
        public void AlphaBitmapReturn(out IntPtr hPlane)
        {
            SafetyChecks();

            IntPtr pBkColor;

            if((_error = WorkerImports.IX_AlphaBitmapReturn(_image._imagePointer, ProcessorId, 
                out hPlane, out pBkColor)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
            // release the pallete after extracting the handle, because its useless
            WorkerImports.IX_DisposeGDIResource(pBkColor);
			GC.KeepAlive(this);
        }
        
        /// <summary>
        /// Returns the alpha values in a bitmap handle
        /// </summary>
        public IntPtr GetAlphaChannelAsHBitmap()
        {
            SafetyChecks();

            IntPtr hPlane;            
            IntPtr pBkColor;

            if((_error = WorkerImports.IX_AlphaBitmapReturn(_image._imagePointer, ProcessorId, 
                out hPlane, out pBkColor)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
            // release the pallete after extracting the handle, because its useless
            WorkerImports.IX_DisposeGDIResource(pBkColor);
			GC.KeepAlive(this);
            return hPlane;
        }
        
        /// <summary>
        /// Returns the alpha value in a System.Drawing.Bitmap
        /// </summary>
        [Obsolete("This method is deprecated, please use GetAlphaChannelAsBitmap() instead.")]
        public void AlphaBitmapReturn(out System.Drawing.Bitmap ReturnBitmap)
        {
            SafetyChecks();

            IntPtr hPlane;
            IntPtr pBkColor;
    
            if((_error = WorkerImports.IX_AlphaBitmapReturn(_image._imagePointer, ProcessorId, 
                out hPlane, out pBkColor)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
            // The bitmap is built from both handles. FromHbitmap copies the data, so both handles
            // are released afterwards.
            ReturnBitmap = System.Drawing.Bitmap.FromHbitmap( hPlane, pBkColor );

            WorkerImports.IX_DisposeGDIResource(hPlane);
            WorkerImports.IX_DisposeGDIResource(pBkColor);
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns the alpha values as a bitmap
        /// </summary>
        public System.Drawing.Bitmap GetAlphaChannelAsBitmap()
        {
            SafetyChecks();

            IntPtr hPlane;
            IntPtr pBkColor;

            if((_error = WorkerImports.IX_AlphaBitmapReturn(_image._imagePointer, ProcessorId, 
                out hPlane, out pBkColor)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
            // Same conversion as AlphaBitmapReturn: the bitmap is a copy, and both native handles
            // are released.
            Bitmap ReturnBitmap = System.Drawing.Bitmap.FromHbitmap( hPlane, pBkColor );

            WorkerImports.IX_DisposeGDIResource(hPlane);
            WorkerImports.IX_DisposeGDIResource(pBkColor);
			GC.KeepAlive(this);
            return ReturnBitmap;
        }

        /// <summary>
        /// Removes the alpha channel from an image
        /// </summary>
        public void AlphaRemove()
        {
            SafetyChecks();

            if((_error = WorkerImports.IX_AlphaRemove(_image._imagePointer, ProcessorId)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
       }
        
        /// <summary>
        /// Sets the alpha value at a given x,y coordinate
        /// </summary>
        public void AlphaSet(System.Int32 x, System.Int32 y, System.Byte AlphaValue)
        {
            SafetyChecks();

            if((_error = WorkerImports.IX_AlphaSet(_image._imagePointer, 
                ProcessorId, x, y, AlphaValue)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }
        
        /// <summary>
        /// Gets the alpha value at a given x,y coordinate
        /// </summary>
        [Obsolete("This method is deprecated, use the other AlphaGet(Int32, Int32) method instead.")]
        public void AlphaGet(System.Int32 x, System.Int32 y, out System.Byte pAlphaValue)
        {
            SafetyChecks();

            if((_error = WorkerImports.IX_AlphaGet(_image._imagePointer, 
                ProcessorId, x, y, out pAlphaValue)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
       }
        
        /// <summary>
        /// Gets the alpha value at a given x,y coordinate
        /// </summary>
        public System.Byte AlphaGet(System.Int32 x, System.Int32 y)
        {
            SafetyChecks();

            Byte pAlphaValue;

            if((_error = WorkerImports.IX_AlphaGet(_image._imagePointer, 
                ProcessorId, x, y, out pAlphaValue)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
            return pAlphaValue;
        }

        /// <summary>
        /// Takes the inverse of the current alpha channel
        /// </summary>
        public void AlphaInvert()
        {
            SafetyChecks();

            if((_error = WorkerImports.IX_AlphaInvert(_image._imagePointer, 
                ProcessorId)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }
        
        /// <summary>
        /// Fills the alpha channel with a given value
        /// </summary>
        public void AlphaFill(System.Byte AlphaValue)
        {
            SafetyChecks();

            if((_error = WorkerImports.IX_AlphaFill(_image._imagePointer, 
                ProcessorId, AlphaValue)) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }
        
        /// <summary>
        /// Removes the alpha channel
        /// </summary>
        public void AlphaFlatten(System.Drawing.Color color)
        {
            SafetyChecks();

            // The flatten color is passed in OLE form, like the transparent color in Merge.
            if((_error = WorkerImports.IX_AlphaFlatten(_image._imagePointer, ProcessorId, 
                ColorTranslator.ToOle(color))) != Result.Success)
            {
                ErrorHandler.HandleError(this, _error);
            }
			GC.KeepAlive(this);
        }
        #endregion
    }    
    #endregion
}
