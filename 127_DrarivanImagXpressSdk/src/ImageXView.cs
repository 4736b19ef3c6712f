using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#if NET9_0_OR_GREATER
#pragma warning disable SYSLIB1054 // we know this isn't blittable
#endif

namespace Drarivan.ImagXpressSdk
{
    /// <summary>
    /// The main view control for ImagXpress; this is NOT a Windows Forms PictureBox equivalent.  Drarivan.ImagXpressSdk.ImageXView is a .NET
    /// wrapper on CDrarivan.ImagXpressSdk.ImageXView.
    /// </summary>
    [ToolboxBitmap(typeof(ImageXView), "ImagXpress.ico")]
    [Designer("System.Windows.Forms.Design.ParentControlDesigner,System.Design")]
    public class ImageXView : UserControl
    {
        private const int WM_IXEVENT = 0x7531;      // user defined message to process IX events
        private const int WM_HSCROLL = 0x114;       // horizontal scroll
        private const int WM_VSCROLL = 0x115;       // vertical scroll
        private const int WM_DESTROY = 0x0002;      // destroying window
        private const int WM_RBUTTONDOWN = 0x0204;  // right button down
        private const int WM_RBUTTONUP = 0x0205;    // right button up
        private const int WM_PAINT = 0x0000F;       // paint window
        private const int WM_ERASEBKGND = 0x0014;   // erase background
        private const int SB_LINEUP = 0;            // line Up
        private const int SB_LINEDOWN = 1;          // line Down
        private const int SB_PAGEUP = 2;            // page Up
        private const int SB_PAGEDOWN = 3;          // page Down
        private const int SB_THUMBPOSITION = 4;     // set scroll thumb
        private const int SB_THUMBTRACK = 5;        // scroll thumb
        private const int SB_TOP = 6;               // scroll top
        private const int SB_LEFT = 6;              // scroll left
        private const int SB_BOTTOM = 7;            // scroll bottom
        private const int SB_RIGHT = 7;             // scroll right
        private const int SB_ENDSCROLL = 8;         // end scroll
        private const int TOOL_MouseWheelVertScroll = 101;
        private const int TOOL_MouseWheelHorizScroll = 102;
        private const int TOOL_MouseWheelZoom = 103;
        private const int TOOLATTR_MouseWheelVertScroll = 101;
        private const int TOOLATTR_MouseWheelHorizScroll = 102;
        private const int TOOLATTR_MouseWheelZoom = 103;
        private const int MessageProcessed = 0;
        private const int MessageNotProcessed = -1;
        private const int MessageProcessedButNotCompletely = -2;
        private const int MouseWheelButton = 8;
        private static object dllProtector = new object();

        #region Component Designer generated code

        /// <summary>Required designer variable.</summary>
        private System.ComponentModel.Container components;
        #endregion Component Designer generated code

        #region Members

        private ImageX            _image;
        private object             thisLock = new object();
        private bool                disposed;
        private ImagXpress          _workspace;
        private bool _workspaceCreated;
        private System.IntPtr       _viewPointer;
        private bool _initialized;
        private BorderType          _borderType = Drarivan.ImagXpressSdk.BorderType.Inset;
        private System.ComponentModel.IContainer _container;
        private bool _windowHandleSet;
        private bool _initialPropertiesUpdated;
        private bool _HorizontalLargeChangeFailedUpdate = false;
        private bool _VerticalLargeChangeFailedUpdate = false;
        private Rubberband          _rubberband;
        private Sprite              _sprite;
        private Medical             _medical;
        private Toolbar             _toolbar;
        private Tool                _activeTool;
        private Touch               _touch;
        private ScrollPropertiesStructure _verticalScrollProperties = new ScrollPropertiesStructure();
        private ScrollPropertiesStructure _horizontalScrollProperties = new ScrollPropertiesStructure();

        #endregion Members

        #region Defaults

        private const bool DefaultAllowUpdateValue = true;
        private bool _allowUpdate = DefaultAllowUpdateValue;

        private const RefreshMode DefaultRefreshModeValue = RefreshMode.Standard;
        private RefreshMode _refreshMode = DefaultRefreshModeValue;

        private const bool DefaultAlphaBlendValue = false;
        private bool _alphaBlend = DefaultAlphaBlendValue;

        private const int DefaultAspectXValue = 1;
        private int _aspectX = DefaultAspectXValue;
        private const int DefaultAspectYValue = 1;
        private int _aspectY = DefaultAspectYValue;

        private const bool DefaultAutoImageDisposeValue = false;
        private bool _autoImageDispose = DefaultAutoImageDisposeValue;

        private const int DefaultBrightnessValue = 0;
        private int _brightness = DefaultBrightnessValue;

        private const int DefaultContrastValue = 0;
        private int _contrast = DefaultContrastValue;

        private const DisplayMode DefaultDisplayModeValue = DisplayMode.TrueColor;
        private DisplayMode _displayMode = DefaultDisplayModeValue;

        private const PaletteType DefaultPaletteTypeValue = PaletteType.Optimized;
        private PaletteType _paletteType = DefaultPaletteTypeValue;

        private const bool DefaultPreserveBlackValue = false;
        private bool _preserveBlack = DefaultPreserveBlackValue;

        private const bool DefaultProgressiveValue = false;
        private bool _progressive = DefaultProgressiveValue;

        private const bool DefaultVerticalScrollEnableValue = true;
        private const int DefaultVerticalScrollLargeChangeValue = 100;
        private const int DefaultVerticalScrollMaximumValue = 0;
        private const int DefaultVerticalScrollMinimumValue = 0;
        private const int DefaultVerticalScrollSmallChangeValue = 1;
        private const int DefaultVerticalScrollValue = 0;
        private const bool DefaultVerticalScrollVisibleValue = false;

        private const bool DefaultHorizontalScrollEnableValue = true;
        private const int DefaultHorizontalScrollLargeChangeValue = 100;
        private const int DefaultHorizontalScrollMaximumValue = 0;
        private const int DefaultHorizontalScrollMinimumValue = 0;
        private const int DefaultHorizontalScrollSmallChangeValue = 1;
        private const int DefaultHorizontalScrollValue = 0;
        private const bool DefaultHorizontalScrollVisibleValue = false;

        private const bool DefaultIcmEnabledValue = false;
        private bool _icmEnabled = DefaultIcmEnabledValue;

        private const bool DefaultIcmProofingEnabledValue = false;
        private bool _icmProofingEnabled = DefaultIcmProofingEnabledValue;

        private const RenderIntent DefaultColorRenderIntentValue = RenderIntent.Images;
        private RenderIntent _colorRenderIntent = DefaultColorRenderIntentValue;

        private const AlignHorizontal DefaultAlignHorizontalValue = AlignHorizontal.Center;
        private AlignHorizontal _alignHorizontal = DefaultAlignHorizontalValue;

        private const AlignVertical DefaultAlignVerticalValue = AlignVertical.Center;
        private AlignVertical _alignVertical = DefaultAlignVerticalValue;

        private const bool DefaultAntialiasValue = true;
        private bool _antialias = DefaultAntialiasValue;

        private const AutoResizeType DefaultAutoSizeValue = AutoResizeType.CropImage;
        private AutoResizeType _autoSize = DefaultAutoSizeValue;

        private const ImageXViewBorderStyle DefaultBorderStyleValue = ImageXViewBorderStyle.Fixed3D;
        private ImageXViewBorderStyle _borderStyle = DefaultBorderStyleValue;

        private Rectangle _clipRectangle = new Rectangle(0, 0, 0, 0);

        private const bool DefaultDitheredValue = true;
        private bool _dithered = DefaultDitheredValue;

        private Size _minimum = new Size(1, 1);
        private Size _maximum = new Size(0, 0);
        private string _paletteFilename = String.Empty;

        private const GrayMode DefaultGrayModeValue = GrayMode.Standard;
        private GrayMode _grayMode = DefaultGrayModeValue;

        private const bool DefaultMouseWheelCaptureValue = false;
        private bool _mouseWheelCapture = DefaultMouseWheelCaptureValue;

        private Point _scrollPosition = new Point(0, 0);
        private const ScrollBars DefaultScrollBarsValue = ScrollBars.Both;
        private ScrollBars _scrollBars = DefaultScrollBarsValue;

        private const bool DefaultSmoothingValue = true;
        private bool _smoothing = DefaultSmoothingValue;

        private const double DefaultZoomFactorValue = 1.0;
        private double _zoomFactor = DefaultZoomFactorValue;

        private Color _pixelColor = Color.Black;
        private Point _cursorPosition = new Point(0, 0);
        private Point _imageCursorPosition = new Point(0, 0);

        string _monitorProfileName = String.Empty;
        string _targetProfileName = String.Empty;
        string _printerProfileName = String.Empty;

        #endregion Defaults

        #region Constructors

        /// <summary>A parameter-less constructor for ImageXView.  You are required to set an Drarivan.ImagXpressSdk.ImagXpress object to the Workspace attribute.</summary>
        /// <d4p:note>Please note that you also need to specify an ImageX object to use this control.</d4p:note>
        public ImageXView()
        {
            InitializeDotNet();
        }

        /// <summary>The constructor for ImageXView using an IContainer.</summary>
        public ImageXView(System.ComponentModel.IContainer container)
        {
            InitializeDotNet();
            Initialize(container, null, false);
        }

        /// <summary>The constructor for Imagexview using an Drarivan.ImagXpressSdk.ImagXpress object.</summary>
        /// <d4p:note>Please note that you also need to specify an ImageX object to use this control.</d4p:note>
        public ImageXView(ImagXpress imagXpress)
        {
            InitializeDotNet();
            Initialize(null, imagXpress, true);
        }
            
        /// <summary>The constructor for Imagexview using an IContainer and an Drarivan.ImagXpressSdk.ImagXpress object.</summary>
        public ImageXView(System.ComponentModel.IContainer container, ImagXpress imagXpress)
        {
            bool bWorkspace = imagXpress != null;
            InitializeDotNet();
            Initialize(container, imagXpress, bWorkspace);
        }

        #endregion Constructors

        #region Getters, Setters for Programmer Interface

        #region NUT-9 ImagXpress Workspace Changes

        /// <summary>Gets or sets the ImagXpress workspace component.</summary>
        /// <remarks>This property can only be set once for a given ImagXpress instance.  Setting it again has no effect.</remarks>
        [DefaultValue(null)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Gets or sets the ImagXpress workspace component.")]
        public ImagXpress Workspace
        {
            get { return _workspace; }
            set
            {
                if(_workspace != null)
                    return;

                DelayedInitialize(null, value, true);
            }
        }

        #endregion NUT-9 ImagXpress Workspace Changes

        #endregion Getters, Setters for Programmer Interface

        #region ImagXpressImplementation

        private void InitialUpdateProperties()
        {
            if(_initialPropertiesUpdated || !HasValidWorkspace)
                return;

             if (_alignHorizontal != AlignHorizontal.Center)
                AlignHorizontal = _alignHorizontal;

             if (_alignVertical != AlignVertical.Center)
                AlignVertical = _alignVertical;

             if (!_antialias)
                Antialias = _antialias;

             if (_autoSize != AutoResizeType.CropImage)
                AutoResize = _autoSize;

             if (_borderStyle != ImageXViewBorderStyle.Fixed3D)
                BorderStyle = _borderStyle;

             if(!_clipRectangle.IsEmpty)
               ClipRectangle = _clipRectangle;

             if(!_dithered)
               Dithered = _dithered;

             if((_grayMode != GrayMode.Standard))
                GrayMode = _grayMode;

             if(_minimum.Width != 1 || _minimum.Height != 1)
               Minimum = _minimum;

             if(!_maximum.IsEmpty)
               Maximum = _maximum;

             if(_mouseWheelCapture)
               MouseWheelCapture = _mouseWheelCapture;

             if(_scrollBars != ScrollBars.Both)
               ScrollBars = _scrollBars;

             if(!_smoothing)
               Smoothing = _smoothing;

             if(_zoomFactor != 1.0)
               ZoomFactor = _zoomFactor;

             if(!_allowUpdate)
               AllowUpdate = _allowUpdate;

             if(_alphaBlend)
               AlphaBlend = _alphaBlend;

             if(_aspectX != 1)
               AspectX = _aspectX;

             if(_aspectY != 1)
               AspectY = _aspectY;

             if(_autoImageDispose)
               AutoImageDispose = _autoImageDispose;

             if(_brightness != 0)
               Brightness = _brightness;

             if(_contrast != 0)
               Contrast = _contrast;

             if(_displayMode != DisplayMode.TrueColor)
               DisplayMode = _displayMode;

             if(!String.IsNullOrEmpty(_paletteFilename))
               PaletteFilename = _paletteFilename;

             if(_paletteType != PaletteType.Optimized)
               PaletteType = _paletteType;

             if(_preserveBlack)
               PreserveBlack = _preserveBlack;

             if(_progressive)
               Progressive = _progressive;

             if(!_scrollPosition.IsEmpty)
               ScrollPosition = _scrollPosition;

             if(!String.IsNullOrEmpty(_monitorProfileName))
               MonitorProfileName = _monitorProfileName;

             if(!String.IsNullOrEmpty(_targetProfileName))
               TargetProfileName = _targetProfileName;

             if(!String.IsNullOrEmpty(_printerProfileName))
               PrinterProfileName = _printerProfileName;

             if(_icmEnabled)
               IcmEnabled = _icmEnabled;

             if(_icmProofingEnabled)
               IcmProofingEnabled = _icmProofingEnabled;

             if(_colorRenderIntent != RenderIntent.Images)
               ColorRenderIntent = _colorRenderIntent;

             _initialPropertiesUpdated = true;
        }

        internal bool HasValidWorkspace
        {
            get { return _workspace != null; }
        }

        private void CheckForWorkspace()
        {
            if(HasValidWorkspace)
                return;

            if (Site != null)
            {
                DelayedInitialize(Site.Container, null, true);
                return;
            }         
            
            DelayedInitialize(null, null, true);
        }

        private void InitializeDotNet()
        {
         InitializeStyles();
         InitializeComponent();
        }

        //NUT 9 ImagXpress workspace changes
        private void Initialize(System.ComponentModel.IContainer container, ImagXpress workspace, bool bFinalCheck)
        {
          lock(dllProtector)
           {
            if (!_initialized)
            {
              InitializeScrollProperties();

              // Initialize the default context menu
              ContextMenuStrip = new ImagXpressDefaultContextMenu();

              // Determine if the imagxpress is provided
              bool bHasWorkspaceAlready = false;
              if (workspace != null)
                  bHasWorkspaceAlready = (workspace != null);

              if (container != null)
              {
                  // Add the current object to the container
                  container.Add(this);
                  _container = container;

                  // Determine if the imagxpress workspace was provided in the constructor
                  // If it wasn't then find it in the container
                  if (!bHasWorkspaceAlready)
                  {
                      foreach (System.ComponentModel.IComponent component in container.Components)
                          if (component is ImagXpress)
                          {
                              workspace = (ImagXpress)component;
                              bHasWorkspaceAlready = true;
                              break;
                          }
                  }
              }

              // Initialize the workspace correctly
              // If by now the workspace was never found... force its creation
              if (bHasWorkspaceAlready)
              {
                  _workspace = workspace;
                  _workspace.Add(this);
              }
              else if (bFinalCheck)
              {
                      _workspace = new ImagXpress(container);
                      _workspaceCreated = true;
                      _workspace.Add(this);
              }

              // Only initialize the ImageXView if we have a workspace
              if (_workspace != null)
              {
                // Initialize _viewPointer as the pointer to an ImageXView in memory
                Result result = WorkerImports.IX_ViewInitialize(out _viewPointer, _workspace.Worker, false);
                if (result != Result.Success)
                {
                    // Throw an exception before proceeding with setup...  cannot continue...  resources are not available to continue...
                    throw new System.OutOfMemoryException();
                }

                WorkerImports.PS_InitAmbientUserMode(_viewPointer, !DesignMode);
                WorkerImports.PS_SetAutoClose(_viewPointer, false);
                _eventsDelegate = OnImageXViewWorkerEvent;
                result = WorkerImports.IX_RegisterViewDelegate(_viewPointer, _eventsDelegate);
                if (Result.Success != result)
                {
                        ErrorHandler.HandleError(this, result);
                }

                WorkerImports.IX_SetContextMenuEnabled(_viewPointer, false);

                if (IsAttached)
                {
                  WorkerImports.PS_SetBackColor(_viewPointer, ColorTranslator.ToOle(BackColor));
                }

                InitializeEvents();

                // Initialize the subclasses of the ImageXView
                _toolbar = new Toolbar(_viewPointer);
                _rubberband = new Rubberband(_workspace, _viewPointer);
                _medical = new Medical(_viewPointer);
                _sprite = new Sprite(_viewPointer);
                _touch = new Touch(_viewPointer);

                _initialized = true;
              }
            }
          }

          GC.KeepAlive(this);
        }

        private void InitializeScrollProperties()
        {
            // initialize to IX
            _verticalScrollProperties.largeChange = 100;
            _verticalScrollProperties.maximum = 0;
            _verticalScrollProperties.smallChange = 1;
            _verticalScrollProperties.value = 0;

            _horizontalScrollProperties.largeChange = 100;
            _horizontalScrollProperties.maximum = 0;
            _horizontalScrollProperties.smallChange = 1;
            _horizontalScrollProperties.value = 0;

        }

        private void DelayedInitialize(System.ComponentModel.IContainer container, ImagXpress workspace, bool bFinalCheck)
        {
          lock(thisLock)
          {
            Initialize(container, workspace, bFinalCheck);
            SetWindowHandle();
            InitialUpdateProperties();
          }
        }

        /// <summary>
        /// Implementation of the OnCreateControl event
        /// </summary>
        protected override void OnCreateControl()
        {
            if (!HasValidWorkspace)
            {
                if (_container != null)
                    DelayedInitialize(_container, null, false);
                else if (Site != null)
                    DelayedInitialize(Site.Container, null, false);
            }
            base.OnCreateControl();
        }

        /// <summary>
        /// Implementation of the OnHandleCreated event
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            SetWindowHandle();
            base.OnHandleCreated(e);
        }

        /// <summary>
        /// Setting the window handle.
        /// </summary>
        private void SetWindowHandle()
        {
            IntPtr pHandle = this.Handle;
            if (HasValidWorkspace && IsAttached && !_windowHandleSet)
            {
                // Set window member to the view
                Result result = WorkerImports.PS_SetWindow(_viewPointer, pHandle);
                if (result != Result.Success)
                {
                        ErrorHandler.HandleError(this, result);
                }

                _windowHandleSet = true;
                UpdateVerticalScrollProperties();
                UpdateBaseVerticalScroll();
                UpdateHorizontalScrollProperties();
                UpdateBaseHorizontalScroll();
            }

            GC.KeepAlive(this);
        }

        private void UpdateVerticalScrollProperties()
        {
            if (!IsAttached) return;

            WorkerImports.IX_UpdateVerticalScrollProperties(_viewPointer, ref _verticalScrollProperties);
        }

        private void UpdateBaseVerticalScroll()
        {
            // Update view scroll properties
            VerticalScroll.Maximum = _verticalScrollProperties.maximum;
            VerticalScroll.Minimum = 0;
            VerticalScroll.LargeChange = _verticalScrollProperties.largeChange;
            _VerticalLargeChangeFailedUpdate = (VerticalScroll.LargeChange != _verticalScrollProperties.largeChange) && (VerticalScroll.LargeChange == 1);
            VerticalScroll.SmallChange = _verticalScrollProperties.smallChange;
        }

        private void UpdateHorizontalScrollProperties()
        {
            if (!IsAttached) return;

            WorkerImports.IX_UpdateHorizontalScrollProperties(_viewPointer, ref _horizontalScrollProperties);
        }

        private void UpdateBaseHorizontalScroll()
        {
            // Update view scroll properties
            HorizontalScroll.Maximum = _horizontalScrollProperties.maximum;
            HorizontalScroll.Minimum = 0;
            HorizontalScroll.LargeChange = _horizontalScrollProperties.largeChange;
            _HorizontalLargeChangeFailedUpdate = (HorizontalScroll.LargeChange != _horizontalScrollProperties.largeChange) && (HorizontalScroll.LargeChange == 1);
            HorizontalScroll.SmallChange = _horizontalScrollProperties.smallChange;
        }

        private void InitializeEvents()
        {
            AutoResizeChangedEventWorkerSetup();
            ZoomFactorChangedEventWorkerSetup();
            ScrollbarVisibleChangedEventWorkerSetup();
            ResizedEventWorkerSetup();
            PanGestureOccurringEventWorkerSetup();
            PanGestureOccurredEventWorkerSetup();
            ZoomGestureOccurringEventWorkerSetup();
            ZoomGestureOccurredEventWorkerSetup();
            RotationGestureOccurringEventWorkerSetup();
            RotationGestureOccurredEventWorkerSetup();
            PressAndTapEventWorkerSetup();
            PressAndHoldEventWorkerSetup();
            TwoFingerTapEventWorkerSetup();
            FlickEventWorkerSetup();
        }

        private void InitializeStyles()
        {
            SetStyle(ControlStyles.ContainerControl | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, false);

            this.UpdateStyles();
        }

        /// <summary>
        /// A destructor to make sure the worker pointer is released when the instance is destroyed.
        /// </summary>
        ~ImageXView()
        {
            Dispose(false);
        }

        /// <summary>
        /// Cleans up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
          lock(dllProtector)
          {
            if (!disposed)
            {
                  try
                  {
                    if (disposing)
                    {
                        // get rid of managed resources
                        ReleaseManagedResources();
                    }
      
                    ReleaseUnmanagedResources(disposing);
                  }
                  finally
                  {
                    base.Dispose(disposing);
                    disposed = true;
                  }
            }
          }
        }

        /// <summary>
        /// Releases managed resources.
        /// </summary>
        private void ReleaseManagedResources()
        {
          if (_image != null)
          {
            if(_image.CurrentView == this)
              _image.CurrentView = null;

            if (_autoImageDispose)
              _image.Dispose();

            _image = null;
          }

          if (ContextMenuStrip != null)
          {
            ContextMenuStrip cms = this.ContextMenuStrip;
            this.ContextMenuStrip = null;
            cms.Dispose();
          }
          
          // Necessary to avoid exceptions when disposing
          if (components != null)
          {
            components.Dispose();
            components = null;
          }

          _container = null;

          EventHelper.RemoveAllEventHandlers(this);

          if (_workspace != null)
          {
            _workspace.Remove(this);
            if (_workspaceCreated)
            {
              _workspaceCreated = false;
              _workspace.Dispose();
            }

            _workspace = null;
          }
        }

        /// <summary>
        /// Releases unmanaged resources; accesses ImageXView methods in worker dll.
        /// </summary>
        /// <param name="disposing">Are we disposing?</param>
        private void ReleaseUnmanagedResources(bool disposing)
        {
          if (WorkerImports.IsWorkerDllLoaded() && IsAttached)
          {
                        if (WorkerImports.PS_HWnd(_viewPointer) != IntPtr.Zero)
                {
                    WorkerImports.PS_DestroyWindow(_viewPointer, false);
                }

            // Destroy the view and free all memory
                Result result = WorkerImports.PS_Destroy(_viewPointer);
                if (result != Result.Success)
                {
                        ErrorHandler.HandleError(typeof(ImageXView), result);
                }
          }

          _windowHandleSet = false;
          _viewPointer = System.IntPtr.Zero;
        }

        #endregion ImagXpressImplementation

        #region Event Delegate Events

        /// <summary>A delegate invocation for AutoResizedChanged event.</summary>
        public delegate void  AutoResizeChangedEventHandler(object sender, Drarivan.ImagXpressSdk.AutoResizeChangedEventArgs e);

        private AutoResizeChangedEventHandler              _autoResizeChangedEventHandlerDelegate;

        /// <summary>Occurs when the AutoResize property is changed.</summary>
        public event AutoResizeChangedEventHandler AutoResizeChanged
        {
            add
            {
                _autoResizeChangedEventHandlerDelegate += value;
                AutoResizeChangedEventWorkerSetup();
            }
            remove
            {
                _autoResizeChangedEventHandlerDelegate -= value;
                AutoResizeChangedEventWorkerSetup();
            }
        }

        private void AutoResizeChangedEventWorkerSetup()
        {
            if (IsAttached)
            {
                WorkerImports.PS_SetEventEnabled(_viewPointer, EventId.AutoSizeChanged,_autoResizeChangedEventHandlerDelegate != null);
            }

            GC.KeepAlive(this);
        }

        /// <summary>A delegate invocation for ZoomFactorChanged event.</summary>
        public delegate void  ZoomFactorChangedEventHandler(object sender, Drarivan.ImagXpressSdk.ZoomFactorChangedEventArgs e);

        private ZoomFactorChangedEventHandler              _zoomFactorChangedEventHandlerDelegate;

        /// <summary>Occurs when the ZoomFactor property is changed.</summary>
        public event ZoomFactorChangedEventHandler ZoomFactorChanged
        {
            add
            {
                _zoomFactorChangedEventHandlerDelegate += value;
                ZoomFactorChangedEventWorkerSetup();
            }
            remove
            {
                _zoomFactorChangedEventHandlerDelegate -= value;
                ZoomFactorChangedEventWorkerSetup();
            }
        }

        private void ZoomFactorChangedEventWorkerSetup()
        {
            if (IsAttached)
            {
                WorkerImports.PS_SetEventEnabled(_viewPointer, EventId.ZoomFactorChanged,_zoomFactorChangedEventHandlerDelegate != null);
            }

            GC.KeepAlive(this);
        }

        /// <summary>A delegate invocation for ScrollbarVisibleChanged event.</summary>
        public delegate void  ScrollbarVisibleChangedEventHandler(object sender, Drarivan.ImagXpressSdk.ScrollbarVisibleChangedEventArgs e);

        private ScrollbarVisibleChangedEventHandler        _scrollbarVisibleChangedEventHandlerDelegate;

        /// <summary>Occurs when a scrollbar becomes visible or invisible.</summary>
        public event ScrollbarVisibleChangedEventHandler ScrollbarVisibleChanged
        {
            add
            {
                _scrollbarVisibleChangedEventHandlerDelegate += value;
                ScrollbarVisibleChangedEventWorkerSetup();
            }
            remove
            {
                _scrollbarVisibleChangedEventHandlerDelegate -= value;
                ScrollbarVisibleChangedEventWorkerSetup();
            }
        }

        private void ScrollbarVisibleChangedEventWorkerSetup()
        {
            if (IsAttached)
            {
                WorkerImports.PS_SetEventEnabled(_viewPointer, EventId.ScrollbarVisibleChanged,_scrollbarVisibleChangedEventHandlerDelegate != null);
            }

            GC.KeepAlive(this);
        }

        /// <summary> A delegate invocation for Resized event. </summary>
        public delegate void  ResizedEventHandler(object sender, Drarivan.ImagXpressSdk.ResizedEventArgs e);

        private ResizedEventHandler                        _resizedEventHandlerDelegate;

        /// <summary>Occurs when the control is resized.</summary>
        public event ResizedEventHandler Resized
        {
            add
            {
                _resizedEventHandlerDelegate += value;
                ResizedEventWorkerSetup();
            }
            remove
            {
                _resizedEventHandlerDelegate -= value;
                ResizedEventWorkerSetup();
            }
        }

        private void ResizedEventWorkerSetup()
        {
            if (IsAttached)
            {
                WorkerImports.PS_SetEventEnabled(_viewPointer, EventId.Resized,_resizedEventHandlerDelegate != null);
            }

            GC.KeepAlive(this);
        }

        /// <summary>A delegate invocation for PanGestureOccurring event.</summary>
        public delegate void  PanGestureOccurringEventHandler(object sender, Drarivan.ImagXpressSdk.PanGestureOccurringEventArgs e);

        private PanGestureOccurringEventHandler            _panGestureOccurringEventHandlerDelegate;

        /// <summary>Occurs when a pan event is starting or continuing.</summary>
        public event PanGestureOccurringEventHandler PanGestureOccurring
        {
            add
            {
                _panGestureOccurringEventHandlerDelegate += value;
                PanGestureOccurringEventWorkerSetup();
            }
            remove
            {
                _panGestureOccurringEventHandlerDelegate -= value;
                PanGestureOccurringEventWorkerSetup();
            }
        }

        private void PanGestureOccurringEventWorkerSetup()
        {
            if (IsAttached)
            {
                WorkerImports.PS_SetEventEnabled(_viewPointer, EventId.PanGestureOccurring,_panGestureOccurringEventHandlerDelegate != null);
            }

            GC.KeepAlive(this);
        }

        /// <summary>A delegate invocation for PanGestureOccurred event.</summary>
        public delegate void  PanGestureOccurredEventHandler(object sender, Drarivan.ImagXpressSdk.PanGestureOccurredEventArgs e);

        private PanGestureOccurredEventHandler             _panGestureOccurredEventHandlerDelegate;

        /// <summary>Occurs when a pan event has ended.</summary>
        public event PanGestureOccurredEventHandler PanGestureOccurred
        {
            add
            {
                _panGestureOccurredEventHandlerDelegate += value;
                PanGestureOccurredEventWorkerSetup();
            }
            remove
            {
                _panGestureOccurredEventHandlerDelegate -= value;
                PanGestureOccurredEventWorkerSetup();
            }
        }

        private void PanGestureOccurredEventWorkerSetup()
        {
            if (IsAttached)
            {
                WorkerImports.PS_SetEventEnabled(_viewPointer, EventId.PanGestureOccurred,_panGestureOccurredEventHandlerDelegate != null);
            }

            GC.KeepAlive(this);
        }

        /// <summary>A delegate invocation for ZoomGestureOccurring event.</summary>
        public delegate void  ZoomGestureOccurringEventHandler(object sender, Drarivan.ImagXpressSdk.ZoomGestureOccurringEventArgs e);

        private ZoomGestureOccurringEventHandler           _zoomGestureOccurringEventHandlerDelegate;

        /// <summary>Occurs when a zoom event is starting or continuing.</summary>
        public event ZoomGestureOccurringEventHandler ZoomGestureOccurring
        {
            add
            {
                _zoomGestureOccurringEventHandlerDelegate += value;
                ZoomGestureOccurringEventWorkerSetup();
            }
            remove
            {
                _zoomGestureOccurringEventHandlerDelegate -= value;
                ZoomGestureOccurringEventWorkerSetup();
            }
        }

        private void ZoomGestureOccurringEventWorkerSetup()
        {
            if (IsAttached)
            {
                WorkerImports.PS_SetEventEnabled(_viewPointer, EventId.ZoomGestureOccurring,_zoomGestureOccurringEventHandlerDelegate != null);
            }

            GC.KeepAlive(this);
        }

        /// <summary>A delegate invocation for ZoomGestureOccurred event.</summary>
        public delegate void  ZoomGestureOccurredEventHandler(object sender, Drarivan.ImagXpressSdk.ZoomGestureOccurredEventArgs e);

        private ZoomGestureOccurredEventHandler            _zoomGestureOccurredEventHandlerDelegate;

        /// <summary>Occurs when a zoom event has ended.</summary>
        public event ZoomGestureOccurredEventHandler ZoomGestureOccurred
        {
            add
            {
                _zoomGestureOccurredEventHandlerDelegate += value;
                ZoomGestureOccurredEventWorkerSetup();
            }
            remove
            {
                _zoomGestureOccurredEventHandlerDelegate -= value;
                ZoomGestureOccurredEventWorkerSetup();
            }
        }

        private void ZoomGestureOccurredEventWorkerSetup()
        {
            if (IsAttached)
            {
                WorkerImports.PS_SetEventEnabled(_viewPointer, EventId.ZoomGestureOccurred,_zoomGestureOccurredEventHandlerDelegate != null);
            }

            GC.KeepAlive(this);
        }

        /// <summary>A delegate invocation for RotationGestureOccurring event.</summary>
        public delegate void  RotationGestureOccurringEventHandler(object sender, Drarivan.ImagXpressSdk.RotationGestureOccurringEventArgs e);

        private RotationGestureOccurringEventHandler       _rotationGestureOccurringEventHandlerDelegate;

        /// <summary>Occurs when a rotation event is starting or continuing.</summary>
        public event RotationGestureOccurringEventHandler RotationGestureOccurring
        {
            add
            {
                _rotationGestureOccurringEventHandlerDelegate += value;
                RotationGestureOccurringEventWorkerSetup();
            }
            remove
            {
                _rotationGestureOccurringEventHandlerDelegate -= value;
                RotationGestureOccurringEventWorkerSetup();
            }
        }

        private void RotationGestureOccurringEventWorkerSetup()
        {
            if (IsAttached)
            {
                WorkerImports.PS_SetEventEnabled(_viewPointer, EventId.RotationGestureOccurring,_rotationGestureOccurringEventHandlerDelegate != null);
            }

            GC.KeepAlive(this);
        }

        /// <summary>A delegate invocation for RotationGestureOccurred event.</summary>
        public delegate void  RotationGestureOccurredEventHandler(object sender, Drarivan.ImagXpressSdk.RotationGestureOccurredEventArgs e);

        private RotationGestureOccurredEventHandler        _rotationGestureOccurredEventHandlerDelegate;

        /// <summary>Occurs when a rotation event has ended.</summary>
        public event RotationGestureOccurredEventHandler RotationGestureOccurred
        {
            add
            {
                _rotationGestureOccurredEventHandlerDelegate += value;
                RotationGestureOccurredEventWorkerSetup();
            }
            remove
            {
                _rotationGestureOccurredEventHandlerDelegate -= value;
                RotationGestureOccurredEventWorkerSetup();
            }
        }

        private void RotationGestureOccurredEventWorkerSetup()
        {
            if (IsAttached)
            {
                WorkerImports.PS_SetEventEnabled(_viewPointer, EventId.RotationGestureOccurred,_rotationGestureOccurredEventHandlerDelegate != null);
            }

            GC.KeepAlive(this);
        }

        /// <summary>A delegate invocation for PressAndTap event.</summary>
        public delegate void  PressAndTapEventHandler(object sender, Drarivan.ImagXpressSdk.PressAndTapEventArgs e);

        private PressAndTapEventHandler                    _pressAndTapEventHandlerDelegate;

        /// <summary>Occurs when a press and tap gesture is occurring.</summary>
        public event PressAndTapEventHandler PressAndTap
        {
            add
            {
                _pressAndTapEventHandlerDelegate += value;
                PressAndTapEventWorkerSetup();
            }
            remove
            {
                _pressAndTapEventHandlerDelegate -= value;
                PressAndTapEventWorkerSetup();
            }
        }

        private void PressAndTapEventWorkerSetup()
        {
            if (IsAttached)
            {
                WorkerImports.PS_SetEventEnabled(_viewPointer, EventId.PressAndTap,_pressAndTapEventHandlerDelegate != null);
            }

            GC.KeepAlive(this);
        }

        /// <summary>A delegate invocation for PressAndHold event.</summary>
        public delegate void  PressAndHoldEventHandler(object sender, Drarivan.ImagXpressSdk.PressAndHoldEventArgs e);

        private PressAndHoldEventHandler                   _pressAndHoldEventHandlerDelegate;

        /// <summary>Occurs when a press and hold gesture is occurring.</summary>
        public event PressAndHoldEventHandler PressAndHold
        {
            add
            {
                _pressAndHoldEventHandlerDelegate += value;
                PressAndHoldEventWorkerSetup();
            }
            remove
            {
                _pressAndHoldEventHandlerDelegate -= value;
                PressAndHoldEventWorkerSetup();
            }
        }

        private void PressAndHoldEventWorkerSetup()
        {
            if (IsAttached)
            {
                WorkerImports.PS_SetEventEnabled(_viewPointer, EventId.PressAndHold,_pressAndHoldEventHandlerDelegate != null);
            }

            GC.KeepAlive(this);
        }

        /// <summary>A delegate invocation for TwoFingerTap event.</summary>
        public delegate void  TwoFingerTapEventHandler(object sender, Drarivan.ImagXpressSdk.TwoFingerTapEventArgs e);

        private TwoFingerTapEventHandler                   _twoFingerTapEventHandlerDelegate;

        /// <summary>Occurs when a two finger tap gesture is occurring.</summary>
        public event TwoFingerTapEventHandler TwoFingerTap
        {
            add
            {
                _twoFingerTapEventHandlerDelegate += value;
                TwoFingerTapEventWorkerSetup();
            }
            remove
            {
                _twoFingerTapEventHandlerDelegate -= value;
                TwoFingerTapEventWorkerSetup();
            }
        }

        private void TwoFingerTapEventWorkerSetup()
        {
            if (IsAttached)
            {
                WorkerImports.PS_SetEventEnabled(_viewPointer, EventId.TwoFingerTap,_twoFingerTapEventHandlerDelegate != null);
            }

            GC.KeepAlive(this);
        }

        /// <summary>A delegate invocation for Flick event.</summary>
        public delegate void  FlickEventHandler(object sender, Drarivan.ImagXpressSdk.FlickEventArgs e);

        private FlickEventHandler                          _flickEventHandlerDelegate;

        /// <summary>Occurs when a flick gesture is occurring.</summary>
        public event FlickEventHandler Flick
        {
            add
            {
                _flickEventHandlerDelegate += value;
                FlickEventWorkerSetup();
            }
            remove
            {
                _flickEventHandlerDelegate -= value;
                FlickEventWorkerSetup();
            }
        }

        private void FlickEventWorkerSetup()
        {
            if (IsAttached)
            {
                WorkerImports.PS_SetEventEnabled(_viewPointer, EventId.Flick,_flickEventHandlerDelegate != null);
            }

            GC.KeepAlive(this);
        }

        #endregion Event Delegate Events

        #region Event Delegates

        private PaintImageEventHandler paintImageEventHandlerDelegate;
        private PrintImageEventHandler printImageEventHandlerDelegate;
        
        internal delegate void ImageXViewEventsDelegate(ref EventData eventData);
        private ImageXViewEventsDelegate _eventsDelegate = null;

        /// <summary>A delegate occurence for ScrollEvent.</summary>
        public delegate void ScrollEventHandler(object sender, ScrollEventArgs e);
        /// <summary>Occurs when the View is scrolled.</summary>
        public event ScrollEventHandler ScrollEvent;

        /// <summary>A delegate occurence for ToolbarContextMenuSelectEvent.</summary>
        public delegate void ToolbarContextMenuSelectEventHandler(object sender, ToolbarContextMenuEventArgs e);
        /// <summary>Occurs when the user has clicked something on the context menu.</summary>
        public event ToolbarContextMenuSelectEventHandler ToolbarContextMenuSelectEvent;

        /// <summary>A delegate occurence for ToolEvent.</summary>
        public delegate void ToolEventHandler(object sender, ToolEventArgs e);
        /// <summary>Occurs when the toolbar has a tool clicked on it.</summary>
        public event ToolEventHandler ToolEvent;

        /// <summary>A delegate occurence for ToolbarEvent.</summary>
        public delegate void ToolbarEventHandler(object sender, ToolbarEventArgs e);
        /// <summary>Occurs when the toolbar has an action happen (open, close, hide, move, etc.).</summary>
        public event ToolbarEventHandler ToolbarEvent;

        /// <summary>A delegate occurence for ToolbarOpenEvent.</summary>
        public delegate void ToolbarOpenEventHandler(object sender, ToolbarOpenEventArgs e);
        /// <summary>Occurs when the toolbar is shown.</summary>
        public event ToolbarOpenEventHandler ToolbarOpenEvent;

        /// <summary>A delegate occurence for ToolbarCloseEvent.</summary>
        public delegate void ToolbarCloseEventHandler(object sender, ToolbarCloseEventArgs e);
        /// <summary>Occurs when the toolbar is closed by being hidden from view or destroyed.</summary>
        public event ToolbarCloseEventHandler ToolbarCloseEvent;

        private void OnImageXViewEvent(ref Message m)
        {
          EventData eventData;
          WorkerImports.IX_GetEventData(m.LParam, out eventData);
          OnImageXViewWorkerEvent(ref eventData);

          GC.KeepAlive(this);
        }

        internal void OnImageXViewWorkerEvent(ref EventData eventData)
        {
          switch(eventData.Id)
          {
            case (IxEventId.MenuingEvent):
              if (ToolbarContextMenuSelectEvent != null)
                ToolbarContextMenuSelectEvent(this, new ToolbarContextMenuEventArgs(eventData.menu));
              break;
            case (IxEventId.ToolbarEvent):
              if (ToolbarEvent != null)
                ToolbarEvent(this, new ToolbarEventArgs(eventData.toolbar));
              break;
            case (IxEventId.ToolbarOpenEvent):
              if (ToolbarOpenEvent != null)
                ToolbarOpenEvent(this, new ToolbarOpenEventArgs(eventData.toolbarOpen));
              break;
            case (IxEventId.ToolbarCloseEvent):
              if (ToolbarCloseEvent != null)
                ToolbarCloseEvent(this, new ToolbarCloseEventArgs(eventData.toolbarClose));
              break;
            case (IxEventId.ToolUseEvent):
              if (ToolEvent != null)
                ToolEvent(this, new ToolEventArgs(eventData.tooluse));
              break;
            case (IxEventId.ScrollEvent):
              if (ScrollEvent != null)
              {
                // Default to no scrollbar
                ScrollBars scrollBar = ScrollBars.None;
                // Get the real event type
                ScrollEventType type = (ScrollEventType)eventData.scroll.ScrollBarCode;

                // This is what is happening with a .ScrollBar member of 0.
                // Mouse Wheel events and scroll events
                Point p = ScrollPosition;
                bool bDeltaXChanged = (eventData.scroll.nDeltaX != 0) && true;
                bool bDeltaYChanged = (eventData.scroll.nDeltaY != 0) && true;

                if (eventData.scroll.ScrollBar == 0)
                {
                    if (bDeltaXChanged && bDeltaYChanged)
                        scrollBar = ScrollBars.Both;
                    else if (bDeltaXChanged)
                        scrollBar = ScrollBars.Horizontal;
                    else if (bDeltaYChanged)
                        scrollBar = ScrollBars.Vertical;
                }
                else
                    scrollBar = (ScrollBars)eventData.scroll.ScrollBar;

                if (bDeltaXChanged || bDeltaYChanged || scrollBar != ScrollBars.None)
                  ScrollEvent(this, new ScrollEventArgs(scrollBar, type, p));

              } break;
            case (IxEventId.PaintImageEvent):
              if (paintImageEventHandlerDelegate != null)
              {
                Graphics g = Graphics.FromHdc(eventData.paintImage.hDC);
                Point viewPoint = new Point(eventData.paintImage.viewRect.left, eventData.paintImage.viewRect.top);
                Size viewSize = new Size(eventData.paintImage.viewRect.right-eventData.paintImage.viewRect.left,
                  eventData.paintImage.viewRect.bottom - eventData.paintImage.viewRect.top);
                Point logPoint = new Point(eventData.paintImage.logicalRect.left, eventData.paintImage.logicalRect.top);
                Size logSize = new Size(eventData.paintImage.logicalRect.right - eventData.paintImage.logicalRect.left,
                  eventData.paintImage.logicalRect.bottom - eventData.paintImage.logicalRect.top);
                Point updatePoint = new Point(eventData.paintImage.updateRect.left, eventData.paintImage.updateRect.top);
                Size updateSize = new Size(eventData.paintImage.updateRect.right - eventData.paintImage.updateRect.left,
                  eventData.paintImage.updateRect.bottom - eventData.paintImage.updateRect.top);
                Rectangle viewRect = new Rectangle(viewPoint, viewSize);
                Rectangle logRect = new Rectangle(logPoint, logSize);  
                Rectangle updateRect = new Rectangle(updatePoint, updateSize); 
                Rectangle viewRectangle = viewRect;
                Rectangle logicalImageRectangle = logRect;
                Rectangle updateRectangle = updateRect;
                double zoomFactor = eventData.paintImage.zoomFactor;
                paintImageEventHandlerDelegate(this, new PaintImageEventArgs(g, viewRectangle, logicalImageRectangle, updateRectangle, zoomFactor));
              }
              break;
            case (IxEventId.PrintImageEvent):
              if (printImageEventHandlerDelegate != null)
              {
                Graphics g = Graphics.FromHdc(eventData.printImage.hDC);
                Point printPoint = new Point((int)(eventData.printImage.printRect.left + 0.5), (int)(eventData.printImage.printRect.top + 0.5));
                Size printSize = new Size((int)(eventData.printImage.printRect.right - eventData.printImage.printRect.left + 0.5),
                  (int)(eventData.printImage.printRect.bottom - eventData.printImage.printRect.top + 0.5));
                Point imagePoint = new Point(eventData.printImage.imageRect.left, eventData.printImage.imageRect.top);
                Size imageSize = new Size(eventData.printImage.imageRect.right - eventData.printImage.imageRect.left,
                  eventData.printImage.imageRect.bottom - eventData.printImage.imageRect.top);
                Rectangle print = new Rectangle(printPoint, printSize);
                Rectangle image = new Rectangle(imagePoint, imageSize);
                Rectangle printRectangle = print;
                int units = (int)eventData.printImage.units;
                Rectangle imageRectangle = image;
                int printType = (int)eventData.printImage.printType;
                printImageEventHandlerDelegate(this, new PrintImageEventArgs(g, printRectangle, (GraphicsUnit)units, imageRectangle, (PrintType)printType));
              }
              break;
            case (IxEventId.AutoSizeChangedEvent):
                if (_autoResizeChangedEventHandlerDelegate != null)
                {
                    _autoResizeChangedEventHandlerDelegate(this, new AutoResizeChangedEventArgs(eventData.autoSizeChanged));
                }
                break;
            case (IxEventId.ResizedEvent):
                if (_resizedEventHandlerDelegate != null)
                {
                    _resizedEventHandlerDelegate(this, new ResizedEventArgs(eventData.resized));
                }
                break;
            case (IxEventId.ScrollbarVisibleChangedEvent):
                if (_scrollbarVisibleChangedEventHandlerDelegate != null)
                {
                    _scrollbarVisibleChangedEventHandlerDelegate(this, new ScrollbarVisibleChangedEventArgs(eventData.scrollbarVisibleChanged));
                }
                break;
            case (IxEventId.ZoomFactorChangedEvent):
                if (_zoomFactorChangedEventHandlerDelegate != null)
                {
                    _zoomFactorChangedEventHandlerDelegate(this, new ZoomFactorChangedEventArgs(eventData.zoomFactorChanged));
                }
                break;
            case (IxEventId.TouchPanGestureOccurringEvent):
                if (_panGestureOccurringEventHandlerDelegate != null)
                {
                    _panGestureOccurringEventHandlerDelegate(this, new PanGestureOccurringEventArgs(eventData.touchPan));
                }
                break;
            case (IxEventId.TouchPanGestureOccurredEvent):
                if (_panGestureOccurredEventHandlerDelegate != null)
                {
                    _panGestureOccurredEventHandlerDelegate(this, new PanGestureOccurredEventArgs(eventData.touchPan));
                }
                break;
            case (IxEventId.TouchZoomGestureOccurringEvent):
                if (_zoomGestureOccurringEventHandlerDelegate != null)
                {
                    _zoomGestureOccurringEventHandlerDelegate(this, new ZoomGestureOccurringEventArgs(eventData.touchZoom));
                }
                break;
            case (IxEventId.TouchZoomGestureOccurredEvent):
                if (_zoomGestureOccurredEventHandlerDelegate != null)
                {
                    _zoomGestureOccurredEventHandlerDelegate(this, new ZoomGestureOccurredEventArgs(eventData.touchZoom));
                }
                break;
            case (IxEventId.TouchRotationGestureOccurringEvent):
                if (_rotationGestureOccurringEventHandlerDelegate != null)
                {
                    _rotationGestureOccurringEventHandlerDelegate(this, new RotationGestureOccurringEventArgs(eventData.touchRotate));
                }
                break;
            case (IxEventId.TouchRotationGestureOccurredEvent):
                if (_rotationGestureOccurredEventHandlerDelegate != null)
                {
                    _rotationGestureOccurredEventHandlerDelegate(this, new RotationGestureOccurredEventArgs(eventData.touchRotate));
                }
                break;
            case (IxEventId.TouchPressAndTapEvent):
                if (_pressAndTapEventHandlerDelegate != null)
                {
                    _pressAndTapEventHandlerDelegate(this, new PressAndTapEventArgs(eventData.touchPressAndTap));
                }
                if (Touch.ImageContextMenuEnabled)
                {
                    ContextMenuStrip.Show(this,new Point(eventData.touchPressAndTap.fingerX, eventData.touchPressAndTap.fingerY));
                }
                break;
            case (IxEventId.TouchPressAndHoldEvent):
                if (_pressAndHoldEventHandlerDelegate != null)
                {
                    _pressAndHoldEventHandlerDelegate(this, new PressAndHoldEventArgs(eventData.touchPressAndHold));
                }
                break;
            case (IxEventId.TouchTwoFingerTapEvent):
                if (_twoFingerTapEventHandlerDelegate != null)
                {
                    _twoFingerTapEventHandlerDelegate(this, new TwoFingerTapEventArgs(eventData.touchTwoFingerTap));
                }
                break;
            case (IxEventId.TouchFlickEvent):
                if (_flickEventHandlerDelegate != null)
                {
                    _flickEventHandlerDelegate(this, new FlickEventArgs(eventData.touchFlick));
                }
                break;
          }

          GC.KeepAlive(this);
        }
                
        /// <summary>A delegate invocation for PaintImageEvent.</summary>
        public delegate void PaintImageEventHandler(object sender, Drarivan.ImagXpressSdk.PaintImageEventArgs e);
        /// <summary>A delegate invocation for PrintImageEvent.</summary>
        public delegate void PrintImageEventHandler(object sender, Drarivan.ImagXpressSdk.PrintImageEventArgs e);

        /// <summary>Occurs when the image is being painted.</summary>
        public event PaintImageEventHandler PaintImage
        {
            add
            {
                paintImageEventHandlerDelegate += value;
                bool enabled = paintImageEventHandlerDelegate != null;
                if (IsAttached)
                {
                    WorkerImports.PS_SetEventEnabled(_viewPointer, EventId.PaintImage, enabled);
                }

                GC.KeepAlive(this);
            }
            remove
            {
                paintImageEventHandlerDelegate -= value;
                bool enabled = paintImageEventHandlerDelegate != null;
                if (IsAttached)
                {
                    WorkerImports.PS_SetEventEnabled(_viewPointer, EventId.PaintImage, enabled);
                }

                GC.KeepAlive(this);
            }
        }

        /// <summary>Occurs when the image is being printed.</summary>
        public event PrintImageEventHandler PrintImage
        {
            add
            {
                printImageEventHandlerDelegate += value;
                bool enabled = printImageEventHandlerDelegate != null;

                if (IsAttached)
                {
                    WorkerImports.PS_SetEventEnabled(_viewPointer, EventId.PrintImage, enabled);
                }

                GC.KeepAlive(this);
            }
            remove
            {
                printImageEventHandlerDelegate -= value;
                bool enabled = printImageEventHandlerDelegate != null;

                if (IsAttached)
                {
                    WorkerImports.PS_SetEventEnabled(_viewPointer, EventId.PrintImage, enabled);
                }

                GC.KeepAlive(this);
            }
        }

        #endregion Event Delegates

        #region Drawing

        private void InitializeComponent()
        {
          this.Name = "ImageXView";
          this.Size = new System.Drawing.Size(100, 100);
        }

        /// <summary>The view worker pointer that is used for all public members and events.</summary>
        internal IntPtr ViewPointer
        {
            get
            {
                return _viewPointer;
            }
        }

        /// <summary>The current image that is associated with the control.  This is the Drarivan.ImagXpressSdk.ImageX image that is displayed in the view.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Drarivan.ImagXpressSdk.ImageX Image
        {
            get
            {
                if (_image != null)
                    _image.CurrentView = IsDisposed ? null : this;
                return _image;
            }
            set
            {
                CheckForWorkspace();

                if (_image != null && _image.CurrentView == this)
                    _image.CurrentView = null;                  //detach from old image

                int imageID = 0;
                _image = value;
                if(_image != null && !IsDisposed)
                {
                  _image.CurrentView = this;                    //attach and update views
                  imageID = _image._imageId;
                }

                if(IsAttached)
                {
                  WorkerImports.PS_SetProcessBufferID(_viewPointer,imageID);
                  WorkerImports.PS_SetViewBufferID(_viewPointer,imageID);
                }

                GC.KeepAlive(this);
            }
        }

        /// <summary>Enables or disables Dispose calling the current Image's Dispose method</summary>
        [DefaultValue(DefaultAutoImageDisposeValue)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Enables or disables Dispose calling the current Image's Dispose method")]
        public bool AutoImageDispose
        {
            get
            {
                return _autoImageDispose;
            }
            set
            {
                _autoImageDispose = value;
            }
        }

        // This event handler is fired whenever the context menu pops up
        private void ContextMenu_Popup(object sender, System.ComponentModel.CancelEventArgs e)
        {
          if(IsAttached)
            WorkerImports.IX_ContextMenuOpen(_viewPointer);
        }

        // This event handler is fired whenever the context menu closes
        private void ContextMenu_Collapse(object sender, ToolStripDropDownClosedEventArgs e)
        {
          if(IsAttached)
            WorkerImports.IX_ContextMenuClose(_viewPointer);
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] 
        public override ContextMenuStrip ContextMenuStrip
        {
            get
            {
                return base.ContextMenuStrip;
            }
            set
            {
                if (base.ContextMenuStrip != null)
                {
                    ContextMenuStrip.Opening -= new CancelEventHandler(ContextMenu_Popup);
                    ContextMenuStrip.Closed -= new ToolStripDropDownClosedEventHandler(ContextMenu_Collapse);
                }
            
                base.ContextMenuStrip = value;
                
                if (base.ContextMenuStrip == null)
                {
                    return;
                }
            
                ContextMenuStrip.Opening += new CancelEventHandler(ContextMenu_Popup);
                ContextMenuStrip.Closed += new ToolStripDropDownClosedEventHandler(ContextMenu_Collapse);

            }
        }

        // we override OnPaint to draw the image if there is one
        /// <summary>A Windows Forms compliant OnPaint.  A message is displayed when the ImagXpress workspace is not attached.</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
          // NUT-9 ImagXpress Workspace Changes
          Rectangle viewRect = this.ClientRectangle;
          Rectangle updateRect = e.ClipRectangle;
          bool bClear = ( (BackgroundImage == null) );

          if (IsAttached)
          {
                IntPtr graphics = e.Graphics.GetHdc();
                Result result = WorkerImports.PS_DrawdotNet(_viewPointer, graphics, ref viewRect, ref updateRect, bClear);
                if (result != Result.Success)
                {
                    ErrorHandler.HandleError(this, result);
                }
                e.Graphics.ReleaseHdc(graphics);
          }
          else
          {
            // Not attached, say so
            Brush backBrush = new SolidBrush(this.BackColor);
            Brush foreBrush = new SolidBrush(this.ForeColor);
            e.Graphics.FillRectangle(backBrush, this.ClientRectangle);

            string warnMessage = "ImageXView not attached to an ImagXpress workspace!\n" +
              "Set the Workspace property in the ImageXView control.";
            SizeF size = e.Graphics.MeasureString(warnMessage, Font);
            PointF center = new PointF((float)(ClientRectangle.Width/2.0), (float)(ClientRectangle.Height/2.0));
            PointF centeredCoord = new PointF((center.X - size.Width/2.0f), (center.Y - size.Height/2.0f));
            if (centeredCoord.X < 0)
              centeredCoord.X = 0;
            if (centeredCoord.Y < 0)
              centeredCoord.Y = 0;
            e.Graphics.DrawString(warnMessage, Font, foreBrush, centeredCoord);
            
            foreBrush.Dispose();
            backBrush.Dispose();
          }
          base.OnPaint(e);
          GC.KeepAlive(this);
        }

        /// <summary>An override for OnPaintBackground; the background is only painted when a background image is set.</summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
          if (BackgroundImage == null)            
            return;
          
          base.OnPaintBackground(pevent);
        }

        /// <summary>Processes command keys.</summary>
        protected override bool ProcessCmdKey(ref Message msg, System.Windows.Forms.Keys keyData)
        {
          bool bResult = (base.ProcessCmdKey(ref msg, keyData) && true);
          GC.KeepAlive(this);
          return bResult;
        }

        protected override bool IsInputChar(char charCode)
        {
          bool bIsInputChar = base.IsInputChar(charCode);
          if(!bIsInputChar && ((int)Control.ModifierKeys & (int)Keys.Alt) == 0)
            bIsInputChar = true;

          return bIsInputChar;
        }

        protected override bool IsInputKey(Keys keyData)
        {
          bool bInputKey = base.IsInputKey(keyData);
          if(!bInputKey && IsAttached)
            bInputKey = WorkerImports.IX_IsNotateInEditModeAndIsInputKey(_viewPointer, (int)keyData);

          return bInputKey;
        }

        /// <summary>
        ///     We override the WndProc to handle worker messages bubbled up
        ///     through custom Windows Messages.
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
          int result = -1;
          if (IsAttached)
          {
            switch (m.Msg)
            {
              case WM_DESTROY:
                WorkerImports.PS_DestroyWindow(_viewPointer, false);
                _windowHandleSet = false;
                break;
              case WM_PAINT:
                if (!_allowUpdate)
                  result = MessageProcessed;
                else
                {
                  result = WorkerImports.PS_ResizeForDraw(_viewPointer, m.HWnd, ref _verticalScrollProperties, ref _horizontalScrollProperties);
                  UpdateIxScrollParameters();
                  UpdateBaseVerticalScroll();
                  UpdateBaseHorizontalScroll();

                  if (result == MessageProcessed)
                  {
                    if (RefreshMode == RefreshMode.Immediate)
                      result = MessageNotProcessed;
                  }
                }
                break;
              case WM_ERASEBKGND:
                if (!_allowUpdate)
                  result = MessageProcessed;
                break;
              case WM_HSCROLL: // Horizontal scroll bar
                result = OnHScroll(ref m);
                break;
              case WM_VSCROLL: // Vertical scroll bar
                result = OnVScroll(ref m);
                break;
              case WM_RBUTTONDOWN:  // Custom context menu processing...
              case WM_RBUTTONUP:    // Custom context menu processing...
                result = WorkerImports.PS_HandleWindowMsg(_viewPointer, m.HWnd, m.Msg, m.WParam, m.LParam);
                if (Touch.ImageContextMenuEnabled == false && WorkerImports.IX_IsMessageFromTouch())
                {
                    result = MessageProcessed;
                }               
                break; 
              case WM_IXEVENT:
                OnImageXViewEvent(ref m);
                break;

              default:
                // Let the worker take care of it
                result = WorkerImports.PS_HandleWindowMsg(_viewPointer, m.HWnd, m.Msg, m.WParam, m.LParam);
                break;
            }
          }
          else if (m.Msg == WM_PAINT)
          {
            CheckForWorkspace();
          }

          if (result == MessageNotProcessed)
            // Let the .Net base class handle it
            base.WndProc(ref m);

          GC.KeepAlive(this);
        }
        /// <summary>
        ///     handles horizontal scroll bar movements
        /// </summary>
        private int OnHScroll(ref System.Windows.Forms.Message m)
        {
          UpdateIxScrollParameters();
          int result = WorkerImports.PS_HandleWindowMsg(_viewPointer, m.HWnd, m.Msg, m.WParam, m.LParam);

          if (ScrollEvent != null)
          {
            ScrollEventType type = TranslateScrollEventType(m.WParam);
            ScrollEvent(this, new ScrollEventArgs(ScrollBars.Horizontal, type, ScrollPosition));
          }

          GC.KeepAlive(this);
          return result;
        }

        private void UpdateIxScrollParameters()
        {
            // update IX scroll parameters if required
            if (HorizontalScroll.SmallChange != _horizontalScrollProperties.smallChange)
            {
                _horizontalScrollProperties.smallChange = HorizontalScroll.SmallChange;
                WorkerImports.PS_SetScrollBarSmallChangeH(_viewPointer, _horizontalScrollProperties.smallChange);
            }

            _HorizontalLargeChangeFailedUpdate = _HorizontalLargeChangeFailedUpdate && (HorizontalScroll.LargeChange == 1);
            if (!_HorizontalLargeChangeFailedUpdate && HorizontalScroll.LargeChange != _horizontalScrollProperties.largeChange)
            {
                _horizontalScrollProperties.largeChange = HorizontalScroll.LargeChange;
                WorkerImports.PS_SetScrollBarLargeChangeH(_viewPointer, _horizontalScrollProperties.largeChange);

            }

            if (VerticalScroll.SmallChange != _verticalScrollProperties.smallChange)
            {
                _verticalScrollProperties.smallChange = VerticalScroll.SmallChange;
                WorkerImports.PS_SetScrollBarSmallChangeV(_viewPointer, _verticalScrollProperties.smallChange);
            }

            _VerticalLargeChangeFailedUpdate = _VerticalLargeChangeFailedUpdate && (VerticalScroll.LargeChange == 1);
            if (!_VerticalLargeChangeFailedUpdate && VerticalScroll.LargeChange != _verticalScrollProperties.largeChange)
            {
                _verticalScrollProperties.largeChange = VerticalScroll.LargeChange;
                WorkerImports.PS_SetScrollBarLargeChangeV(_viewPointer, _verticalScrollProperties.largeChange);
            }
        }

        /// <summary>
        ///     handles vertical scroll bar movements
        /// </summary>
        private int OnVScroll(ref System.Windows.Forms.Message m)
        {
          UpdateIxScrollParameters();

          int result = WorkerImports.PS_HandleWindowMsg(_viewPointer, m.HWnd, m.Msg, m.WParam, m.LParam);
          if (ScrollEvent != null)
          {
            ScrollEventType type = TranslateScrollEventType(m.WParam);
            ScrollEvent(this, new ScrollEventArgs(ScrollBars.Vertical, type, ScrollPosition));
          }

          GC.KeepAlive(this);
          return result;
        }

        private ScrollEventType TranslateScrollEventType(IntPtr wParam)
        {
          ScrollEventType type = ScrollEventType.First;
          long scroll = wParam.ToInt64() & 65535;
          switch ((short)scroll)
          {
            case SB_LINEUP:
              type = ScrollEventType.SmallDecrement;
              break;
            case SB_LINEDOWN:
              type = ScrollEventType.SmallIncrement;
              break;
            case SB_PAGEUP:
              type = ScrollEventType.LargeDecrement;
              break;
            case SB_PAGEDOWN:
              type = ScrollEventType.LargeIncrement;
              break;

            case SB_THUMBPOSITION:
              type = ScrollEventType.ThumbPosition;
              break;
            case SB_THUMBTRACK:
              type = ScrollEventType.ThumbTrack;
              break;

            case SB_TOP:
              type = ScrollEventType.First;
              break;
            case SB_BOTTOM:
              type = ScrollEventType.Last;
              break;

            case SB_ENDSCROLL:
              type = ScrollEventType.EndScroll;
              break;
          }
          return type;
        }

        /// <summary>Gets/sets the background color of the view.  See Remarks for more details.</summary>
        /// <d4p:remarks>The background color of the view is actually painted in the worker DLL.  This means that,
        /// in setting the background color, you are really doing the following:
        /// <li>Setting the built-in Windows Forms background color machinery (which is not used internally...)</li>
        /// <li>Notifying the worker DLL what color to paint the background</li>
        /// </d4p:remarks>
        /// <remarks>The background color of the view is actually painted in the worker DLL.  This means that,
        /// in setting the background color, you are really doing the following:
        /// <list type="table"><item><description>Setting the built-in Windows Forms background color machinery (which is not used internally...)</description></item>
        /// <item><description>Notifying the worker DLL what color to paint the background</description></item></list>
        /// </remarks>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)] 
        public override Color BackColor
        {
          set
          {
            Color val = value;
            if (val == Color.Transparent)
            {
              throw new ArgumentException(String.Format(System.Globalization.CultureInfo.CurrentUICulture, "Control does not support transparent background colors.\n"));
            }

            if(IsAttached)
              WorkerImports.PS_SetBackColor(_viewPointer, ColorTranslator.ToOle(value));

            base.BackColor = val;
            GC.KeepAlive(this);
          }
        }

        /// <summary>Prints the image contained in the view.</summary>
        public void Print(Graphics graphics, Rectangle dimensions)
        {
          RectangleF dimension = new RectangleF(dimensions.X, dimensions.Y, dimensions.Width, dimensions.Height);
          Print(graphics, dimension);

          GC.KeepAlive(this);
        }

        /// <summary>Prints the image contained in the view.</summary>
        public void Print(Graphics graphics, RectangleF dimensions)
        {
          //NUT 15 Changes
          PrintType pt = PrintType.FullImage;
          if(Rubberband.Enabled)
            pt = PrintType.Rubberband;
          Print(graphics, dimensions, pt);

          GC.KeepAlive(this);
        }

        /// <summary>Prints the image contained in the view.</summary>
        public void Print(Graphics graphics, Rectangle dimensions, PrintType printType)
        {
          RectangleF rect = new RectangleF(dimensions.X, dimensions.Y, dimensions.Width, dimensions.Height);
          Print(graphics, rect, printType);
        }

        /// <summary>Prints the image contained in the view.</summary>
        public void Print(Graphics graphics, RectangleF dimensions, PrintType printType)
        {
          CheckForWorkspace();

          if (graphics == null)
          {
            throw new System.ArgumentNullException("Graphics argument was null");
          }

          if (IsAttached)
          {
            IntPtr hdc = graphics.GetHdc();
            bool bIsPrinterHDC = WorkerImports.IX_IsPrinterHdc(hdc);
            graphics.ReleaseHdc(hdc);

            if (!bIsPrinterHDC)
            {
              throw new System.ArgumentException("Graphics argument is not a valid printer graphics object");
            }

            GraphicsUnit units = graphics.PageUnit;

            IntPtr ptr = graphics.GetHdc();
            Result result = (ptr == IntPtr.Zero) ? Result.ErrorPrintNotSupported : WorkerImports.PS_PrintImage(_viewPointer, ptr,
              dimensions.X, dimensions.Y, dimensions.Width, dimensions.Height, units, printType, 1.0);
            graphics.ReleaseHdc(ptr);

            if (result != Result.Success)
            {
              ErrorHandler.HandleError(this, result);
            }
          }

          GC.KeepAlive(this);
        }

        #endregion Drawing

        #region Properties

        /// <summary>Determines if the scroll bars are shown on the Drarivan.ImagXpressSdk.ImageXView</summary>
        [DefaultValue(DefaultScrollBarsValue)]
        [Description("Defines the behavior of the scroll bars of the control.")]
        public ScrollBars ScrollBars
        {
          get
          {
            if (IsAttached)
            {
              _scrollBars = (ScrollBars)WorkerImports.PS_GetScrollBars(_viewPointer);
            }

            GC.KeepAlive(this);
            return _scrollBars;
          }
          set
          {
            if (value < 0 || value > ScrollBars.Both)
            {
              string msg = String.Format(System.Globalization.CultureInfo.CurrentUICulture, "Invalid Scrollbar: {0}", value);
              ArgumentOutOfRangeException ex = new ArgumentOutOfRangeException(msg);
              ErrorHandler.HandleError(this, Result.ErrorInvalidPropertyValue, msg, ex);
            }

            _scrollBars = value;
            if (IsAttached)
            {
                Result result = WorkerImports.PS_SetScrollBars(_viewPointer, (short)_scrollBars);
                if (result != Result.Success)
                {
                    ErrorHandler.HandleError(this, result);
                }
            }

            GC.KeepAlive(this);
          }
        }

        ///ImageXView.MouseWheelCapture follows the exact same mechanism as ImagXpress.MouseWheelCapture; see that member for more information.
        [DefaultValue(DefaultMouseWheelCaptureValue)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Property that determines whether the mousewheel is capture even when the control does not have the focus.")]
        public bool MouseWheelCapture
        {
          get
          {
            if (IsAttached)
              WorkerImports.PS_GetMouseWheelCapture(_viewPointer, out _mouseWheelCapture);
            
            GC.KeepAlive(this);
            return _mouseWheelCapture;
          }
          set
          {
            if(IsAttached)
              WorkerImports.PS_SetMouseWheelCapture(_viewPointer, value);
            
            _mouseWheelCapture = value;
            GC.KeepAlive(this);
          }
        }

        /// <summary>
        /// Returns or sets the scroll position of the scroll boxes on a control.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Property that determines whether updates allow the control to be repainted.")]
        public Point ScrollPosition
        {
          get
          {
            if (IsAttached)
            {
              _scrollPosition = new Point(WorkerImports.PS_GetScrollX(_viewPointer), WorkerImports.PS_GetScrollY(_viewPointer));
                if (_scrollPosition.X >= this.HorizontalScroll.Minimum && _scrollPosition.X <= this.HorizontalScroll.Maximum)
                {
                    if (_scrollPosition.X != this.HorizontalScroll.Value)
                    {
                        this.HorizontalScroll.Value = _scrollPosition.X;
                    }
                }                
                if (_scrollPosition.Y >= this.VerticalScroll.Minimum && _scrollPosition.Y <= this.VerticalScroll.Maximum)
                {
                    if (_scrollPosition.Y != this.VerticalScroll.Value)
                    {
                        this.VerticalScroll.Value = _scrollPosition.Y;
                    }
                }                
            }

            GC.KeepAlive(this);
            return _scrollPosition;
          }
          set
          {
            if (IsAttached)
            {
              WorkerImports.PS_SetScrollX(_viewPointer, value.X);
              WorkerImports.PS_SetScrollY(_viewPointer, value.Y);
            }

            _scrollPosition = value;
            _horizontalScrollProperties.value = _scrollPosition.X;
            _verticalScrollProperties.value = _scrollPosition.Y;
          
                if (_scrollPosition.X >= this.HorizontalScroll.Minimum && _scrollPosition.X <= this.HorizontalScroll.Maximum)
                {
                        this.HorizontalScroll.Value = _scrollPosition.X;
                }
                if (_scrollPosition.Y >= this.VerticalScroll.Minimum && _scrollPosition.Y <= this.VerticalScroll.Maximum)
                {
                        this.VerticalScroll.Value = _scrollPosition.Y;
                }

            GC.KeepAlive(this);
          }
        }

        /// <summary>
        /// Enables or disables updates on the control; applications can use this property to allow the control to be repainted when updates are complete.
        /// </summary>
        [DefaultValue(DefaultAllowUpdateValue)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Property that determines whether updates allow the control to be repainted.")]
        public bool AllowUpdate
        {
          get
          {
            if (IsAttached)
              _allowUpdate = WorkerImports.PS_GetUpdate(_viewPointer);

            GC.KeepAlive(this);
            return _allowUpdate;
          }
          set
          {
            if(IsAttached)
              WorkerImports.PS_SetUpdate(_viewPointer, value);

            _allowUpdate = value;
            GC.KeepAlive(this);
          }
        }

        /// <summary>
        /// Sets whether this control is updated immediately or when the OS decides to paint the control.
        /// </summary>
        [DefaultValue(RefreshMode.Immediate)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Property that determines whether the control is refreshed immediately or when the system is ready to paint.")]
        public RefreshMode RefreshMode
        {
          get
          {
            if (IsAttached)
              _refreshMode = WorkerImports.PS_GetViewRefresh(_viewPointer);

            GC.KeepAlive(this);
            return _refreshMode;
          }
          set
          {
            if (IsAttached)
              WorkerImports.PS_SetViewRefresh(_viewPointer, (RefreshMode)value);

            _refreshMode = value;
            GC.KeepAlive(this);
          }
        }

        /// <summary>Enables/disables antialiasing when resizing the image to the view.</summary>
        [DefaultValue(DefaultAntialiasValue)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Enables/disables antialiasing when resizing the image to the view.")]
        public bool Antialias
        {
          get
          {
            if (IsAttached)
              _antialias = WorkerImports.PS_GetViewAntialias(_viewPointer);

            GC.KeepAlive(this);
            return _antialias;
          }
          set
          {
            if(IsAttached)
              WorkerImports.PS_SetViewAntialias(_viewPointer, value);

            _antialias = value;
            GC.KeepAlive(this);
          }
        }

        /// <summary>Enables/disables preserving black pixels when resizing a black and white image to the view.</summary>
        [DefaultValue(DefaultPreserveBlackValue)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Enables/disables preserving black pixels when resizing a black and white image to the view.")]
        public bool PreserveBlack
        {
          get
          {
            if (IsAttached)
              _preserveBlack = WorkerImports.PS_GetViewPreserveBlack(_viewPointer);

            GC.KeepAlive(this);
            return _preserveBlack;
          }
          set
          {
            if (IsAttached)
              WorkerImports.PS_SetViewPreserveBlack(_viewPointer, value);

            _preserveBlack = value;
            GC.KeepAlive(this);
          }
        }
        
        /// <summary>Enables/disables alpha blending an image to the background of the control when an alpha channel is present in the image.</summary>
        [DefaultValue(DefaultAlphaBlendValue)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Enables/disables alpha blending an image to the background of the control when an alpha channel is present in the image.")]
        public bool AlphaBlend
        {
          get
          {
            if (IsAttached)
              _alphaBlend = WorkerImports.PS_GetViewAlphaBlend(_viewPointer);

            GC.KeepAlive(this);
            return _alphaBlend;
          }
          set
          {
            if (IsAttached)
              WorkerImports.PS_SetViewAlphaBlend(_viewPointer, value);

            _alphaBlend = value;
            GC.KeepAlive(this);
          }
        }

        /// <summary>Enables/disables viewing an image progressively.</summary>
        [DefaultValue(DefaultProgressiveValue)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Enables/disables viewing an image progressively.")]
        public bool Progressive
        {
          get
          {
            if (IsAttached)
              _progressive = WorkerImports.PS_GetViewProgressive(_viewPointer);

            GC.KeepAlive(this);
            return _progressive;
          }
          set
          {
            if (IsAttached)
              WorkerImports.PS_SetViewProgressive(_viewPointer, value);

            _progressive = value;
            GC.KeepAlive(this);
          }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Brightness
        {
          get
          {
            if (IsAttached)
              _brightness = WorkerImports.PS_GetViewBrightness(_viewPointer);

            GC.KeepAlive(this);
            return _brightness;
          }
          set
          {
            if (IsAttached)
              WorkerImports.PS_SetViewBrightness(_viewPointer, (short)value);

            _brightness = value;
            GC.KeepAlive(this);
          }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Contrast
        {
            get
            {
                if (IsAttached)
                    _contrast = WorkerImports.PS_GetViewContrast(_viewPointer);

                GC.KeepAlive(this);
                return _contrast;
            }
            set
            {
                if (IsAttached)
                    WorkerImports.PS_SetViewContrast(_viewPointer, (short)value);

                _contrast = value;
                GC.KeepAlive(this);
            }
        }

        private void CheckError()
        {
          if (IsAttached)
          {
            int iError = WorkerImports.PS_GetIXError(_viewPointer, false);

            if (iError != 0)
            {
              if (iError < 0)
                iError = -iError;

              ErrorHandler.HandleError(this, (Result)iError);
            }
          }
          else
            ErrorHandler.HandleError(this, Result.ErrorInternalFailure);

          GC.KeepAlive(this);
        }

        internal bool IsAttached
        {
          get { return (_viewPointer != IntPtr.Zero); } 
        }

        /// <summary>Captures the control into the image.</summary>
        public void CaptureControl()
        {
          CheckForWorkspace();

          if (IsAttached)
          {
            WorkerImports.PS_Capture(_viewPointer);
            CheckError();
          }

          GC.KeepAlive(this);
        }

        /// <summary>Captures a selected window into the image.</summary>
        public void CaptureWindow(IntPtr hWnd)
        {
          CheckForWorkspace();

          if (IsAttached)
          {
              WorkerImports.PS_CaptureWindowReq(_viewPointer, hWnd);
              CheckError();
          }

          GC.KeepAlive(this);
        }

        /// <summary>Captures a selected window into the image.</summary>
        public void CaptureWindow(IntPtr hWnd, Rectangle captureRectangle)
        {
          CheckForWorkspace();

          if (IsAttached)
          {
              WorkerImports.PS_CaptureWindow(_viewPointer, hWnd, captureRectangle.X, 
                  captureRectangle.Y, captureRectangle.Width, captureRectangle.Height);
              CheckError();
          }

          GC.KeepAlive(this);
        }

        /// <summary>Copies the view to the clipboard.</summary>
        public void CopyToClipboard()
        {
            CopyToClipboard(ClipboardFormat.Dib);
        }

        /// <summary>Copies the view to the clipboard.</summary>
        public void CopyToClipboard(ClipboardFormat format)
        {
            CheckForWorkspace();

            if (IsAttached)
            {
                WorkerImports.PS_SetClipboardFormat(_viewPointer, format);
                WorkerImports.PS_Copy(_viewPointer);
                CheckError();
            }

            GC.KeepAlive(this);
        }

        /// <summary>Pastes into the image from the contents of the clipboard.</summary>
        public void PasteFromClipboard()
        {
          CheckForWorkspace();

          if (IsAttached)
          {
            WorkerImports.PS_Paste(_viewPointer);
            CheckError();
          }

          GC.KeepAlive(this);
        }

        /// <summary>Enables/Disables dithering an the display image.</summary>
        [DefaultValue(DefaultDitheredValue)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Enables/disables dithering an the display image.")]
        public bool Dithered
        {
          get
          {
            if (IsAttached)
              _dithered = WorkerImports.PS_GetViewDithered(_viewPointer);

            GC.KeepAlive(this);
            return _dithered;
          }
          set
          {
            if (IsAttached)
              WorkerImports.PS_SetViewDithered(_viewPointer, value);

            _dithered = value;
            GC.KeepAlive(this);
          }
        }

        /// <summary>Enables/Disables smoothing the image when the image is zoomed out.</summary>
        [DefaultValue(DefaultSmoothingValue)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Enables/disables the smoothing effect for the display image.")]
        public bool Smoothing
        {
          get
          {
            if (IsAttached)
              _smoothing = WorkerImports.PS_GetViewSmoothing(_viewPointer);

            GC.KeepAlive(this);
            return _smoothing;
          }
          set
          {
            if (IsAttached)
              WorkerImports.PS_SetViewSmoothing(_viewPointer, value);

            _smoothing = value;
            GC.KeepAlive(this);
          }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int AspectX
        {
          get
          {
            if (IsAttached)
              _aspectX = WorkerImports.PS_GetAspectX(_viewPointer);

            GC.KeepAlive(this);
            return _aspectX;
          }
          set
          {
            if (IsAttached)
              WorkerImports.PS_SetAspectX(_viewPointer, value);

            _aspectX = value;
            GC.KeepAlive(this);
          }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int AspectY
        {
          get
          {
            if (IsAttached)
              _aspectY = WorkerImports.PS_GetAspectY(_viewPointer);

            GC.KeepAlive(this);
            return _aspectY;
          }
          set
          {
            if (IsAttached)
              WorkerImports.PS_SetAspectY(_viewPointer, value);

            _aspectY = value;
            GC.KeepAlive(this);
          }
        }

        [DefaultValue(DefaultAutoSizeValue)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Determines the method of viewing/sizing of the image to the control.")]
        public AutoResizeType AutoResize
        {
          get
          {
              if (IsAttached)
                  _autoSize = (AutoResizeType)WorkerImports.PS_GetAutoSize(_viewPointer);

            GC.KeepAlive(this);
            return _autoSize;
          }
          set
          {
            if (IsAttached)
              WorkerImports.PS_SetAutoSize(_viewPointer, (short)value);

            _autoSize = value;
            GC.KeepAlive(this);
          }
        }
        
        /// <summary>The current zoom factor for the image.</summary>
        /// <d4p:remarks>The default is 100% zoom (no zoom), but you can set it to other values by setting this property.</d4p:remarks>
        /// <remarks>The default is 100% zoom (no zoom), but you can set it to other values by setting this property.</remarks>
        [DefaultValue(DefaultZoomFactorValue)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("The zooming factor for the image to be displayed at.")]
        public double ZoomFactor
        {
          get
          {
            if (IsAttached)
              _zoomFactor = WorkerImports.PS_GetZoomFactor(_viewPointer);
            
            GC.KeepAlive(this);
            return _zoomFactor;
          }
          set
          {
            if (IsAttached)
            {
                Result result = WorkerImports.PS_SetZoomFactor(_viewPointer, value);
                if (result != Result.Success)
                {
                    ErrorHandler.HandleError(this, result);
                }
            }
            
            _zoomFactor = value;
            GC.KeepAlive(this);
          }
        }

        public void ZoomToFit(ZoomToFitType zoomToFitType)
        {
          CheckForWorkspace();

          if (IsAttached)
          {
            WorkerImports.PS_ZoomToFit(_viewPointer, zoomToFitType);
          }
          GC.KeepAlive(this);
        }

        [DefaultValue(typeof(System.Drawing.Size), "1, 1")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("The minimum bounding size of the control.")]
        public System.Drawing.Size Minimum
        {
          get
          {
            if (IsAttached)
            {
              _minimum.Width = WorkerImports.PS_GetMinWidth(_viewPointer);
              _minimum.Height = WorkerImports.PS_GetMinHeight(_viewPointer);
            }

            GC.KeepAlive(this);
            return _minimum;
          }
          set
          {
            if (IsAttached)
            {
              WorkerImports.PS_SetMinWidth(_viewPointer, value.Width);
              WorkerImports.PS_SetMinHeight(_viewPointer, value.Height);
            }

            _minimum = value;
            GC.KeepAlive(this);
          }
        }
        
        [DefaultValue(typeof(System.Drawing.Size), "0, 0")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("The maximum bounding size of the control.")]
        public System.Drawing.Size Maximum
        {
          get
          {
            if (IsAttached)
            {
              _maximum.Width = WorkerImports.PS_GetMaxWidth(_viewPointer);
              _maximum.Height = WorkerImports.PS_GetMaxHeight(_viewPointer);
            }

            GC.KeepAlive(this);
            return _maximum;
          }
          set
          {
            if (IsAttached)
            {
              WorkerImports.PS_SetMaxWidth(_viewPointer, value.Width);
              WorkerImports.PS_SetMaxHeight(_viewPointer, value.Height);
            }

            _maximum = value;
            GC.KeepAlive(this);
          }
        }

        [DefaultValue(DefaultAlignHorizontalValue)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("The horizontal alignment of the image.")]
        public AlignHorizontal AlignHorizontal
        {
          get
          {
            if (IsAttached)
              _alignHorizontal = (AlignHorizontal)WorkerImports.PS_GetAlignH(_viewPointer);

            GC.KeepAlive(this);
            return _alignHorizontal;
          }
          set
          {
            if (IsAttached)
              WorkerImports.PS_SetAlignH(_viewPointer, (short)value);

            _alignHorizontal = value;
            GC.KeepAlive(this);
          }
        }

        [DefaultValue(DefaultAlignVerticalValue)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("The vertical alignment of the image.")]
        public AlignVertical AlignVertical
        {
          get
          {
            if (IsAttached)
              _alignVertical = (AlignVertical)WorkerImports.PS_GetAlignV(_viewPointer);

            GC.KeepAlive(this);
            return _alignVertical;
          }
          set
          {
            if (IsAttached)
              WorkerImports.PS_SetAlignV(_viewPointer, (short)value);

            _alignVertical = value;
            GC.KeepAlive(this);
          }
        }
        
        /// <summary>Gets and sets the border type of the image control.</summary>
        [DefaultValue(DefaultBorderStyleValue)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Selects the window border style for the control.")]
        public ImageXViewBorderStyle BorderStyle
        {
          get
          {
            if (IsAttached)
            {
              _borderType = (BorderType) WorkerImports.PS_GetBorderType(_viewPointer);
            }

            _borderStyle = MapFromBorderType(_borderType);

            GC.KeepAlive(this);
            return _borderStyle;
          }
          set
          {
            if ((value < ImageXViewBorderStyle.None) || 
              (value > ImageXViewBorderStyle.Size3DNotched))
            {
              string msg;
              msg = String.Format(System.Globalization.CultureInfo.CurrentUICulture, "Invalid BorderStyle: {0}", value);
              System.ArgumentOutOfRangeException ex = new System.ArgumentOutOfRangeException(msg);
              ErrorHandler.HandleError(this, Result.ErrorInvalidPropertyValue, msg, ex);
            }        
            _borderStyle = value;            
            UpdateBorderStyle(true);
            GC.KeepAlive(this);
          }
        }  

        private BorderType MapFromBorderStyle(ImageXViewBorderStyle borderStyle)
        {
            BorderType returnValue;

            switch (borderStyle)
            {
                case ImageXViewBorderStyle.None:
                    returnValue = Drarivan.ImagXpressSdk.BorderType.None;
                    break;
                case ImageXViewBorderStyle.FixedSingle:
                    returnValue = Drarivan.ImagXpressSdk.BorderType.Flat;
                    break;
                case ImageXViewBorderStyle.Fixed3D:
                    returnValue = Drarivan.ImagXpressSdk.BorderType.Inset;
                    break;
                case ImageXViewBorderStyle.Fixed3DRaised:
                    returnValue = Drarivan.ImagXpressSdk.BorderType.Raised;
                    break;
                case ImageXViewBorderStyle.Size3D:
                    returnValue = Drarivan.ImagXpressSdk.BorderType.InsetResizer;
                    break;
                case ImageXViewBorderStyle.Size3DRaised:
                    returnValue = Drarivan.ImagXpressSdk.BorderType.RaisedResizer;
                    break;
                case ImageXViewBorderStyle.Size3DThick:
                    returnValue = Drarivan.ImagXpressSdk.BorderType.InsetThickResizer;
                    break;
                default:
                    returnValue = Drarivan.ImagXpressSdk.BorderType.None;
                    break;
            }

            return returnValue;
        }

        private ImageXViewBorderStyle MapFromBorderType(BorderType borderType)
        {
            ImageXViewBorderStyle returnValue;

            switch (borderType)
            {
                case Drarivan.ImagXpressSdk.BorderType.None:
                    returnValue = ImageXViewBorderStyle.None;
                    break;
                case Drarivan.ImagXpressSdk.BorderType.Inset:
                    returnValue = ImageXViewBorderStyle.Fixed3D;
                    break;
                case Drarivan.ImagXpressSdk.BorderType.Raised:
                    returnValue = ImageXViewBorderStyle.Fixed3DRaised;
                    break;
                case Drarivan.ImagXpressSdk.BorderType.Flat:
                    returnValue = ImageXViewBorderStyle.FixedSingle;
                    break;
                case Drarivan.ImagXpressSdk.BorderType.RaisedResizer:
                    returnValue = ImageXViewBorderStyle.Size3DRaised;
                    break;
                case Drarivan.ImagXpressSdk.BorderType.InsetResizer:
                    returnValue = ImageXViewBorderStyle.Size3D;
                    break;
                case Drarivan.ImagXpressSdk.BorderType.InsetThickResizer:
                    returnValue = ImageXViewBorderStyle.Size3DThick;
                    break;
                default:
                    returnValue = ImageXViewBorderStyle.None;
                    break;
            }

            return returnValue;
        }

        private void UpdateBorderStyle(bool bFromSetBorderStyle)
        {
            if (bFromSetBorderStyle)            
                _borderType = MapFromBorderStyle(_borderStyle);            
            else            
                _borderStyle = MapFromBorderType(_borderType);            

            if (IsAttached)            
                    WorkerImports.PS_SetBorderType(_viewPointer, (short)_borderType);            
            
            GC.KeepAlive(this);
        }

        [Obsolete]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(Drarivan.ImagXpressSdk.BorderType.Inset)]
        [Description("Selects the window border type for the control.")]
        public BorderType BorderType
        {
          get
          {
            if (IsAttached)
              _borderType = (BorderType)WorkerImports.PS_GetBorderType(_viewPointer);

            _borderStyle = MapFromBorderType(_borderType);

            GC.KeepAlive(this);
            return _borderType;
          }
          set
          {
            if (_borderType != value)
            {
              if (( value < BorderType.None) || ( value > BorderType.InsetThickResizer))
              {
                string msg;
                msg = String.Format(System.Globalization.CultureInfo.CurrentUICulture, "Invalid BorderType: {0}", value);
                System.ArgumentOutOfRangeException ex = new System.ArgumentOutOfRangeException(msg);
                ErrorHandler.HandleError(this, Result.ErrorInvalidPropertyValue, msg, ex);
              }

              _borderType = value;
              UpdateBorderStyle(false);
            }
            GC.KeepAlive(this);
          }
        }

        public void ShowImageInfo()
        {
          CheckForWorkspace();

          if (IsAttached && _image != null)
          {
            WorkerImports.PS_ShowImageInfo(_viewPointer, _image._imageId);
          }

          GC.KeepAlive(this);
        }

        [DefaultValue(typeof(System.Drawing.Rectangle), "0, 0, 0, 0")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Selects the clipping rectangle for the image.")]
        public System.Drawing.Rectangle ClipRectangle
        {
          get
          {
            if (IsAttached)
              WorkerImports.PS_GetViewCropRectangle(_viewPointer, out _clipRectangle);

            GC.KeepAlive(this);
            return _clipRectangle;
          }
          set
          {
            _clipRectangle = value;

            if (IsAttached)
              WorkerImports.PS_SetViewCropRectangle(_viewPointer, ref _clipRectangle);

            GC.KeepAlive(this);
          }
        }

        [DefaultValue(DefaultDisplayModeValue)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Returns or sets a value indicating the maximum color depth used to render an image.")]
        public DisplayMode DisplayMode
        {
          get
          {
            if (IsAttached)
              _displayMode = (DisplayMode)WorkerImports.PS_GetDisplayMode(_viewPointer);

            GC.KeepAlive(this);
            return _displayMode;
          }
          set
          {
            if (IsAttached)
              WorkerImports.PS_SetDisplayMode(_viewPointer, (short)value);

            _displayMode = value;
            GC.KeepAlive(this);
          }
        }

        [DefaultValue(DefaultGrayModeValue)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("The high grayscale transformation method.")]
        public GrayMode GrayMode
        {
          get
          {
            if (IsAttached)
              _grayMode = WorkerImports.PS_GetViewGrayMode(_viewPointer);

            GC.KeepAlive(this);
            return _grayMode;
          }
          set
          {
            if (IsAttached)
            {
              WorkerImports.PS_SetViewGrayMode(_viewPointer, value);
              CheckError();
            }

            _grayMode = value;
            GC.KeepAlive(this);
          }
        }

        /// <exclude/>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Medical Medical
        {
          get
          {
            return _medical;
          }
          set
          {
            CheckForWorkspace();
            _medical = value;
            _medical.Flush(_viewPointer);
          }
        }

        [Browsable(false)]
        public System.Drawing.Color PixelColor
        {
          get
          {
            if (IsAttached)
              _pixelColor = ColorTranslator.FromOle(WorkerImports.PS_GetPixelColor(_viewPointer));

            GC.KeepAlive(this);
            return _pixelColor;
          }
        }

        [Browsable(false)]
        public System.Drawing.Point CursorPosition
        {
          get
          {
            if (IsAttached)
            {
              int x = 0;
              int y = 0;
              WorkerImports.PS_GetCursorPos(_viewPointer, out x, out y);
              _cursorPosition.X = x;
              _cursorPosition.Y = y;
            }

            GC.KeepAlive(this);
            return _cursorPosition;
          }
        }

        [Browsable(false)]
        public System.Drawing.Point ImageCursorPosition
        {
          get
          {
            if (IsAttached)
            {
              int x = 0;
              int y = 0;
              WorkerImports.PS_GetDIBCursorPos(_viewPointer, out x, out y);
              _imageCursorPosition.X = x;
              _imageCursorPosition.Y = y;
            }

            GC.KeepAlive(this);
            return _imageCursorPosition;
          }
        }

        public PointF Translate(PointF point, TranslateType translationType)
        {
          PointF result = new PointF(0.0f, 0.0f);
          CheckForWorkspace();

          if (IsAttached)
          {
            result.X = (float)WorkerImports.PS_TranslateX(_viewPointer, point.X, translationType);
            result.Y = (float)WorkerImports.PS_TranslateY(_viewPointer, point.Y, translationType);
          }

          GC.KeepAlive(this);
          return result;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PaletteType PaletteType
        {
          get
          {
            if (IsAttached)
              _paletteType = WorkerImports.PS_GetPalette(_viewPointer);

            GC.KeepAlive(this);
            return _paletteType;
          }
          set
          {
            if (IsAttached)
              WorkerImports.PS_SetPalette(_viewPointer, value);

            _paletteType = value;
            GC.KeepAlive(this);
          }
        }

        public System.Drawing.Color GetPaletteColor(int Index)
        {
          System.Drawing.Color result = Color.White;
          CheckForWorkspace();

          if (IsAttached)
          {
            result = ColorTranslator.FromWin32(WorkerImports.PS_GetPRGBColors(_viewPointer, (short)Index));
          }

          GC.KeepAlive(this);
          return result;
        }

        public void SetPaletteColor(int Index, System.Drawing.Color color)
        {
          CheckForWorkspace();
          if (IsAttached)
          {
            int setColor = ColorTranslator.ToWin32(color);
            WorkerImports.PS_SetPRGBColors(_viewPointer, (short)Index, setColor);
          }

          GC.KeepAlive(this);
        }

        [DefaultValue("")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Specifies the filename that contains the palette for the control.")]
        public string PaletteFilename
        {
          get
          {
            if (IsAttached)
              _paletteFilename = Marshal.PtrToStringUni(WorkerImports.PS_GetPFileName(_viewPointer));

            GC.KeepAlive(this);
            return _paletteFilename;
          }
          set
          {
            if (IsAttached)
              WorkerImports.PS_SetPFileName(_viewPointer, value);

            _paletteFilename = value;
            GC.KeepAlive(this);
          }
        }

        [Browsable(false)]
        public Rubberband Rubberband 
        {
            get
            {
                if (_image != null)
                    _rubberband.ImageBpp = _image.BitsPerPixel;
                return _rubberband;
            }
        }

        /// <exclude/>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Sprite Sprite { get { return _sprite; } }

        [Browsable(false)]
        public Toolbar Toolbar { get { return _toolbar; } }

        [Browsable(false)]
        public Touch Touch { get { return _touch; } }

        /// <exclude/>
        [Browsable(false)]
        [Description("Retrieves the currently active tool.")]
        public Tool ToolActive
        {
          get
          {
            CheckForWorkspace();

            if (IsAttached)
            {
              _activeTool = WorkerImports.PS_GetToolActive(_viewPointer);
            }

            GC.KeepAlive(this);
            return _activeTool;
          }
        }

        public MouseWheelAction MouseWheelGet(Keys key)
        {
          MouseWheelAction result = MouseWheelAction.None;
          short shiftKey = TranslateShiftKey(key);
          CheckForWorkspace();

          if (IsAttached)
          {
            result = TranslateToolToMouseWheelAction(WorkerImports.PS_GetTool(_viewPointer, MouseWheelButton, shiftKey));
          }

          GC.KeepAlive(this);
          return result;
        }

        public void MouseWheelSet(MouseWheelAction action, Keys key)
        {
          Tool tool = TranslateMouseWheelActionToTool(action);
          short shiftKey = TranslateShiftKey(key);
          CheckForWorkspace();

          if (IsAttached)
          {
            WorkerImports.PS_SetTool(_viewPointer, tool, MouseWheelButton, shiftKey);
            Result result = (Result)WorkerImports.PS_GetIXError(_viewPointer, false);

            if (result != Result.Success)
            {
              ErrorHandler.HandleError(this, result);
            }
          }

          GC.KeepAlive(this);
        }

        private Tool TranslateMouseWheelActionToTool(MouseWheelAction action)
        {
          Tool result = Tool.None;

          switch (action)
          {
            case MouseWheelAction.None:
              result = Tool.None;
              break;
            case MouseWheelAction.VerticalScroll:
              result = (Tool)TOOL_MouseWheelVertScroll;
              break;
            case MouseWheelAction.HorizontalScroll:
              result = (Tool)TOOL_MouseWheelHorizScroll;
              break;
            case MouseWheelAction.Zoom:
              result = (Tool)TOOL_MouseWheelZoom;
              break;
            default:
              {
                string msg = String.Format(System.Globalization.CultureInfo.CurrentUICulture, "MouseWheelAction is out of range.");
                ArgumentOutOfRangeException ex = new ArgumentOutOfRangeException(String.Format(System.Globalization.CultureInfo.CurrentUICulture, "MouseWheelAction"), action, msg);
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, msg, ex);
              }
              break;
          }

          return result;
        }

        private MouseWheelAction TranslateToolToMouseWheelAction(Tool tool)
        {
          MouseWheelAction result;

          switch (tool)
          {
            case Tool.None:
              result = MouseWheelAction.None;
              break;
            case (Tool)TOOL_MouseWheelVertScroll:
              result = MouseWheelAction.VerticalScroll;
              break;
            case (Tool)TOOL_MouseWheelHorizScroll:
              result = MouseWheelAction.HorizontalScroll;
              break;
            case (Tool)TOOL_MouseWheelZoom:
              result = MouseWheelAction.Zoom;
              break;
            default:
              result = MouseWheelAction.None;
              break;
          }

          return result;
        }

        public int MouseWheelGetAttribute(MouseWheelAttribute attribute)
        {
          int result = 0;
          CheckForWorkspace();

          if (IsAttached)
          {
            result = WorkerImports.PS_GetToolAttribute(
                                  _viewPointer,
                                  GetToolFromMouseWheelAttribute(attribute),
                                  GetToolAttributeFromMouseWheelAttribute(attribute));
            Result res = (Result)WorkerImports.PS_GetIXError(_viewPointer, false);

            if (res != Result.Success)
            {
              ErrorHandler.HandleError(this, res);
            }
          }

          GC.KeepAlive(this);
          return result;
        }

        public void MouseWheelSetAttribute(MouseWheelAttribute attribute, int newValue)
        {
          CheckForWorkspace();

          if (IsAttached)
          {
            WorkerImports.PS_SetToolAttribute(
                        _viewPointer,
                        GetToolFromMouseWheelAttribute(attribute),
                        GetToolAttributeFromMouseWheelAttribute(attribute),
                        newValue);
            Result result = (Result)WorkerImports.PS_GetIXError(_viewPointer, false);

            if (result != Result.Success)
            {
              ErrorHandler.HandleError(this, result);
            }
          }

          GC.KeepAlive(this);
        }

        private Tool GetToolFromMouseWheelAttribute(MouseWheelAttribute attribute)
        {
          Tool result = Tool.None;

          switch (attribute)
          {
            case MouseWheelAttribute.VerticalScroll:
              result = (Tool)TOOL_MouseWheelVertScroll;
              break;
            case MouseWheelAttribute.HorizontalScroll:
              result = (Tool)TOOL_MouseWheelHorizScroll;
              break;
            case MouseWheelAttribute.ZoomPercent:
              result = (Tool)TOOL_MouseWheelZoom;
              break;
            default:
              {
                string msg = String.Format(System.Globalization.CultureInfo.CurrentUICulture, "MouseWheelAttribute is out of range.");
                ArgumentOutOfRangeException ex = new ArgumentOutOfRangeException(String.Format(System.Globalization.CultureInfo.CurrentUICulture, "MouseWheelAttribute"), attribute, msg);
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, msg, ex);
              }
              break;
          }

          return result;
        }

        private ToolAttribute GetToolAttributeFromMouseWheelAttribute(MouseWheelAttribute attribute)
        {
          ToolAttribute result = ToolAttribute.ZoomInFactor;

          switch (attribute)
          {
            case MouseWheelAttribute.VerticalScroll:
              result = (ToolAttribute)TOOLATTR_MouseWheelVertScroll;
              break;
            case MouseWheelAttribute.HorizontalScroll:
              result = (ToolAttribute)TOOLATTR_MouseWheelHorizScroll;
              break;
            case MouseWheelAttribute.ZoomPercent:
              result = (ToolAttribute)TOOLATTR_MouseWheelZoom;
              break;
            default:
              {
                string msg = String.Format(System.Globalization.CultureInfo.CurrentUICulture, "MouseWheelAttribute is out of range.");
                ArgumentOutOfRangeException ex = new ArgumentOutOfRangeException(String.Format(System.Globalization.CultureInfo.CurrentUICulture, "MouseWheelAttribute"), attribute, msg);
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, msg, ex);
                break;
              }
          }

          return result;
        }

        public Tool ToolGet(MouseButtons mouseButton, Keys key)
        {
          Tool result = Tool.None;
          short translatedMouseButton = TranslateMouseButton(mouseButton);
          short shiftKey = TranslateShiftKey(key);
          CheckForWorkspace();

          if (IsAttached)
          {
            result = WorkerImports.PS_GetTool(_viewPointer, translatedMouseButton, shiftKey);
          }

          GC.KeepAlive(this);
          return result;
        }

        public void ToolSet(Tool tool, MouseButtons mouseButton, Keys key)
        {
          short translatedMouseButton = TranslateMouseButton(mouseButton);
          short shiftKey = TranslateShiftKey(key);
          CheckForWorkspace();

          if (IsAttached)
          {
            WorkerImports.PS_SetTool(_viewPointer, tool, translatedMouseButton, shiftKey);
            Result result = (Result)WorkerImports.PS_GetIXError(_viewPointer, false);

            if (result != Result.Success)
            {
              ErrorHandler.HandleError(this, result);
            }
          }

          GC.KeepAlive(this);
        }

        private short TranslateMouseButton(MouseButtons mouseButton)
        {
          short result = 0;

          switch (mouseButton)
          {
            case MouseButtons.None:
              result = 0;
              break;
            case MouseButtons.Left:
              result = 1;
              break;
            case MouseButtons.Right:
              result = 2;
              break;
            case MouseButtons.Middle:
              result = 4;
              break;
            default:
              {
                string msg = String.Format(System.Globalization.CultureInfo.CurrentUICulture, "MouseButtons.None, MouseButtons.Left, MouseButtons.Middle, MouseButtons.Right are only supported.");
                ArgumentOutOfRangeException ex = new ArgumentOutOfRangeException(String.Format(System.Globalization.CultureInfo.CurrentUICulture, "mouseButton"), mouseButton, msg);
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, msg, ex);
              }
              break;
          }

          return result;
        }

        private short TranslateShiftKey(Keys key)
        {
          ushort result = 0;
          Keys tempKey = Keys.Control | Keys.Alt | Keys.Shift |
                         Keys.ShiftKey | Keys.LShiftKey | Keys.RShiftKey |
                         Keys.ControlKey | Keys.LControlKey | Keys.RControlKey;
          if ((key & ~tempKey) != 0)
          {
            string msg = String.Format(System.Globalization.CultureInfo.CurrentUICulture, "Shift, Alt and Control keys only allowable");
            ArgumentOutOfRangeException ex = new ArgumentOutOfRangeException(String.Format(System.Globalization.CultureInfo.CurrentUICulture, "key"), key, msg);
            ErrorHandler.HandleError(this, Result.ErrorInvalidOption, msg, ex);
          }

          if ((key & (Keys.Shift | Keys.ShiftKey | Keys.LShiftKey | Keys.RShiftKey)) != 0)
            result |= 1;
          if ((key & (Keys.Control | Keys.ControlKey | Keys.LControlKey | Keys.RControlKey)) != 0)
            result |= 2;
          if ((key & Keys.Alt) != 0)
            result |= 4;

          //return the shift mask
          return (short)result;
        }

        //
        // Attribute methods
        //

        public int ToolGetAttribute(Tool tool, ToolAttribute attribute)
        {
          int result = 0;
          CheckForWorkspace();

          if (IsAttached)
          {
            result = WorkerImports.PS_GetToolAttribute(_viewPointer, tool, attribute);
            Result res = (Result)WorkerImports.PS_GetIXError(_viewPointer, false);

            if (res != Result.Success)
            {
              ErrorHandler.HandleError(this, res);
            }
          }

          GC.KeepAlive(this);
          return result;
        }

        public void ToolSetAttribute(Tool tool, ToolAttribute attribute, int newValue)
        {
          CheckForWorkspace();

          if (IsAttached)
          {
            WorkerImports.PS_SetToolAttribute(_viewPointer, tool, attribute, newValue);
            Result result = (Result)WorkerImports.PS_GetIXError(_viewPointer, false);

            if (result != Result.Success)
            {
              ErrorHandler.HandleError(this, result);
            }
          }

          GC.KeepAlive(this);
        }

        public bool ToolIsAttributeSupported(Tool tool, ToolAttribute attribute)
        {
          bool result = false;
          CheckForWorkspace();

          if (IsAttached)
          {      
            result = WorkerImports.PS_ToolIsAttributeSupported(_viewPointer, tool, attribute);
            Result res = (Result)WorkerImports.PS_GetIXError(_viewPointer, false);
            if (res != Result.Success)
            {
              ErrorHandler.HandleError(this, res);
            }            
          }

          GC.KeepAlive(this);

          return result;
        }
        
        [DefaultValue("")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("This property supplies the monitor’s profile filename.")]
        public string MonitorProfileName
        {
          get
          {
            IntPtr p = IntPtr.Zero;
            if (IsAttached)
            {
              WorkerImports.PS_GetMonitorProfileName(_viewPointer, out p);
              _monitorProfileName = Marshal.PtrToStringUni(p);
            }

            GC.KeepAlive(this);
            return _monitorProfileName;
          }
          set
          {
            if (IsAttached)
            {
              WorkerImports.PS_SetMonitorProfileName(_viewPointer, value);
              CheckError();
            }

            _monitorProfileName = value;
            GC.KeepAlive(this);
          }
        }

        [DefaultValue("")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("This property supplies the target profile’s filename.")]
        public string TargetProfileName
        {
          get
          {
            IntPtr p = IntPtr.Zero;
            if (IsAttached)
            {
              WorkerImports.PS_GetTargetProfileName(_viewPointer, out p);
              _targetProfileName = Marshal.PtrToStringUni(p);
            }

            GC.KeepAlive(this);
            return _targetProfileName;
          }
          set
          {
            if (IsAttached)
            {
              WorkerImports.PS_SetTargetProfileName(_viewPointer, value);
              CheckError();
            }

            _targetProfileName = value;
            GC.KeepAlive(this);
          }
        }

        [DefaultValue("")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("This property supplies the printer’s profile filename.")]
        public string PrinterProfileName
        {
          get
          {
            IntPtr p = IntPtr.Zero;
            if (IsAttached)
            {
              WorkerImports.PS_GetPrinterProfileName(_viewPointer, out p);
              _printerProfileName = Marshal.PtrToStringUni(p);
            }

            GC.KeepAlive(this);
            return _printerProfileName;
          }
          set
          {
            if (IsAttached)
            {
              WorkerImports.PS_SetPrinterProfileName(_viewPointer, value);
              CheckError();
            }

            _printerProfileName = value;
            GC.KeepAlive(this);
          }
        }

        [DefaultValue(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("This is the property that enables/disables color management.")]
        public bool IcmEnabled
        {
          get
          {
            if (IsAttached)
              _icmEnabled = WorkerImports.PS_GetICMEnabled(_viewPointer);

            GC.KeepAlive(this);
            return _icmEnabled;
          }
          set
          {
            if (IsAttached)
            {
              WorkerImports.PS_SetICMEnabled(_viewPointer, value);
              CheckError();
            }

            _icmEnabled = value;
            GC.KeepAlive(this);
          }
        }

        [DefaultValue(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("This property enables/disables ICM target proofing.")]
        public bool IcmProofingEnabled
        {
          get
          {
            if (IsAttached)
              _icmProofingEnabled = WorkerImports.PS_GetICMProofingEnabled(_viewPointer);

            GC.KeepAlive(this);
            return _icmProofingEnabled;
          }
          set
          {
            if (IsAttached)
            {
              WorkerImports.PS_SetICMProofingEnabled(_viewPointer, value);
              CheckError();
            }

            _icmProofingEnabled = value;
            GC.KeepAlive(this);
          }
        }

        [DefaultValue(DefaultColorRenderIntentValue)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("This property specifies how the color profiles should be applied.")]
        public RenderIntent ColorRenderIntent
        {
          get
          {
            if (IsAttached)
              _colorRenderIntent = WorkerImports.PS_GetRenderIntent(_viewPointer);

            GC.KeepAlive(this);
            return _colorRenderIntent;
          }
          set
          {
            if (IsAttached)
            {
              WorkerImports.PS_SetRenderIntent(_viewPointer, value);
              CheckError();
            }

            _colorRenderIntent = value;
            GC.KeepAlive(this);
          }
        }

        #endregion Properties

        #region Unit Converters
        private int ToPixelX(Graphics g, float x)
        {
          float xIM = 1.0f;
          switch (g.PageUnit)
          {
            case GraphicsUnit.World:
              xIM = g.PageScale;
              break;
            case GraphicsUnit.Pixel:
              xIM = g.PageScale;
              break;
            case GraphicsUnit.Display:
              xIM = g.PageScale * g.DpiX / 75;
              break;
            case GraphicsUnit.Point:
              xIM = g.PageScale * g.DpiX / 72;
              break;
            case GraphicsUnit.Inch:
              xIM = g.PageScale * g.DpiX;
              break;
            case GraphicsUnit.Document:
              xIM = g.PageScale * g.DpiX / 300;
              break;
            case GraphicsUnit.Millimeter:
              xIM = g.PageScale * g.DpiX / 25.4f;
              break;
          }
          return (int)(x * xIM);
        }

        private int ToPixelY(Graphics g, float y)
        {
          float yIM = 1.0f;
          switch (g.PageUnit)
          {
            case GraphicsUnit.World:
              yIM = g.PageScale;
              break;
            case GraphicsUnit.Pixel:
              yIM = g.PageScale;
              break;
            case GraphicsUnit.Display:
              yIM = g.PageScale * g.DpiY / 75;
              break;
            case GraphicsUnit.Point:
              yIM = g.PageScale * g.DpiY / 72;
              break;
            case GraphicsUnit.Inch:
              yIM = g.PageScale * g.DpiY;
              break;
            case GraphicsUnit.Document:
              yIM = g.PageScale * g.DpiY / 300;
              break;
            case GraphicsUnit.Millimeter:
              yIM = g.PageScale * g.DpiY / 25.4f;
              break;
          }
          return (int)(y * yIM);
        }
        #endregion
        /// <summary>
        /// The SetToolCursor method allows the user to customize the cursors
        /// used to represent the ImagXpress tools.
        /// </summary>
        /// <param name="cursorType">Definition of the system cursor to set</param>
        /// <param name="cursor">Custom cursor to set</param>
        public void SetToolCursor(ToolCursor cursorType, System.Windows.Forms.Cursor cursor)
        {
            CheckForWorkspace();

            if (cursorType >= (ToolCursor.ToolZoomIn) && (cursorType <= (ToolCursor.ToolPanDefault)))
            {
                if (IsAttached)
                {
                    MousePointer mappedPointer = MapToolCursorToMousePointer(cursorType);
                    IntPtr cursorHandle = IntPtr.Zero;
                    if (cursor != null)
                    {
                        cursorHandle = cursor.CopyHandle();
                    }
                    WorkerImports.PS_SetCustomMousePointer(ViewPointer, mappedPointer, cursorHandle);
                }
            }
            else
            {
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, "ToolCursor out of bounds");
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Reset the tools back to their original cursor.
        /// </summary>
        /// <param name="cursorType">Definition of the system cursor to reset</param>
        public void ResetToolCursor(ToolCursor cursorType)
        {
            SetToolCursor(cursorType, null);
        }

        /// <summary>
        /// Determines if the tool cursor has been modified or is the internal OLE default tool.
        /// </summary>
        /// <param name="cursorType">Definition of the system cursor to check</param>
        /// <remarks>The SetToolCursor method allows the user to specify custom mouse pointers for a supported mouse tool in ImagXpress. \n
        /// Custom mouse pointers and the default pointers are represented by the ToolCursor enum. The IsToolCursorBuiltin method can be used to determine  \n
        /// if a specified tool cursor has a custom pointer, or if the default pointer is currently in use for the specified tool.  This method is useful \n
        /// when the developer wishes to modify the custom pointer for the ImageXView. By replacing the built-in pointer with their own, rather than an alternate system cursor \n
        /// the developer will benefit from expected look and feel while implementing their custom mouse pointer. An example of this would be the high-resolution pointer \n
        /// included with the .NET framework.</remarks>
        /// <returns>True if the tool cursor represents the built-in pointer</returns>
        public bool IsToolCursorBuiltin(ToolCursor cursorType)
        {
            bool cursorIsBuiltin = true;

            CheckForWorkspace();

            if (cursorType >= (ToolCursor.ToolZoomIn) && (cursorType <= (ToolCursor.ToolSelect)))
            {
                if (IsAttached)
                {
                    cursorIsBuiltin = WorkerImports.PS_IsMousePointerBuiltin(ViewPointer, MapToolCursorToMousePointer(cursorType));
                }
            }
            else
            {
                ErrorHandler.HandleError(this, Result.ErrorInvalidOption, "ToolCursor out of bounds");
            }

            GC.KeepAlive(this);

            return cursorIsBuiltin;
        }

        internal MousePointer MapToolCursorToMousePointer(ToolCursor cursorType)
        {
            MousePointer mappedPointer = default(MousePointer);

            switch (cursorType)
            {
                case ToolCursor.ToolZoomIn:
                    mappedPointer = MousePointer.MP_ToolZoomIn;
                    break;
                case ToolCursor.ToolZoomOut:
                    mappedPointer = MousePointer.MP_ToolZoomOut;
                    break;
                case ToolCursor.ToolZoomRect:
                    mappedPointer = MousePointer.MP_ToolZoomRect;
                    break;
                case ToolCursor.ToolHandOpen:
                    mappedPointer = MousePointer.MP_ToolHandOpen;
                    break;
                case ToolCursor.ToolHandClose:
                    mappedPointer = MousePointer.MP_ToolHandClose;
                    break;
                case ToolCursor.ToolMagnifier:
                    mappedPointer = MousePointer.MP_ToolMagnifier;
                    break;
                case ToolCursor.ToolSelect:
                    mappedPointer = MousePointer.MP_ToolSelect;
                    break;
                case ToolCursor.ToolPanNorth:
                    mappedPointer = MousePointer.MP_ToolPanN;
                    break;
                case ToolCursor.ToolPanNorthwest:
                    mappedPointer = MousePointer.MP_ToolPanNW;
                    break;
                case ToolCursor.ToolPanNortheast:
                    mappedPointer = MousePointer.MP_ToolPanNE;
                    break;
                case ToolCursor.ToolPanSouth:
                    mappedPointer = MousePointer.MP_ToolPanS;
                    break;
                case ToolCursor.ToolPanSoutheast:
                    mappedPointer = MousePointer.MP_ToolPanSE;
                    break;
                case ToolCursor.ToolPanSouthwest:
                    mappedPointer = MousePointer.MP_ToolPanSW;
                    break;
                case ToolCursor.ToolPanEast:
                    mappedPointer = MousePointer.MP_ToolPanE;
                    break;
                case ToolCursor.ToolPanWest:
                    mappedPointer = MousePointer.MP_ToolPanW;
                    break;
                case ToolCursor.ToolPanDefault:
                    mappedPointer = MousePointer.MP_ToolPanX;
                    break;
            }

            return mappedPointer;
        }
    }
}
