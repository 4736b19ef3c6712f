/*
 * Runs a modal dialog for drawing and editing rectangular zones over a template page image. An
 * ImageXView shows the page, and a NotateXpress layer holds the zone rectangles. ShowDialog stores
 * its arguments in fields and runs the dialog with SetupForm as its setup step. It copies the page
 * number and zone string back to its ref parameters only when the result is OK or Yes, then
 * disposes the imaging controls whatever the result. SetupForm loads the image before
 * UpdateControls, which reads the image's page count, and only then loads zones and enters Data
 * mode. A successful close saves or discards image edits first, then turns each element's bounding
 * box into one colon-separated string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Drarivan.ImagXpressSdk;
using Drarivan.NotateXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Imaging;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Kfis.Discovery.UI.Models;
using PriraTor.Desktop.Properties;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Drawing;
using PriraTor.IO;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;
using FileInfo = System.IO.FileInfo;

namespace PriraTor.Desktop.Dialogs;

#pragma warning disable S3353
internal partial class DefineZones_Form : FenveTia, IMoveZones
{
    /// <summary>
    /// Entries for the object type combo box. FillObjectTypeComboBox adds them in the order All,
    /// Data, Group, Omit, Rego, Grid, but Group and Grid are conditional, so only All (index 0) and
    /// Data (index 1) have fixed positions.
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
    /// These are readonly instance fields rather than const because Color is a struct and cannot be
    /// a compile-time constant.
    /// </summary>
    private readonly Color DATA_COLOUR = Color.Red;
    private readonly Color GROUP_COLOUR = Color.LightGreen;
    private readonly Color OMIT_COLOUR = Color.Cyan;
    private readonly Color REGO_COLOUR = Color.Magenta;
    private readonly Color ALIGN_COLOUR = Color.LightBlue;
    private readonly Color CLONE_COLOUR = Color.Orange;
    private readonly Color RESIZE_COLOUR = Color.Purple;

    private TemplateConfigurationTypes _configurationType;
    /// <summary>
    /// Sticky page lock: UpdateControls only ORs more conditions into it and never clears it, so
    /// once navigation is locked it stays locked for the rest of the dialog.
    /// </summary>
    private bool _lockPage;
    private KfiConfiguration _kfi;
    private KfiFieldConfiguration _kfiField;
    private int _pageNumber;
    private string _imageFilePath;
    private string _debugImageFilePath;
    /// <summary>
    /// Working copy of the page image. While it is empty, CurrentImagePath and the discard path in
    /// SaveTemplateImage fall back to the original _imageFilePath.
    /// </summary>
    private string _tempImageFilePath;
    private IItemProgressFactory _itemProgressFactory;
    private List<int> _reorderArray;
    /// <summary>
    /// Serialized zones in the form "Left,Top,Right,Bottom,Width,Height" per element, joined with
    /// ':'. It is returned to the caller through ShowDialog's ref parameter only on success.
    /// </summary>
    private string _zoneLocations;
    private ToolMode_Enum _currentToolMode;
    private TemplateMode_Enum _currentTemplateMode;
    private readonly IEventNotifier _eventNotifier;
    private readonly IMemoryServices _memoryServices;
    private bool _rubberBandActive;
    private Toolbar _annotationsToolbar;
    private PlaceholderReplacer _placeholderReplacer;
    private Rotations _documentRotation = Rotations.Rotate_None;
    private ActiveViewerDocument _activeViewerDocument;
    private bool _reorderZones;
    private readonly List<Element> _cloneZones = new();
    private bool _justReordered;
    private bool _settingUpForm;
    private bool _showingModalForm;
    /// <summary>
    /// SaveTemplateImage shows its Yes/No prompt only while this is true, and sets it back to true
    /// after every accepted save.
    /// </summary>
    private bool _promptToSaveTemplate = true;
    /// <summary>
    /// Only when this is set does SaveTemplateImage offer to save or revert; it clears the flag
    /// after either branch.
    /// </summary>
    private bool _templateImageModified;
    private bool _processingPageMove;
    private int _dataFieldsOnPage;
    private int _groupsOnPage;
    private int _lastCopyFromPage = -1;
    private int _lastCopyToPage = -1;
    private bool _reorderingFields;
    private bool _haveWarnedAboutRotating;
    /// <summary>
    /// Re-entry guard. Close() can raise closing events that call back into CloseForm, and this
    /// flag makes the nested call a no-op.
    /// </summary>
    private bool _closingForm;
    private ContextMode_Enum _contextMode;
    private RectangleTool _alignSourceElement;
    private RectangleTool _cloneSourceElement;
    private RectangleTool _resizeSourceElement;
    private AlignmentType_Enum _alignmentType;
    private decimal _widthResizePercentage;
    private decimal _heightResizePercentage;
    private Rectangle _currentElementRectangle;
    private bool _changingTemplateMode;
    private bool _multiSelecting;
    private IContainer components;
    private GroupBox DefineZones_GroupBox;
    private ToolStrip Main_ToolStrip;
    private ToolStripButton Select_ToolStripButton;
    private ToolStripButton Add_ToolStripButton;
    private ToolStripButton Ruler_ToolStripButton;
    private ToolStripButton Delete_ToolStripButton;
    private ToolStripButton Trash_ToolStripButton;
    private ToolStripButton Move_ToolStripButton;
    private ToolStripButton AdjustOMRZones_ToolStripButton;
    private ToolStripButton AdjustGroupZones_ToolStripButton;
    private ToolStripButton Properties_ToolStripButton;
    private ToolStripButton Test_ToolStripButton;
    private ToolStripButton Deskew_ToolStripButton;
    private ToolStripButton AddRemovePages_ToolStripButton;
    private ToolStripButton Align_ToolStripButton;
    private ToolStripButton Clone_ToolStripButton;
    private ToolStripButton Resize_ToolStripButton;
    private ToolStripButton ReOrder_ToolStripButton;
    private ToolStripButton ZoomIn_ToolStripButton;
    private ToolStripButton ZoomOut_ToolStripButton;
    private ToolStripSeparator ToolStripSeparator2;
    private ToolStripSeparator ToolStripSeparator1;
    private ToolStripSplitButton Rotate_ToolStripButton;
    private ToolStripMenuItem Rotate90_ToolStripMenuItem;
    private ToolStripMenuItem Rotate270_ToolStripMenuItem;
    private ToolStripMenuItem Rotate180_ToolStripMenuItem;
    private FlowLayoutPanel Buttons_FlowLayoutPanel;
    private Button Finish_Button;
    private Button Close_Button;
    private ToolTip Main_ToolTip;
    private Button PreviousPage_Button;
    private TextBox PageNumber_TextBox;
    private Button NextPage_Button;
    private Label ObjectType_Label;
    private FlowLayoutPanel Object_Type_FlowLayoutPanel;
    private ComboBox ObjectType_ComboBox;
    private Button Defaults_Button;
    private Label Dimensions_Label;
    private ToolStripButton Duplicate_ToolStripButton;
    private ContextMenuStrip Main_ContextMenuStrip;
    private ToolStripMenuItem ZoomIn_ToolStripMenuItem;
    private ToolStripMenuItem ZoomOut_ToolStripMenuItem;
    private ToolStripMenuItem Ruler_ToolStripMenuItem;
    private TableLayoutPanel Main_TableLayoutPanel;
    private FlowLayoutPanel Labels_FlowLayoutPanel;
    private Label Testing_Label;
    private Label Zone_Label;
    private TableLayoutPanel Pages_TableLayoutPanel;
    private ImageXView Temp_ImageXView;
    private ImageXView Main_ImageXView;
    private ImagXpress ImagXpress_Control;
    private NotateXpress NotateXpress_Control;

    public DefineZones_Form(
        AppContext app_context,
        IEventNotifier event_notifier,
        IMemoryServices memory_services,
        ILogger logger)
        : base(app_context, logger)
    {
        #pragma warning disable S1699
        // Dependencies are stored before InitializeComponent so that they are already set when the
        // designer code runs.
        _eventNotifier = event_notifier;
        _memoryServices = memory_services;
        #pragma warning restore S1699

        InitializeComponent();

        // The wheel handler is attached here because Main_ImageXView exists only after
        // InitializeComponent has created it.
        Main_ImageXView.MouseWheel += Main_ImageXView_MouseWheel;
    }

    /// <summary>
    /// Prefers the working copy whenever one has been created, otherwise the original image path.
    /// </summary>
    private string CurrentImagePath => string.IsNullOrEmpty(_tempImageFilePath) ? _imageFilePath : _tempImageFilePath;

    /// <summary>
    /// Always returns a layer. When none exists it attaches NotateXpress to the viewer's window
    /// handle, adds one layer and selects it. When layers exist but none matches the selected one
    /// by reference, layer 0 is selected and returned.
    /// </summary>
    private Layer CurrentLayer
    {
        get
        {
            if (NotateXpress_Control.Layers.Count == 0)
            {
                NotateXpress_Control.ClientWindow = Main_ImageXView.Handle;

                // The Layers collection owns the layer after Add, so it is not disposed here.
                var new_layer = new Layer();
                // The Layers collection takes the new layer; the method reads it back by index
                // rather than returning new_layer.
                NotateXpress_Control.Layers.Add(new_layer);

                NotateXpress_Control.Layers[0].Select();

                return NotateXpress_Control.Layers[0];
            }

            var selected_index = -1;

            for (var index = 0; index < NotateXpress_Control.Layers.Count; index++)
            {
                // The match is by reference, not by equality, so only the object Layers.Selected()
                // actually returns counts as the current layer.
                if (ReferenceEquals(NotateXpress_Control.Layers[index], NotateXpress_Control.Layers.Selected()))
                {
                    selected_index = index;
                    break;
                }
            }

            if (selected_index == -1)
            {
                NotateXpress_Control.Layers[0].Select();

                return NotateXpress_Control.Layers[0];
            }

            return NotateXpress_Control.Layers[NotateXpress_Control.Layers.IndexOf(NotateXpress_Control.Layers.Selected())];
        }
    }

    /// <summary>
    /// Makes sure at least one layer exists and one is selected, then returns its index. Unlike
    /// CurrentLayer, it does not set ClientWindow when it creates the layer. Any exception is
    /// logged and reported as -1, which callers such as UpdateZoneLocations and SaveTemplateImage
    /// test for.
    /// </summary>
    private int CurrentLayerIndex
    {
        get
        {
            try
            {
                if (NotateXpress_Control.Layers.Count == 0)
                {
                    var new_layer = new Layer();
                    NotateXpress_Control.Layers.Add(new_layer);
                    NotateXpress_Control.Layers[0].Select();
                }

                if (NotateXpress_Control.Layers.Selected() is null)
                {
                    NotateXpress_Control.Layers[0].Select();
                }

                return NotateXpress_Control.Layers.IndexOf(NotateXpress_Control.Layers.Selected());
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "{exception_message}", ex.ToString());
                return -1;
            }
        }
    }

    /// <summary>
    /// Any exception raised while finding the current layer or its first selected element gives
    /// null instead of propagating.
    /// </summary>
    private Element FirstSelectedElement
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
    /// Same guard as FirstSelectedElement: an exception from the layer or element lookup yields
    /// null.
    /// </summary>
    private Element NextSelectedElement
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
    /// Index of the first selected element in the current layer's Elements, or -1 when the lookup
    /// throws.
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

    /// <summary>
    /// Index of the next selected element in the current layer's Elements, or -1 when the lookup
    /// throws.
    /// </summary>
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
    /// Counts selected elements by scanning the whole layer. Each read of CurrentLayer inside the
    /// loop can create or select a layer, so the count is taken from whatever layer ends up
    /// current.
    /// </summary>
    private int SelectedElementCount
    {
        get
        {
            var selected_count = 0;

            for (var index = 0; index < CurrentLayer.Elements.Count; index++)
            {
                if (CurrentLayer.Elements[index].Selected)
                {
                    selected_count++;
                }
            }

            return selected_count;
        }
    }

    // Internal method used for displaying this form
    internal DialogResult ShowDialog(
        IWin32Window owner,
        TemplateConfigurationTypes configuration_type,
        bool lock_page,
        KfiConfiguration kfi,
        KfiFieldConfiguration current_field,
        ref int page_number,
        string image_file_path,
        ref string zone_locations,
        string debug_image_file_path,
        PlaceholderReplacer placeholder_replacer,
        IItemProgressFactory item_progress_factory,
        ActiveViewerDocument? active_viewer_document = null)
    {
        // The inputs are stored in fields because SetupForm and the event handlers read them while
        // the dialog runs. Null paths and zone strings become empty strings so that later string
        // checks need no null handling.
        _configurationType = configuration_type;
        _lockPage = lock_page;
        _kfi = kfi;
        _kfiField = current_field;
        _pageNumber = page_number;
        _imageFilePath = image_file_path ?? string.Empty;
        _debugImageFilePath = debug_image_file_path ?? string.Empty;
        _itemProgressFactory = item_progress_factory;
        _zoneLocations = zone_locations ?? string.Empty;
        _reorderArray = new List<int>();
        _reorderZones = false;
        _placeholderReplacer = placeholder_replacer;
        _activeViewerDocument = active_viewer_document;

        // Display this modal dialog
        var dialog_result = ShowOIDialog(owner, SetupForm);

        // page_number and zone_locations are written back, and user settings are saved, only when
        // DialogResultSuccessful holds. Any other result leaves the caller's values unchanged.
        if (DialogResultSuccessful())
        {
            zone_locations = _zoneLocations;
            page_number = _pageNumber;
            SaveCurrentUserSettings();
        }

        // Runs on every result, so the viewers and imaging controls are disposed after each
        // ShowDialog call.
        DisposeUnmanagedResources();

        return dialog_result;
    }

    /// <summary>
    /// Returns true when every setup step finished and false when any step threw; the exception is
    /// logged. The order matters: the combo box is filled before index 1 is chosen, and viewer and
    /// NotateXpress setup come before the image load. The image is needed before UpdateControls,
    /// because UpdateControls reads Image.PageCount.
    /// </summary>
    private bool SetupForm()
    {
        try
        {
            _settingUpForm = true;

            UnlockControls();

            // Reset working image file
            _tempImageFilePath = string.Empty;

            // clear off-screen zone testing label
            Testing_Label.BorderStyle = BorderStyle.None;
            Zone_Label.BorderStyle = BorderStyle.None;

            // clear the dimensions label
            Dimensions_Label.BorderStyle = BorderStyle.None;

            _haveWarnedAboutRotating = false;

            // Build control
            FillObjectTypeComboBox();
            SetFormCaption();

            // Set-up the main ImageX viewer
            SetupMainImageXView();

            // Set-up the NotateXpress control
            SetupNotateXpressControl();

            if (Main_ImageXView.Image is null)
            {
                // The image is loaded only when the viewer has none yet, with no rotation applied.
                LoadImageToViewer(Rotations.Rotate_None);
            }

            UpdateControls();

            // Load zones
            InitialiseZones();

            _settingUpForm = false;

            // Index 1 is always the Data entry, because All and Data are the first two items
            // added. It is set after _settingUpForm is cleared.
            ObjectType_ComboBox.SelectedIndex = 1; // Data Fields

            // Start in data mode
            _currentTemplateMode = TemplateMode_Enum.Data_Mode;
            UpdateControls();
            RedrawZones(_currentTemplateMode, true);

            // Apply the previous user settings
            ApplyPreviousUserSettings();

            // New Kfi should immediately start in add mode
            if (_configurationType == TemplateConfigurationTypes.KFI_Type)
            {
                // Only a new template (KFI_Type) starts in Add mode. Field and other
                // configurations stay in the mode set by the earlier steps.
                ChangeMode(ToolMode_Enum.Add_Mode);
            }

            // Set focus to the dialog
            Focus();

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "{exception_message}", ex.ToString());
            return false;
        }
    }

    /// <summary>
    /// Recomputes every toolbar and button state from the configuration type, whether any element
    /// is selected, the current tool mode and the context mode. It should be called again after
    /// each change to any of these.
    /// </summary>
    private void UpdateControls()
    {
        var is_kfi_template = _configurationType == TemplateConfigurationTypes.KFI_Type;
        var editing_field = _configurationType == TemplateConfigurationTypes.KFI_Field_Type;
        var editing_other = _configurationType == TemplateConfigurationTypes.Other_Type;
        var element_selected = SelectedElementCount > 0;

        // Specific dialog operation in-progress overrides most other control states
        var dialog_operation_active = _contextMode != ContextMode_Enum.None ||
            _currentToolMode == ToolMode_Enum.Reorder_Mode ||
            _currentToolMode == ToolMode_Enum.AdjustGroup_Mode ||
            _currentToolMode == ToolMode_Enum.AdjustOMR_Mode ||
            _currentToolMode == ToolMode_Enum.Test_Mode ||
            _currentToolMode == ToolMode_Enum.Duplicate_Mode;

        // Disable page navigation if locked to field config or if singular page of tiff
        _lockPage = _lockPage || editing_other || Main_ImageXView.Image.PageCount == 1;

        // Update page navigation
        if (_lockPage)
        {
            PreviousPage_Button.Enabled = false;
            NextPage_Button.Enabled = false;
        }
        else
        {
            UpdatePageNavigation();
        }

        // Select button (special case others due to Reorder toggle button)
        Select_ToolStripButton.Visible = true;
        Select_ToolStripButton.Enabled = _currentToolMode != ToolMode_Enum.Reorder_Mode;

        // Add button
        Add_ToolStripButton.Visible = is_kfi_template || editing_field || editing_other;
        Add_ToolStripButton.Enabled = !dialog_operation_active;

        // Ruler button
        Ruler_ToolStripButton.Visible = is_kfi_template || editing_field || editing_other;
        Ruler_ToolStripButton.Enabled = !dialog_operation_active;

        // Delete button
        Delete_ToolStripButton.Visible = is_kfi_template || editing_field || editing_other;
        Delete_ToolStripButton.Enabled = element_selected && !dialog_operation_active;

        // Trash button
        Trash_ToolStripButton.Visible = is_kfi_template;
        Trash_ToolStripButton.Enabled = !dialog_operation_active;

        // Deskew button
        Deskew_ToolStripButton.Visible = is_kfi_template;
        Deskew_ToolStripButton.Enabled = !dialog_operation_active;

        // ReOrder button
        ReOrder_ToolStripButton.Visible = is_kfi_template;
        // && binds tighter than ||, so this is true when no operation is active or when Reorder is
        // the active mode. Only the button of the running mode stays clickable, which lets the
        // user toggle that mode off. Move, AdjustOMR, AdjustGroup, Test and Duplicate below follow
        // the same pattern.
        ReOrder_ToolStripButton.Enabled = _currentToolMode == ToolMode_Enum.Reorder_Mode && dialog_operation_active || !dialog_operation_active;

        // Add/Remove Pages button
        AddRemovePages_ToolStripButton.Visible = is_kfi_template || editing_field;
        AddRemovePages_ToolStripButton.Enabled = !dialog_operation_active;

        // Rotate button
        Rotate_ToolStripButton.Visible = is_kfi_template;
        Rotate_ToolStripButton.Enabled = !dialog_operation_active;

        // ZoomIn / ZoomOut button
        ZoomIn_ToolStripButton.Visible = is_kfi_template || editing_field || editing_other;
        ZoomOut_ToolStripButton.Visible = is_kfi_template || editing_field || editing_other;

        // Align button
        Align_ToolStripButton.Visible = is_kfi_template && (_contextMode == ContextMode_Enum.Align_Mode && dialog_operation_active || element_selected && !dialog_operation_active);
        Align_ToolStripButton.Enabled = true;

        // Clone button
        Clone_ToolStripButton.Visible = is_kfi_template && (_contextMode == ContextMode_Enum.Clone_Mode && dialog_operation_active || element_selected && !dialog_operation_active);
        Clone_ToolStripButton.Enabled = true;

        // Resize button
        Resize_ToolStripButton.Visible = is_kfi_template && (_contextMode == ContextMode_Enum.Resize_Mode && dialog_operation_active || element_selected && !dialog_operation_active);
        Resize_ToolStripButton.Enabled = true;

        // Move button
        Move_ToolStripButton.Visible = is_kfi_template || editing_field;
        Move_ToolStripButton.Enabled = _currentToolMode == ToolMode_Enum.Move_Mode && dialog_operation_active || !dialog_operation_active;

        // Adjust OMR button
        AdjustOMRZones_ToolStripButton.Visible = is_kfi_template;
        AdjustOMRZones_ToolStripButton.Enabled = _currentToolMode == ToolMode_Enum.AdjustOMR_Mode && dialog_operation_active || !dialog_operation_active;

        // Adjust Group button
        AdjustGroupZones_ToolStripButton.Visible = is_kfi_template;
        AdjustGroupZones_ToolStripButton.Enabled = _currentToolMode == ToolMode_Enum.AdjustGroup_Mode && dialog_operation_active || !dialog_operation_active;

        // Properties button
        Properties_ToolStripButton.Visible = is_kfi_template;
        Properties_ToolStripButton.Enabled = element_selected && !dialog_operation_active;

        // Test button
        Test_ToolStripButton.Visible = is_kfi_template || editing_field;
        Test_ToolStripButton.Enabled = _currentToolMode == ToolMode_Enum.Test_Mode && dialog_operation_active || !dialog_operation_active;

        // Duplicate button
        Duplicate_ToolStripButton.Visible = is_kfi_template;
        Duplicate_ToolStripButton.Enabled = _currentToolMode == ToolMode_Enum.Duplicate_Mode && dialog_operation_active || !dialog_operation_active;

        // Defaults button
        Defaults_Button.Visible = is_kfi_template;
        Defaults_Button.Enabled = !dialog_operation_active;

        // Type label and dropdown
        ObjectType_Label.Enabled = _configurationType == TemplateConfigurationTypes.KFI_Type && !dialog_operation_active;
        ObjectType_ComboBox.Enabled = _configurationType == TemplateConfigurationTypes.KFI_Type && !dialog_operation_active;

        // Finish/Close button
        if (_configurationType == TemplateConfigurationTypes.KFI_Type)
        {
            // For a template the Close button becomes "Next" and Finish is shown. Every other
            // configuration gets a plain "Close" button and no Finish.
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

    private bool DialogResultSuccessful()
    {
        // Both OK and Yes count as success, for example when ShowDialog decides whether to copy
        // results back.
        return DialogResult == DialogResult.OK || DialogResult == DialogResult.Yes;
    }

    // Dispose of the unmanaged ImageX objects
    private void DisposeUnmanagedResources()
    {
        // Each image is disposed before its view, then NotateXpress, then ImagXpress.
        _logger.LogDebug("Disposing Unmanaged Resources");

        CloseViewedImage(Temp_ImageXView);
        CloseViewedImage(Main_ImageXView);

        Temp_ImageXView.Dispose();
        Main_ImageXView.Dispose();

        NotateXpress_Control.Dispose();
        ImagXpress_Control.Dispose();
    }

    /// <summary>
    /// Disposes the viewer's image and sets Image to null, so a second call, or a later null check
    /// on Image, sees no image. A null viewer or a viewer without an image is ignored.
    /// </summary>
    private static void CloseViewedImage(ImageXView? image_control)
    {
        if (image_control?.Image is not null)
        {
            image_control.Image.Dispose();
            image_control.Image = null;
        }
    }

    private void ScrollZoom(int delta_value)
    {
        // Zooms only when Control alone is held; with Control+Shift the check fails. With a
        // positive wheel delta ZoomIn gets 1.01, with a negative delta 0.99, and a zero delta does
        // nothing.
        if (ModifierKeys == Keys.Control)
        {
            switch (delta_value)
            {
                case > 0:
                    ZoomIn(1.01);
                    break;
                
                case < 0:
                    ZoomIn(0.99);
                    break;
            }
        }
    }

    private void CloseForm()
    {
        try
        {
            Cursor = Cursors.WaitCursor;

            if (!_closingForm)
            {
                _closingForm = true;

                // On success the old zone string is cleared first, so it can only be rebuilt from
                // the elements. SaveTemplateImage runs before UpdateZoneLocations. If the user
                // accepts a save for a template, the layers are cleared. UpdateZoneLocations then
                // finds no layers and the string stays empty.
                if (DialogResultSuccessful())
                {
                    // clear zone data
                    _zoneLocations = string.Empty;

                    SaveTemplateImage();
                    UpdateZoneLocations();
                }

                Close();

                // The guard is reset after Close() returns, so a nested CloseForm triggered by
                // Close() is ignored.
                _closingForm = false;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "{exception_message}", ex.ToString());
        }
        finally
        {
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// Rebuilds _zoneLocations from every element of the current layer, in element order. Example:
    /// a box from (10,20) to (110,70) on a page whose dimensions are 8.5 by 11 gives
    /// "10,20,110,70,8.5,11", and two boxes are joined with ':'. With no layers, no valid index or
    /// no elements, the existing value is left untouched.
    /// </summary>
    private void UpdateZoneLocations()
    {
        try
        {
            if (NotateXpress_Control.Layers.Count > 0 && CurrentLayerIndex != -1 && CurrentLayer.Elements.Count > 0)
            {
                // The page size is appended to every zone, so an image must be present before its
                // dimensions are read.
                LoadMissingImage();

                List<string> zone_data = new();

                Rectangle zone_rectangle;
                var dimensions = new SizeF();

                // Initialise zone location
                _zoneLocations = string.Empty;

                // Capture the image scaling
                dimensions = Main_ImageXView.Image.Resolution.Dimensions;

                // Get the Zone locations
                for (var index = 0; index < CurrentLayer.Elements.Count; index++)
                {
                    zone_rectangle = CurrentLayer.Elements[index].BoundingRectangle;
                    zone_data.Add(
                        $"{zone_rectangle.Left},{zone_rectangle.Top},{zone_rectangle.Right},{zone_rectangle.Bottom},{dimensions.Width},{dimensions.Height}");
                }

                // Build Zone string
                _zoneLocations = string.Join(":", zone_data);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "{exception_message}", ex.ToString());
        }
    }

    private void LoadMissingImage()
    {
        try
        {
            // Reloads only when there is no image or the image has a zero or negative width or
            // height, and always from the original path, not from the working copy.
            if (Main_ImageXView.Image is null || Main_ImageXView.Image.Width <= 0 || Main_ImageXView.Image.Height <= 0)
            {
                Main_ImageXView.Image = ImageX.FromFile(ImagXpress_Control, _imageFilePath);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "{exception_message}", ex.ToString());
        }
    }

    private void SaveTemplateImage()
    {
        try
        {
            // Does nothing unless the image was modified. Then it saves either silently, when
            // prompting is off, or after a Yes. Otherwise it discards the edits by resetting
            // rotation and, for a working copy, restoring and reloading the image.
            if (_templateImageModified)
            {
                // Build a message to display
                var save_message = "Do you want to save the changes made you've made to the current template page image?";

                // Prompt the user
                if (!_promptToSaveTemplate || MessageBox.Show(save_message, "Save Changes?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    // Clear zone references to the current layer before saving
                    if (_configurationType == TemplateConfigurationTypes.KFI_Type && CurrentLayerIndex != -1)
                    {
                        NotateXpress_Control.Layers.Clear();
                    }

                    SaveTemplatePageImageChanges();

                    _promptToSaveTemplate = true;
                }
                else
                {
                    // Ignore any changes made to the current image (reload the image)
                    Main_ImageXView.Visible = false;

                    if (string.IsNullOrEmpty(_tempImageFilePath))
                    {
                        // Using "raw" template image - reset any image rotation
                        ResetDocumentRotation(false);
                    }
                    else
                    {
                        ResetDocumentRotation(true);

                        // The working image is disposed before File.Copy overwrites the file with
                        // the original.
                        CloseViewedImage(Main_ImageXView);

                        File.Copy(_imageFilePath, _tempImageFilePath, true);

                        Main_ImageXView.Image = ImageX.FromFile(ImagXpress_Control, _imageFilePath);
                        // Units are set to inches on the freshly loaded image, since the
                        // dimensions that UpdateZoneLocations later reads come from this
                        // resolution.
                        Main_ImageXView.Image.Resolution.Units = GraphicsUnit.Inch;
                    }

                    Main_ImageXView.Visible = true;
                }
            }

            // Cleared after both saving and discarding, so the prompt is not shown again for the
            // same edits. An exception skips this line and leaves the flag set.
            _templateImageModified = false;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "{exception_message}", ex.ToString());
        }
    }

    private void FillObjectTypeComboBox()
    {
        try
        {
            ObjectType_ComboBox.Items.Clear();
            ObjectType_ComboBox.Items.Add(TEMPLATE_MODE_ALL);
            ObjectType_ComboBox.Items.Add(TEMPLATE_MODE_DATA);

            // Without the OMR licence the Group entry is left out. Omit, Rego and Grid then move
            // up one position, for example Omit is index 2 instead of 3.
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
            _logger.LogError(ex, "{exception_message}", ex.ToString());
        }
    }

    private void SetFormCaption()
    {
        try
        {
            switch (_configurationType)
            {
                case TemplateConfigurationTypes.KFI_Field_Type:

                    // The field index is shown as a 1-based number, so index 0 with name "Total"
                    // gives "... - Define Field 1 (Total)". Any index of -1 or below selects the
                    // default template field caption.
                    Text = _kfiField.Index > -1
                        ? string.Format(
                            "{0} - Define Field {1} ({2})",
                            ApplicationInstance.ApplicationInfo.ApplicationName,
                            _kfiField.Index + 1,
                            _kfiField.Name)
                        : $"{ApplicationInstance.ApplicationInfo.ApplicationName} - Define Default Template Field";

                    break;

                case TemplateConfigurationTypes.KFI_Type:
                    
                    Text = $"{ApplicationInstance.ApplicationInfo.ApplicationName} - Define Template Object(s)";

                    break;

                case TemplateConfigurationTypes.Grid_Type:
                    
                    Text = $"{ApplicationInstance.ApplicationInfo.ApplicationName} - Define Grid Field";
                    
                    break;
                
                default:
                    
                    Text = $"{ApplicationInstance.ApplicationInfo.ApplicationName} - Define Ad-hoc OCR Field(s)";
                    
                    break;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "{exception_message}", ex.ToString());
        }
    }

    private void ChangeToAddMode()
    {
        // For a template an item must be selected, so the index must be at least 0. Every other
        // configuration uses -1, which SelectedIndex always meets, so they always switch. All
        // elements are deselected before switching.
        if (ObjectType_ComboBox.SelectedIndex >= (_configurationType == TemplateConfigurationTypes.KFI_Type ? 0 : -1))
        {
            CurrentLayer.Elements.SelectAll(false);
            ChangeMode(ToolMode_Enum.Add_Mode);
        }
    }

    // Change the ToolMode in the dialog
    private void ChangeMode(ToolMode_Enum new_mode)
    {
        // The toolbar of the selected layer is reset to no tool and the dimensions text is cleared
        // before every change. An exception, for example when no layer is selected, is logged, and
        // the switch and SetSelectedToolbarButton are then skipped.
        try
        {
            _annotationsToolbar = NotateXpress_Control.Layers.Selected().Toolbar;

            _annotationsToolbar.Selected = AnnotationTool.NoTool;

            Dimensions_Label.Text = string.Empty;

            switch (new_mode)
            {
                case ToolMode_Enum.Select_Mode:

                // Select and Reorder share this branch: default cursor and no drawing tool.
                case ToolMode_Enum.Reorder_Mode:

                    Main_ImageXView.Cursor = Cursors.Default;
                    _annotationsToolbar.Selected = AnnotationTool.NoTool;

                    break;

                case ToolMode_Enum.Add_Mode:

                    Main_ImageXView.Cursor = Cursors.Cross;

                    // Only Add mode arms the rectangle tool, with a transparent back style and a
                    // yellow fill for new rectangles.
                    _annotationsToolbar.RectangleToolbarDefaults.BackStyle = BackStyle.Transparent;
                    _annotationsToolbar.RectangleToolbarDefaults.FillColor = Color.Yellow;
                    _annotationsToolbar.Selected = AnnotationTool.RectangleTool;

                    break;

                case ToolMode_Enum.Ruler_Mode:

                    // Ruler mode changes only the cursor and leaves the annotation tool unset.
                    Main_ImageXView.Cursor = Cursors.Cross;

                    break;

                case ToolMode_Enum.Rotate90_Mode:

                    // The rotate modes only change the split button's image to show the chosen
                    // angle. The cursor is left as it was.
                    Rotate_ToolStripButton.Image = Resources.Rotate90;

                    break;

                case ToolMode_Enum.Rotate180_Mode:

                    Rotate_ToolStripButton.Image = Resources.Rotate180;

                    break;

                case ToolMode_Enum.Rotate270_Mode:

                    Rotate_ToolStripButton.Image = Resources.Rotate270;

                    break;

                default:

                    Main_ImageXView.Cursor = Cursors.Default;

                    break;
            }

            SetSelectedToolbarButton(new_mode);

            // Focus goes back to the viewer after each mode change, and the viewer is the control
            // whose MouseWheel event drives ScrollZoom.
            Main_ImageXView.Focus();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "{exception_message}", ex.ToString());
        }
    }
}
#pragma warning restore S3353
