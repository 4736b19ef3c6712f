using System;
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace PriraTor.WebApps.API
{
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class GridField : Field 
    {
        private int? _minimum;
        /// <summary>A comma seperated list of HTML attributes which can be applied to the field eg. disabled, required, min, max, minlength, maxlength, pattern</summary>
        private string _customCss;
        private int? _maximum;

        /// <summary>When the grid is displayed on the interface we display field labels as headings for the column. If set to true we hide these column labels</summary>
        private bool _hideGridHeaders;

        /// <summary>When true the clone button which will duplicate the current row is hidden</summary>
        private bool _hideCloneButton;

        /// <summary>Hides the remove button on a grid row</summary>
        private bool _hideRemoveButton;

        /// <summary>Shows a button to clear all grid rows</summary>
        private bool _showClearRowsButton;

        /// <summary>Allows users to import a CSV of grid record</summary>
        private bool _enableImport;

        /// <summary>Drag and drop grid rows to reorder</summary>
        private bool _reorderRows;

        /// <summary>When you click the Copy Grid to Clipboard link, if this is ticked we will copy in the grid headings afterwards if unticked only the values will be copied in.</summary>
        private bool _defaultIncludeHeaders;

        /// <summary>When on grid rows the shortcut shift+enter will add a new row. This shortcut fails when typing in a textarea as it conflicts with the regular ENTER key.</summary>
        private bool _enterAddRowShortcut;

        /// <summary>A grid must have columns, each column is actually a field its self allowing you as much control as someone could want when adding a grid to their template.</summary>
        private System.Collections.ObjectModel.ObservableCollection<Field> _columns;

        /// <summary> Standard Grid: The full grid will be display in the designated column along side other fields.
        /// Single Row: The number of rows added to the grid will appear as a single tile, click the tile to open a modal with the grid record where you can add/edit as needed.
        /// Record Count: Show a numeric field which displays the number of records the grid contains.
        /// </summary>
        private GridDisplay _gridDisplay;

        /// <summary>Position this grid and all child fields between other fields. Good with Regular Expressions to position appropriately.</summary>
        private GridPosition _gridPosition;



        [Newtonsoft.Json.JsonProperty("minimum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? Minimum {
            get {
                return this._minimum;
            }
            set {
                if ((this._minimum != value)) {
                    this._minimum = value;
                    this.RaisePropertyChanged("Minimum");
                }
            }
        }
        
        /// <summary>A comma seperated list of HTML attributes which can be applied to the field eg. disabled, required, min, max, minlength, maxlength, pattern</summary>
        [Newtonsoft.Json.JsonProperty("customCss", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CustomCss
        {
            get { return _customCss; }
            set 
            {
                if (_customCss != value)
                {
                    _customCss = value;
                    RaisePropertyChanged("CustomCss");
                }
            }
        }
        
        [Newtonsoft.Json.JsonProperty("maximum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? Maximum {
            get {
                return this._maximum;
            }
            set {
                if ((this._maximum != value)) {
                    this._maximum = value;
                    this.RaisePropertyChanged("Maximum");
                }
            }
        }
        
        /// <summary>When the grid is displayed on the interface we display field labels as headings for the column. If set to true we hide these column labels</summary>
        [Newtonsoft.Json.JsonProperty("hideGridHeaders", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool HideGridHeaders
        {
            get { return _hideGridHeaders; }
            set 
            {
                if (_hideGridHeaders != value)
                {
                    _hideGridHeaders = value;
                    RaisePropertyChanged("HideGridHeaders");
                }
            }
        }
        
        /// <summary>When true the clone button which will duplicate the current row is hidden</summary>
        [Newtonsoft.Json.JsonProperty("hideCloneButton", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool HideCloneButton
        {
            get { return _hideCloneButton; }
            set 
            {
                if (_hideCloneButton != value)
                {
                    _hideCloneButton = value;
                    RaisePropertyChanged("HideCloneButton");
                }
            }
        }
        
        /// <summary>Hides the remove button on a grid row</summary>
        [Newtonsoft.Json.JsonProperty("hideRemoveButton", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool HideRemoveButton
        {
            get { return _hideRemoveButton; }
            set 
            {
                if (_hideRemoveButton != value)
                {
                    _hideRemoveButton = value;
                    RaisePropertyChanged("HideRemoveButton");
                }
            }
        }
        
        /// <summary>Shows a button to clear all grid rows</summary>
        [Newtonsoft.Json.JsonProperty("showClearRowsButton", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool ShowClearRowsButton
        {
            get { return _showClearRowsButton; }
            set 
            {
                if (_showClearRowsButton != value)
                {
                    _showClearRowsButton = value;
                    RaisePropertyChanged("ShowClearRowsButton");
                }
            }
        }
        
        /// <summary>Allows users to import a CSV of grid record</summary>
        [Newtonsoft.Json.JsonProperty("enableImport", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool EnableImport
        {
            get { return _enableImport; }
            set 
            {
                if (_enableImport != value)
                {
                    _enableImport = value;
                    RaisePropertyChanged("EnableImport");
                }
            }
        }
        
        /// <summary>Drag and drop grid rows to reorder</summary>
        [Newtonsoft.Json.JsonProperty("reorderRows", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool ReorderRows
        {
            get { return _reorderRows; }
            set 
            {
                if (_reorderRows != value)
                {
                    _reorderRows = value;
                    RaisePropertyChanged("ReorderRows");
                }
            }
        }
        
        /// <summary>When you click the Copy Grid to Clipboard link, if this is ticked we will copy in the grid headings afterwards if unticked only the values will be copied in.</summary>
        [Newtonsoft.Json.JsonProperty("defaultIncludeHeaders", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool DefaultIncludeHeaders
        {
            get { return _defaultIncludeHeaders; }
            set 
            {
                if (_defaultIncludeHeaders != value)
                {
                    _defaultIncludeHeaders = value;
                    RaisePropertyChanged("DefaultIncludeHeaders");
                }
            }
        }
        
        /// <summary>When on grid rows the shortcut shift+enter will add a new row. This shortcut fails when typing in a textarea as it conflicts with the regular ENTER key.</summary>
        [Newtonsoft.Json.JsonProperty("enterAddRowShortcut", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool EnterAddRowShortcut
        {
            get { return _enterAddRowShortcut; }
            set 
            {
                if (_enterAddRowShortcut != value)
                {
                    _enterAddRowShortcut = value;
                    RaisePropertyChanged("EnterAddRowShortcut");
                }
            }
        }
        
        /// <summary>A grid must have columns, each column is actually a field its self allowing you as much control as someone could want when adding a grid to their template.</summary>
        [Newtonsoft.Json.JsonProperty("columns", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.ObjectModel.ObservableCollection<Field> Columns
        {
            get { return _columns; }
            set 
            {
                if (_columns != value)
                {
                    _columns = value;
                    RaisePropertyChanged("Columns");
                }
            }
        }
        
        /// <summary> Standard Grid: The full grid will be display in the designated column along side other fields.
        /// Single Row: The number of rows added to the grid will appear as a single tile, click the tile to open a modal with the grid record where you can add/edit as needed.
        /// Record Count: Show a numeric field which displays the number of records the grid contains.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("gridDisplay", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public GridDisplay GridDisplay
        {
            get { return _gridDisplay; }
            set 
            {
                if (_gridDisplay != value)
                {
                    _gridDisplay = value;
                    RaisePropertyChanged("GridDisplay");
                }
            }
        }
        
        /// <summary>Position this grid and all child fields between other fields. Good with Regular Expressions to position appropriately.</summary>
        [Newtonsoft.Json.JsonProperty("gridPosition", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public GridPosition GridPosition
        {
            get { return _gridPosition; }
            set 
            {
                if (_gridPosition != value)
                {
                    _gridPosition = value;
                    RaisePropertyChanged("GridPosition");
                }
            }
        }

        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static GridField FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<GridField>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }

    }

}
