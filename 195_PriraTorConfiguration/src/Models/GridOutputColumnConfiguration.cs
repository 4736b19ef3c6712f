using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// An output grid column configuration.
    /// </summary>
    /// <remarks>
    /// The grid output document UID is stored outside
    /// of the configuration to make file splitting easier.
    /// </remarks>
    public sealed class GridOutputColumnConfiguration
    {
        /// <summary>
        /// ConnectorSettings and PluginSettings have private setters, so only this class can give
        /// the clone its own copies. FormatType stays shared.
        /// </summary>
        public GridOutputColumnConfiguration DeepClone()
        {
            var clone = (GridOutputColumnConfiguration)MemberwiseClone();
            clone.ConnectorSettings = ConnectorSettings.Clone();
            clone.LookupDataSource = LookupDataSource.DeepClone();
            clone.DbSearch = DbSearch.DeepClone();
            clone.PluginSettings = PluginSettings.DeepClone();
            clone.ReplaceRegexes = ReplaceRegexes.ToList();
            clone.ValidationDataSource = ValidationDataSource.DeepClone();

            return clone;
        }

        /// <summary>
        /// Is this field allowed to contain calculations e.g. (100 + 10) + 2 
        /// </summary>
        public bool AllowCalculations { get; set; } = false;

        /// <summary>
        /// At what time does the configuration alt replacement take place i.e. when no OCR
        /// value exists, what is this fields value replaced with
        /// </summary>
        public CellValueSources AlternateSource { get; set; }

        /// <summary>
        /// The default is false.
        /// </summary>
        public bool AllowBlankReferences { get; set; } = false;

        public GridAggregateMethods AggregateMethod { get; set; }

        public bool AllowMapping { get; set; } = true;

        /// <summary>
        /// User definable alternative character delimiter that can be used to map the data back to the EDRMS
        /// index tags e.g. &lt;br/&gt; = new line
        /// </summary>
        public string AlternativeEdrms { get; set; } = string.Empty;

        /// <summary>
        /// Connector Id for custom Connectors.
        /// </summary>
        public string ConnectorBrowseActionId { get; set; } = string.Empty;

        /// <summary>
        /// Connector Settings for custom Connectors.
        /// </summary>
        public ConnectorSettings ConnectorSettings { get; private set; } = new ConnectorSettings();

        /// <summary>
        /// A concatenation of text that is used on increasing/valid aggregate rows
        /// </summary>
        public string AggregateConcatenationText { get; set; } = "|";

        /// <summary>
        /// Other Database/Masterfile Config
        /// </summary>
        public DbSearchConfiguration DbSearch { get; set; } = new DbSearchConfiguration();

        public string DefaultValue { get; set; } = string.Empty;

        public string Description { get; set; } = string.Empty;

        public string DisplayedCheckValue { get; set; } = string.Empty;

        public bool Hide { get; set; } = false;

        public ICellFormat FormatType { get; set; } = AnyCellFormat.SharedInstance;

        // The pattern the grid column editor (210) keeps beside FormatType.
        public string FormatRegex { get; set; } = string.Empty;

        public IgnoreConfidenceModes IgnoreConfidence { get; set; }

        /// <summary>
        /// Flag test: this is true whenever the IgnoreOnDesktop bit is set, whatever other bits are
        /// also set.
        /// </summary>
        public bool IgnoresConfidenceOnDesktop => (IgnoreConfidence & IgnoreConfidenceModes.IgnoreOnDesktop)
                                                  == IgnoreConfidenceModes.IgnoreOnDesktop;

        public bool IgnoresConfidenceOnServer => (IgnoreConfidence & IgnoreConfidenceModes.IgnoreOnServer)
                                                 == IgnoreConfidenceModes.IgnoreOnServer;

        public string Name { get; set; } = string.Empty;

        public DataSourceConnectionSettings LookupDataSource { get; set; } = new DataSourceConnectionSettings();

        /// <summary>
        /// Support for mapping plugins
        /// </summary>
        public PluginSettings PluginSettings { get; private set; } = new PluginSettings();

        /// <summary>
        /// The name that will be assigned to this field when sent to PriraTor.
        /// </summary>
        public string ProcessingName { get; set; } = string.Empty;

        public bool ReadOnly { get; set; } = false;

        public List<string> ReplaceRegexes { get; set; } = new List<string>();

        public string SqlQuery { get; set; } = string.Empty;

        public string StaticValue { get; set; } = string.Empty;

        public ColumnValidationTypes TotalValidationType { get; set; }

        public string TotalValidationQuery { get; set; } = string.Empty;

        public string TotalValidationText { get; set; } = string.Empty;

        public bool UseReplaceRegexes { get; set; }

        /// <summary>
        /// Odbc value validation.
        /// </summary>
        public DataSourceConnectionSettings ValidationDataSource { get; set; } = new DataSourceConnectionSettings();

        public string ValueValidationQuery { get; set; } = string.Empty;

        public ColumnValidationTypes ValueValidationType { get; set; }

        public string ValueValidationText { get; set; } = string.Empty;
    }
}
