/*
 * Declares the constants and instance fields of the partial Windows Forms dialog KFI_Field_Form, a
 * FenveTia subclass. Nothing here runs except the field initialisers. The private fields hold
 * editing state: loading and change flags, an int position that starts at -1, the KfiConfiguration
 * copy, placeholder definitions, integration connection and browse settings, and lists of
 * GridProfile and DiscoveryProfileSet entries with BindingSource objects that can expose data to
 * controls. The remaining fields are the controls, tab pages, group boxes, layout panels, grids
 * and image views that show and edit that state. Because the class is partial, every declaration
 * of it shares these fields, so a value written in one place is seen in all the others.
 */
namespace PriraTor.Desktop.Dialogs
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;
    using PriraTor.AuthorityServer.Contracts.LineItems;
    using PriraTor.AuthorityServer.Contracts.Discovery;
    using PriraTor.AuthorityServer.Discovery;
    using PriraTor.Collections;
    using PriraTor.Configuration.Models;
    using PriraTor.Core.Abstractions;
    using PriraTor.Core.Abstractions.Progress;
    using PriraTor.Core.Common.Notifications;
    using PriraTor.Core.Integrations;
    using PriraTor.Core.Kfis.Discovery.UI.Models;
    using PriraTor.Core.Text.Placeholders;
    using PriraTor.Desktop.Integrations.UI.Wpf;
    using PriraTor.Desktop.Kfis.UI.WinForms.ViewModels;
    using PriraTor.Desktop.UI;
    using PriraTor.Desktop.UI.WinForms;
    using PriraTor.Drawing;
    using PriraTor.Kfis.Contexts;
    using PriraTor.Placeholders;

    partial class KFI_Field_Form : FenveTia
    {
        #region Constants

        /// <summary>
        /// The three NEGATE_ values "None", "Always" and "Auto" are distinct strings. An ordinal
        /// comparison is case-sensitive, so "None" would not match "none". As const fields they are
        /// fixed at compile time and copied into each place that uses them.
        /// </summary>
        private const string NEGATE_NONE = "None";

        private const string NEGATE_ALWAYS = "Always";
        private const string NEGATE_AUTO = "Auto";

        /// <summary>
        /// Composite format string with two slots. string.Format(RULER_TEXT, 120, 45) yields
        /// "W=120px, H=45px". The arguments fill {0} then {1} in order, so swapping them swaps the
        /// labels. Passing fewer than two arguments makes string.Format throw a FormatException.
        /// </summary>
        private const string RULER_TEXT = "W={0}px, H={1}px";

        #endregion Constants

        #region Private Fields

        /// <summary>
        /// Starts false. A bool field defaults to false anyway, so the initialiser only makes the
        /// starting state explicit.
        /// </summary>
        bool _lockZone = false;
        /// <summary>
        /// Starts at -1, which lies outside every zero-based index range, so it addresses no
        /// element until assigned. Using it to index an array throws IndexOutOfRangeException, and
        /// using it to index a List throws ArgumentOutOfRangeException.
        /// </summary>
        int _currentFieldIndex = -1;
        /// <summary>
        /// _rubberBandActive and _usingRuler are independent flags, both false at start. Nothing in
        /// their declarations stops both from being true at the same time.
        /// </summary>
        private bool _rubberBandActive = false;
        private bool _usingRuler = false;
        /// <summary>
        /// Interface-typed and neither readonly nor initialised, so it is null until assigned and
        /// may be replaced afterwards.
        /// </summary>
        private IItemProgressFactory _itemProgressFactory;
        /// <summary>
        /// An array field with no initialiser starts as null, not as an empty array. Reading Length
        /// or enumerating it before assignment throws NullReferenceException.
        /// </summary>
        private string[] _previousNumberedFieldNames;
        /// <summary>
        /// Two separate PlaceholderDefinitions references, both null at start. Nothing here ties
        /// one to the other, so each must be assigned on its own.
        /// </summary>
        PlaceholderDefinitions _systemPlaceholders;
        PlaceholderDefinitions _systemNonOutputPlaceholders;

        /// <summary>
        /// Starts false. Being a single bool rather than a counter, nested set-and-clear sequences
        /// share one value: clearing it in an inner step also clears it for an enclosing one.
        /// </summary>
        private bool _isLoading = false;

        /// <summary>
        /// This KFI copy is what we manipulate for this form
        /// </summary>
        private KfiConfiguration _kfi;

        /// <summary>
        /// Starts null. A List keeps insertion order and accepts duplicates, so the same text can
        /// appear twice unless the code that adds to it checks first.
        /// </summary>
        private List<string> _displayListArray;
        /// <summary>
        /// Starts false. As one bool it can record only that some change happened, not which
        /// setting changed or how many did.
        /// </summary>
        private bool _kfiSettingsChanged = false;

        PlaceholderReplacer _placeholderReplacer;
        ActiveViewerDocument _activeViewerDocument;
        /// <summary>
        /// _zoneFileName, _debugImageFilePath, _zoneLocations and _templateImagePath start as null
        /// rather than empty. Calling a string method on one before it is assigned throws, while
        /// string.IsNullOrEmpty treats null and "" alike.
        /// </summary>
        string _zoneFileName;
        string _debugImageFilePath;
        /// <summary>
        /// Starts at 0, the int default, until assigned.
        /// </summary>
        int _zonePageNumber;
        string _zoneLocations;
        /// <summary>
        /// Typed as the base Control class, so it can refer to any control on the form, such as a
        /// TextBox, ComboBox or panel. Code needing members of a specific control type has to cast
        /// it. It starts null.
        /// </summary>
        Control _currentControl;
        string _templateImagePath;

        /// <summary>
        /// NONE_TAB_NAME and EDRMS_NONE further down both hold "(None)". A string comparison
        /// therefore cannot tell which of the two constants a value came from.
        /// </summary>
        private const string NONE_TAB_NAME = "(None)";
        private const string BCR_TAB_NAME = "BCR";

        private const string DISCOVERY_TAB_NAME = "Discovery";

        /// <summary>
        /// "ICR/OCR" contains "OCR". An equality test separates ICR_TAB_NAME from OCR_TAB_NAME, but
        /// a Contains or EndsWith test for "OCR" matches both.
        /// </summary>
        private const string ICR_TAB_NAME = "ICR/OCR";
        private const string OCR_TAB_NAME = "OCR";
        private const string OMR_TAB_NAME = "OMR";
        private const string MICR_TAB_NAME = "MICR";
        /// <summary>
        /// Unlike the other tab name constants, this value contains spaces, so it must be matched
        /// with the spaces intact.
        /// </summary>
        private const string LINE_MARK_RECOGNITION_TAB_NAME = "Line Mark Recognition";

        /// <summary>
        /// Enum fields such as _currentTab and _recognitionMode start at the zero value of their
        /// type until assigned, whichever member that is.
        /// </summary>
        SelectedTabBackwardsCompatibility_Enum _currentTab;
        private RecognitionMode_Enum _recognitionMode;

        /// <summary>
        /// A string field, null until assigned.
        /// </summary>
        private string _primaryIntegration;

        private const string EDRMS_NONE = "(None)";
        /// <summary>
        /// Nullable and explicitly null at start. Code that reads it has to check for null before
        /// using the panel.
        /// </summary>
        private FlowLayoutPanel? _currentEnhancementControl = null;
        /// <summary>
        /// readonly fixes only the Dictionary reference after construction; entries can still be
        /// added, replaced or removed. Each FieldEnhancements key maps to one panel. Add with an
        /// existing key throws ArgumentException, the indexer setter overwrites, and reading a
        /// missing key through the indexer throws KeyNotFoundException, so TryGetValue is the
        /// non-throwing lookup.
        /// </summary>
        readonly Dictionary<FieldEnhancements, FlowLayoutPanel> _enhancementControls;
        /// <summary>
        /// Nullable and explicitly null. It stays null until a value is stored in it.
        /// </summary>
        private IKfiContext? _lastTestKfiContext = null;
        /// <summary>
        /// _eventNotifier and _memoryServices are readonly, so they can be set only in an
        /// initialiser or a constructor and then stay fixed for the life of the form object.
        /// </summary>
        private readonly IEventNotifier _eventNotifier;
        private readonly IMemoryServices _memoryServices;
        /// <summary>
        /// Starts null. Under nullable analysis the ? on _savedGridProfile marks that field as
        /// allowed to hold null, while this list carries no such mark.
        /// </summary>
        private List<GridProfile> _authorityServerGridProfiles;
        private GridProfileReference? _savedGridProfile;
        private DiscoveryProfileSetManager _discoveryProfileSetManager;
        /// <summary>
        /// A BindingSource sits between a data source and the controls bound to it. Changing its
        /// DataSource or Position updates every bound control. Holding two separate sources lets
        /// each be rebound or moved without affecting the other.
        /// </summary>
        private BindingSource _discoverySyncSettingsBindingSource;
        private BindingSource _discoveryProfileSetsBindingSource;
        /// <summary>
        /// _currentDiscoverySyncSettings and _authorityServerDiscoveryProfileSets are both declared
        /// nullable, so code reading them is expected to handle null.
        /// </summary>
        private DiscoverySyncSettingsViewModel? _currentDiscoverySyncSettings;
        private List<DiscoveryProfileSet>? _authorityServerDiscoveryProfileSets;
        private ConnectionProfilesUIHelper _connectionProfilesHelper;
        /// <summary>
        /// Each string key maps to a single ConnectionProfileItem. Key matching follows the
        /// comparer the dictionary is created with; the default for string is ordinal and
        /// case-sensitive, so "Profile" and "profile" would be two different keys.
        /// </summary>
        private Dictionary<string, ConnectionProfileItem> _connectionProfileItems;
        private IIntegrationWrapper _currentIntegration;
        /// <summary>
        /// _currentConnectionSettings, _connectionProfileSettings, _alternativeConnectionSettings
        /// and _browseSettings all share the IIntegrationSettings type. The compiler cannot catch
        /// one being assigned where another was intended, and each is null until set.
        /// </summary>
        private IIntegrationSettings _currentConnectionSettings;
        private IIntegrationSettings _connectionProfileSettings;
        private IIntegrationKfiBrowseProvider _browseProvider;
        private IIntegrationSettings _alternativeConnectionSettings;
        private IIntegrationSettings _browseSettings;
        /// <summary>
        /// Not initialised, so null until assigned.
        /// </summary>
        private IntegrationAuthenticationDialogPresenter _authenticationPresenter;

        // Connection settings (apply to both primary and alternative)
        private const string CONNECTION_CATEGORY_ID = "Connection";
        /// <summary>
        /// "Dynamic Connection Profile Name" contains "Connection Profile". An equality test
        /// separates the two property ids, but a Contains test for CONNECTION_PROFILE_PROPERTY_ID
        /// matches both.
        /// </summary>
        private const string CONNECTION_PROFILE_PROPERTY_ID = "Connection Profile";
        private const string DYNAMIC_CONNECTION_PROFILE_NAME_PROPERTY_ID = "Dynamic Connection Profile Name";
        /// <summary>
        /// Ends with a dot. CONNECTION_SETTING_PREFIX + "Url" gives "Connection.Url". The prefix is
        /// 11 characters long, so removing it from such a key means skipping the first 11
        /// characters.
        /// </summary>
        private const string CONNECTION_SETTING_PREFIX = "Connection.";

        // Browse settings (apply to both primary and alternative)
        private const string BROWSE_CATEGORY_ID = "Browse";
        /// <summary>
        /// "EnableBrowse" and "ActionType" contain no spaces, unlike the connection property ids
        /// above. Each must be matched exactly as written.
        /// </summary>
        private const string ENABLE_BROWSE = "EnableBrowse";
        private const string BROWSE_ACTION_TYPE = "ActionType";
        /// <summary>
        /// "Integration." is 12 characters, one more than CONNECTION_SETTING_PREFIX. Code that
        /// strips a prefix by length must use the length of the prefix it actually matched.
        /// </summary>
        private const string BROWSE_SETTING_PREFIX = "Integration.";

        // Other settings
        private const string MANAGE_OAUTH_TOKEN_PROPERTY_ID = "ManageOAuthToken";
        /// <summary>
        /// TEXT_START and TEXT_END differ only in their second word, so both start with "Text".
        /// </summary>
        private const string TEXT_START = "Text Start";
        private const string TEXT_END = "Text End";

        /// <summary>
        /// A fixed string, inlined at each use like every const here.
        /// </summary>
        private const string SELECT_TEXT = "Select Text";

        /// <summary>
        /// "Global" and "Batch" are plain words with no prefix or separator, so they must match in
        /// full and in the same case under an ordinal comparison.
        /// </summary>
        private const string GLOBAL_VARIABLE_TYPE = "Global";
        private const string BATCH_VARIABLE_TYPE = "Batch";

        //Constants for the Lookup Field Test
        private const string FIELD_TYPE_CURRENCY_PLUS = "Currency Plus";

        /// <summary>
        /// "Currency" is a prefix of FIELD_TYPE_CURRENCY_PLUS ("Currency Plus").
        /// StartsWith("Currency") matches both, so only an equality test, or testing the longer
        /// value first, tells them apart.
        /// </summary>
        private const string FIELD_TYPE_CURRENCY = "Currency";
        private const string FIELD_TYPE_DATE = "Date";
        private const string FIELD_TYPE_EMAIL = "Email";
        /// <summary>
        /// The value is "General Text", a two-word phrase, so any comparison against it must
        /// include the space.
        /// </summary>
        private const string FIELD_TYPE_GENERAL = "General Text";
        private const string FIELD_TYPE_REGEX = "Regular Expression";
        private const string FIELD_TYPE_TIME = "Time";
        private const string FIELD_TYPE_URL = "URL";
        /// <summary>
        /// FIELD_TYPE_USA_SSN and FIELD_TYPE_USA_PHONE both begin with "USA ", so a prefix test on
        /// "USA" matches both.
        /// </summary>
        private const string FIELD_TYPE_USA_SSN = "USA Social Security Number";
        private const string FIELD_TYPE_USA_PHONE = "USA Telephone Number";

        /// <summary>
        /// FIELD_VALUE_EQUALS and FIELD_VALUE_NOT_EQUALS share the start "Field Value " and the
        /// ending "Equals". StartsWith and EndsWith tests on those pieces match both, so only a
        /// full comparison separates them.
        /// </summary>
        private const string FIELD_VALUE_EQUALS = "Field Value Equals";
        private const string FIELD_VALUE_NOT_EQUALS = "Field Value Not Equals";

        /// <summary>
        /// An enum-typed field with no initialiser, so it holds the zero value of BarcodeTypeFlags
        /// until assigned.
        /// </summary>
        BarcodeTypeFlags _barcodeTypes;

        /// <summary>
        /// Nullable and starts null.
        /// </summary>
        private ValueMapper<PaperSizes, string>? _discoveryPaperSizeMapper;

        #endregion Private Fields

        #region Designer Fields

        /// <summary>
        /// Being an IContainer, it is also IDisposable. Disposing it releases the components that
        /// were added to it, such as a ContextMenuStrip or ToolTip created with it.
        /// </summary>
        private IContainer components;
        private FlowLayoutPanel flowLayoutPanel3;
        private ContextMenuStrip DiscoveryProfileSets_ContextMenuStrip;
        /// <summary>
        /// Four menu items, to create, refresh, delete and rename, belong to the discovery profile
        /// set menu. The grid profile menu declared later has the same four actions.
        /// </summary>
        private ToolStripMenuItem CreateNewDiscoveryProfileSet_ToolStripMenuItem;
        private ToolStripMenuItem RefreshDiscoveryProfileSetList_ToolStripMenuItem;
        private ToolStripMenuItem DeleteDiscoveryProfileSet_ToolStripMenuItem;
        private ToolStripMenuItem RenameDiscoveryProfileSet_ToolStripMenuItem;
        /// <summary>
        /// A BindingSource is a component rather than a visible control. It shows nothing by itself
        /// until controls are bound to it.
        /// </summary>
        private BindingSource bindingSource1;
        private FlowLayoutPanel Buttons_FlowLayoutPanel;
        private Button Cancel_Button;
        /// <summary>
        /// OK_Button and Cancel_Button are ordinary Buttons. Closing the form with a result comes
        /// from their DialogResult property, or from the form's AcceptButton and CancelButton, if
        /// those are set.
        /// </summary>
        private Button OK_Button;
        private Button Next_Button;
        private Button Previous_Button;
        private Button Test_Button;
        private Button DefineZone_Button;
        private Button LoadDebug_Button;
        private TabPage Test_TabPage;
        private TabPage Plugin_TabPage;
        private TabPage Automation_TabPage;
        private TabPage Output_TabPage;
        private GroupBox OutputValue_GroupBox;
        private TabPage Processing_TabPage;
        private GroupBox InputValue_GroupBox;
        private TableLayoutPanel Processing_TableLayoutPanel;
        private FlowLayoutPanel Checksum_FlowLayoutPanel;
        private Label InputEndsWithChecksum_Label;
        private Label InputModulo_Label;
        private TextBox InputModulo_TextBox;
        private Label InputWeightingMask_Label;
        private TextBox InputWeightingMask_TextBox;
        /// <summary>
        /// Declared as a Button, so it raises Click and holds no editable text despite the suffix
        /// in its name.
        /// </summary>
        private Button InputTestChecksum_TextBox;
        private FlowLayoutPanel ToolTipMessage_FlowLayoutPanel;
        private Label TooltipMessage_Label;
        private TextBox TooltipMessage_TextBox;
        private FlowLayoutPanel SetError_FlowLayoutPanel;
        private Label SetErrorWhenTextEquals_Label;
        private TextBox SetErrorWhenTextEquals_TextBox;
        private Label SetErrorWhenTextDoesNotEqual_Label;
        private TextBox SetErrorWhenTextDoesNotEqual_TextBox;
        private FlowLayoutPanel Validation_FlowLayoutPanel;
        private Label InputValidationMask_Label;
        private TextBox InputValidationMask_TextBox;
        private Label InputValidationString_Label;
        private TextBox InputValidationString_TextBox;
        private FlowLayoutPanel ReplaceTextUsingRegex_FlowLayoutPanel;
        private Label InputReplaceRegex_Label;
        private Button InputRegexEdit_Button;
        private TextBox InputReplaceTextUsingRegex_TextBox;
        private FlowLayoutPanel ReplaceTextMatching_FlowLayoutPanel;
        private Label InputReplaceText_Label;
        private TextBox InputReplaceMatching_TextBox;
        private TextBox InputReplaceWith_TextBox;
        private FlowLayoutPanel RemoveTheseCharacters_FlowLayoutPanel;
        private Label InputRemoveCharacters_Label;
        private TextBox InputRemoveCharacters_TextBox;
        private FlowLayoutPanel NumberOfRows_FlowLayoutPanel;
        private Label InputNumberOfRows_Label;
        private TextBox InputNumberOfRows_TextBox;
        private Label InputRowTextDelimiter_Label;
        private TextBox InputRowTextDelimiter_TextBox;
        private TabPage Enhancement_TabPage;
        private TabPage Zone_TabPage;
        private TabPage Value_TabPage;
        private GroupBox ExtractValueFrom_GroupBox;
        private GroupBox ProfilingBarcodeValue_GroupBox;
        private FlowLayoutPanel ProfilingBatches_FlowLayoutPanel;
        /// <summary>
        /// Unlike radio buttons, CheckBoxes are independent. Batch1Barcode1_CheckBox,
        /// Batch1Barcode2_CheckBox and the four Barcode value boxes can be checked in any
        /// combination.
        /// </summary>
        private CheckBox Batch1Barcode2_CheckBox;
        private CheckBox Batch1Barcode1_CheckBox;
        private FlowLayoutPanel ProfilingBarcodes_FlowLayoutPanel;
        private CheckBox Barcode1Value1_CheckBox;
        private CheckBox Barcode1Value2_CheckBox;
        private CheckBox Barcode2Value1_CheckBox;
        private CheckBox Barcode2Value2_CheckBox;
        private GroupBox BrowseForFolder_GroupBox;
        private FlowLayoutPanel BrowseForFolder_FlowLayoutPanel;
        private CheckBox UseSubfolderName_CheckBox;
        private GroupBox DateTime_GroupBox;
        private FlowLayoutPanel DateAnTime_FlowLayoutPanel;
        private CheckBox CurrentDate_CheckBox;
        private CheckBox CurrentTime_CheckBox;
        private GroupBox PreviousFieldValue_GroupBox;
        private TableLayoutPanel PreviousFieldValue_TableLayoutPanel;
        /// <summary>
        /// A ComboBox reports SelectedIndex -1 when no item is selected. Code reading SelectedItem
        /// then gets null.
        /// </summary>
        private ComboBox IncrementFromField_ComboBox;
        private CheckBox ReusePreviousValue_CheckBox;
        private Label IncrementItBy_Label;
        private TextBox IncrementItBy_TextBox;
        /// <summary>
        /// A GroupBox only frames and labels its child controls. Turning off its Enabled property
        /// disables all of them together.
        /// </summary>
        private GroupBox OtherSource_GroupBox;
        private TableLayoutPanel OtherSource_TableLayoutPanel;
        private Label ExtractFrom_Label;
        private Label WindowTitle_Label;
        private Label EntryInDataFile_Label;
        private Label SequenceNo_Label;
        private Label ReadGlobalVariable_Label;
        private Label CustomExtract_Label;
        private ComboBox PreviousFieldToCopy_ComboBox;
        private TextBox WindowTitle_TextBox;
        private TextBox EntryInDataFile_TextBox;
        /// <summary>
        /// TextBoxes such as SequenceNo_TextBox and IncrementItBy_TextBox hold text only. Any
        /// numeric use needs parsing, and int.TryParse returns false for empty or non-numeric
        /// input.
        /// </summary>
        private TextBox SequenceNo_TextBox;
        private ComboBox ReadGlobalVariable_ComboBox;
        private CheckBox IncrementAfterDoc_CheckBox;
        private CheckBox IncrementAfterBatch_CheckBox;
        private TextBox CustomExtract_TextBox;
        private ComboBox CustomExtract_ComboBox;
        private Button Tag_Button;
        private GroupBox ExtractionOptions_GroupBox;
        private TableLayoutPanel ExtractionOptions_TableLayoutPanel;
        private TextBox SplitDelimiter_TextBox;
        private Label ExtractItem_Label;
        private Label UseColumns_Label;
        private Label KeepLeftOf_Label;
        private Label KeepLeftNumber_Label;
        private Label IncrementBy_Label;
        private TextBox ExtractItem_TextBox;
        private TextBox ColumnMaskStart_TextBox;
        private TextBox KeepLeftOf_TextBox;
        private TextBox KeepLeftNumber_TextBox;
        private TextBox IncrementBy_TextBox;
        private Label SplitDelimiter_Label;
        private Label KeepRightOf_Label;
        private Label KeepRightNumber_Label;
        private TextBox ColumnMaskEnd_TextBox;
        private TextBox KeepRightOf_TextBox;
        private TextBox KeepRightNumber_TextBox;
        private TabPage Format_TabPage;
        private GroupBox DisplayValues_GroupBox;
        private TableLayoutPanel DisplayValues_TableLayoutPanel;
        private Label DisplayList_Label;
        private ComboBox DisplayList_ComboBox;
        private Label DisplayDefault_Label;
        private TextBox DisplayDefault_TextBox;
        private FlowLayoutPanel ListControls_FlowLayoutPanel;
        private Button DisplayAdd_Button;
        private Button DisplayDelete_Button;
        private Button DisplayClear_Button;
        private Button DisplayImport_Button;
        private CheckBox DisplayPopulateUsingODBC_CheckBox;
        private Button DisplayODBC_Button;
        private FlowLayoutPanel ListCheckboxes_FlowLayoutPanel;
        private CheckBox DisplaySortList_CheckBox;
        private CheckBox DisplayAcceptNonListItems_CheckBox;
        private CheckBox DisplayAppendNonListItems_CheckBox;
        private CheckBox DisplayAutoOpenList_CheckBox;
        private GroupBox DataSettings_GroupBox;
        private TableLayoutPanel DataSettings_TableLayoutPanel;
        private FlowLayoutPanel FieldType_FlowLayoutPanel;
        private Label DataType_Label;
        /// <summary>
        /// Windows Forms groups radio buttons by parent container. DataAlphaNumeric, DataNumeric
        /// and DataDate exclude one another only if they share the same parent.
        /// </summary>
        private RadioButton DataAlphaNumeric_RadioButton;
        private RadioButton DataNumeric_RadioButton;
        private RadioButton DataDate_RadioButton;
        private FlowLayoutPanel DataCase_FlowLayoutPanel;
        private Label DataCase_Label;
        /// <summary>
        /// DataNone through DataSentence are five radio buttons. If they share a parent, checking
        /// one through a click clears the other four.
        /// </summary>
        private RadioButton DataNone_RadioButton;
        private RadioButton DataUpper_RadioButton;
        private RadioButton DataLower_RadioButton;
        private RadioButton DataTitle_RadioButton;
        private RadioButton DataSentence_RadioButton;
        private Label DataRangeFrom_Label;
        private Label DataMinimumLength_Label;
        private Label DataMaximumLength_Label;
        private Label DataRangeTo_Label;
        /// <summary>
        /// The length and range boxes store strings. A maximum smaller than the minimum, or a range
        /// end below its start, is not blocked by the controls themselves.
        /// </summary>
        private TextBox DataMinimumLength_TextBox;
        private TextBox DataMaximumLength_TextBox;
        private TextBox DataRangeFrom_TextBox;
        private TextBox DataRangeTo_TextBox;
        private Label DataFormat_Label;
        private Label DataPCDateFormat_Label;
        private Label DataDisplayDate_Label;
        private Label DataOutputDateMask_Label;
        private Label DataFillZeros_Label;
        private ComboBox DataFormat_ComboBox;
        private TextBox DataDisplayDate_TextBox;
        private TextBox DataOutputDateMask_TextBox;
        private TextBox DataFillZeros_TextBox;
        private GroupBox Field_GroupBox;
        private FlowLayoutPanel FieldName_FlowLayoutPanel;
        private Label FieldName_Label;
        private TextBox FieldName_TextBox;
        private CheckBox FieldMandatory_CheckBox;
        private CheckBox FieldDisableDataEntry_CheckBox;
        /// <summary>
        /// Only tab pages in this control's TabPages collection are shown. The order of that
        /// collection sets the order of the tabs.
        /// </summary>
        private TabControl Main_TabControl;
        private Label InputReplaceWith_Label;
        private TableLayoutPanel OutputValue_TableLayoutPanel;
        private Label OutputAddPrefix_Label;
        private Label OutputAddSuffix_Label;
        private Label OutputRemoveCharacters_Label;
        private Label OutputReplaceTextMatching_Label;
        private Label OutputReplaceTextRegex_Label;
        private Label UseOutputFieldFromFilter_Label;
        private TextBox OutputAddPrefix_TextBox;
        private TextBox OutputAddSuffix_TextBox;
        private TextBox OutputRemoveCharacters_TextBox;
        private Button OutputRegexEdit_Button;
        private TextBox OutputReplaceTextMatching_TextBox;
        private ComboBox UseOutputFieldFormFilter_ComboBox;
        private ComboBox OutputAddSuffix_ComboBox;
        private ComboBox OutputAddPrefix_ComboBox;
        private Label OutputReplaceWith_Label;
        private TextBox OutputReplaceWith_TextBox;
        private GroupBox UseOutputValue_GroupBox;
        private TableLayoutPanel UseOutputValue_TableLayoutPanel;
        private CheckBox AsSubfolderName_CheckBox;
        private CheckBox AsPartOfOutputFileName_CheckBox;
        private CheckBox AsPartOfExceptionFileName_CheckBox;
        private CheckBox AsPageNumberOffset_CheckBox;
        private CheckBox AsRoutingRuleText_CheckBox;
        private CheckBox AsPartOfPDFKeyword_CheckBox;
        private CheckBox AsPartOfPDFBookmarkTitle_CheckBox;
        private TextBox TruncateLength_TextBox;
        private Label UseFolderRange_Label;
        private TextBox UseFolderRange_TextBox;
        /// <summary>
        /// Used with a single ColumnHeader, ColumnHeader1. A ListView shows column headers only in
        /// Details view.
        /// </summary>
        private ListView FolderRange_ListView;
        private GroupBox ExecuteSQLStatement_GroupBox;
        private FlowLayoutPanel ExecuteSQLStatement_FlowLayoutPanel;
        private CheckBox ExecuteSQLStatement_CheckBox;
        private Button OutputODBC_Button;
        private CheckBox ExecuteForFirstPageOnly_CheckBox;
        private GroupBox Automation_GroupBox;
        private TableLayoutPanel AutomationSettings_TableLayoutPanel;
        private CheckBox AutoMoveToNextField_CheckBox;
        private CheckBox AutoSubmitDocument_CheckBox;
        private CheckBox AllowFieldValidationOverride_CheckBox;
        private Button Validation_Button;
        private Label IgnoreErrors_Label;
        private CheckBox FieldAppearsOnBatchHeader_CheckBox;
        private ComboBox SpellCheckDictionary_ComboBox;
        private TextBox IgnoreErrors_TextBox;
        private CheckBox ActivateAddZonePen_CheckBox;
        private Label SpellCheckInputData_Label;
        private GroupBox FieldAction_GroupBox;
        private TableLayoutPanel FieldAction_TableLayoutPanel;
        private ComboBox FieldProcessAction_ComboBox;
        private CheckBox IgnoreIfPageIsMissing_CheckBox;
        private CheckBox HideField_CheckBox;
        private GroupBox Plugin_GroupBox;
        private GroupBox Test_GroupBox;
        private TableLayoutPanel Test_TableLayoutPanel;
        private Label TemplateImage_Label;
        private Label ZoneAfterEnhancement_Label;
        private Label ZoneBeforeEnhancement_Label;
        private TableLayoutPanel RecognitionResult_TableLayoutPanel;
        private Label RecognitionResult_Label;
        private Label TestConfidence_Label;
        private Label TestFill_Label;
        private Label AfterValidation_Label;
        private Button BrowseDiscoveryOCRWorkList_Button;
        private TextBox RecognitionResult_TextBox;
        private TextBox TestConfidence_TextBox;
        private TextBox TestFill_TextBox;
        private TextBox AfterValidation_TextBox;
        /// <summary>
        /// One ToolTip component serves many controls, because it stores a separate text for each
        /// control passed to SetToolTip.
        /// </summary>
        private ToolTip Main_ToolTip;
        private TextBox OutputReplaceTextRegex_TextBox;
        private PriraTor.Desktop.Controls.PropertyGrid Plugin_PropertyGrid;
        private CheckBox AsPartOfPDFAuthor_CheckBox;
        private CheckBox AsPartOfPDFTitle_CheckBox;
        private CheckBox AsPartOfPDFSubject_CheckBox;
        private FlowLayoutPanel EraseFieldValue_FlowLayoutPanel;
        private Label EraseFieldValueLength_Label;
        private TextBox EraseFieldValueLength_TextBox;
        private Label EraseFieldValueConfidence_Label;
        private TextBox EraseFieldValueConfidence_TextBox;
        private Label Dimensions_Label;
        private Label TestBarcodeType_Label;
        private FlowLayoutPanel ZoneBeforeEnhancement_FlowLayoutPanel;
        private ColumnHeader ColumnHeader1;
        /// <summary>
        /// A CheckBox keeps a Checked state between clicks, unlike a Button.
        /// </summary>
        private CheckBox RulerButton_CheckBox;
        private Label ImagePath_Label;
        private TabPage Recognition_TabPage;
        private GroupBox Recognition_GroupBox;
        private TableLayoutPanel Recognition_TableLayoutPanel;
        private Label SelectedRecognitionType_Label;
        private ComboBox RecognitionType_ComboBox;
        /// <summary>
        /// Also written with the full namespace, so it resolves to the type in
        /// PriraTor.Desktop.Controls rather than to any other StackPanel.
        /// </summary>
        private PriraTor.Desktop.Controls.StackPanel RecognitionType_StackPanel;
        /// <summary>
        /// Seven recognition tab pages are declared together here: None, BCR, MICR, Discovery, OCR,
        /// ICR and OMR. LineMarkRecognition_TabPage is declared later among these fields.
        /// </summary>
        private TabPage None_TabPage;
        private TabPage BCR_TabPage;
        private TabPage MICR_TabPage;
        private TabPage Discovery_TabPage;
        private TabPage OCR_TabPage;
        private TabPage ICR_TabPage;
        private TabPage OMR_TabPage;
        private GroupBox BCR_GroupBox;
        private TableLayoutPanel BCR_TableLayoutPanel;
        private Label BarcodeType_Label;
        private CheckBox RotateUsingBarcode_CheckBox;
        private CheckBox SearchEntirePage_CheckBox;
        private CheckBox UseColumnMask_CheckBox;
        private Label UseValueFrom_Label;
        private Label BarcodeNumber_Label;
        private TextBox BarcodeNumber_TextBox;
        private Label StartsWith_Label;
        private TextBox StartsWith_TextBox;
        private Label MinimumLength_Label;
        private TextBox MinimumLength_TextBox;
        private Label MaximumLength_Label;
        private TextBox MaximumLength_TextBox;
        private Button TestChecksum_Button;
        private Label EndsWithChecksum_Label;
        private TextBox BarcodeMaskEnd_TextBox;
        private TextBox BarcodeMaskStart_TextBox;
        /// <summary>
        /// Declared as a FlowLayoutPanel, a container that arranges its children in sequence and
        /// has no editable text of its own.
        /// </summary>
        private FlowLayoutPanel RotateUsingBarcode_TextBox;
        private Label BCREvaluation_Label;
        private GroupBox MICR_GroupBox;
        private TableLayoutPanel MICR_TableLayoutPanel;
        private Label MICRConfidenceThreshold_Label;
        private TextBox MICRConfidenceThreshold_TextBox;
        private Label PercentSymbol_Label;
        private TableLayoutPanel Discovery_TableLayoutPanel;
        private ComboBox DiscoveryLanguage_ComboBox;
        private Label DiscoveryOCRConfidenceThreshold_Label;
        private TextBox DiscoveryOCRConfidenceThreshold_TextBox;
        private Button Discovery_Button;
        private Label DiscoveryLanguage_Label;
        private CheckBox UseOCRPageCache_CheckBox;
        private GroupBox Discovery_GroupBox;
        private GroupBox OCR_GroupBox;
        private TableLayoutPanel OCR_TableLayoutPanel;
        private Label OCRConfidenceThreshold_Label;
        private TextBox OCRConfidenceThreshold_TextBox;
        private Label OCRLanguage_Label;
        private GroupBox ICROCR_GroupBox;
        private FlowLayoutPanel Warnings_FlowLayoutPanel;
        private Label ICROCREvaluation_Label;
        private Label KFIICREvalutation_Label;
        private Label KFIOCREvaluation_Label;
        private TableLayoutPanel ICROCR_TableLayoutPanel;
        private Label ICROCRLanguage_Label;
        private ComboBox ICROCRLanguage_ComboBox;
        private FlowLayoutPanel ICROCR_FlowLayoutPanel;
        /// <summary>
        /// ICR_RadioButton, OCR_RadioButton and ICROCR_RadioButton offer three choices. They
        /// exclude one another only when they share a parent container.
        /// </summary>
        private RadioButton ICR_RadioButton;
        private RadioButton OCR_RadioButton;
        private RadioButton ICROCR_RadioButton;
        private Label Using_Label;
        private Label ICROCRConfidenceThreshold_Label;
        private TextBox ICROCRConfidence_TextBox;
        private Label ICROCRFilters_Label;
        private CheckBox FilterAlphaUpper_CheckBox;
        private CheckBox FilterAlphaLower_CheckBox;
        private CheckBox FilterArithmetic_CheckBox;
        private CheckBox FilterPunctuation_CheckBox;
        private Label ICROptions_Label;
        private Label OCROptions_Label;
        private CheckBox ICRSplitMergedChars_CheckBox;
        private CheckBox ICRSplitOverlappingChars_CheckBox;
        private CheckBox OCRSplitOverlappingChars_CheckBox;
        private CheckBox ICRMultipleTextLines_CheckBox;
        private CheckBox OCRMultipleTextLines_CheckBox;
        private CheckBox FilterCustom_CheckBox;
        private CheckBox FilterCurrency_CheckBox;
        private TextBox FilterCustom_TextBox;
        private CheckBox FilterDigits_CheckBox;
        /// <summary>
        /// FilterAll_CheckBox is one more independent CheckBox. Checking it changes no other filter
        /// box unless code does so.
        /// </summary>
        private CheckBox FilterAll_CheckBox;
        private GroupBox OMR_GroupBox;
        private TableLayoutPanel OMR_TableLayoutPanel;
        private Label HitFillMinimum_Label;
        private Label HitFillMaximum_Label;
        private Label HitFillQuestionable_Label;
        private Label Border_Label;
        private TextBox HitFillMinimum_TextBox;
        private TextBox HitFillMaximum_TextBox;
        private TextBox HitFillQuestionable_TextBox;
        private Label HitValue_Label;
        private Label MissValue_Label;
        private TextBox HitValue_TextBox;
        private TextBox MissValue_TextBox;
        private CheckBox UseTemplateLevelDefaults_CheckBox;
        private Label NAValue_Label;
        private TextBox NAValue_TextBox;
        private Label NoRecognition_Label;
        /// <summary>
        /// Template_ImageXView, ZoneBeforeEnhancement_ImageXView and
        /// ZoneAfterEnhancement_ImageXView each sit beside a label with the same prefix.
        /// Temp_ImageXView has no matching label.
        /// </summary>
        private Drarivan.ImagXpressSdk.ImageXView Template_ImageXView;
        private Drarivan.ImagXpressSdk.ImageXView ZoneBeforeEnhancement_ImageXView;
        private Drarivan.ImagXpressSdk.ImageXView ZoneAfterEnhancement_ImageXView;
        private Drarivan.ImagXpressSdk.ImagXpress ImagXpress_Control;
        private Drarivan.NotateXpressSdk.NotateXpress NotateXpress_Control;
        private Drarivan.ImagXpressSdk.ImageXView Temp_ImageXView;
        private FlowLayoutPanel ExpectedAnswer_FlowLayoutPanel;
        private Label ExpectedAnswer_Label;
        private TextBox ExpectedAnswer_TextBox;
        /// <summary>
        /// Its single column is LanguageName_Column, which shows only when the ListView is in
        /// Details view.
        /// </summary>
        private ListView OCRLanguages_ListView;
        private ColumnHeader LanguageName_Column;
        private CheckBox AutoCompleteDate_CheckBox;
        private GroupBox AdvancedRecognitionOptions_GroupBox;
        private CheckBox AllowMultipleAdhocSelections_CheckBox;
        private TableLayoutPanel AdvancedRecognition_TableLayoutPanel;
        private TextBox AdhocSelectionDelimiter_TextBox;
        private Label AdhocSelectionDelimiter_Label;
        private TabPage AlternativeEDRMS_TabPage;
        private TableLayoutPanel EDRMS_TableLayoutPanel;
        private GroupBox ConnectionSettings_GroupBox;
        /// <summary>
        /// Like Plugin_PropertyGrid, this uses the PriraTor.Desktop.Controls grid and not the
        /// Windows Forms one.
        /// </summary>
        private PriraTor.Desktop.Controls.PropertyGrid ConnectionSettings_PropertyGrid;
        private Label PrimaryEDRMSName_Label;
        private Label PrimaryEDRMS_Label;
        private Label AlternativeEDRMS_Label;
        /// <summary>
        /// A separate ComboBox from AutoBrowseIntegration_ComboBox. Selecting an item in one does
        /// not change the other.
        /// </summary>
        private ComboBox AlternativeEDRMS_ComboBox;
        private Label Filters_Label;
        private CheckBox OCRFilterAlphaUppercase_CheckBox;
        private CheckBox OCRFilterAlphaLowercase_CheckBox;
        private CheckBox OCRFilterArithmetic_CheckBox;
        private CheckBox OCRFilterPunctuation_CheckBox;
        private CheckBox OCRFilterDigits_CheckBox;
        private GroupBox SecondPass_GroupBox;
        private CheckBox RunSecondPass_CheckBox;
        private CheckBox UseHighestConfidenceCharacter_CheckBox;
        private TableLayoutPanel Zone_TableLayoutPanel;
        private GroupBox ZoneOutput_GroupBox;
        private TableLayoutPanel ZoneOutput_TableLayoutPanel;
        private TableLayoutPanel FieldImageOutputSettings_TableLayoutPanel;
        private Label FieldImageFileName_Label;
        private Label FieldImageOutputType_Label;
        private ComboBox FieldImageFileName_ComboBox;
        private ComboBox FieldImageCustomFileName_ComboBox;
        private ComboBox FieldImageOutputType_ComboBox;
        private TextBox FieldImageCustomFileName_TextBox;
        private CheckBox BlackoutOn1stOutputFile_CheckBox;
        private CheckBox BlackoutOn2ndOutputFile_CheckBox;
        private CheckBox OutputAsSeparateImage_CheckBox;
        private GroupBox ZoneLocation_GroupBox;
        private GroupBox FixedLocation_GroupBox;
        private TableLayoutPanel FixedLocation_TableLayoutPanel;
        private Button ZoneReset_Button;
        private Button ZoneDefineZone_Button;
        private TextBox Page_TextBox;
        private Label Left_Label;
        private Label Top_Label;
        private Label Bottom_Label;
        private TextBox Top_TextBox;
        private TextBox Left_TextBox;
        private TextBox Bottom_TextBox;
        private TextBox Right_TextBox;
        private Label Right_Label;
        private Label HR_Label;
        private Label VR_Label;
        private TextBox HR_TextBox;
        private TextBox VR_TextBox;
        private Label TemplateName_Label;
        private Label OverrideZonePosition_Label;
        private CheckBox PositionRelativeToCorner_CheckBox;
        private CheckBox PositionRelativeToZone_CheckBox;
        private ComboBox PositionRelativeToZone_ComboBox;
        private CheckBox MoveZoneHorizontally_CheckBox;
        private CheckBox MoveZoneVertically_CheckBox;
        private FlowLayoutPanel ZoneLocation_FlowLayoutPanel;
        private RadioButton FixedCoordinates_RadioButton;
        private RadioButton DynamicLocation_RadioButton;
        private CheckBox ZoomInOnZone_CheckBox;
        private CheckBox DontDisplayBlueRectangle_CheckBox;
        private Label FieldImageMinSizeInBytes_Label;
        private TextBox FieldImageMinSizeInBytes_TextBox;
        private TextBox Border_TextBox;
        private TableLayoutPanel SecondaryViewerSettings_TableLayoutPanel;
        private TextBox ViewerCaption_TextBox;
        private Label ViewerCaption_Label;
        private CheckBox EditInSecondaryViewer_CheckBox;
        private TableLayoutPanel FileName_TableLayoutPanel;
        private TableLayoutPanel OutputFileName_TableLayoutPanel;
        private TableLayoutPanel OutputAsSeparateImage_TableLayoutPanel;
        private CheckBox ExpandToWholePage_CheckBox;
        /// <summary>
        /// A fourth data-type radio button beside DataAlphaNumeric, DataNumeric and DataDate. It
        /// joins their exclusion only if it shares their parent.
        /// </summary>
        private RadioButton DataGrid_RadioButton;
        private TabPage GridSettings_TabPage;
        private GroupBox GridSettings_GroupBox;
        private TableLayoutPanel GridSettings_TableLayoutPanel;
        private Label FindText_Label;
        private TextBox FindText_TextBox;
        private TableLayoutPanel FindText_TableLayoutPanel;
        private TextBox SearchAreaPercent_TextBox;
        private Label SearchAreaPercent_Label;
        private CheckBox AsMarkupValue_CheckBox;
        private Button MarkupSettings_Button;
        private ComboBox WriteGlobalVariable_ComboBox;
        private CheckBox PerformBoxLineRemoval_CheckBox;
        private Label RemoveHLinesMinLength_Label;
        private Label RemoveLinesMaxThickness_Label;
        private Label LineMaxGap_Label;
        private TextBox RemoveHLinesMinLength_TextBox;
        private TextBox RemoveLinesMaxThickness_TextBox;
        private TextBox RemoveLinesMaxGap_TextBox;
        private CheckBox PerformCombRemoval_CheckBox;
        private Label Spacing_Label;
        private Label Thickness_Label;
        private TextBox Spacing_TextBox;
        private TextBox Thickness_TextBox;
        private Label Height_Label;
        private TextBox Height_TextBox;
        private CheckBox Thicken_CheckBox;
        private CheckBox Thin_CheckBox;
        private Label ResizeHorizontally_Label;
        private Label ResizeVertically_Label;
        private FlowLayoutPanel RotateOptions_FlowLayoutPanel;
        private Label Rotate_Label;
        /// <summary>
        /// RotateZero, RotatePlus90, Rotate180 and RotateMinus90 are four radio buttons. With a
        /// shared parent, at most one can be checked through user clicks.
        /// </summary>
        private RadioButton RotateZero_RadioButton;
        private RadioButton RotatePlus90_RadioButton;
        private RadioButton Rotate180_RadioButton;
        private RadioButton RotateMinus90_RadioButton;
        private Button StartReset_Button;
        private Button EndReset_Button;
        private Button ToReset_Button;
        /// <summary>
        /// Nine colour boxes form Start, End and To rows of Red, Green and Blue. Each row has one
        /// reset button: StartReset_Button, EndReset_Button and ToReset_Button.
        /// </summary>
        private TextBox StartBlue_TextBox;
        private TextBox EndBlue_TextBox;
        private TextBox ToBlue_TextBox;
        private TextBox StartGreen_TextBox;
        private TextBox EndGreen_TextBox;
        private TextBox StartRed_TextBox;
        private TextBox EndRed_TextBox;
        private TextBox ToGreen_TextBox;
        private Label Start_Label;
        private Label End_Label;
        private TextBox ToRed_TextBox;
        private TextBox ResizeHorizontally_TextBox;
        private TextBox ResizeVertically_TextBox;
        private Label To_Label;
        private TextBox ThickenValues_TextBox;
        private TextBox ThinValues_TextBox;
        private Label ShearAngle_Label;
        private CheckBox Smooth_CheckBox;
        private TextBox ShearAngle_TextBox;
        private CheckBox Deskew_CheckBox;
        private CheckBox Despeckle_CheckBox;
        private CheckBox DotMatrix_CheckBox;
        private TextBox Despeckle_TextBox;
        private Label Pixels_Label;
        private CheckBox DynamicallyThickenThin_CheckBox;
        private Label TruncateLength_Label;
        private Label WriteGlobalVariable_Label;
        private TableLayoutPanel Format_TableLayoutPanel;
        private TableLayoutPanel Main_TableLayoutPanel;
        private TableLayoutPanel ExtractValue_TableLayoutPanel;
        private TableLayoutPanel ProfilingBarcodeValue_TableLayoutPanel;
        private TableLayoutPanel ZoneLocation_TableLayoutPanel;
        private Label ZoneBorderOffset_Label;
        private TextBox ZoneBorderOffset_TextBox;
        private FlowLayoutPanel Enhancement_FlowLayoutPanel;
        private TableLayoutPanel Output_TableLayoutPanel;
        private FlowLayoutPanel Modulo_FlowLayoutPanel;
        private Label Modulo_Label;
        private TextBox Modulo_TextBox;
        private Label WeightingMask_Label;
        private TextBox WeightingMask_TextBox;
        private FlowLayoutPanel OverrideZOnePositioning_FlowLayoutPanel;
        private FlowLayoutPanel OutputImage1_FlowLayoutPanel;
        private FlowLayoutPanel OutputImage2_FlowLayoutPanel;
        private FlowLayoutPanel OutputImage3_FlowLayoutPanel;
        private FlowLayoutPanel OutputImage4_FlowLayoutPanel;
        private TextBox BarcodeTypes_TextBox;
        private Button SelectTypes_Button;
        private CheckBox OCRReturnLargestCharacter_CheckBox;
        private Label RemoveVLinesMinLength_Label;
        private TextBox RemoveVLinesMinLength_TextBox;
        private FlowLayoutPanel ZoneImageOutputPath_FlowLayoutPanel;
        private Label FieldImageOutputPath_Label;
        private TextBox FieldImageOutputPath_TextBox;
        private Button FieldImageOutputPath_Button;
        private Label Page_Label;
        private FlowLayoutPanel ZoneLTRB_FlowLayoutPanel;
        private FlowLayoutPanel Resolution_FlowLayoutPanel;
        private FlowLayoutPanel flowLayoutPanel2;
        private Label DefaultCursorLocation_Label;
        private ComboBox DefaultCursorLocation_ComboBox;
        private TabPage Exception_TabPage;
        private GroupBox Exceptions_GroupBox;
        private TableLayoutPanel Exceptions_TableLayoutPanel;
        private CheckBox SendToExceptions_CheckBox;
        private Label ExceptionFolder_Label;
        private TextBox ExceptionFolder_TextBox;
        private Button BrowseForExceptionFolder_Button;
        private ComboBox InputChecksumValidationType_ComboBox;
        private ComboBox BarcodeChecksumValidationType_ComboBox;
        private Label ChecksumTooltip_Label;
        private Label LimitExtractValueRegex_Label;
        private TextBox LimitExtractValueRegex_TextBox;
        private Button EditLimitExtractValueRegex_Button;
        private ComboBox ReadVariableType_ComboBox;
        private FlowLayoutPanel WriteGlobalVariable_FlowLayoutPanel;
        private ComboBox WriteVariableType_ComboBox;
        private Label RecognitionFieldType_Label;
        private ComboBox RecognitionFieldType_ComboBox;
        private TextBox RecognitionFieldTypeRegex_TextBox;
        private Button EditNotes_Button;
        private TabPage LineMarkRecognition_TabPage;
        private GroupBox LineMarkRecognition_GroupBox;
        private PriraTor.Desktop.Controls.PropertyGrid LineMarkRecognition_PropertyGrid;
        private TextBox OcrMaxCharacterHeight_TextBox;
        private Label OcrMinCharacterHeight_Label;
        private Label OcrMaxCharacterHeight_Label;
        private TextBox OcrMinCharacterHeight_TextBox;
        private FlowLayoutPanel AllowMultipleAdhocSelections_FlowLayoutPanel;
        private FlowLayoutPanel LineRemovalOptions_FlowLayoutPanel;
        private FlowLayoutPanel CombRemovalOptions_FlowLayoutPanel;
        private FlowLayoutPanel NegateOptions_FlowLayoutPanel;
        private FlowLayoutPanel DespeckleOptions_FlowLayoutPanel;
        private FlowLayoutPanel DotMatrixOptions_FlowLayoutPanel;
        private FlowLayoutPanel ThickenOptions_FlowLayoutPanel;
        private FlowLayoutPanel SmoothOptions_FlowLayoutPanel;
        private FlowLayoutPanel DynamicThickenThinOptions_FlowLayoutPanel;
        private FlowLayoutPanel DeskewOptions_FlowLayoutPanel;
        private FlowLayoutPanel ThinOptions_FlowLayoutPanel;
        private FlowLayoutPanel ResizeOptions_FlowLayoutPanel;
        private FlowLayoutPanel ShearOptions_FlowLayoutPanel;
        private GroupBox ZoneEnhancement_GroupBox;
        private FlowLayoutPanel ConvertColourOptions_FlowLayoutPanel;
        private Button MoveEnhancementDown_Button;
        private Button MoveEnhancementUp_Button;
        private Button ResetEnhancementOrder_Button;
        private Label ScanDistance_Label;
        /// <summary>
        /// NumericUpDown.Value is a decimal. Setting it outside Minimum to Maximum throws
        /// ArgumentOutOfRangeException, while typed input is held within that range.
        /// </summary>
        private NumericUpDown ScanDistance_UpDown;
        private CheckBox EnableOutputOriginalFile_CheckBox;
        private TextBox OutputOriginalFileComparisonValue_TextBox;
        private GroupBox OutputOriginalFile_GroupBox;
        private TableLayoutPanel OutputOriginalFile_TableLayoutPanel;
        private ComboBox OutputOriginalFileCondition_ComboBox;
        private CheckBox BinariseImage_CheckBox;
        private Label RemoveLinesCharacterRepairSize_Label;
        private TextBox RemoveLinesCharacterRepairSize_TextBox;
        private Label RemoveLinesMinimumAspectRatio_Label;
        private TextBox RemoveLinesMinimumAspectRatio_TextBox;
        private CheckBox DropoutExclusiveColourRange_CheckBox;
        /// <summary>
        /// The qualified PriraTor.Desktop.Controls type is used here, and the same type is used for
        /// HideAndSkipActions_GridView below.
        /// </summary>
        private PriraTor.Desktop.Controls.ProcessActionsGridView ProcessOrSkipActions_GridView;
        private Label NegateZoneImage_Label;
        /// <summary>
        /// Could list text values like the NEGATE_ constants "None", "Always" and "Auto". Matching
        /// them requires the exact same spelling.
        /// </summary>
        private ComboBox NegateZoneImage_ComboBox;
        private TabPage Action_TabPage;
        /// <summary>
        /// Declared with the same ProcessActionsGridView type as ProcessOrSkipActions_GridView, but
        /// as a separate instance with its own rows.
        /// </summary>
        private PriraTor.Desktop.Controls.ProcessActionsGridView HideAndSkipActions_GridView;
        private GroupBox HideAndSkipActions_GroupBox;
        private GroupBox ProcessOrSkipActions_GroupBox;
        private TableLayoutPanel ProcessOrSkipActions_TableLayoutPanel;
        private CheckBox EnableConditionalProcessing_CheckBox;
        private ComboBox ExceptionOutputFiles_ComboBox;
        private Label ExceptionOutputFiles_Label;
        private FlowLayoutPanel flowLayoutPanel1;
        private Label OverrideZonePage_Label;
        private TextBox OverrideZonePage_TextBox;
        private Label SearchToPageNumber_Label;
        private TextBox SearchToPageNumber_TextBox;
        private CheckBox ExtractPdfText_CheckBox;
        private CheckBox DiscoveryUsePessimisticPageSearch_CheckBox;
        /// <summary>
        /// A ComboBox paired with GridProfiles_DropDownButton. Its menu
        /// GridProfiles_ContextMenuStrip holds create, refresh, delete and rename items.
        /// </summary>
        private ComboBox GridProfiles_ComboBox;
        private CheckBox UseAuthorityServerGridProfile_CheckBox;
        private TableLayoutPanel GridProfiles_TableLayoutPanel;
        private PriraTor.Desktop.Controls.DropDownButton GridProfiles_DropDownButton;
        private ContextMenuStrip GridProfiles_ContextMenuStrip;
        /// <summary>
        /// Four ToolStripMenuItem fields for the grid profile menu. Each raises its own Click
        /// event.
        /// </summary>
        private ToolStripMenuItem CreateNewGridProfile_ToolStripMenuItem;
        private ToolStripMenuItem RefreshGridProfiles_ToolStripMenuItem;
        private Button EditColumns_Button;
        private ToolStripMenuItem DeleteGridProfile_ToolStripMenuItem;
        private ToolStripMenuItem RenameGridProfile_ToolStripMenuItem;
        private GroupBox Display_GroupBox;
        private TableLayoutPanel tableLayoutPanel1;
        private CheckBox DisplayAllowWrapping_CheckBox;
        private Label DisplayIndentCount_Label;
        private Label DisplayLength_Label;
        private TextBox DisplayIndentCount_TextBox;
        private Label DisplayTextRowCount_Label;
        private TextBox DisplayTextRowCount_TextBox;
        private TextBox DisplayLength_TextBox;
        private ComboBox AutoBrowseIntegration_ComboBox;
        private Label AutoBrowseIntegration_Label;
        private Label DiscoverySkipPagesLargerThan_Label;
        private FlowLayoutPanel DiscoverySkipPagesLargerThan_FlowLayoutPanel;
        private ComboBox DiscoverySkipPagesLargerThan_ComboBox;
        private CheckBox ReEvaluateOdbcLookupWhenDependencyFieldValuesChange_CheckBox;
        private CheckBox IgnoreMissingCode39StartStop_CheckBox;
        private FlowLayoutPanel DiscoveryTest_FlowLayoutPanel;
        /// <summary>
        /// DiscoveryOcrOnly, DiscoveryPdfText and DiscoveryPdfTextOnly give three text-source
        /// choices. They are mutually exclusive only within one parent container.
        /// </summary>
        private RadioButton DiscoveryOcrOnly_RadioButton;
        private RadioButton DiscoveryPdfText_RadioButton;
        private RadioButton DiscoveryPdfTextOnly_RadioButton;
        private Label UseTextFrom_Label;
        private CheckBox SyncDiscoveryProfilesToAuthorityServer_CheckBox;
        private Label DiscoveryProfileSet_Label;
        /// <summary>
        /// Paired with DiscoveryProfileSets_DropDownButton. Like GridProfiles_ComboBox, it reports
        /// SelectedIndex -1 while nothing is chosen.
        /// </summary>
        private ComboBox DiscoveryProfileSets_ComboBox;
        private PriraTor.Desktop.Controls.DropDownButton DiscoveryProfileSets_DropDownButton;
        private CheckBox UseLegacyInputFilters_CheckBox;
        /// <summary>
        /// OcrFilterAll_Button, OcrFilterCurrency_Button and OcrFilterClear_Button are Buttons with
        /// no checked state. Each click only raises Click.
        /// </summary>
        private Button OcrFilterAll_Button;
        private Button OcrFilterCurrency_Button;
        private Button OcrFilterClear_Button;
        /// <summary>
        /// The MICR, ICR and OCR minimum and maximum character height boxes hold text. Nothing in
        /// the controls stops a minimum larger than its maximum.
        /// </summary>
        private Label MicrMinCharacterHeight_Label;
        private TextBox MicrMinCharacterHeight_TextBox;
        private TextBox MicrMaxCharacterHeight_TextBox;
        private Label MicrMaxCharacterHeight_Label;
        private Label IcrMinCharacterHeight_Label;
        private TextBox IcrMinCharacterHeight_TextBox;
        private Label IcrMaxCharacterHeight_Label;
        private TextBox IcrMaxCharacterHeight_TextBox;
        private CheckBox SkipLookupWhenFieldAlreadyHasValue_CheckBox;
        /// <summary>
        /// A TableLayoutPanel places its children by row and column, so changing its row or column
        /// count moves the controls inside it.
        /// </summary>
        private TableLayoutPanel tableLayoutPanel2;

        #endregion Designer Fields
    }
}
