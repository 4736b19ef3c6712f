using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
#pragma warning disable // Disable all warnings

namespace PriraTor.WebApps.API
{
    /// <summary>
    /// A metadata field in the hierarchy.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class ItemMetaDataField : INotifyPropertyChanged
    {
        private string _fieldName;
        private string _displayName;
        private int _displayOrder;
        private FieldTypes _fieldType;
        private string _fieldValue;
        private string _selectedValue;
        private string _defaultValue;
        private bool _canEdit;
        private bool _showInSummary;
        private string _placeholderField;
        private bool _autoRefresh;
        private bool _excludeExistingValueOnRefresh;
        private string _customCss;
        private string _inputPlaceholder;
        private bool _labelHidden;
        private ObservableCollection<ItemMetaDataField> _columns;
        private string _imageId;
        private string _altText;
        private System.Guid? _integrationInstanceId;
        private string _connectorExistingValueId;
        private string _connectorExistingValueName;
        private ObservableCollection<MoveFileLocation> _locations;
        private string _downloadUrl;
        private string _helpText;
        private bool _isHtml;
        private bool _disabled;
        private ObservableCollection<ObservableCollection<ItemMetaDataField>> _gridRows;
        private VueFieldModel _vue;
        private bool _hidden;
        private GridDisplay _gridDisplay;
        private GridPosition _gridPosition;
        private FieldColumnSettings _fieldColumnSettings;

        [Newtonsoft.Json.JsonProperty("fieldName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FieldName
        {
            get { return _fieldName; }
            set 
            {
                if (_fieldName != value)
                {
                    _fieldName = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("displayName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DisplayName
        {
            get { return _displayName; }
            set 
            {
                if (_displayName != value)
                {
                    _displayName = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("displayOrder", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int DisplayOrder
        {
            get { return _displayOrder; }
            set 
            {
                if (_displayOrder != value)
                {
                    _displayOrder = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("fieldType", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public FieldTypes FieldType
        {
            get { return _fieldType; }
            set 
            {
                if (_fieldType != value)
                {
                    _fieldType = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("fieldValue", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FieldValue
        {
            get { return _fieldValue; }
            set 
            {
                if (_fieldValue != value)
                {
                    _fieldValue = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("selectedValue", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SelectedValue
        {
            get { return _selectedValue; }
            set 
            {
                if (_selectedValue != value)
                {
                    _selectedValue = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("defaultValue", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DefaultValue
        {
            get { return _defaultValue; }
            set 
            {
                if (_defaultValue != value)
                {
                    _defaultValue = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("canEdit", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool CanEdit
        {
            get { return _canEdit; }
            set 
            {
                if (_canEdit != value)
                {
                    _canEdit = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("showInSummary", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool ShowInSummary
        {
            get { return _showInSummary; }
            set 
            {
                if (_showInSummary != value)
                {
                    _showInSummary = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("placeholderField", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PlaceholderField
        {
            get { return _placeholderField; }
            set 
            {
                if (_placeholderField != value)
                {
                    _placeholderField = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("autoRefresh", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool AutoRefresh
        {
            get { return _autoRefresh; }
            set 
            {
                if (_autoRefresh != value)
                {
                    _autoRefresh = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("excludeExistingValueOnRefresh", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool ExcludeExistingValueOnRefresh
        {
            get { return _excludeExistingValueOnRefresh; }
            set 
            {
                if (_excludeExistingValueOnRefresh != value)
                {
                    _excludeExistingValueOnRefresh = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("customCss", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CustomCss
        {
            get { return _customCss; }
            set 
            {
                if (_customCss != value)
                {
                    _customCss = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("inputPlaceholder", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InputPlaceholder
        {
            get { return _inputPlaceholder; }
            set 
            {
                if (_inputPlaceholder != value)
                {
                    _inputPlaceholder = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("labelHidden", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool LabelHidden
        {
            get { return _labelHidden; }
            set 
            {
                if (_labelHidden != value)
                {
                    _labelHidden = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("columns", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ObservableCollection<ItemMetaDataField> Columns
        {
            get { return _columns; }
            set 
            {
                if (_columns != value)
                {
                    _columns = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("imageId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ImageId
        {
            get { return _imageId; }
            set 
            {
                if (_imageId != value)
                {
                    _imageId = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("altText", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AltText
        {
            get { return _altText; }
            set 
            {
                if (_altText != value)
                {
                    _altText = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("integrationInstanceId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? IntegrationInstanceId
        {
            get { return _integrationInstanceId; }
            set 
            {
                if (_integrationInstanceId != value)
                {
                    _integrationInstanceId = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("connectorExistingValueId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ConnectorExistingValueId
        {
            get { return _connectorExistingValueId; }
            set 
            {
                if (_connectorExistingValueId != value)
                {
                    _connectorExistingValueId = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("connectorExistingValueName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ConnectorExistingValueName
        {
            get { return _connectorExistingValueName; }
            set 
            {
                if (_connectorExistingValueName != value)
                {
                    _connectorExistingValueName = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("locations", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ObservableCollection<MoveFileLocation> Locations
        {
            get { return _locations; }
            set 
            {
                if (_locations != value)
                {
                    _locations = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("downloadUrl", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DownloadUrl
        {
            get { return _downloadUrl; }
            set 
            {
                if (_downloadUrl != value)
                {
                    _downloadUrl = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("helpText", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string HelpText
        {
            get { return _helpText; }
            set 
            {
                if (_helpText != value)
                {
                    _helpText = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("isHtml", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool IsHtml
        {
            get { return _isHtml; }
            set 
            {
                if (_isHtml != value)
                {
                    _isHtml = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("disabled", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool Disabled
        {
            get { return _disabled; }
            set 
            {
                if (_disabled != value)
                {
                    _disabled = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("gridRows", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ObservableCollection<ObservableCollection<ItemMetaDataField>> GridRows
        {
            get { return _gridRows; }
            set 
            {
                if (_gridRows != value)
                {
                    _gridRows = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("vue", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public VueFieldModel Vue
        {
            get { return _vue; }
            set 
            {
                if (_vue != value)
                {
                    _vue = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("hidden", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool Hidden
        {
            get { return _hidden; }
            set 
            {
                if (_hidden != value)
                {
                    _hidden = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// How this field is displayed in the grid.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("gridDisplay", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public GridDisplay GridDisplay
        {
            get { return _gridDisplay; }
            set 
            {
                if (_gridDisplay != value)
                {
                    _gridDisplay = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Position of the field in the grid.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("gridPosition", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public GridPosition GridPosition
        {
            get { return _gridPosition; }
            set 
            {
                if (_gridPosition != value)
                {
                    _gridPosition = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("fieldColumnSettings", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public FieldColumnSettings FieldColumnSettings
        {
            get { return _fieldColumnSettings; }
            set 
            {
                if (_fieldColumnSettings != value)
                {
                    _fieldColumnSettings = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <returns>A JSON representation of the object as a string.</returns>
        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }

        /// <summary>
        /// Parses the JSON string and returns an instance of <see cref="ItemMetaDataField"/>.
        /// </summary>
        public static ItemMetaDataField FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ItemMetaDataField>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
}
