namespace PriraTor.WebApps.API
{
    using System = global::System;
    using NodaTime;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class MapMetadataModel : System.ComponentModel.INotifyPropertyChanged
    {
        private string _fieldId;
        private System.Collections.ObjectModel.ObservableCollection<string> _sourceMetadata;
        private string _mappingDefault;
        private System.Collections.ObjectModel.ObservableCollection<MetadataMapBaseModel> _transformations;
    
        [Newtonsoft.Json.JsonProperty("fieldId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FieldId
        {
            get { return _fieldId; }
            set
            {
                if (_fieldId != value)
                {
                    _fieldId = value;
                    RaisePropertyChanged();
                }
            }
        }
    
        [Newtonsoft.Json.JsonProperty("sourceMetadata", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.ObjectModel.ObservableCollection<string> SourceMetadata
        {
            get { return _sourceMetadata; }
            set 
            {
                if (_sourceMetadata != value)
                {
                    _sourceMetadata = value;
                    RaisePropertyChanged();
                }
            }
        }
    
        [Newtonsoft.Json.JsonProperty("mappingDefault", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MappingDefault
        {
            get { return _mappingDefault; }
            set
            {
                if (_mappingDefault != value)
                {
                    _mappingDefault = value;
                    RaisePropertyChanged();
                }
            }
        }
    
        [Newtonsoft.Json.JsonProperty("transformations", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.ObjectModel.ObservableCollection<MetadataMapBaseModel> Transformations
        {
            get { return _transformations; }
            set 
            {
                if (_transformations != value)
                {
                    _transformations = value;
                    RaisePropertyChanged();
                }
            }
        }
    
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
    
        public static MapMetadataModel FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<MapMetadataModel>(data);
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged; 
    
        protected virtual void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
    
    [Newtonsoft.Json.JsonConverter(typeof(JsonInheritanceConverter), "discriminator")]
    [JsonInheritance("RemoveAlpha", typeof(MetadataRemoveAlphaModel))]
    [JsonInheritance("RemoveAlphaNumeric", typeof(MetadataRemoveAlphaNumericModel))]
    [JsonInheritance("RemoveLineBreaks", typeof(MetadataRemoveLineBreaksModel))]
    [JsonInheritance("RemoveNumeric", typeof(MetadataRemoveNumericModel))]
    [JsonInheritance("RemovePeriod", typeof(MetadataRemovePeriodModel))]
    [JsonInheritance("RemovePunctuationIgnorePeriod", typeof(MetadataRemovePunctuationIgnorePeriodModel))]
    [JsonInheritance("RemovePunctuation", typeof(MetadataRemovePunctuationModel))]
    [JsonInheritance("RemoveSpaces", typeof(MetadataRemoveSpacesModel))]
    [JsonInheritance("RemoveSymbols", typeof(MetadataRemoveSymbolsModel))]
    [JsonInheritance("ReplaceRegex", typeof(MetadataReplaceRegexModel))]
    [JsonInheritance("ReplaceString", typeof(MetadataReplaceStringModel))]
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public abstract class MetadataMapBaseModel : System.ComponentModel.INotifyPropertyChanged
    {
        private bool _enabled;
    
        [Newtonsoft.Json.JsonProperty("enabled", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    RaisePropertyChanged();
                }
            }
        }
    
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
    
        public static MetadataMapBaseModel FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<MetadataMapBaseModel>(data);
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged; 
    
        protected virtual void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class GridMapMetadataModel : System.ComponentModel.INotifyPropertyChanged
    {
        private string _fieldId;
        private string _sourceId;
        private System.Collections.ObjectModel.ObservableCollection<MapMetadataModel> _columnMappings;
    
        [Newtonsoft.Json.JsonProperty("fieldId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FieldId
        {
            get { return _fieldId; }
            set
            {
                if (_fieldId != value)
                {
                    _fieldId = value;
                    RaisePropertyChanged();
                }
            }
        }
    
        [Newtonsoft.Json.JsonProperty("sourceId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SourceId
        {
            get { return _sourceId; }
            set
            {
                if (_sourceId != value)
                {
                    _sourceId = value;
                    RaisePropertyChanged();
                }
            }
        }
    
        [Newtonsoft.Json.JsonProperty("columnMappings", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.ObjectModel.ObservableCollection<MapMetadataModel> ColumnMappings
        {
            get { return _columnMappings; }
            set 
            {
                if (_columnMappings != value)
                {
                    _columnMappings = value;
                    RaisePropertyChanged();
                }
            }
        }
    
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
    
        public static GridMapMetadataModel FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<GridMapMetadataModel>(data);
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged; 
    
        protected virtual void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class SplitProcessorConfigModel : System.ComponentModel.INotifyPropertyChanged
    {
        private SplitModeModel _splitMode;
        private int _pagesPerDocument;
        private string _barcodeType;
        private string _barcodeQuality;
        private string _barcodeStartsWith;
        private double _whitePercentage;
        private double _searchPercentage;
    
        [Newtonsoft.Json.JsonProperty("splitMode", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public SplitModeModel SplitMode
        {
            get { return _splitMode; }
            set
            {
                if (_splitMode != value)
                {
                    _splitMode = value;
                    RaisePropertyChanged();
                }
            }
        }
    
        [Newtonsoft.Json.JsonProperty("pagesPerDocument", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int PagesPerDocument
        {
            get { return _pagesPerDocument; }
            set
            {
                if (_pagesPerDocument != value)
                {
                    _pagesPerDocument = value;
                    RaisePropertyChanged();
                }
            }
        }
    
        [Newtonsoft.Json.JsonProperty("barcodeType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string BarcodeType
        {
            get { return _barcodeType; }
            set
            {
                if (_barcodeType != value)
                {
                    _barcodeType = value;
                    RaisePropertyChanged();
                }
            }
        }
    
        [Newtonsoft.Json.JsonProperty("barcodeQuality", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string BarcodeQuality
        {
            get { return _barcodeQuality; }
            set
            {
                if (_barcodeQuality != value)
                {
                    _barcodeQuality = value;
                    RaisePropertyChanged();
                }
            }
        }
    
        [Newtonsoft.Json.JsonProperty("barcodeStartsWith", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string BarcodeStartsWith
        {
            get { return _barcodeStartsWith; }
            set
            {
                if (_barcodeStartsWith != value)
                {
                    _barcodeStartsWith = value;
                    RaisePropertyChanged();
                }
            }
        }
    
        [Newtonsoft.Json.JsonProperty("whitePercentage", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double WhitePercentage
        {
            get { return _whitePercentage; }
            set
            {
                if (_whitePercentage != value)
                {
                    _whitePercentage = value;
                    RaisePropertyChanged();
                }
            }
        }
    
        [Newtonsoft.Json.JsonProperty("searchPercentage", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double SearchPercentage
        {
            get { return _searchPercentage; }
            set
            {
                if (_searchPercentage != value)
                {
                    _searchPercentage = value;
                    RaisePropertyChanged();
                }
            }
        }
    
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
    
        public static SplitProcessorConfigModel FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<SplitProcessorConfigModel>(data);
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged; 
    
        protected virtual void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
