using PriraTor.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// Configuration for a grid type input to a document type.
    /// </summary>
    public sealed class GridInputDocumentConfiguration
    {
        /// <summary>
        /// Column order matters, because ColumnDisplayName looks columns up by position.
        /// </summary>
        public List<GridInputColumnConfiguration> Columns { get; set; }
            = new List<GridInputColumnConfiguration>();

        /// <summary>
        /// Location of vertical column timeline ("I" bars between fields/cells).
        /// i.e. use location points between each cell/field value
        /// to identify the location for a cell/field value.
        /// </summary>

        public List<decimal> ColumnLocations { get; set; } = new List<decimal>();


        public string Description { get; set; } = string.Empty;

        public string FilterTag { get; set; } = string.Empty;

        public GridPageStats FirstPageStats { get; set; } = new GridPageStats();

        public string LastPagePattern { get; set; } = string.Empty;

        public GridTypes GridType { get; set; } = GridTypes.Ocr;

        public string GridBottomPattern { get; set; } = string.Empty;

        public decimal GridBottomWhitespace { get; set; }

        public string IgnoreRowPattern { get; set; } = string.Empty;

        public GridPageStats LastPageStats { get; set; } = new GridPageStats();

        /// <summary>
        /// The default is 0.
        /// </summary>
        public int MaxRows { get; set; } = 0;

        public GridPageStats MiddlePageStats { get; set; } = new GridPageStats();

        public string Name { get; set; } = string.Empty;       

        /// <summary>
        /// The default is an empty reference rather than null, so the document points at no output
        /// grid until one is set.
        /// </summary>
        public NamedObjectReference<GridOutputDocumentConfiguration> OutputDocument { get; set; }
            = NamedObjectReference<GridOutputDocumentConfiguration>.EmptyReference;

        public bool RememberColumns { get; set; } = true;

        public bool RememberRows { get; set; } = true;

        /// <summary>
        /// Vertical distances between successive rows in a grid.
        /// </summary>
        public List<int> RowDistances { get; set; } = new List<int>();

        public string Uid { get; set; } = string.Empty;

        /// <summary>
        /// Static configuration for a grid source.
        /// </summary>
        /// <remarks>
        /// To support integration usage, we store the static
        /// connector reference and configuration settings as well.
        /// </remarks>
        public ConnectionProfileReference ConnectionProfileReference { get; set; } =
            new ConnectionProfileReference();

        /// <summary>
        /// XMLFilePath based configuration.
        /// </summary>
        public string XmlFilePath { get; set; } = string.Empty;

        /// <summary>
        /// XMLFilePath based configuration.
        /// </summary>
        public string XmlXPath { get; set; } = string.Empty;

        /// <summary>
        /// Selected Database Source based configuration.
        /// </summary>
        public DataSourceConnectionSettings DataSource { get; set; } = new DataSourceConnectionSettings();


        /// <summary>
        /// User-specified sql/query based configuration.
        /// </summary>
        public string SqlQuery { get; set; } = string.Empty;

        /// <summary>
        /// SQL Code for whether or not to skip the first n pages prior to submitting the header document for processing
        /// </summary>
        public int SkipStartPages { get; set; }

        /// <summary>
        /// SQL Code for whether to skip the last n pages after submission of the header document (giving space for the next headers end logic to kick in).
        /// </summary>
        public int SkipEndPages { get; set; }


        /// <summary>
        /// Connector Id for custom Connectors.
        /// </summary>
        public string ConnectorActionId { get; set; } = string.Empty;

        /// <summary>
        /// Connector Settings for custom Connectors.
        /// </summary>
        public ConnectorSettings ConnectorSettings { get; private set; } = new ConnectorSettings();

        /// <summary>
        /// Alternative Connector Id for custom Connectors to be invoked in the case an error occurs where the output is not being inserted into the
        /// EDRMS document.
        /// </summary>
        public string AlternativeConnectorId { get; set; } = string.Empty;

        /// <summary>
        /// This setting is copied by CopyPropertiesTo below along with the others.
        /// </summary>
        public GridAutoMergeTemplateMode AutoMergeTemplateMode { get; set; }

        /// <summary>
        /// Returns the column heading name if supplied (external/SQL grids only)
        /// </summary>
        /// <param name="column_index"></param>
        /// <returns></returns>
        public string ColumnDisplayName(int column_index)
        {
            // a grid column heading/display name is supported in external/SQL grids only
            if (GridType.IsDataSource() == false || string.IsNullOrEmpty(Columns[column_index].DisplayName))
            {
                // Non-data-source grids always use Name. Data-source grids fall back to Name when
                // DisplayName is null or empty. column_index must be within Columns, or the lookup
                // throws.
                return Columns[column_index].Name;
            }
            
            return Columns[column_index].DisplayName;
        }

        public static GridInputDocumentConfiguration CreateNew()
        {
            // The Uid is a GUID in "D" format, lowercase with hyphens.
            return new GridInputDocumentConfiguration()
            {
                Uid = System.Guid.NewGuid().ToString("D"),
            };
        }

        /// <summary>
        /// Returns a copy of the current object, with a deep copy of nested
        /// objects
        /// </summary>
        /// <returns></returns>
        public GridInputDocumentConfiguration DeepClone()
        {
            // After MemberwiseClone, every list and nested settings object is replaced below.
            // OutputDocument stays shared with the source.
            var clone = (GridInputDocumentConfiguration)MemberwiseClone();
            clone.Columns = Columns.Select(column => column.DeepClone()).ToList();
            clone.ColumnLocations = ColumnLocations.ToList();
            clone.ConnectionProfileReference = ConnectionProfileReference.DeepClone();
            // ConnectorSettings has a private setter, so it can only be replaced from inside this
            // class, as done here.
            clone.ConnectorSettings = ConnectorSettings.Clone();
            clone.DataSource = DataSource.DeepClone();
            clone.FirstPageStats = FirstPageStats.DeepClone();
            clone.LastPageStats = LastPageStats.DeepClone();
            clone.MiddlePageStats = MiddlePageStats.DeepClone();
            clone.RowDistances = RowDistances.ToList();

            return clone;
        }

        /// <summary>
        /// Assigns this classes' properties to another instance of this class - with the distinction in this class of making a copy
        /// of this class's reference type properties/properties of reference types - to the target;s properties.
        /// </summary>
        /// <param name="target"></param>
        public void CopyPropertiesTo(GridInputDocumentConfiguration target)
        {
            // This copies onto an existing target instead of making a new one. XmlFilePath,
            // XmlXPath and ConnectorSettings-related settings are handled by the lines below. A new
            // property must be added here as well as in DeepClone.
            target.GridType = GridType;
            target.RowDistances = RowDistances.ToList();
            target.RememberRows = RememberRows;
            target.RememberColumns = RememberColumns;
            // The output reference is assigned as is, so the target shares it with this object.
            target.OutputDocument = OutputDocument;
            target.DataSource = DataSource.DeepClone();
            target.Uid = Uid;
            target.Name = Name;
            target.MiddlePageStats = MiddlePageStats.DeepClone();
            target.MaxRows = MaxRows;
            target.LastPageStats = LastPageStats.DeepClone();
            target.IgnoreRowPattern = IgnoreRowPattern;
            target.LastPagePattern = LastPagePattern;
            target.GridBottomPattern = GridBottomPattern;
            target.GridBottomWhitespace = GridBottomWhitespace;
            target.FirstPageStats = FirstPageStats.DeepClone();
            target.FilterTag = FilterTag;
            target.Description = Description;
            target.ConnectionProfileReference = ConnectionProfileReference.DeepClone();
            target.ConnectorSettings = ConnectorSettings.Clone();
            target.ConnectorActionId = ConnectorActionId;
            target.ColumnLocations = ColumnLocations.ToList();
            target.Columns = Columns.Select(column => column.DeepClone()).ToList();
            target.AlternativeConnectorId = AlternativeConnectorId;
            target.AutoMergeTemplateMode = AutoMergeTemplateMode;
            target.SqlQuery = SqlQuery;
            target.XmlFilePath = XmlFilePath;
            target.XmlXPath = XmlXPath;
            target.SkipEndPages = SkipEndPages;
            target.SkipStartPages = SkipStartPages;
        }
    }
}
