/*
 * Keeps the state of a WinForms route editing window that also presents a route editor and
 * validates route folders, as its declared interfaces state. Constants supply the display labels
 * and setting identifiers for input sources, image enhancement, deskew, rotation, rule settings,
 * image splitting and despeckling. Fields hold the route being edited, a hosted routing service
 * with its run flags, schedule grid column positions, and value mappers between option values and
 * their text. The remaining fields are the form's WinForms, WPF-hosting and imaging controls. The
 * declarations fix no call order; nullable fields mark the pieces that may be absent at any time.
 */
using System;
using System.Windows.Forms;
using PriraTor.Configuration.Models;
using PriraTor.Desktop.IO;
using PriraTor.Desktop.Routing.UI.Wpf.RouteEditor;
using PriraTor.Desktop.Settings;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Collections;

namespace PriraTor.Desktop.Routing.UI.WinForms;

internal partial class Route_Form : FenveTia, IRouteEditorPresenter, IRouteFolderValidator
{
    /// <summary>
    /// Declared nullable, so null is a legal state and every read has to handle it before using any
    /// route setting.
    /// </summary>
    private PriraTor.Configuration.Models.RouteConfiguration? _currentRoute;

    #region Constants

    // Selected rule input source constants
    private const string INPUT_SOURCE_NONE = "(None)";
    /// <summary>
    /// Each input-source constant is a compile-time string, substituted wherever it is used. Text
    /// compared with these values through string == must match exactly, including case, spaces and
    /// the slash in "Text/CSV", because that operator compares ordinally.
    /// </summary>
    private const string INPUT_SOURCE_VERIFY_KFI = "Verify KFI";
    private const string INPUT_SOURCE_CSV = "Text/CSV";
    private const string INPUT_SOURCE_XML = "XML";
    private const string INPUT_SOURCE_XST = "XST";
    private const string INPUT_SOURCE_INI = "INI";
    private const string INPUT_SOURCE_HPS = "HPS";
    /// <summary>
    /// These are identifiers rather than display labels. Each value is its constant name in Pascal
    /// case; for example, AUTO_BINARISE_THRESHOLD_ID holds "AutoBinariseThreshold".
    /// </summary>
    private const string ADJUST_BRIGHTNESS_ID = "AdjustBrightness";
    private const string MIRROR_ID = "Mirror";
    private const string NEGATE_ID = "Negate";
    private const string BINARISE_ID = "Binarise";
    private const string AUTO_BINARISE_THRESHOLD_ID = "AutoBinariseThreshold";
    /// <summary>
    /// DESKEW_NONE, INPUT_SOURCE_NONE and ROTATE_NONE all hold the same text "(None)". A comparison
    /// against any one of them therefore also matches the other two, so a value's meaning depends
    /// on which list it came from, not on its text.
    /// </summary>
    private const string DESKEW_NONE = "(None)";
    private const string DESKEW_NORMAL = "Normal";
    private const string DESKEW_FAX = "Fax";
    private const string ERASE_BORDER_ID = "EraseBorder";
    private const string ERASE_BORDER_PIXELS_ID = "EraseBorderPixels";
    /// <summary>
    /// RESIZE_IMAGE_ID holds the plural "ResizeImages", so the value cannot be rebuilt from the
    /// constant name; refer to the constant instead of retyping the text.
    /// </summary>
    private const string RESIZE_IMAGE_ID = "ResizeImages";
    private const string RESIZE_OPTIONS_ID = "ResizeOptions";
    /// <summary>
    /// The rotation labels are public while the other constants are private. Because the class is
    /// internal, these public members are still reachable only from code in the same assembly.
    /// </summary>
    public const string ROTATE_NONE = "(None)";
    /// <summary>
    /// The names give an angle but the values give a direction: ROTATE_90 reads "Right 90" and
    /// ROTATE_270 reads "Left 90". The number 270 appears in no value, so matching on the angle in
    /// the text fails for ROTATE_270.
    /// </summary>
    public const string ROTATE_90 = "Right 90";
    public const string ROTATE_180 = "180";
    public const string ROTATE_270 = "Left 90";
    public const string ROTATE_PORTRAIT_LEFT = "Portrait Left";
    public const string ROTATE_PORTRAIT_RIGHT = "Portrait Right";
    public const string ROTATE_LANDSCAPE_LEFT = "Landscape Left";
    public const string ROTATE_LANDSCAPE_RIGHT = "Landscape Right";
    /// <summary>
    /// Unlike the fixed-angle and orientation labels above, these two values name a recognition
    /// method, "Using OCR" or "Using BCR", and contain no angle or direction.
    /// </summary>
    public const string ROTATE_OCR = "Using OCR";
    public const string ROTATE_BCR = "Using BCR";
    /// <summary>
    /// These page-range labels use Title Case text with spaces, in the same style as the rotation
    /// choices.
    /// </summary>
    private const string ROTATE_ALL_PAGES = "All Pages";
    private const string ROTATE_FIRST_PAGES = "First Pages";
    private const string ROTATE_FOLLOWING_PAGES = "Following Pages";
    /// <summary>
    /// ROTATE_ID follows the Pascal-case pattern, but ROTATE_RANGE_ID and ROTATE_PAGE_COUNT_ID
    /// contain spaces ("Rotate Range", "Rotate Count"). Their values therefore differ in form from
    /// the other identifiers in this group.
    /// </summary>
    private const string ROTATE_ID = "Rotate";
    private const string ROTATE_RANGE_ID = "Rotate Range";
    private const string ROTATE_PAGE_COUNT_ID = "Rotate Count";
    /// <summary>
    /// These rule-settings identifiers range from compound names such as "OutputDestinations" to
    /// single words such as "Folder" and "Email". Any lookup by these strings must use the exact
    /// value, not a variation of the constant name.
    /// </summary>
    private const string RULE_OUTPUT_SETTINGS_ID = "OutputSettings";
    private const string RULE_KEYWORDS_SETTINGS_ID = "RuleKeywords";
    private const string RULE_OUTPUT_DESTINATIONS_SETTINGS_ID = "OutputDestinations";
    private const string RULE_FOLDER_SETTINGS_ID = "Folder";
    private const string RULE_EMAIL_SETTINGS_ID = "Email";

    /// <summary>
    /// The pair keeps the split switch and its options under separate identifiers, in the same way
    /// as RESIZE_IMAGE_ID and RESIZE_OPTIONS_ID.
    /// </summary>
    private const string SPLIT_IMAGE_ID = "SplitImage";
    private const string SPLIT_OPTIONS_ID = "SplitOptions";

    private const string DESPECKLE_1X1_ID = "Despeckle1x1";
    private const string DESPECKLE_3X3_ID = "Despeckle3x3";
    /// <summary>
    /// This identifier is readable text containing spaces and '&amp;'. The description below names
    /// both 1x1 and 3x3 despeckling, which matches DESPECKLE_1X1_ID and DESPECKLE_3X3_ID, so
    /// renaming either of those options leaves this description text out of step.
    /// </summary>
    private const string DESPECKLE_BITONAL_PAGES_ONLY_ID = "Despeckle B&W pages only";
    private const string DESPECKLE_BITONAL_PAGES_ONLY_DESCRIPTION = "Restrict Despeckle 1x1 and Despeckle 3x3 to black & white pages only.";
    #endregion

    // Routing service variables
    private RouteFormServiceHostFactory _routeServiceHostFactory;
    /// <summary>
    /// Declared nullable, so null means no host is held. IHost implements IDisposable, so a host
    /// stored here keeps its resources until disposed. Overwriting this reference neither stops nor
    /// disposes the previous host.
    /// </summary>
    private Microsoft.Extensions.Hosting.IHost? _routeServiceHost;
    /// <summary>
    /// Like the other bool fields below, this starts false in a new instance. Because _startRouting
    /// and _routingIsRunning are separate fields, the two can hold different values at the same
    /// time.
    /// </summary>
    private bool _startRouting;

    private bool _routingIsRunning;
    
    private bool _restrictedMode;

    private bool _isLoading;

    /// <summary>
    /// Holds a value of the nested RouteFormTab type; until it is assigned, it holds that type's
    /// default value.
    /// </summary>
    private Route_Form.RouteFormTab _lastSelectedTab;

    #region IRouteEditorPresenter members
    /// <summary>
    /// WPF views cannot be placed directly in WinForms; they are shown through an ElementHost. The
    /// form declares ImportConnectorProfile_ElementHost and OutputConnectorProfile_ElementHost for
    /// the connector profile tabs.
    /// </summary>
    private PriraTor.Desktop.Routing.UI.Wpf.RouteEditor.OutputConnectorProfileView _outputConnectorProfileView;
    private PriraTor.Desktop.Routing.UI.Wpf.RouteEditor.ImportConnectorProfileView _importConnectorProfileView;
    #endregion

    #region Controls Data

    /// <summary>
    /// All four navbar items are nullable, so each use must test for null before reaching the item.
    /// </summary>
    PriraTor.Desktop.UI.WinForms.Controls.NavbarItem? _importFolderSources;
    PriraTor.Desktop.UI.WinForms.Controls.NavbarItem? _outputDestinationsItem;
    PriraTor.Desktop.UI.WinForms.Controls.NavbarItem? _outputToFolderItem;
    PriraTor.Desktop.UI.WinForms.Controls.NavbarItem? _outputToEmailItem;

    RuleOutputSettings _ruleOutputSettings;

    // Schedule Vars //

    RouteScheduleTimeModes _scheduleMode;

    /// <summary>
    /// This field is not readonly, so the schedule collection object itself can be replaced, not
    /// only its contents.
    /// </summary>
    PriraTor.Routing.RouteSchedules _schedules;

    /// <summary>
    /// The column index fields are not readonly and all start at 0. Until each is assigned, every
    /// one of them refers to the first column, so they cannot be told apart.
    /// </summary>
    int _mondayColumnIndex;
    int _tuesdayColumnIndex;
    int _wednesdayColumnIndex;
    int _thursdayColumnIndex;
    int _fridayColumnIndex;
    int _saturdayColumnIndex;
    int _sundayColumnIndex;
    int _startTimeColumnIndex;
    int _finishTimeColumnIndex;
    int _enabledColumnIndex;
    int _scheduleColumnIndex; // not visible

    /// <summary>
    /// These fields are readonly, so they can be set only in a field initializer or a constructor.
    /// After construction the references stay fixed, but the managers' own state can still change.
    /// </summary>
    readonly PriraTor.Desktop.UI.WinForms.Controls.ComboBoxManager _serverBatchIDCombo;
    readonly PriraTor.Desktop.UI.WinForms.Controls.ComboBoxManager _serverDocIDCombo;

    /// <summary>
    /// This mapper pairs ExceptionFileNamingAction values with strings. Like the other readonly
    /// mappers, its reference is fixed after construction, although that alone does not freeze the
    /// entries inside it.
    /// </summary>
    readonly PriraTor.Collections.ValueMapper<ExceptionFileNamingAction, string> _errorFileNamingMapper;

    /// <summary>
    /// String and string are the same type, System.String, so this mapper's second type argument is
    /// identical to the others' despite the different spelling.
    /// </summary>
    readonly PriraTor.Collections.ValueMapper<BinariseOption, String> _binariseValueNamingMapper;

    readonly PriraTor.Collections.ValueMapper<MoveLargeFilesTarget, string> _largeFileTargetNamingMapper;


    readonly PriraTor.Collections.ValueMapper<DiscardPagesType, String> _discardPagesTypeMapper;

    /// <summary>
    /// Not readonly, unlike the mappers and validators around it, so the current resize settings
    /// object can be replaced at any time after construction.
    /// </summary>
    ResizeSettings _currentResizeSettings;
    /// <summary>
    /// Held as a readonly instance alongside the class's own IRouteFolderValidator implementation.
    /// The reference is set once, during construction, and cannot be swapped afterwards.
    /// </summary>
    readonly PriraTor.Desktop.IO.FolderPathValidator _folderValidator;

    readonly MissingFolderActionFactory _missingFolderActionFactory;
    /// <summary>
    /// Readonly, so the default values object is fixed once the constructor finishes.
    /// </summary>
    private readonly PriraTor.Core.Settings.RouteDefaultValues _routeDefaultValues;
    
    
    #endregion

    /// <summary>
    /// Components added to this System.ComponentModel container are disposed together when
    /// IContainer.Dispose is called on it.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TableLayoutPanel Form_TableLayoutPanel;
    private System.Windows.Forms.GroupBox SelectModifyRouteType_GroupBox;
    private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
    private PriraTor.Desktop.UI.WinForms.Controls.EvdaNix Main_TabControl;
    private System.Windows.Forms.TabPage Mode_TabPage;
    private System.Windows.Forms.TabPage Import_TabPage;
    private System.Windows.Forms.TabPage Rules_TabPage;
    private System.Windows.Forms.TabPage Logging_TabPage;
    private System.Windows.Forms.TabPage Cascading_TabPage;
    private System.Windows.Forms.TabPage Processing_TabPage;
    private System.Windows.Forms.GroupBox RoutingMode_GroupBox;
    private System.Windows.Forms.TableLayoutPanel RoutingMode_TableLayoutPanel;
    private System.Windows.Forms.GroupBox Overrides_GroupBox;
    private System.Windows.Forms.FlowLayoutPanel Overrides_FlowLayoutPanel;
    private System.Windows.Forms.CheckBox ForceTifOnly_CheckBox;
    private System.Windows.Forms.CheckBox HaltOnError_CheckBox;
    private System.Windows.Forms.CheckBox MaintainDate_CheckBox;
    private System.Windows.Forms.CheckBox OverrideKfiFieldProcessing_CheckBox;
    private System.Windows.Forms.GroupBox ImportSettings_GroupBox;
    private System.Windows.Forms.Button ImportPath_Button;
    private System.Windows.Forms.TextBox ImportPath_TextBox;
    private System.Windows.Forms.Label IncludeSubfolders_Label;
    private System.Windows.Forms.Label ImportPath_Label;
    private System.Windows.Forms.TableLayoutPanel InboundImportSettings_TableLayoutPanel;
    private System.Windows.Forms.RadioButton IncludeSubfoldersAll_RadioButton;
    private System.Windows.Forms.RadioButton IncludeSubfoldersFirstLevel_RadioButton;
    private System.Windows.Forms.RadioButton IncludeSubfoldersNone_RadioButton;
    private System.Windows.Forms.CheckBox RemoveEmptySubfolders_CheckBox;
    private System.Windows.Forms.Label PollingInterval_Label;
    private System.Windows.Forms.Label PollingIntervalSecs_Label;
    /// <summary>
    /// The polling interval is typed as free text into a TextBox next to a seconds label, not a
    /// NumericUpDown. Its content is therefore a string that can be empty or non-numeric and has to
    /// be parsed before use as a number.
    /// </summary>
    private System.Windows.Forms.TextBox PollingInterval_TextBox;
    private System.Windows.Forms.FlowLayoutPanel PollingInterval_FlowLayoutPanel;
    private System.Windows.Forms.FlowLayoutPanel Subfolders_FlowLayoutPanel;
    private System.Windows.Forms.ToolTip Main_ToolTip;
    private System.Windows.Forms.TableLayoutPanel ImportEmail_TableLayoutPanel;
    private System.Windows.Forms.TableLayoutPanel Enhancement_TableLayoutPanel;
    private System.Windows.Forms.GroupBox DocumentSeparatorMethods_GroupBox;
    private System.Windows.Forms.RadioButton DetectionNone_RadioButton;
    private System.Windows.Forms.RadioButton DetectionBarcode_RadioButton;
    private System.Windows.Forms.RadioButton DetectionSeparatorPages_RadioButton;
    private System.Windows.Forms.RadioButton DetectionFixedPageCount_RadioButton;
    private System.Windows.Forms.Button BarcodeDetectionSettings_Button;
    /// <summary>
    /// The fixed page count also arrives as TextBox text, so it carries the same empty or
    /// non-numeric cases as the polling interval.
    /// </summary>
    private System.Windows.Forms.TextBox FixedPageCount_TextBox;
    private System.Windows.Forms.Label SeparatorWhitePercent_Label;
    /// <summary>
    /// NumericUpDown.Value is a decimal held between Minimum and Maximum. Setting Value outside
    /// that range throws ArgumentOutOfRangeException, so values loaded from a route have to fall
    /// within the control's bounds.
    /// </summary>
    private System.Windows.Forms.NumericUpDown SeparatorWhitePercent_NumericUpDown;
    private System.Windows.Forms.GroupBox OutputEnhancementOptions_GroupBox;
    private System.Windows.Forms.GroupBox InputEnhancementOptions_GroupBox;
    private System.Windows.Forms.GroupBox LoggingSettings_GroupBox;
    private System.Windows.Forms.TableLayoutPanel LoggingSettings_TableLayoutPanel;
    private System.Windows.Forms.TableLayoutPanel Folders_TableLayoutPanel;
    private System.Windows.Forms.Button LoggingPath_Button;
    private System.Windows.Forms.Label ErrorPath_Label;
    private System.Windows.Forms.Label LoggingPath_Label;
    private System.Windows.Forms.TextBox ErrorPath_TextBox;
    private System.Windows.Forms.TextBox LoggingPath_TextBox;
    private System.Windows.Forms.Button ErrorPath_Button;
    private System.Windows.Forms.CheckBox EnableAuditLog_CheckBox;
    private System.Windows.Forms.CheckBox BackupAuditImages_CheckBox;
    private System.Windows.Forms.CheckBox BackupOcrOutputText_CheckBox;
    private System.Windows.Forms.CheckBox UpdateAuditDatabase_CheckBox;
    private System.Windows.Forms.CheckBox PrintEachDocument_CheckBox;
    private System.Windows.Forms.TableLayoutPanel ExceptionRules_TableLayoutPanel;
    private System.Windows.Forms.ComboBox UploadExceptionRules_ComboBox;
    private System.Windows.Forms.Label UploadExceptionRule_Label;
    private System.Windows.Forms.Label KfiExceptionRule_Label;
    private System.Windows.Forms.ComboBox KfiExceptionRules_ComboBox;
    private System.Windows.Forms.GroupBox CascadeRoute_GroupBox;
    private System.Windows.Forms.TableLayoutPanel CascadeRoute_TableLayoutPanel;
    private System.Windows.Forms.CheckBox InitialServiceRoute_CheckBox;
    private System.Windows.Forms.ComboBox CascadedRoutes_ComboBox;
    private System.Windows.Forms.Label NextCascadedRoute_Label;
    private System.Windows.Forms.TableLayoutPanel DoxLimit_TableLayoutPanel;
    /// <summary>
    /// The document limit is entered as text, so empty and non-numeric entries are possible, unlike
    /// the NumericUpDown fields.
    /// </summary>
    private System.Windows.Forms.TextBox ImportDocumentLimit_Textbox;
    private System.Windows.Forms.Label ImportDocumentLimit_Label;
    private System.Windows.Forms.GroupBox ProcessingDisplay_GroupBox;
    private System.Windows.Forms.TableLayoutPanel ProcessingDisplay_TableLayoutPanel;
    private System.Windows.Forms.TextBox OcrOutput_TextBox;
    private System.Windows.Forms.GroupBox ProcessedHistory_GroupBox;
    private System.Windows.Forms.TableLayoutPanel ProcessingHistory_TableLayoutPanel;
    private System.Windows.Forms.TableLayoutPanel Routed_TableLayoutPanel;
    private System.Windows.Forms.Label RouteCount_Label;
    private System.Windows.Forms.Label RouteCountValue_Label;
    private System.Windows.Forms.TableLayoutPanel MatchedByRule_TableLayoutPanel;
    private System.Windows.Forms.Label RuleMatch_Label;
    private System.Windows.Forms.Label RuleMatchValue_Label;
    private System.Windows.Forms.TableLayoutPanel Since_TableLayoutPanel;
    private System.Windows.Forms.Label StartDateTime_Label;
    private System.Windows.Forms.Label StartDateTimeValue_Label;
    private System.Windows.Forms.TextBox FileName_TextBox;
    private System.Windows.Forms.TableLayoutPanel Rules_TableLayoutPanel;
    private System.Windows.Forms.TableLayoutPanel RuleName_TableLayoutPanel;
    private System.Windows.Forms.Button DeleteRule_Button;
    private System.Windows.Forms.Button CopyRule_Button;
    private System.Windows.Forms.Button NewRule_Button;
    private System.Windows.Forms.Label RuleName_Label;
    private System.Windows.Forms.ComboBox RuleNames_ComboBox;
    private System.Windows.Forms.CheckBox DisableRule_CheckBox;
    private System.Windows.Forms.Button SaveRule_Button;
    private System.Windows.Forms.Button ImportRulesList_Button;
    private System.Windows.Forms.Button OrderRules_Button;
    private System.Windows.Forms.GroupBox KeywordMatchList_GroupBox;
    private System.Windows.Forms.TableLayoutPanel KeywordMatchList_TableLayoutPanel;
    private System.Windows.Forms.ListBox KeywordMatch_ListBox;
    private System.Windows.Forms.GroupBox KeywordExclusionList_GroupBox;
    private System.Windows.Forms.TableLayoutPanel KeywordExclusionList_TableLayoutPanel;
    private System.Windows.Forms.TextBox IncludeKeyword_TextBox;
    private System.Windows.Forms.ListBox KeywordExclusion_ListBox;
    private System.Windows.Forms.TextBox ExcludeKeyword_TextBox;
    private System.Windows.Forms.TableLayoutPanel MatchThreshold_TableLayoutPanel;
    private System.Windows.Forms.TableLayoutPanel RulesMatchThreshold_TableLayoutPanel;
    private System.Windows.Forms.Label KeywordMatchThreshold_Label;
    private System.Windows.Forms.Label KeywordMatchOf_Label;
    private System.Windows.Forms.TextBox KeywordMatchCount_TextBox;
    private System.Windows.Forms.TextBox KeywordMatchThreshold_TextBox;
    private System.Windows.Forms.Label KeywordExclusionThreshold_Label;
    private System.Windows.Forms.Label KeywordExclusionOf_Label;
    private System.Windows.Forms.TextBox KeywordExclusionCount_TextBox;
    private System.Windows.Forms.TextBox KeywordExclusionThreshold_TextBox;
    private System.Windows.Forms.TableLayoutPanel JobStatus_TableLayoutPanel;
    private System.Windows.Forms.Label JobStatus_Label;
    private System.Windows.Forms.TextBox JobStatus_TextBox;
    private System.Windows.Forms.TableLayoutPanel Buttons_TableLayoutPanel;
    private PriraTor.Desktop.UI.WinForms.Controls.IconButton StopRouting_Button;
    private PriraTor.Desktop.UI.WinForms.Controls.IconButton RunRouting_Button;
    private PriraTor.Desktop.UI.WinForms.Controls.IconButton Close_Button;
    private PriraTor.Desktop.UI.WinForms.Controls.IconButton Save_Button;
    private PriraTor.Desktop.UI.WinForms.Controls.IconButton Explorer_Button;
    private PriraTor.Desktop.UI.WinForms.Controls.IconButton ViewErrorLog_Button;
    private PriraTor.Desktop.UI.WinForms.Controls.IconButton ViewAuditLog_Button;
    private System.Windows.Forms.TableLayoutPanel TopButtons_TableLayoutPanel;
    private System.Windows.Forms.ComboBox RouteName_ComboBox;
    private PriraTor.Desktop.UI.WinForms.Controls.IconButton DeleteRoute_Button;
    private PriraTor.Desktop.UI.WinForms.Controls.IconButton NewRoute_Button;
    private PriraTor.Desktop.UI.WinForms.Controls.IconButton RenameRoute_Button;
    private PriraTor.Desktop.UI.WinForms.Controls.IconButton CopyRoute_Button;
    private Drarivan.ImagXpressSdk.ImageXView PicImage_ImageXView;
    private Drarivan.ImagXpressSdk.ImagXpress _imagXpress;
    private System.Windows.Forms.Label LicenceStatus_Label;
    private System.Windows.Forms.TableLayoutPanel DocumentSeparatorMethods_TableLayoutPanel;
    private System.Windows.Forms.FlowLayoutPanel SeparatorPages_FlowLayoutPanel;
    /// <summary>
    /// This PropertyGrid type comes from PriraTor.Desktop.UI.WinForms.Controls, not
    /// System.Windows.Forms, so its members need not match the framework control of the same name.
    /// The same type is used by the input enhancement, import settings and rule output grids.
    /// </summary>
    private PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid OutputEnhancements_PropertyGrid;
    private PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid InputEnhancements_PropertyGrid;
    private PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid ImportSettings_PropertyGrid;
    private System.Windows.Forms.TabPage Ocr_TabPage;
    private System.Windows.Forms.GroupBox OcrOptions_GroupBox;
    private System.Windows.Forms.TableLayoutPanel OcrOptions_TableLayoutPanel;
    private System.Windows.Forms.Label OcrLanguage_Label;
    private System.Windows.Forms.ListView OcrLanguages_ListView;
    private PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid RuleOutputOptions_PropertyGrid;
    private System.Windows.Forms.Label Create_Label;
    private System.Windows.Forms.ComboBox KfiExceptionOutput_ComboBox;
    private System.Windows.Forms.Label ImportFileCacheLimit_Label;
    private System.Windows.Forms.NumericUpDown ImportFileCacheLimit_NumericUpDown;
    private System.Windows.Forms.Button SelectCascadeOrder_Button;
    private System.Windows.Forms.Button EditNotes_Button;
    private System.Windows.Forms.TabPage Schedule_TabPage;
    private System.Windows.Forms.GroupBox Schedule_Frame;
    private System.Windows.Forms.TableLayoutPanel Schedule_Layout;
    private System.Windows.Forms.Label Schedule_Label;
    private System.Windows.Forms.RadioButton ScheduleAnytime_Radio;
    private System.Windows.Forms.RadioButton ScheduleInclude_Radio;
    private System.Windows.Forms.RadioButton ScheduleExclude_Radio;
    /// <summary>
    /// Declared with the derived DoubleBufferedDataGridView type rather than plain DataGridView;
    /// the schedule column index fields above hold int positions of the kind DataGridView.Columns
    /// accepts.
    /// </summary>
    private PriraTor.Windows.WinForms.Controls.DataGridViews.DoubleBufferedDataGridView Schedule_Grid;
    private System.Windows.Forms.FlowLayoutPanel ScheduleButtons_Layout;
    private PriraTor.Desktop.UI.WinForms.Controls.IconButton AddSchedule_Button;
    private PriraTor.Desktop.UI.WinForms.Controls.IconButton RemoveSchedule_Button;
    private System.Windows.Forms.TabPage Identifiers_TabPage;
    private System.Windows.Forms.TableLayoutPanel DocumentIds_TableLayoutPanel;
    private System.Windows.Forms.TextBox BatchPrefix_TextBox;
    private System.Windows.Forms.Label Prefix_Label;
    private System.Windows.Forms.TextBox LastBatchDocID_Box;
    private System.Windows.Forms.Label LastBatchDocID_Label;
    private System.Windows.Forms.Label IncrementingSuffix_Label;
    private System.Windows.Forms.TextBox IncrementingSuffix_TextBox;
    private System.Windows.Forms.TextBox StartBatchDocIDAt_Box;
    private System.Windows.Forms.Label StartBatchDocIDAt_Label;
    private PriraTor.Desktop.UI.WinForms.Controls.VerticalNavbar RuleSettings_VerticalNavbar;
    private System.Windows.Forms.TableLayoutPanel RuleKeywords_TableLayoutPanel;
    private PriraTor.Desktop.UI.WinForms.Controls.StackPanel RuleSettings_StackPanel;
    private System.Windows.Forms.TabPage RuleKeywords_TabPage;
    private System.Windows.Forms.TabPage RulePropertyGrid_TabPage;
    private PriraTor.Desktop.UI.WinForms.Controls.VerticalNavbar ImportSettings_VerticalNavbar;
    private System.Windows.Forms.FlowLayoutPanel Indexes_FlowLayoutPanel;
    private System.Windows.Forms.Button FileTypes_Button;
    private System.Windows.Forms.Label ImportIndexFile_Label;
    private System.Windows.Forms.ComboBox InputSource_ComboBox;
    private System.Windows.Forms.Label IndexDelimiter_Label;
    private System.Windows.Forms.TextBox IndexDelimiter_TextBox;
    private System.Windows.Forms.Button RenderProfiles_Button;
    private System.Windows.Forms.RadioButton NoBatchIDs_Radio;
    private System.Windows.Forms.RadioButton LocalBatchIDs_Radio;
    private System.Windows.Forms.RadioButton ServerBatchIDs_Radio;
    private System.Windows.Forms.ComboBox ServerBatchIDCounter_Combo;
    private System.Windows.Forms.ComboBox ServerDocIDCounter_Combo;
    private System.Windows.Forms.Label ServerBatchIDCounter_Label;
    private System.Windows.Forms.Label ServerDocIDCounter_Label;
    private System.Windows.Forms.Label ServerIDCounterMessage_Label;
    private System.Windows.Forms.Label OCRConfidenceThreshold_Label;
    private System.Windows.Forms.NumericUpDown OCRConfidenceThreshold_UpDown;
    private System.Windows.Forms.CheckBox DiscardQuestionableWords_CheckBox;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel17;
    private System.Windows.Forms.CheckBox DiscardQuestionablePages_CheckBox;
    private System.Windows.Forms.NumericUpDown QuestionablePagePercentage_UpDown;
    private System.Windows.Forms.Label FileSortMode_Label;
    private System.Windows.Forms.ComboBox FileSortMode_ComboBox;
    private System.Windows.Forms.Label FolderSortMode_Label;
    private System.Windows.Forms.ComboBox FolderSortMode_ComboBox;
    private System.Windows.Forms.CheckBox ExtractPdfText_CheckBox;
    private System.Windows.Forms.Button ImportRedactProfiles_Button;
    private System.Windows.Forms.TableLayoutPanel RouteUsing_TableLayoutPanel;
    private System.Windows.Forms.ComboBox RoutingMode_ComboBox;
    /// <summary>
    /// The TablessTabControl holds seven mode pages, Mode1_TabPage through Mode7_TabPage, declared
    /// below.
    /// </summary>
    private PriraTor.Desktop.UI.WinForms.Controls.TablessTabControl RouteModes_TabControl;
    private System.Windows.Forms.TabPage Mode1_TabPage;
    private System.Windows.Forms.TabPage Mode2_TabPage;
    private System.Windows.Forms.Button BarcodeSettings_Button;
    private System.Windows.Forms.TabPage Mode3_TabPage;
    private System.Windows.Forms.TabPage Mode4_TabPage;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private System.Windows.Forms.Label KFI_Label;
    private System.Windows.Forms.Label KfiCascadedUpload_Label;
    private System.Windows.Forms.Label KfiUpload_Label;
    private System.Windows.Forms.ComboBox KFI_ComboBox;
    private System.Windows.Forms.TextBox KfiCascadedUpload_Textbox;
    private System.Windows.Forms.ComboBox KfiUpload_ComboBox;
    private System.Windows.Forms.TabPage Mode5_TabPage;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
    private System.Windows.Forms.Label Upload_Label;
    private System.Windows.Forms.ComboBox Upload_ComboBox;
    private System.Windows.Forms.TabPage Mode6_TabPage;
    private System.Windows.Forms.Button FormsRecognitionSettings_Button;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
    private System.Windows.Forms.Label RouteModeNotLicensed_Label;
    private System.Windows.Forms.TabPage Mode7_TabPage;
    /// <summary>
    /// This grid pairs a text column with a combo-box column. When a DataGridViewComboBoxColumn
    /// cell holds a value that is not among its items, the DataGridView raises its DataError event.
    /// </summary>
    private System.Windows.Forms.DataGridView PdfRoutingActions_DataGridView;
    private System.Windows.Forms.DataGridViewTextBoxColumn PdfDocumentActions_Column;
    private System.Windows.Forms.DataGridViewComboBoxColumn PdfTargetRule_Column;
    private System.Windows.Forms.ComboBox GeneralExceptionsRule_ComboBox;
    private System.Windows.Forms.Label GeneralExceptionsRule_Label;
    private System.Windows.Forms.Label SeparatorPageSearchPercent_Label;
    private System.Windows.Forms.NumericUpDown SeparatorPageSearchPercent_NumericUpDown;
    private System.Windows.Forms.FlowLayoutPanel ErrorFileNaming_FlowLayoutPanel;
    private System.Windows.Forms.Label ErrorFileNaming_Label;
    private System.Windows.Forms.ComboBox ErrorFileNaming_ComboBox;
    private System.Windows.Forms.Label MatchedRule_Label;
    private System.Windows.Forms.ComboBox MatchedRule_ComboBox;
    private System.Windows.Forms.CheckBox Enabled_CheckBox;
    private System.Windows.Forms.Label DisableAfterConsecutiveErrorCount_Label;
    /// <summary>
    /// Declared with the OINumericUpDown type, not System.Windows.Forms.NumericUpDown, so its range
    /// and value behaviour come from that type rather than from the framework control.
    /// </summary>
    private PriraTor.Desktop.UI.WinForms.Controls.OINumericUpDown DisableAfterConsecutiveErrorCount_OINumericUpDown;
    private System.Windows.Forms.CheckBox DisablingSendEmail_CheckBox;
    private System.Windows.Forms.Label DisablingEmailAddresses_Label;
    private System.Windows.Forms.TextBox DisablingEmailAddresses_TextBox;
    private System.Windows.Forms.Label DisablingEmailSubject_Label;
    private System.Windows.Forms.Label DisablingEmailMessage_Label;
    private System.Windows.Forms.TextBox DisablingEmailSubject_TextBox;
    private System.Windows.Forms.TextBox DisablingEmailMessage_TextBox;
    private PriraTor.Desktop.UI.WinForms.Controls.StackPanel Import_StackPanel;
    private System.Windows.Forms.TabPage ImportPropertyGrid_TabPage;
    private System.Windows.Forms.TabPage ImportConnectorProfile_TabPage;
    /// <summary>
    /// ElementHost is the WinForms control that hosts a single WPF element, given through its Child
    /// property.
    /// </summary>
    private System.Windows.Forms.Integration.ElementHost ImportConnectorProfile_ElementHost;
    private System.Windows.Forms.TabPage OutputConnectorProfile_TabPage;
    private System.Windows.Forms.Integration.ElementHost OutputConnectorProfile_ElementHost;
    private System.Windows.Forms.TabPage Profiling_TabPage;
    private System.Windows.Forms.TabPage Enhancement_TabPage;
    private System.Windows.Forms.FlowLayoutPanel Server_FlowLayoutPanel;
    private System.Windows.Forms.Label ServerNameCaption_Label;
    private System.Windows.Forms.Label ServerNameValue_Label;
    private System.Windows.Forms.Label ServerDescriptionCaption_Label;
    private System.Windows.Forms.Label ServerDescriptionValue_Label;
    private System.Windows.Forms.Label ServerInstanceCaption_Label;
    private System.Windows.Forms.Label ServerInstanceValue_Label;
    private System.Windows.Forms.Label ScheduleInformation_Label;
    private System.Windows.Forms.CheckBox UseImageCleanupForOcr_CheckBox;
    private System.Windows.Forms.TabPage MoveLargeDocuments_TabPage;
    private System.Windows.Forms.CheckBox MoveLargeFiles_CheckBox;
    /// <summary>
    /// The size limit is TextBox text shown beside a KB label, so it can be empty or non-numeric
    /// and must be converted before it is compared with a file size.
    /// </summary>
    private System.Windows.Forms.TextBox MaxFileSize_TextBox;
    private System.Windows.Forms.Label MoveDocumentsWhen_Label;
    private System.Windows.Forms.Label KB_Label;
    private System.Windows.Forms.Label Pages_Label;
    /// <summary>
    /// The page count limit is also TextBox text, with the same empty and non-numeric cases as the
    /// size limit above.
    /// </summary>
    private System.Windows.Forms.TextBox MaxPageCount_TextBox;
    private System.Windows.Forms.CheckBox MoveHighPageCount_CheckBox;
    private System.Windows.Forms.Label MoveLargeFilesTarget_Label;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
    private System.Windows.Forms.FlowLayoutPanel FileSize_FlowLayoutPanel;
    private System.Windows.Forms.TextBox MoveLargeFilesTo_TextBox;
    private System.Windows.Forms.Button BrowseLargeFilesFolder_Button;
    private System.Windows.Forms.FlowLayoutPanel PageCount_FlowLayoutPanel;
    private System.Windows.Forms.ComboBox MoveLargeFilesTarget_ComboBox;
    private System.Windows.Forms.FlowLayoutPanel MoveLargeFilesTarget_FlowLayoutPanel;
    /// <summary>
    /// This combo box and MoveLargeFilesTarget_ComboBox above are separate fields, so the target
    /// choice and the rule choice are stored and read independently.
    /// </summary>
    private System.Windows.Forms.ComboBox MoveLargeFilesTargetRule_ComboBox;
}
