using PriraTor.Collections;
using NodaTime;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// Stores DiscoveryProfile configuration.
    /// </summary>
    public sealed class DiscoveryProfileConfiguration
    {
        /// <summary>
        /// Default value for unset DateTime.
        ///
        /// Using Thursday, 30 December 1899 00:00:00 so that the equivalent underlying value = 0
        /// which let's integration code know that the configuration name needs to be pulled out by name
        /// </summary>
        private static readonly Instant DEFAULT_DATE = NodaTime.Instant.FromUtc(1899, 12, 30, 0, 0, 0);

        /// <summary>
        /// Account/Employee who created this configuration record
        /// </summary>
        public string CreatedBy { get; set; } = string.Empty;

        /// <summary>
        /// Date time when this configuration record was created
        /// </summary>
        public Instant CreatedAt { get; set; } = DEFAULT_DATE;

        /// <summary>
        /// Account/Employee who last changed this configuration record
        /// </summary>
        public string LastModifiedBy { get; set; } = string.Empty;

        /// <summary>
        /// Date time when this configuration record was last modified/changed
        /// </summary>
        public Instant LastModifiedAt { get; set; } = DEFAULT_DATE;

        /// <summary>
        /// Guid value for a Discovery Profile
        /// </summary>
        public Guid Uid { get; set; }

        /// <summary>
        /// Configuration Name
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Define Discovery actions to be performed on page data found
        /// </summary>
        public DiscoveryActionTypes ActionType { get; set; }

        /// <summary>
        /// Area of the page to apply the discovery search pattern to.
        /// </summary>
        public DiscoveryAreas DiscoverySearchArea { get; set; }

        /// <summary>
        /// User-defined search area values. Only used when `DiscoverySearchArea` == `DiscoveryAreas.UserDefined`.
        /// </summary>
        public DiscoveryCustomSearchArea CustomSearchArea { get; set; } = new DiscoveryCustomSearchArea();

        /// <summary>
        /// Text value used in date range comparison expressions
        /// </summary>
        public string DiscoveryDateFrom { get; set; } = string.Empty;

        /// <summary>
        /// Text value used in date range comparison expressions
        /// </summary>
        public string DiscoveryDateTo { get; set; } = string.Empty;

        /// <summary>
        /// What to compare this field's value
        /// </summary>
        public DiscoveryComparisonsTypes ComparisonType { get; set; }

        /// <summary>
        /// A business number validation type when the Compare type is set to `BnValidation`
        /// </summary>
        public BusinessNumberValidationTypes BusinessNumberValidationType { get; set; }

        /// <summary>
        /// A defined Invoice Item Type to expect (InvoiceItemType.Any to accept a number)
        /// </summary>
        public InvoiceItemTypes DiscoveryInvoiceItemType { get; set; }

        /// <summary>
        /// Valid % value (defaults to 10)
        /// </summary>
        public decimal DiscoveryInvoiceItemTaxRatePercentage { get; set; } = 10;

        /// <summary>
        /// Odbc SQL Statement used when performing an OcrResultNearOdbcSqlStringValidation search
        /// </summary>
        public string DiscoveryOdbcSQLStatement { get; set; } = string.Empty;

        /// <summary>
        /// A datasource reference containing a connection to a data cur.
        /// </summary>
        public DataSourceConnectionSettings LookupDataSource { get; set; } = new DataSourceConnectionSettings();

        /// <summary>
        /// When not empty, specifies the database column name that stores the substitute.
        /// </summary>
        /// <remarks>Uses the result from the LookupDataSource query to replace the search value i.e. supports an ID number with validation against a description
        /// </remarks>
        public string DiscoverySubstituteOdbcMatchWithColumn { get; set; } = string.Empty;

        /// <summary>
        /// Determines if the action should run or not
        /// </summary>
        public bool Enabled { get; set; } = true;

        public int FoundNearField { get; set; } = -1;

        /// <summary>
        /// Regular expressions to use to alter input discovery value before comparing/searching
        /// </summary>
        public List<string> InputReplaceRegex { get; set; } = new List<string>();

        /// <summary>
        /// Expression to compare if a discovery result is true or false
        /// </summary>
        public string LeftOperand { get; set; } = string.Empty;

        /// <summary>
        /// Minimum number of gap characters between words when expanding the search area to the left/right of the search pattern
        /// </summary>
        public int MinimumNumberOfGapCharacters { get; set; } = 3;

        /// <summary>
        /// The minimum number to compare discovered results with
        /// </summary>
        public string NumericRangeValidationMinimum { get; set; } = string.Empty;

        /// <summary>
        /// The maximum number to compare discovered results with
        /// </summary>
        public string NumericRangeValidationMaximum { get; set; } = string.Empty;

        /// <summary>
        /// Regular expressions to use to alter discovered results before submitting those results to the output layer
        /// </summary>
        public List<string> OutputReplaceRegex { get; set; } = new List<string>();

        /// <summary>
        /// used only by TemplateEditor
        /// </summary>
        public string AppendToOutput { get; set; } = string.Empty;

        /// <summary>
        /// The text to use to be prepended
        /// </summary>
        public string PrependToOutput { get; set; } = string.Empty;

        public string RemoveWordsMatching { get; set; } = string.Empty;

        /// <summary>
        /// Expression to compare if a discovery result is true or false
        /// </summary>
        public List<string> RightOperand { get; set; } = new List<string>();

        /// <summary>
        /// search terms used in certain search comparison types
        /// </summary>
        public string SearchTerms { get; set; } = string.Empty;

        /// <summary>
        /// Regular expression to use when skipping words in the search area
        /// </summary>
        public string SkipRegex { get; set; } = string.Empty;

        /// <summary>
        /// words to search and skip/when to ignore
        /// </summary>
        public List<string> SkipWordsContaining { get; set; } = new List<string>();

        /// <summary>
        /// When comparing lines and the search terms are equal or like, consider the discovery search match valid if there are further n lines
        /// following the matched comparison line
        /// </summary>
        public int TargetReturnLineCount { get; set; } = 1;

        /// <summary>
        /// When comparing words and the search terms are equal or like, consider the discovery search match valid if there are further n lines
        /// following the matched comparison word
        /// </summary>
        public int TargetReturnWordCount { get; set; } = 1;

        public string TargetWordContains { get; set; } = string.Empty;

        public string TargetWordContentContains { get; set; } = string.Empty;

        /// <summary>
        /// Character delimiters for the SimpleWordListComparison search type
        /// </summary>
        public string SimpleSearchStringDelimiters { get; set; } = string.Empty;

        /// <summary>
        /// Replacement Regular expression results after a search
        /// </summary>
        public string TargetWordFindRegex { get; set; } = string.Empty;

        /// <summary>
        /// How the discovery search should find words relative to the search term
        /// </summary>
        public TargetWordSearchDirections TargetWordSearchDirection { get; set; } = TargetWordSearchDirections.NearSearchTerm;

        /// <summary>
        /// Regular expression validation for discovery results
        /// </summary>
        public string TargetWordValidationRegex { get; set; } = string.Empty;

        public TargetWordDataTypes TargetWordDataType { get; set; }

        public bool WordInstanceSearchSpansPages { get; set; }

        /// <summary>
        /// Design value on appending word instances to the expression
        /// </summary>
        public int TargetWordInstanceNumberDesign { get; set; }

        public int TargetWordInstanceNumberRuntime { get; set; }

        public int TargetWordMaximumHeight { get; set; }

        public int TargetWordMaximumLength { get; set; }

        public int TargetWordMinimumHeight { get; set; }

        public int TargetWordMinimumLength { get; set; }

        public bool TargetWordUseFindRegex { get; set; }

        public bool PreferLargestGrossTotalWithMatchingNetOrTaxTotal { get; set; }

        /// <summary>
        /// Filter for results found
        /// </summary>
        public DiscoveryResultFilters ValidResultsFilter { get; set; }

        public int WordPositionMaxLength { get; set; }

        public int WordPositionMinLength { get; set; }

        public int WordPositionSearchNumberLimit { get; set; }

        public int WordPositionYOption { get; set; }

        /// <summary>
        /// Data values to search for/compare with
        /// </summary>
        public TargetDataTypes WordPositionDataTypeOption { get; set; } = TargetDataTypes.InvoiceNo;

        /// <summary>
        /// Return both the discovery terms and found result value when true. Useful when mapping information back to grids.
        /// </summary>
        public bool ResultIncludesFoundSearchTerms { get; set; } = false;

        /// <summary>
        /// when expanding the search area to the right of the search pattern, should the expanded search area stop at a gap
        /// </summary>
        public bool ResultWordsStopAtGap { get; set; } = false;

        /// <summary>
        /// Locate words starting from the bottom of the page
        /// </summary>
        public bool LocateWordsFromBottom { get; set; }

        /// <summary>
        /// partial/whole search match
        /// </summary>
        public bool PartialSearchMatch { get; set; } = false;

        /// <summary>
        /// Switch only used by templateEditor
        /// </summary>
        public bool PopulateDiscoverySearchStringsUsingODBC { get; set; } = false;

        public OdbcLookupTypes RebuildDiscoveryOdbcLookupList { get; set; }

        /// <summary>
        /// Determine how to find a word relative to each part of the search pattern
        /// </summary>
        public DiscoverySearchTypes SearchType { get; set; }

        /// <summary>
        ///  When using odbc sql to search data, treat search terms as regular expressions rather than non partial/exact match
        /// </summary>
        public bool UseDiscoveryOdbcSearchStringsAsRegex { get; set; } = false;

        /// <summary>
        /// Use regular expression before an OCR batch+document is assessed/monitored by PriraTor Server
        /// </summary>
        public bool UseInputReplaceRegex { get; set; } = false;

        /// <summary>
        /// Use the result from a discovery ocr search as the comparison left value
        /// </summary>
        public bool UseOcrTextForLeftOperand { get; set; } = false;

        /// <summary>
        /// Use regular expression after an OCR batch+document is assessed/monitored by PriraTor Server
        /// </summary>
        public bool UseOutputReplaceRegex { get; set; } = false;

        /// <summary>
        /// Use the search terms designed/specified by the user as regular expression pattern (with the expectation of
        /// partial word match - because the user is required to defined wild-cards by which there would commonly
        /// be trailing or leading partial words).
        /// </summary>
        public bool UseSearchTermsAsRegex { get; set; } = false;

        /// <summary>
        /// Use skip regexes
        /// </summary>
        public bool UseSkipRegex { get; set; } = false;

        /// <summary>
        /// Create a new instance of the configuration class with standard defaults e.g. GUID for Uid, Username for creator and the beltafen defaults for GMT times.
        /// </summary>
        /// <returns></returns>
        public static DiscoveryProfileConfiguration Create()
        {
            // Only the identity, search area and creator stamp differ from the property defaults;
            // the last-modified fields stay at the 1899 default until SetModified is called.
            return new DiscoveryProfileConfiguration()
            {
                Uid = Guid.NewGuid(),
                DiscoverySearchArea = DiscoveryAreas.ExpandToWholePage,
                CreatedBy = Environment.UserName,
                CreatedAt = NodaTime.SystemClock.Instance.GetCurrentInstant()
            };
        }

        /// <summary>
        /// Make a full `deep` clone of the current configuration
        /// </summary>
        public DiscoveryProfileConfiguration DeepClone()
        {
            // MemberwiseClone copies every field, so after this line the clone still shares each
            // list and nested settings object with the source. Each of those is replaced below so
            // that edits to the clone do not reach the original. Any new reference-type property
            // needs its own line here.
            var clone = (DiscoveryProfileConfiguration)MemberwiseClone();
            clone.CustomSearchArea = CustomSearchArea.DeepClone();

            // ToList makes a new list; the strings inside are immutable, so sharing them is
            // harmless.
            clone.InputReplaceRegex = InputReplaceRegex.ToList();
            clone.LookupDataSource = LookupDataSource.DeepClone();
            clone.OutputReplaceRegex = OutputReplaceRegex.ToList();
            clone.RightOperand = RightOperand.ToList();
            clone.SkipWordsContaining = SkipWordsContaining.ToList();

            return clone;
        }

        /// <summary>
        /// Clone the configuration and essentially change all linking identifiers,
        /// which includes, `name`, `Uid`, created/modified timestamps, etc
        /// </summary>
        public DiscoveryProfileConfiguration CloneAsNew(string name)
        {
            // The copy starts from a full deep clone, so the new profile keeps every search
            // setting and shares no list with the source.
            var clone = DeepClone();
            clone.Name = name;
            // A fresh Uid is needed so that the copy is not taken as the same profile as its
            // source.
            clone.Uid = Guid.NewGuid();
            clone.CreatedBy = Environment.UserName;
            clone.CreatedAt = NodaTime.SystemClock.Instance.GetCurrentInstant();
            // Clearing the last-modified pair makes the copy look never edited. LastModifiedAt
            // goes back to the same sentinel date used for unset values.
            clone.LastModifiedBy = string.Empty;
            clone.LastModifiedAt = DEFAULT_DATE;

            return clone;
        }

        /// <summary>
        /// Update the modification timestamp and account details
        /// </summary>
        public void SetModified()
        {
            // Both fields are set together, so the name and the time always describe the same
            // edit.
            LastModifiedBy = Environment.UserName;
            LastModifiedAt = NodaTime.SystemClock.Instance.GetCurrentInstant();
        }
    }
}
