/*
 * Holds the editable settings of one discovery profile for WPF binding, with each setting exposed
 * as a property that raises change notices through the ObservableObject setter helpers. Several
 * values are derived and kept in step with their sources. The timestamp, replace-regex and
 * conditional display strings are rebuilt or re-announced when their inputs change,
 * CanEditLeftOperand follows the OCR switch, and the four search-side booleans also read and write
 * as one flags value. Option arrays come from factories when an instance is built, and page size
 * changes push new coordinates into every search zone type.
 * ApplyPreviousSearchZoneToEmptyCustomZone keeps state between calls in PreviousSearchType.
 */
using System.Collections.ObjectModel;
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Discovery;
using PriraTor.Menus.Main.Commands;
using PriraTor.UI.Wpf.Framework;
using NodaTime;

namespace PriraTor.Desktop.Discovery.UI.Wpf.DiscoverySettings;

/// <summary>
/// Most properties share one shape: a backing field and a setter that calls SetProperty for
/// reference types, or SetValueProperty or SetStructProperty for value types. Only the properties
/// whose setters or getters do more than that carry comments below.
/// </summary>
internal sealed class DiscoveryProfileViewModel : ObservableObject {
    private Guid _uid;
    private bool _enabled;
    private Instant _createdAt;
    private Instant _lastModifiedAt;
    private bool _useInputReplaceRegex;
    private bool _useSkipRegex;

    /// <summary>
    /// Assigned only through the SkipWordsContaining property, starting in the constructor, so the
    /// CollectionChanged handler is attached to whatever collection this field holds.
    /// </summary>
    private ObservableCollection<TextItemViewModel> _skipWordsContaining;

    private bool _useOutputReplaceRegex;
    private int _targetWordMinimumLength;
    private int _targetWordMaximumLength;

    private int _targetWordMinimumHeight;

    private int _targetWordMaximumHeight;
    private ValidationTypeViewModel _selectedValidationType;
    private SearchZoneTypeViewModel _selectedSearchZoneType;
    private bool _enableConditionalEvaluation;
    private DiscoveryActionTypeViewModel _selectedAction;
    private bool _useOcrTextAsLeftOperand;

    /// <summary>
    /// Written only by the UseOcrTextForLeftOperand setter through the private CanEditLeftOperand
    /// setter. Both fields start false, so they are inverses only after that setter has run once.
    /// </summary>
    private bool _canEditLeftOperand;
    private DiscoveryComparisonTypeViewModel _selectedComparison;
    private ResultFilterViewModel _selectedResultFilter;
    private SearchTypeViewModel _selectedSearchType;
    private RelatedFieldViewModel _selectedNearField;
    private bool _locateWordsFromBottom;
    private int _designWord;
    private int _runtimeWord;
    private bool _wordInstanceSearchSpansPages;
    private string _name = string.Empty;
    private string _createdBy = string.Empty;
    private string _lastModifiedBy = string.Empty;
    private bool _populateDiscoverySearchStringsUsingOdbc;
    private bool _useOdbcSearchStringsAsRegex;
    private bool _targetWordUseFindRegex;
    private List<string> _inputReplaceRegex = [];
    private string _inputReplaceRegexDisplay = string.Empty;
    private string _skipRegex = string.Empty;
    private List<string> _outputReplaceRegex = [];
    private string _outputReplaceRegexDisplay = string.Empty;
    private string _appendToOutput = string.Empty;

    private string _prependToOutput = string.Empty;

    private string _targetWordValidationRegex = string.Empty;

    private string _dateFrom = string.Empty;

    private string _dateTo = string.Empty;

    private InvoiceItemTypes _invoiceItemType;

    private decimal _invoiceItemTaxRatePercentage;

    private bool _preferLargestGrossTotalWithMatchingNetOrTaxTotal;

    private SearchDirections _wordPositionYOption;

    private int _wordPositionSearchNumberLimit;

    private TargetDataTypes _wordPositionDataTypeOption;

    private int _wordPositionMinLength;

    private int _wordPositionMaxLength;

    private bool _partialSearchMatch;

    private bool _useSearchTermsAsRegex;

    private bool _resultIncludesFoundSearchTerms;

    private int _targetReturnWordCount;

    private bool _resultWordsStopAtGap;

    private int _minimumNumberOfGapCharacters;

    private string _numericRangeValidationMinimum = string.Empty;

    private string _numericRangeValidationMaximum = string.Empty;
    private string _leftOperand = string.Empty;
    /// <summary>
    /// Shared by RightOperandList and RightOperandText: the text is computed from this list, and
    /// writing the text replaces it.
    /// </summary>
    private List<string> _rightOperandList = [];

    private string _targetWordContentContains = string.Empty;

    private RelatedFieldViewModel[] _availableNearFields = [];

    private string _substituteOdbcMatchWithColumn = string.Empty;

    private string _simpleSearchStringDelimiters = string.Empty;

    private bool _searchLeftOfSearchTerm;

    private bool _searchRightOfSearchTerm;

    private bool _searchAboveSearchTerm;

    private bool _searchBelowSearchTerm;

    /// <summary>
    /// Each instance builds its own option arrays once by materializing each factory's sequence.
    /// These properties have no setters, so the array references never change for the life of the
    /// view model.
    /// </summary>
    public ValidationTypeViewModel[] ValidationTypes { get; } =
        ValidationTypeViewModelsFactory.CreateAll().ToArray();

    public DiscoveryActionTypeViewModel[] ActionTypes { get; } =
        DiscoveryActionTypeViewModelFactory.CreateAll().ToArray();

    public DiscoveryComparisonTypeViewModel[] ComparisonTypes { get; } =
        DiscoveryComparisonTypeViewModelFactory.CreateAll().ToArray();

    public ResultFilterViewModel[] ResultFilters { get; } =
        ResultFilterViewModelFactory.CreateAll().ToArray();

    public SearchTypeViewModel[] SearchTypes { get; } =
        SearchTypeViewModelFactory.CreateAll().ToArray();

    private string _targetWordFindRegex = string.Empty;


    private string _searchTerms = string.Empty;

    private string _targetWordContains = string.Empty;

    private string _removeWordsMatching = string.Empty;

    /// <summary>
    /// Plain auto-property: unlike most settings here, it raises no change notice when set.
    /// </summary>
    public string SqlStatement { get; set; } = string.Empty;

    /// <summary>
    /// Assigning through the property rather than the field attaches the CollectionChanged handler
    /// to the new empty collection.
    /// </summary>
    public DiscoveryProfileViewModel() {
        SkipWordsContaining = [];
    }


    /// <summary>
    /// Turns edits inside the collection (adds, removes, replacements) into a change notice for
    /// SkipWordsContaining itself. Bindings on the property then refresh even though the collection
    /// reference stays the same.
    /// </summary>
    private void SkipWordsContaining_CollectionChanged(object? sender,
        System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
        NotifyPropertyChanged(nameof(SkipWordsContaining));
    }


    public Guid Uid {
        get => _uid;
        set => SetStructProperty(ref _uid, value);
    }

    public string Name {
        get => _name;
        set => SetProperty(ref _name, value);
    }


    public bool Enabled {
        get => _enabled;
        set => SetValueProperty(ref _enabled, value);
    }

    public string CreatedBy {
        get => _createdBy;
        set => SetProperty(ref _createdBy, value);
    }

    public Instant CreatedAt {
        get => _createdAt;
        set {
            // CreatedAtDisplay is computed, so it is re-announced only when SetStructProperty
            // reports that the stored instant really changed.
            if (SetStructProperty(ref _createdAt, value)) {
                NotifyPropertyChanged(nameof(CreatedAtDisplay));
            }
        }
    }

    /// <summary>
    /// Instants whose year, read as a UTC DateTimeOffset, is 2000 or earlier show as empty, so the
    /// default Instant (the Unix epoch, 1970) shows blank. Later values are converted to the system
    /// default zone through the BCL provider. They are formatted with l&lt;F&gt;, which embeds the
    /// full local date-time standard pattern, and the null provider means the current culture is
    /// used.
    /// </summary>
    public string CreatedAtDisplay =>
        _createdAt.ToDateTimeOffset().Year <= 2000
            ? string.Empty
            : _createdAt.InZone(DateTimeZoneProviders.Bcl.GetSystemDefault())
                .ToString("l<F>", null);

    public string LastModifiedBy {
        get => _lastModifiedBy;
        set => SetProperty(ref _lastModifiedBy, value);
    }

    public Instant LastModifiedAt {
        get => _lastModifiedAt;
        set {
            // Same scheme as CreatedAt: the display string is re-announced only when the instant
            // really changed.
            if (SetStructProperty(ref _lastModifiedAt, value, nameof(LastModifiedAt))) {
                NotifyPropertyChanged(nameof(LastModifiedAtDisplay));
            }
        }
    }

    /// <summary>
    /// Uses the same year cutoff, time zone and pattern as CreatedAtDisplay.
    /// </summary>
    public string LastModifiedAtDisplay =>
        _lastModifiedAt.ToDateTimeOffset().Year <= 2000
            ? string.Empty
            : _lastModifiedAt.InZone(DateTimeZoneProviders.Bcl.GetSystemDefault())
                .ToString("l<F>", null);

    public bool UseInputReplaceRegex {
        get => _useInputReplaceRegex;
        set => SetValueProperty(ref _useInputReplaceRegex, value);
    }

    public List<string> InputReplaceRegex {
        get => _inputReplaceRegex;
        // The list is stored by reference, and no notice is raised for InputReplaceRegex itself.
        // Bindings see the change through InputReplaceRegexDisplay, which is rebuilt from the new
        // list. Editing the list's contents in place leaves the display string as it was.
        set {
            _inputReplaceRegex = value;
            InputReplaceRegexDisplay = FormatReplaceRegex(value);
        }
    }

    /// <summary>
    /// Returns empty for lists with fewer than two entries, so zero or one entry shows nothing.
    /// Otherwise each entry passes through ReplaceNullsWithEmpty and SurroundWithQuotes, and the
    /// results are joined with commas in list order. Example: a three-entry list gives three
    /// formatted parts separated by two commas.
    /// </summary>
    private string FormatReplaceRegex(List<string> pairs) {
        if (pairs.Count < 2) {
            return string.Empty;
        }

        return string.Join(",", pairs.ReplaceNullsWithEmpty().SurroundWithQuotes());
    }

    /// <summary>
    /// The private setter is written only by the InputReplaceRegex setter, through
    /// FormatReplaceRegex.
    /// </summary>
    public string InputReplaceRegexDisplay {
        get => _inputReplaceRegexDisplay;
        private set => SetProperty(ref _inputReplaceRegexDisplay, value);
    }

    public bool UseSkipRegex {
        get => _useSkipRegex;
        set => SetValueProperty(ref _useSkipRegex, value);
    }

    public string SkipRegex {
        get => _skipRegex;
        set => SetProperty(ref _skipRegex, value);
    }

    public ObservableCollection<TextItemViewModel> SkipWordsContaining {
        get => _skipWordsContaining;
        // Detaches from the old collection before the swap, so its edits stop raising notices
        // here. The detach is skipped when the same instance is assigned again, which keeps its
        // single subscription. The handler is attached only when SetProperty reports a change and
        // the new value is non-null.
        set {
            if (_skipWordsContaining != null && _skipWordsContaining != value) {
                _skipWordsContaining.CollectionChanged -= SkipWordsContaining_CollectionChanged;
            }

            if (SetProperty(ref _skipWordsContaining, value) && _skipWordsContaining != null) {
                _skipWordsContaining.CollectionChanged += SkipWordsContaining_CollectionChanged;
            }
        }
    }

    public bool UseOutputReplaceRegex {
        get => _useOutputReplaceRegex;
        set => SetValueProperty(ref _useOutputReplaceRegex, value);
    }

    public List<string> OutputReplaceRegex {
        get => _outputReplaceRegex;
        set {
            // Mirrors InputReplaceRegex: the list is stored as given, and the change is announced
            // only through OutputReplaceRegexDisplay.
            _outputReplaceRegex = value;
            OutputReplaceRegexDisplay = FormatReplaceRegex(_outputReplaceRegex);
        }
    }

    public string OutputReplaceRegexDisplay {
        get => _outputReplaceRegexDisplay;
        private set => SetProperty(ref _outputReplaceRegexDisplay, value);
    }

    public string AppendToOutput {
        get => _appendToOutput;
        set => SetProperty(ref _appendToOutput, value);
    }

    public string PrependToOutput {
        get => _prependToOutput;
        set => SetProperty(ref _prependToOutput, value);
    }

    public string TargetWordValidationRegex {
        get => _targetWordValidationRegex;
        set => SetProperty(ref _targetWordValidationRegex, value);
    }

    public string DateFrom {
        get => _dateFrom;
        set => SetProperty(ref _dateFrom, value);
    }

    public string DateTo {
        get => _dateTo;
        set => SetProperty(ref _dateTo, value);
    }

    public int TargetWordMinimumLength {
        get => _targetWordMinimumLength;
        set => SetValueProperty(ref _targetWordMinimumLength, value);
    }

    public int TargetWordMaximumLength {
        get => _targetWordMaximumLength;
        set => SetValueProperty(ref _targetWordMaximumLength, value);
    }

    public int TargetWordMinimumHeight {
        get => _targetWordMinimumHeight;
        set => SetValueProperty(ref _targetWordMinimumHeight, value);
    }


    public int TargetWordMaximumHeight {
        get => _targetWordMaximumHeight;
        set => SetValueProperty(ref _targetWordMaximumHeight, value);
    }


    public string NumericRangeValidationMinimum {
        get => _numericRangeValidationMinimum;
        set => SetProperty(ref _numericRangeValidationMinimum, value);
    }

    public string NumericRangeValidationMaximum {
        get => _numericRangeValidationMaximum;
        set => SetProperty(ref _numericRangeValidationMaximum, value);
    }

    public ValidationTypeViewModel SelectedValidationType {
        get => _selectedValidationType;
        set => SetProperty(ref _selectedValidationType, value);
    }

    public SearchZoneTypeViewModel SelectedSearchZoneType {
        get => _selectedSearchZoneType;
        set => SetProperty(ref _selectedSearchZoneType, value);
    }

    public bool EnableConditionalEvaluation {
        get => _enableConditionalEvaluation;
        set {
            // ConditionalDisplay depends on this flag, so it is re-announced after every
            // assignment, whether or not the value changed.
            SetValueProperty(ref _enableConditionalEvaluation, value);
            NotifyPropertyChanged(nameof(ConditionalDisplay));
        }
    }

    public DiscoveryActionTypeViewModel SelectedAction {
        get => _selectedAction;
        set {
            // ConditionalDisplay also reads the selected action, so it is re-announced on every
            // assignment.
            SetProperty(ref _selectedAction, value);
            NotifyPropertyChanged(nameof(ConditionalDisplay));
        }
    }

    /// <summary>
    /// Gives a single-letter summary: N when conditional evaluation is off; otherwise S for a Store
    /// action, P for Populate and N for any other action. Example: enabled with Populate gives P,
    /// and disabling it gives N whatever the action. With evaluation on, SelectedAction must be set
    /// before this is read.
    /// </summary>
    public string ConditionalDisplay {
        get {
            if (!_enableConditionalEvaluation) {
                return "N";
            }

            switch (_selectedAction.Action) {
                case DiscoveryActionTypes.Store:
                    return "S";
                case DiscoveryActionTypes.Populate:
                    return "P";
                default:
                    return "N";
            }
        }
    }

    /// <summary>
    /// Shows the right operand text only while conditional evaluation is on, and empty otherwise.
    /// The RightOperandList and RightOperandText setters re-announce it.
    /// </summary>
    public string ConditionalValueDisplay => _enableConditionalEvaluation
        ? RightOperandText
        : string.Empty;

    public string LeftOperand {
        get => _leftOperand;
        set => SetProperty(ref _leftOperand, value);
    }

    public bool UseOcrTextForLeftOperand {
        get => _useOcrTextAsLeftOperand;
        // Keeps CanEditLeftOperand as the inverse of this flag on every assignment. Turning OCR
        // text on locks manual editing of LeftOperand, and turning it off unlocks it.
        set {
            SetValueProperty(ref _useOcrTextAsLeftOperand, value);
            CanEditLeftOperand = !value;
        }
    }

    public bool CanEditLeftOperand {
        get => _canEditLeftOperand;
        private set => SetValueProperty(ref _canEditLeftOperand, value);
    }

    public DiscoveryComparisonTypeViewModel SelectedComparison {
        get => _selectedComparison;
        set {
            // RightOperandText formats differently for each comparison, so it is re-announced only
            // when the comparison really changes.
            if (SetProperty(ref _selectedComparison, value)) {
                NotifyPropertyChanged(nameof(RightOperandText));
            }
        }
    }

    public List<string> RightOperandList {
        get => _rightOperandList;
        set {
            // Both derived strings read this list, so they are re-announced when the list
            // reference changes. Edits made inside the same list raise no notice.
            if (SetProperty(ref _rightOperandList, value)) {
                NotifyPropertyChanged(nameof(RightOperandText));
                NotifyPropertyChanged(nameof(ConditionalValueDisplay));
            }
        }
    }

    public string RightOperandText {
        get {
            // Comparisons that allow list editing show every entry, joined by a comma and a space.
            // Other comparisons show only the first entry, or empty when the list is empty.
            // Example: ["10","20"] shows "10, 20" for a list comparison and "10" otherwise.
            // SelectedComparison must be set before this is read.
            if (_selectedComparison.CanEditRightOperandList) {
                return string.Join(", ", _rightOperandList);
            }

            return _rightOperandList.FirstOrDefault() ?? string.Empty;
        }
        set {
            // Replaces the whole list with a new one-element list when the list is empty or its
            // first entry differs; entries after the first are ignored. Example: with ["a","b"],
            // setting "a" changes nothing, while setting "c" leaves just ["c"].
            if (_rightOperandList.Count == 0 || _rightOperandList[0] != value) {
                RightOperandList = [value];
                NotifyPropertyChanged(nameof(RightOperandText));
                NotifyPropertyChanged(nameof(ConditionalValueDisplay));
            }
        }
    }

    public ResultFilterViewModel SelectedResultFilter {
        get => _selectedResultFilter;
        set => SetProperty(ref _selectedResultFilter, value);
    }

    public SearchTypeViewModel SelectedSearchType {
        get => _selectedSearchType;
        set => SetProperty(ref _selectedSearchType, value);
    }

    public RelatedFieldViewModel SelectedNearField {
        get => _selectedNearField;
        set => SetProperty(ref _selectedNearField, value);
    }

    public RelatedFieldViewModel[] AvailableNearFields {
        get => _availableNearFields;
        set => SetProperty(ref _availableNearFields, value);
    }

    public bool LocateWordsFromBottom {
        get => _locateWordsFromBottom;
        set => SetValueProperty(ref _locateWordsFromBottom, value);
    }

    public int DesignWord {
        get => _designWord;
        set => SetValueProperty(ref _designWord, value);
    }


    public int RuntimeWord {
        get => _runtimeWord;
        set => SetValueProperty(ref _runtimeWord, value);
    }


    public bool WordInstanceSearchSpansPages {
        get => _wordInstanceSearchSpansPages;
        set => SetValueProperty(ref _wordInstanceSearchSpansPages, value);
    }

    public bool PopulateDiscoverySearchStringsUsingODBC {
        get => _populateDiscoverySearchStringsUsingOdbc;
        set => SetValueProperty(ref _populateDiscoverySearchStringsUsingOdbc, value);
    }


    public string TargetWordContentContains {
        get => _targetWordContentContains;
        set => SetProperty(ref _targetWordContentContains, value);
    }

    public bool UseOdbcSearchStringsAsRegex {
        get => _useOdbcSearchStringsAsRegex;
        set => SetValueProperty(ref _useOdbcSearchStringsAsRegex, value);
    }

    public string SubstituteOdbcMatchWithColumn {
        get => _substituteOdbcMatchWithColumn;
        set => SetProperty(ref _substituteOdbcMatchWithColumn, value);
    }

    public string SimpleSearchStringDelimiters {
        get => _simpleSearchStringDelimiters;
        set => SetProperty(ref _simpleSearchStringDelimiters, value);
    }

    public bool TargetWordUseFindRegex {
        get => _targetWordUseFindRegex;
        set => SetValueProperty(ref _targetWordUseFindRegex, value);
    }

    public string TargetWordFindRegex {
        get => _targetWordFindRegex;
        set => SetProperty(ref _targetWordFindRegex, value);
    }


    public InvoiceItemTypes InvoiceItemType {
        get => _invoiceItemType;
        set => SetValueProperty(ref _invoiceItemType, value);
    }

    public decimal InvoiceItemTaxRatePercentage {
        get => _invoiceItemTaxRatePercentage;
        set => SetValueProperty(ref _invoiceItemTaxRatePercentage, value);
    }


    public bool PreferLargestGrossTotalWithMatchingNetOrTaxTotal {
        get => _preferLargestGrossTotalWithMatchingNetOrTaxTotal;
        set => SetValueProperty(ref _preferLargestGrossTotalWithMatchingNetOrTaxTotal, value);
    }

    public SearchDirections WordPositionYOption {
        get => _wordPositionYOption;
        set => SetValueProperty(ref _wordPositionYOption, value);
    }

    public int WordPositionSearchNumberLimit {
        get => _wordPositionSearchNumberLimit;
        set => SetValueProperty(ref _wordPositionSearchNumberLimit, value);
    }

    public TargetDataTypes WordPositionDataTypeOption {
        get => _wordPositionDataTypeOption;
        set => SetValueProperty(ref _wordPositionDataTypeOption, value);
    }

    public int WordPositionMinLength {
        get => _wordPositionMinLength;
        set => SetValueProperty(ref _wordPositionMinLength, value);
    }

    public int WordPositionMaxLength {
        get => _wordPositionMaxLength;
        set => SetValueProperty(ref _wordPositionMaxLength, value);
    }

    public string SearchTerms {
        get => _searchTerms;
        set => SetProperty(ref _searchTerms, value);
    }

    public bool PartialSearchMatch {
        get => _partialSearchMatch;
        set => SetValueProperty(ref _partialSearchMatch, value);
    }

    public bool UseSearchTermsAsRegex {
        get => _useSearchTermsAsRegex;
        set => SetValueProperty(ref _useSearchTermsAsRegex, value);
    }

    public bool ResultIncludesFoundSearchTerms {
        get => _resultIncludesFoundSearchTerms;
        set => SetValueProperty(ref _resultIncludesFoundSearchTerms, value);
    }

    public int TargetReturnWordCount {
        get => _targetReturnWordCount;
        set => SetValueProperty(ref _targetReturnWordCount, value);
    }

    public bool ResultWordsStopAtGap {
        get => _resultWordsStopAtGap;
        set => SetValueProperty(ref _resultWordsStopAtGap, value);
    }

    public int MinimumNumberOfGapCharacters {
        get => _minimumNumberOfGapCharacters;
        set => SetValueProperty(ref _minimumNumberOfGapCharacters, value);
    }

    public string TargetWordContains {
        get => _targetWordContains;
        set => SetProperty(ref _targetWordContains, value);
    }

    public string RemoveWordsMatching {
        get => _removeWordsMatching;
        set => SetProperty(ref _removeWordsMatching, value);
    }

    public bool SearchLeftOfSearchTerm {
        get => _searchLeftOfSearchTerm;
        set => SetValueProperty(ref _searchLeftOfSearchTerm, value);
    }

    public bool SearchRightOfSearchTerm {
        get => _searchRightOfSearchTerm;
        set => SetValueProperty(ref _searchRightOfSearchTerm, value);
    }

    public bool SearchAboveSearchTerm {
        get => _searchAboveSearchTerm;
        set => SetValueProperty(ref _searchAboveSearchTerm, value);
    }

    public bool SearchBelowSearchTerm {
        get => _searchBelowSearchTerm;
        set => SetValueProperty(ref _searchBelowSearchTerm, value);
    }

    /// <summary>
    /// Packs the four side booleans into one TargetWordSearchDirections value and unpacks it on
    /// set. No notice is raised for this property itself; notices come only from the four booleans
    /// that the setter writes.
    /// </summary>
    public TargetWordSearchDirections TargetWordSearchDirection {
        get {
            // Starting from None means that, with no side selected, the result is None.
            var value = TargetWordSearchDirections.None;
            if (SearchLeftOfSearchTerm) {
                value |= TargetWordSearchDirections.Left;
            }

            if (SearchRightOfSearchTerm) {
                value |= TargetWordSearchDirections.Right;
            }

            if (SearchAboveSearchTerm) {
                value |= TargetWordSearchDirections.Up;
            }

            if (SearchBelowSearchTerm) {
                value |= TargetWordSearchDirections.Down;
            }

            return value;
        }
        set {
            // Each flag is tested on its own. Example: assigning Right | Up sets
            // SearchRightOfSearchTerm and SearchAboveSearchTerm and clears the other two.
            SearchLeftOfSearchTerm = (value & TargetWordSearchDirections.Left) != 0;
            SearchRightOfSearchTerm = (value & TargetWordSearchDirections.Right) != 0;
            SearchAboveSearchTerm = (value & TargetWordSearchDirections.Up) != 0;
            SearchBelowSearchTerm = (value & TargetWordSearchDirections.Down) != 0;
        }
    }

    /// <summary>
    /// None of the command properties is assigned in this class; each stays null until it is set
    /// from outside.
    /// </summary>
    public IDelegateCommand EditInputReplaceRegex { get; set; }

    public IDelegateCommand EditOutputReplaceRegex { get; set; }

    public IDelegateCommand EditSkipRegex { get; set; }

    public IDelegateCommand EditTargetWordValidationRegex { get; set; }

    public IDelegateCommand EditRightOperandList { get; set; }

    public IDelegateCommand EditOdbc { get; set; }

    public IDelegateCommand EditFindRegex { get; set; }

    public IDelegateCommand EditSearchTerms { get; set; }

    public IDelegateCommand Apply2DigitInvoiceValidation { get; set; }

    public IDelegateCommand Apply3DigitInvoiceValidation { get; set; }

    public IDelegateCommand Apply4DigitInvoiceValidation { get; set; }


    /// <summary>
    /// Required at construction. PageHeight and PageWidth iterate over it, so it must be non-null
    /// before either of them is set.
    /// </summary>
    public required SearchZoneTypeViewModel[] SearchZoneTypes { get; init; }

    private double _pageHeight;

    public double PageHeight {
        get => _pageHeight;
        // Stores the height without raising a change notice, then pushes it into every search zone
        // type so their vertical coordinates follow the page. This runs on every assignment, even
        // when the value is the same.
        set {
            _pageHeight = value;
            foreach (var area in SearchZoneTypes) {
                area.UpdateZoneVerticalCoords(_pageHeight);
            }
        }
    }

    private double _pageWidth;

    public double PageWidth {
        get => _pageWidth;
        set {
            // Same as PageHeight, but for the horizontal coordinates.
            _pageWidth = value;
            foreach (var area in SearchZoneTypes) {
                area.UpdateZoneHorizontalCoords(_pageWidth);
            }
        }
    }

    /// <summary>
    /// Like SqlStatement, this property and LookupType are plain auto-properties that raise no
    /// change notice.
    /// </summary>
    public DataSourceConnectionSettings? LookupDataSource { get; set; }

    public OdbcLookupTypes LookupType { get; set; }

    /// <summary>
    /// Holds the zone that was selected at the previous call to
    /// ApplyPreviousSearchZoneToEmptyCustomZone.
    /// </summary>
    public SearchZoneTypeViewModel? PreviousSearchType { get; set; }

    /// <summary>
    /// When the current selection is a custom search zone that reports IsEmpty, copies the four
    /// edges from the zone remembered by the previous call, so the empty custom zone starts from
    /// the last used area. Nothing is copied for other zone types or for a custom zone that is not
    /// empty. PreviousSearchType must be non-null whenever the copy happens.
    /// </summary>
    public void ApplyPreviousSearchZoneToEmptyCustomZone() {
        if (SelectedSearchZoneType?.AreaType == DiscoveryAreas.CustomSearchZone &&
            SelectedSearchZoneType.IsEmpty) {
            SelectedSearchZoneType.SearchLeft = PreviousSearchType!.SearchLeft!;
            SelectedSearchZoneType.SearchTop = PreviousSearchType.SearchTop!;
            SelectedSearchZoneType.SearchRight = PreviousSearchType.SearchRight!;
            SelectedSearchZoneType.SearchBottom = PreviousSearchType.SearchBottom!;
        }

        // Recorded after the copy, so each call remembers the current selection, even a null one,
        // for the next call.
        PreviousSearchType = SelectedSearchZoneType;
    }
}
