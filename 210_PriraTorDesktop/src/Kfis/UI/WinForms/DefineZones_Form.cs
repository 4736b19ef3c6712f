/*
 * Lets the user draw, select and edit rectangular zones on a template page image, using an
 * annotation layer attached to an image viewer. ShowDialog stores its arguments in fields, shows
 * the form with SetupForm as the setup step, and on an OK or Yes result writes the zone string and
 * page number back through its ref parameters. SetupForm loads the image, fills the object-type
 * list, sets up the zones and then refreshes the buttons through UpdateControls, which reads the
 * configuration type, the tool and context modes and the element selection. On a successful close,
 * CloseForm saves any image changes first and then turns every element's bounding rectangle into
 * the zone string. Whatever the result, ShowDialog disposes the images and the viewer and
 * annotation controls before returning.
 */
using Toolbar = Drarivan.NotateXpressSdk.Toolbar;
using Drarivan.ImagXpressSdk;
using Drarivan.NotateXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Kfis.Discovery.UI.Models;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;

using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Desktop.Kfis.Discovery;
using PriraTor.Desktop.UI.WinForms.Events;
using PriraTor.Documents.Abstractions;
using PriraTor.Documents.Visitors;
using PriraTor.Images.Abstractions;
using PriraTor.Images.Toolkits;
using PriraTor.Images.Toolkits.Notations;
using PriraTor.Integrations.Http.Metadata;
using MediatR;
using Microsoft.Extensions.Logging.Abstractions;
using ILogger = Microsoft.Extensions.Logging.ILogger;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Kfis.UI.WinForms;

internal partial class DefineZones_Form : FenveTia, IMoveZones
{
    /// <summary>
    /// Combo box item texts. FillObjectTypeComboBox always adds All then Data first, so index 1 is
    /// always Data, which SetupForm relies on when it selects index 1.
    /// </summary>
    private const string TEMPLATE_MODE_ALL = "All";
    private const string TEMPLATE_MODE_DATA = "Data";
    private const string TEMPLATE_MODE_GROUP = "Group";
    private const string TEMPLATE_MODE_OMIT = "Omit";
    private const string TEMPLATE_MODE_REGO = "Rego";
    private const string TEMPLATE_MODE_GRID = "Grid";

    private const string DATA_ZONE_PREFIX = "Z";
    private const string GROUP_ZONE_PREFIX = "G";
    private const string OMIT_ZONE_PREFIX = "O";
    private const string REGO_POINT_PREFIX = "R";

    /// <summary>
    /// Set by ShowDialog. It decides which buttons are visible, the caption, whether Grid is
    /// offered in the combo box and whether the form starts in Add mode.
    /// </summary>
    private TemplateConfigurationTypes _configurationType;
    /// <summary>
    /// Once true it stays true for the rest of the dialog, because UpdateControls only ever ORs
    /// more conditions into it.
    /// </summary>
    private bool _lockPage;
    private readonly KfiConfiguration _kfi;
    private readonly KfiFieldConfiguration? _kfiField;
    /// <summary>
    /// Copied from the ref argument in ShowDialog and handed back to the caller only when the
    /// dialog result is OK or Yes.
    /// </summary>
    private int _pageNumber;
    private readonly IItemProgressFactory _itemProgressFactory;

    #region Colours

    private readonly Color DATA_COLOUR = Color.Red;
    private readonly Color GROUP_COLOUR = Color.LightGreen;
    private readonly Color OMIT_COLOUR = Color.Cyan;
    private readonly Color REGO_COLOUR = Color.Magenta;
    private readonly Color ALIGN_COLOUR = Color.LightBlue;
    private readonly Color CLONE_COLOUR = Color.Orange;
    private readonly Color RESIZE_COLOUR = Color.Purple;

    #endregion

    #region Beltafen File STuff

    /// <summary>
    /// imageFilePath is the source page image. tempImageFilePath, when not empty, names a working
    /// copy that CurrentImagePath prefers.
    /// </summary>
    private string imageFilePath = string.Empty;
    private string debugImageFilePath = string.Empty;
    private string tempImageFilePath = string.Empty;

    private readonly List<int> reorderArray = new();

    #endregion

    private string zoneLocations = string.Empty;
    private Rotations documentRotation = Rotations.Rotate_None;
    private ToolMode_Enum currentToolMode;
    private TemplateMode_Enum currentTemplateMode;
    private bool rubberBandActive;
    private Toolbar? annotationsToolbar;

    private readonly PlaceholderReplacer placeholderReplacer;

    private ActiveViewerDocument? _activeViewerDocument;

    /// <summary>
    /// For example, with imageFilePath "a.tif" and tempImageFilePath empty this gives "a.tif". Once
    /// tempImageFilePath is set to "a.cur" it gives "a.cur".
    /// </summary>
    private string? CurrentImagePath => string.IsNullOrEmpty(tempImageFilePath) ? imageFilePath : tempImageFilePath;

    /// <summary>
    /// Always returns a layer. If none exists it creates and selects one. If the selected layer is
    /// not in the collection it selects layer 0. Otherwise it returns the selected layer. Each read
    /// may change the selection, so reading it is not free of side effects.
    /// </summary>
    private Layer CurrentLayer
    {
        get
        {
            // see if any layers are in existence
            if (NotateXpress_Control.Layers.Count == 0)
            {
                // Only this path attaches the annotation control to the main viewer's window
                // before the first layer is added. CurrentLayerIndex creates a layer without doing
                // this.
                NotateXpress_Control.ClientWindow = Main_ImageXView.Handle;

                // The layer is owned by the Layers collection after Add. Access afterwards goes only
                // through the Layers collection, never through this local.
                Layer defaultLayer = new();
                NotateXpress_Control.Layers.Add(defaultLayer);

                NotateXpress_Control.Layers[0].Select();

                return NotateXpress_Control.Layers[0];
            }

            // When Selected() returns null, no layer equals it, so the flag stays true and the
            // code falls back to layer 0.
            bool noLayerSelected = true;
            for (int i = 0; i < NotateXpress_Control.Layers.Count; i++)
            {
                if (NotateXpress_Control.Layers[i] == NotateXpress_Control.Layers.Selected())
                {
                    noLayerSelected = false;
                    break;
                }
            }

            if (noLayerSelected)
            {
                NotateXpress_Control.Layers[0].Select();
                return NotateXpress_Control.Layers[0];
            }

            // Looks the selected layer up by IndexOf so that the instance returned is the one held
            // in the collection.
            return NotateXpress_Control.Layers[NotateXpress_Control.Layers.IndexOf(NotateXpress_Control.Layers.Selected())];
        }
    }

    /// <summary>
    /// Same fallback as CurrentLayer, but returns a position. It gives -1 when anything throws, and
    /// callers such as UpdateZoneLocations and SaveTemplateImage check for -1 before they use the
    /// layer.
    /// </summary>
    private int CurrentLayerIndex
    {
        get
        {
            try
            {
                if (NotateXpress_Control.Layers.Count == 0)
                {
                    Layer defaultLayer = new();
                    NotateXpress_Control.Layers.Add(defaultLayer);
                    // The layer is owned by the Layers collection, so it is still live when it is
                    // selected.
                    NotateXpress_Control.Layers[0].Select();
                }

                // With no selection, layer 0 is selected so that the IndexOf below finds a real
                // entry instead of searching for null.
                if (NotateXpress_Control.Layers.Selected() == null)
                {
                    NotateXpress_Control.Layers[0].Select();
                }

                return NotateXpress_Control.Layers.IndexOf(NotateXpress_Control.Layers.Selected());
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return -1;
            }
        }
    }

    /// <summary>
    /// Any exception while reading the selection, including one raised by CurrentLayer, becomes
    /// null, so callers must check for null rather than catch.
    /// </summary>
    private Element? FirstSelectedElement
    {
        get
        {
            try
            {
                return CurrentLayer.Elements.FirstSelected();
            }
            catch
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Exceptions here are turned into null, in the same way as FirstSelectedElement.
    /// </summary>
    private Element? NextSelectedElement
    {
        get
        {
            try
            {
                return CurrentLayer.Elements.NextSelected();
            }
            catch
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Gives -1 when the lookup throws, so callers cannot tell a failure apart from an element that
    /// was not found.
    /// </summary>
    private int FirstSelectedElementIndex
    {
        get
        {
            try
            {
                return CurrentLayer.Elements.IndexOf(CurrentLayer.Elements.FirstSelected());
            }
            catch
            {
                return -1;
            }
        }
    }

    private int NextSelectedElementIndex
    {
        get
        {
            try
            {
                return CurrentLayer.Elements.IndexOf(CurrentLayer.Elements.NextSelected());
            }
            catch
            {
                return -1;
            }
        }
    }

    /// <summary>
    /// Scans every element in the current layer. The CurrentLayer getter runs again on each pass of
    /// the loop, so this may create or select a layer as a side effect.
    /// </summary>
    private int SelectedElementCount
    {
        get
        {
            int count = 0;
            for (int i = 0; i < CurrentLayer.Elements.Count; i++)
            {
                if (CurrentLayer.Elements[i].Selected)
                {
                    count++;
                }
            }

            return count;
        }
    }

    private readonly List<Element> cloneZones = new();

    #region Class Level Variables

    /// <summary>
    /// State flags for the dialog. settingUpForm is raised only while SetupForm runs, and
    /// closingForm guards CloseForm against a nested call.
    /// </summary>
    private bool reorderZones;
    private bool justReordered;
    private bool settingUpForm;
    private bool showingModalForm;
    /// <summary>
    /// When false, SaveTemplateImage saves the changes without asking. It is set back to true after
    /// each save.
    /// </summary>
    private bool promptToSaveTemplate = true;
    /// <summary>
    /// Read and then cleared by SaveTemplateImage, whether the changes were saved, discarded or
    /// never made.
    /// </summary>
    private bool templateImageModified;
    private bool processingPageMove;

    private int dataFieldsOnPage = 0;
    private int groupsOnPage = 0;
    private int lastCopyFromPage = -1;
    private int lastCopyToPage = -1;

    #endregion

    #region Rubber Band Zone Variables

    /// <summary>
    /// Normal_Mode means no align, clone or resize operation is running. Any other value counts as
    /// an unusual mode in UpdateControls, which disables most buttons.
    /// </summary>
    private ContextMode_Enum contextMode = ContextMode_Enum.Normal_Mode;
    private RectangleTool? alignSourceElement;
    private RectangleTool? cloneSourceElement;
    private RectangleTool? resizeSourceElement;
    private AlignmentType_Enum alignmentType;
    private decimal widthResizePercentage;
    private decimal heightResizePercentage;
    private Rectangle currentElementRectangle;

    #endregion

    #region System Variables

    private bool reorderingFields;
    private bool haveWarnedAboutRotating;
    private bool closingForm;
    private bool changingTemplateMode;

    #endregion

    #region Multiple selects

    private bool multiSelecting = false;

    #endregion

    private readonly IEventNotifier _eventNotifier;
    private readonly IMemoryServices _memoryServices;

    #region Controls

    private System.ComponentModel.IContainer? components;
    private System.Windows.Forms.GroupBox DefineZones_GroupBox;
    private System.Windows.Forms.ToolStrip Main_ToolStrip;
    private System.Windows.Forms.ToolStripButton Select_ToolStripButton;
    private System.Windows.Forms.ToolStripButton Add_ToolStripButton;
    private System.Windows.Forms.ToolStripButton Ruler_ToolStripButton;
    private System.Windows.Forms.ToolStripButton Delete_ToolStripButton;
    private System.Windows.Forms.ToolStripButton Trash_ToolStripButton;
    private System.Windows.Forms.ToolStripButton Move_ToolStripButton;
    private System.Windows.Forms.ToolStripButton AdjustOMRZones_ToolStripButton;
    private System.Windows.Forms.ToolStripButton AdjustGroupZones_ToolStripButton;
    private System.Windows.Forms.ToolStripButton Properties_ToolStripButton;
    private System.Windows.Forms.ToolStripButton Test_ToolStripButton;
    private System.Windows.Forms.ToolStripButton Deskew_ToolStripButton;
    private System.Windows.Forms.ToolStripButton AddRemovePages_ToolStripButton;
    private System.Windows.Forms.ToolStripButton ReOrder_ToolStripButton;
    private System.Windows.Forms.ToolStripButton ZoomIn_ToolStripButton;
    private System.Windows.Forms.ToolStripButton ZoomOut_ToolStripButton;
    private System.Windows.Forms.ToolStripSeparator ToolStripSeparator2;
    private System.Windows.Forms.ToolStripSeparator ToolStripSeparator1;
    private System.Windows.Forms.ToolStripSplitButton Rotate_ToolStripButton;
    private System.Windows.Forms.ToolStripMenuItem Rotate90_ToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem Rotate270_ToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem Rotate180_ToolStripMenuItem;
    private System.Windows.Forms.FlowLayoutPanel Buttons_FlowLayoutPanel;
    private System.Windows.Forms.Button Finish_Button;
    private System.Windows.Forms.Button Close_Button;
    private System.Windows.Forms.ToolTip Main_ToolTip;
    private System.Windows.Forms.Button PreviousPage_Button;
    private System.Windows.Forms.TextBox PageNumber_TextBox;
    private System.Windows.Forms.Button NextPage_Button;
    private System.Windows.Forms.Label ObjectType_Label;
    private System.Windows.Forms.FlowLayoutPanel Object_Type_FlowLayoutPanel;
    private System.Windows.Forms.ComboBox ObjectType_ComboBox;
    private System.Windows.Forms.Button Defaults_Button;
    private System.Windows.Forms.Label Dimensions_Label;
    private System.Windows.Forms.ToolStripButton Duplicate_ToolStripButton;
    private System.Windows.Forms.ContextMenuStrip Main_ContextMenuStrip;
    private System.Windows.Forms.ToolStripMenuItem ZoomIn_ToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem ZoomOut_ToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem Ruler_ToolStripMenuItem;
    private Drarivan.ImagXpressSdk.ImageXView Main_ImageXView;
    private Drarivan.ImagXpressSdk.ImageXView Temp_ImageXView;
    private Drarivan.ImagXpressSdk.ImagXpress ImagXpress_Control;
    private Drarivan.NotateXpressSdk.NotateXpress NotateXpress_Control;
    private System.Windows.Forms.ToolStripButton Align_ToolStripButton;
    private System.Windows.Forms.ToolStripButton Clone_ToolStripButton;
    private System.Windows.Forms.ToolStripButton Resize_ToolStripButton;
    private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
    private System.Windows.Forms.FlowLayoutPanel Labels_FlowLayoutPanel;
    private System.Windows.Forms.Label Testing_Label;
    private System.Windows.Forms.Label Zone_Label;
    private System.Windows.Forms.TableLayoutPanel Pages_TableLayoutPanel;

    #endregion

    /// <summary>
    /// Stores the services, builds the controls and then subscribes the viewer's mouse wheel in
    /// code, so that Shift+wheel zooms through ScrollZoom.
    /// </summary>
    public DefineZones_Form(AppContext app_context, KfiConfiguration kfi, KfiFieldConfiguration current_field, IEventNotifier event_notifier, IMemoryServices memory_services, PlaceholderReplacer placeholder_replacer,
        IItemProgressFactory item_progress_factory,
        ILogger logger)
        : base(app_context, logger)
    {
        this._kfi = kfi;
        this._kfiField = current_field;
        this._eventNotifier = event_notifier;
        this._memoryServices = memory_services;
        this.placeholderReplacer = placeholder_replacer;
        this._itemProgressFactory = item_progress_factory;

        InitializeComponent();

        // Override for MouseWheel events
        Main_ImageXView.MouseWheel += Main_ImageXView_MouseWheel;
    }

    #region Methods

    /// <summary>
    /// Entry point for callers. page_number and zone_locations are read on entry and overwritten
    /// only when the dialog ends with OK or Yes.
    /// </summary>
    internal DialogResult ShowDialog(IWin32Window? owner, TemplateConfigurationTypes configuration_type, bool lock_page, ref int page_number, string image_file_path, ref string zone_locations,
        string debug_image_file_path,
        ActiveViewerDocument? active_viewer_document = null)
    {
        _configurationType = configuration_type;
        _lockPage = lock_page;
        _pageNumber = page_number;
        // Null paths and a null zone string are stored as empty strings, so later code never sees
        // null in these fields.
        imageFilePath = image_file_path ?? string.Empty;
        debugImageFilePath = debug_image_file_path ?? string.Empty;
        zoneLocations = zone_locations ?? string.Empty;
        reorderZones = false;
        _activeViewerDocument = active_viewer_document;

        // SetupForm is passed as the setup callback, and its true or false result reports whether
        // the form could be prepared.
        var result = ShowOIDialog(owner, SetupForm);

        // With Cancel, No or any other result, the caller's ref values and the saved user settings
        // are left untouched.
        if (DialogResultSuccessful())
        {
            zone_locations = this.zoneLocations;
            page_number = this._pageNumber;
            SaveCurrentUserSettings();
        }

        // Runs for every result. The viewer and annotation controls are disposed here, so this
        // form instance cannot be shown again.
        DisposeUnmanagedResources();

        return result;
    }

    /// <summary>
    /// Order matters. The image must be loaded before UpdateControls, which reads the image's
    /// PageCount, and zones are set up before the mode is set and the zones are redrawn. Any
    /// exception is logged and false is returned.
    /// </summary>
    private bool SetupForm()
    {
        try
        {
            // Raised for the whole setup and lowered before the combo selection and redraw below,
            // so those steps run outside the setup state.
            settingUpForm = true;

            UnlockControls();

            // Reset it, just incase
            tempImageFilePath = string.Empty;

            // Set the labels to raised or not bordered
            Testing_Label.BorderStyle = BorderStyle.None;
            Zone_Label.BorderStyle = BorderStyle.None;
            Dimensions_Label.BorderStyle = BorderStyle.None;

            haveWarnedAboutRotating = false;

            FillObjectTypeComboBox();
            SetFormCaption();

            SetupMainImageXView();
            SetupNotateXpressControl();

            // Loads the page without rotation, and only when the viewer has no image yet.
            if (Main_ImageXView.Image == null)
                LoadImageToViewer(Rotations.Rotate_None);

            // Called once here so that the buttons reflect the new image, and again after the mode
            // is set to Data.
            UpdateControls();

            InitialiseZones();

            settingUpForm = false;

            // Index 1 is Data whatever the licence or configuration, because All and Data are
            // always the first two items.
            ObjectType_ComboBox.SelectedIndex = 1;
            currentTemplateMode = TemplateMode_Enum.Data_Mode;
            UpdateControls();
            RedrawZones(currentTemplateMode, true);

            // Runs after the default mode is set, so the saved user settings can override those
            // defaults.
            ApplyPreviousUserSettings();

            // Set Add new Mode is we are a configuration type of KFI...
            if (_configurationType == TemplateConfigurationTypes.KFI_Type)
            {
                // Only the KFI configuration opens in Add mode, ready for the user to draw a zone
                // straight away.
                ChangeMode(ToolMode_Enum.Add_Mode);
            }

            Focus();

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// Recomputes the visibility and enabled state of every button from the configuration type, the
    /// modes, the selection count and the page count. It assumes an image is loaded, since it reads
    /// PageCount without a null check.
    /// </summary>
    private void UpdateControls()
    {
        var modeIsKfi = _configurationType == TemplateConfigurationTypes.KFI_Type;
        var modeIsKfiField = _configurationType == TemplateConfigurationTypes.KFI_Field_Type;
        var modeIsOther = _configurationType == TemplateConfigurationTypes.Other_Type;

        bool anyElementSelected = SelectedElementCount > 0;

        // True while any align, clone or resize operation runs, or while the tool mode is Reorder,
        // AdjustGroup, AdjustOMR, Test or Duplicate. Most buttons are disabled while it is true.
        bool inUnusualMode = (contextMode != ContextMode_Enum.Normal_Mode)
                             || (currentToolMode == ToolMode_Enum.Reorder_Mode)
                             || (currentToolMode == ToolMode_Enum.AdjustGroup_Mode)
                             || (currentToolMode == ToolMode_Enum.AdjustOMR_Mode)
                             || (currentToolMode == ToolMode_Enum.Test_Mode)
                             || (currentToolMode == ToolMode_Enum.Duplicate_Mode);

        // The | operator binds tighter than ||, so this reads (_lockPage | modeIsOther) || single
        // page. For example, a one-page image locks page navigation even when the form is in KFI
        // mode.
        _lockPage = _lockPage | modeIsOther || (Main_ImageXView.Image.PageCount == 1);

        if (_lockPage)
        {
            PreviousPage_Button.Enabled = false;
            NextPage_Button.Enabled = false;
        }
        else
            UpdatePageNavigation();

        Select_ToolStripButton.Visible = true;
        Select_ToolStripButton.Enabled = currentToolMode != ToolMode_Enum.Reorder_Mode;

        Add_ToolStripButton.Visible = modeIsKfi || modeIsKfiField || modeIsOther;
        Add_ToolStripButton.Enabled = !inUnusualMode;

        Ruler_ToolStripButton.Visible = modeIsKfi || modeIsKfiField || modeIsOther;
        Ruler_ToolStripButton.Enabled = !inUnusualMode;

        Delete_ToolStripButton.Visible = modeIsKfi || modeIsKfiField || modeIsOther;
        Delete_ToolStripButton.Enabled = anyElementSelected && !inUnusualMode;

        Trash_ToolStripButton.Visible = modeIsKfi;
        Trash_ToolStripButton.Enabled = !inUnusualMode;

        Deskew_ToolStripButton.Visible = modeIsKfi;
        Deskew_ToolStripButton.Enabled = !inUnusualMode;

        ReOrder_ToolStripButton.Visible = modeIsKfi;
        // Buttons that start a mode stay enabled while their own mode is active, so the user can
        // press the same button again to leave that mode.
        ReOrder_ToolStripButton.Enabled = ((currentToolMode == ToolMode_Enum.Reorder_Mode) && inUnusualMode) || (!inUnusualMode);

        AddRemovePages_ToolStripButton.Visible = modeIsKfi || modeIsKfiField;
        AddRemovePages_ToolStripButton.Enabled = !inUnusualMode;

        Rotate_ToolStripButton.Visible = modeIsKfi;
        Rotate_ToolStripButton.Enabled = !inUnusualMode;

        ZoomIn_ToolStripButton.Visible = modeIsKfi || modeIsKfiField || modeIsOther;

        ZoomOut_ToolStripButton.Visible = modeIsKfi || modeIsKfiField || modeIsOther;

        // Align, Clone and Resize are shown in KFI mode only while their own operation runs, or
        // while something is selected and the form is in no unusual mode. They are always enabled,
        // so visibility alone controls them.
        Align_ToolStripButton.Visible = modeIsKfi && (((contextMode == ContextMode_Enum.Align_Mode) && inUnusualMode) || (anyElementSelected && !inUnusualMode));
        Align_ToolStripButton.Enabled = true;

        Clone_ToolStripButton.Visible = modeIsKfi && (((contextMode == ContextMode_Enum.Clone_Mode) && inUnusualMode) || (anyElementSelected && !inUnusualMode));
        Clone_ToolStripButton.Enabled = true;

        Resize_ToolStripButton.Visible = modeIsKfi && (((contextMode == ContextMode_Enum.Resize_Mode) && inUnusualMode) || (anyElementSelected && !inUnusualMode));
        Resize_ToolStripButton.Enabled = true;

        Move_ToolStripButton.Visible = modeIsKfi || modeIsKfiField;
        Move_ToolStripButton.Enabled = (currentToolMode == ToolMode_Enum.Move_Mode && inUnusualMode) || (!inUnusualMode);

        AdjustOMRZones_ToolStripButton.Visible = modeIsKfi;
        AdjustOMRZones_ToolStripButton.Enabled = (currentToolMode == ToolMode_Enum.AdjustOMR_Mode && inUnusualMode) || (!inUnusualMode);

        AdjustGroupZones_ToolStripButton.Visible = modeIsKfi;
        AdjustGroupZones_ToolStripButton.Enabled = (currentToolMode == ToolMode_Enum.AdjustGroup_Mode && inUnusualMode) || (!inUnusualMode);

        Properties_ToolStripButton.Visible = modeIsKfi;
        Properties_ToolStripButton.Enabled = anyElementSelected && !inUnusualMode;

        Test_ToolStripButton.Visible = modeIsKfi || modeIsKfiField;
        Test_ToolStripButton.Enabled = (currentToolMode == ToolMode_Enum.Test_Mode && inUnusualMode) || (!inUnusualMode);

        Duplicate_ToolStripButton.Visible = modeIsKfi;
        Duplicate_ToolStripButton.Enabled = (currentToolMode == ToolMode_Enum.Duplicate_Mode && inUnusualMode) || (!inUnusualMode);

        Defaults_Button.Visible = modeIsKfi;
        Defaults_Button.Enabled = !inUnusualMode;

        // Changing the object type is allowed only in the KFI configuration and only outside
        // unusual modes.
        ObjectType_Label.Enabled = (_configurationType == TemplateConfigurationTypes.KFI_Type) && !inUnusualMode;
        ObjectType_ComboBox.Enabled = (_configurationType == TemplateConfigurationTypes.KFI_Type) && !inUnusualMode;

        // In KFI mode the close button becomes Next and Finish is shown. In every other mode it
        // simply closes the form.
        if (_configurationType == TemplateConfigurationTypes.KFI_Type)
        {
            Close_Button.Text = "&Next";
            Main_ToolTip.SetToolTip(Close_Button, "Continue to the next page");
            Finish_Button.Visible = true;
        }
        else
        {
            Close_Button.Text = "&Close";
            Main_ToolTip.SetToolTip(Close_Button, "Close this screen");
            Finish_Button.Visible = false;
        }
    }

    /// <summary>
    /// OK and Yes both count as success. This decides both whether CloseForm saves and whether
    /// ShowDialog writes values back.
    /// </summary>
    private bool DialogResultSuccessful()
    {
        return (base.DialogResult == DialogResult.OK) || (base.DialogResult == DialogResult.Yes);
    }

    /// <summary>
    /// Each viewer's image is disposed first, then the two viewers, then the annotation control,
    /// then the imaging control.
    /// </summary>
    private void DisposeUnmanagedResources()
    {
        _logger.LogDebug("Disposing Unmanaged Resources");

        // Dispose of Image Resources
        CloseViewedImage(Temp_ImageXView);
        CloseViewedImage(Main_ImageXView);

        Temp_ImageXView.Dispose();
        Main_ImageXView.Dispose();
        NotateXpress_Control.Dispose();
        ImagXpress_Control.Dispose();
    }

    /// <summary>
    /// Handles a null control or a null image. It sets Image to null after disposing it, so later
    /// null checks, such as the one in LoadMissingImage, see no image.
    /// </summary>
    private static void CloseViewedImage(ImageXView image_control)
    {
        if (image_control?.Image != null)
        {
            image_control.Image.Dispose();
            image_control.Image = null;
        }
    }

    /// <summary>
    /// ModifierKeys must equal Shift exactly, so Ctrl+Shift does nothing. A positive delta passes
    /// 1.01 and a negative one passes 0.99 to ZoomIn, and a zero delta does nothing.
    /// </summary>
    private void ScrollZoom(int delta_value)
    {
        if (ModifierKeys == Keys.Shift)
        {
            if (delta_value > 0)
            {
                ZoomIn(1.01);
            }
            else if (delta_value < 0)
            {
                ZoomIn(0.99);
            }
        }
    }

    /// <summary>
    /// On success it clears the zone string, saves image changes, rebuilds the zones and then
    /// closes. The closingForm flag makes a nested call while closing do nothing, and the wait
    /// cursor is always restored.
    /// </summary>
    private void CloseForm()
    {
        try
        {
            Cursor = Cursors.WaitCursor;

            if (!closingForm)
            {
                closingForm = true;

                if (DialogResultSuccessful())
                {
                    // Cleared first so that, when no elements are found, the caller receives an
                    // empty zone string.
                    zoneLocations = string.Empty;

                    // Runs before UpdateZoneLocations. In KFI mode, if the image is saved, it
                    // clears all layers, so the rebuild that follows finds no layer and
                    // zoneLocations stays empty.
                    SaveTemplateImage();

                    UpdateZoneLocations();
                }

                Close();

                // Reset after Close returns, so a later call can close the form again.
                closingForm = false;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
        finally
        {
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// Builds one "left,top,right,bottom,dpiX,dpiY" record per element and joins them with ':'. For
    /// example, a 100x50 rectangle at (10,20) on a 300x300 dpi image gives "10,20,110,70,300,300".
    /// Errors are logged and leave whatever the string held at that point.
    /// </summary>
    private void UpdateZoneLocations()
    {
        try
        {
            // Count is checked first, so the CurrentLayerIndex and CurrentLayer reads cannot
            // create a layer here.
            if (NotateXpress_Control.Layers.Count > 0 && CurrentLayerIndex != -1 && CurrentLayer.Elements.Count > 0)
            {
                // Makes sure an image is present, because its resolution is read below for every
                // record.
                LoadMissingImage();

                var list = new List<string>();
                Rectangle rectangle;
                SizeF imageDPI = default;

                zoneLocations = string.Empty;

                // If the ruler tool was used. The bounding rectangle will have the element taken at
                // the image dpi, where as the other elements are taken at a dpi of 96. So in order to
                // Keep this fixed, take all the Element dimensions at the image dpi
                // Tried to do it by updating the element resolution and taking the dimensions,
                // but only works for some of the elements.
                imageDPI = Main_ImageXView.Image.Resolution.Dimensions;

                // Every record carries the same DPI pair, taken once from the image before the
                // loop.
                for (int i = 0; i < CurrentLayer.Elements.Count; i++)
                {
                    rectangle = CurrentLayer.Elements[i].BoundingRectangle;

                    list.Add($"{rectangle.Left},{rectangle.Top},{rectangle.Right},{rectangle.Bottom},{imageDPI.Width},{imageDPI.Height}");
                }

                zoneLocations = string.Join(":", list);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Reloads from imageFilePath, not CurrentImagePath, when the viewer has no image or an image
    /// with a non-positive width or height. Failures are only logged.
    /// </summary>
    private void LoadMissingImage()
    {
        try
        {
            if (Main_ImageXView.Image == null || Main_ImageXView.Image.Width <= 0 || Main_ImageXView.Image.Height <= 0)
            {
                Main_ImageXView.Image = ImageX.FromFile(ImagXpress_Control, imageFilePath);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Does nothing unless the image was changed. Otherwise it saves, after asking unless prompting
    /// is switched off, or discards the changes by restoring the view. Either way the modified flag
    /// ends up cleared.
    /// </summary>
    private void SaveTemplateImage()
    {
        try
        {
            if (templateImageModified)
            {
                // Short-circuit: when promptToSaveTemplate is false the message box is never shown
                // and the changes are saved.
                if (!promptToSaveTemplate ||
                    MessageBox.Show("Do you want to save the changes made you've made to the current template page image?", "Save Changes?",
                        MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    // Clear the current Layer before saving the image...
                    if (_configurationType == TemplateConfigurationTypes.KFI_Type && CurrentLayerIndex != -1)
                    {
                        // Removes every layer, not only the current one, and does so only in the
                        // KFI configuration with a valid layer index.
                        NotateXpress_Control.Layers.Clear();
                    }

                    SaveTemplatePageImageChanges();

                    promptToSaveTemplate = true;
                }
                else
                {
                    // The viewer is hidden while the image is reset and shown again afterwards.
                    Main_ImageXView.Visible = false;
                    // reset our view;
                    if (string.IsNullOrEmpty(tempImageFilePath))
                    {
                        // With no working copy, resetting the rotation is enough to undo the
                        // changes.
                        ResetDocumentRotation(false);
                    }
                    else
                    {
                        // working off the current template, copy the .cur file back
                        ResetDocumentRotation(true);
                        // The viewed image is disposed before tempImageFilePath is overwritten
                        // from imageFilePath, and the viewer then reloads imageFilePath with its
                        // resolution units set to inches.
                        CloseViewedImage(Main_ImageXView);
                        File.Copy(imageFilePath, tempImageFilePath, true);
                        Main_ImageXView.Image = ImageX.FromFile(ImagXpress_Control, imageFilePath);
                        Main_ImageXView.Image.Resolution.Units = GraphicsUnit.Inch;
                    }

                    Main_ImageXView.Visible = true;
                }
            }
            // Reached in every case except an exception, which skips it and leaves the flag set.
            templateImageModified = false;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// The indexes depend on the licence. With OMR they are All 0, Data 1, Group 2, Omit 3, Rego 4,
    /// and Grid 5 when present. Without OMR, Omit is 2 and Rego is 3. Code that maps an index to a
    /// mode must allow for this shift.
    /// </summary>
    private void FillObjectTypeComboBox()
    {
        try
        {
            // Populate Combobox with modes
            ObjectType_ComboBox.Items.Clear();
            ObjectType_ComboBox.Items.Add(TEMPLATE_MODE_ALL);
            ObjectType_ComboBox.Items.Add(TEMPLATE_MODE_DATA);
            if (_appContext.License.LicensedForOmr)
            {
                ObjectType_ComboBox.Items.Add(TEMPLATE_MODE_GROUP);
            }

            ObjectType_ComboBox.Items.Add(TEMPLATE_MODE_OMIT);
            ObjectType_ComboBox.Items.Add(TEMPLATE_MODE_REGO);

            if (_configurationType == TemplateConfigurationTypes.Grid_Type)
            {
                ObjectType_ComboBox.Items.Add(TEMPLATE_MODE_GRID);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// For a field with Index 2 named "Total" the caption ends in "Define Field 3 (Total)", because
    /// the index is zero-based. Any exception is logged and the caption is left unchanged.
    /// </summary>
    private void SetFormCaption()
    {
        try
        {
            switch (_configurationType)
            {
                case TemplateConfigurationTypes.KFI_Field_Type:
                    if (_kfiField.Index > -1)
                    {
                        Text = $"{ApplicationInstance.ApplicationInfo.ApplicationName} - Define Field {(_kfiField.Index + 1)} ({_kfiField.Name})";
                    }
                    else
                    {
                        Text = $"{ApplicationInstance.ApplicationInfo.ApplicationName} - Define Default Template Field";
                    }

                    break;
                case TemplateConfigurationTypes.KFI_Type:
                    Text = ApplicationInstance.ApplicationInfo.ApplicationName + " - Define Template Object(s)";
                    break;
                case TemplateConfigurationTypes.Grid_Type:
                    Text = ApplicationInstance.ApplicationInfo.ApplicationName + " - Define Grid Field";
                    break;
                default:
                    Text = ApplicationInstance.ApplicationInfo.ApplicationName + " - Define Ad-hoc OCR Field(s)";
                    break;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    private void ChangeToAddMode()
    {
        // The threshold is 0 for KFI and -1 otherwise. SelectedIndex is never below -1, so non-KFI
        // configurations always pass, while KFI needs an item to be selected.
        if (ObjectType_ComboBox.SelectedIndex >= (_configurationType == TemplateConfigurationTypes.KFI_Type ? 0 : -1))
        {
            // All elements are deselected before entering Add mode, so that a new zone is drawn
            // with nothing else selected.
            CurrentLayer.Elements.SelectAll(false);
            ChangeMode(ToolMode_Enum.Add_Mode);
        }
    }

    #endregion
}
