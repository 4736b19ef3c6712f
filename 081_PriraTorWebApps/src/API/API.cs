namespace PriraTor.WebApps.API
{
    #pragma warning disable 8618

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class Import : System.ComponentModel.INotifyPropertyChanged
    {
        private string _path;
        
        [Newtonsoft.Json.JsonProperty("path", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public string Path
        {
            get 
            { 
                return _path; 
            }
            set 
            { 
                if (_path != value)
                {
                    _path = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        private string _metadataXPath;
        
        [Newtonsoft.Json.JsonProperty("metadataXPath", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public string MetadataXPath
        {
            get 
            { 
                return _metadataXPath; 
            }
            set 
            { 
                if (_metadataXPath != value)
                {
                    _metadataXPath = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        private bool _requireImportMetadata;
        
        [Newtonsoft.Json.JsonProperty("requireImportMetadata", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public bool RequireImportMetadata
        {
            get 
            { 
                return _requireImportMetadata; 
            }
            set 
            { 
                if (_requireImportMetadata != value)
                {
                    _requireImportMetadata = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        private System.Collections.ObjectModel.ObservableCollection<string> _scanProfileId;
        
        [Newtonsoft.Json.JsonProperty("scanProfileId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public System.Collections.ObjectModel.ObservableCollection<string> ScanProfileId
        {
            get 
            { 
                return _scanProfileId; 
            }
            set 
            { 
                if (_scanProfileId != value)
                {
                    _scanProfileId = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        private bool _allowUploads;
        
        [Newtonsoft.Json.JsonProperty("allowUploads", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public bool AllowUploads
        {
            get 
            { 
                return _allowUploads; 
            }
            set 
            { 
                if (_allowUploads != value)
                {
                    _allowUploads = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        private System.Collections.ObjectModel.ObservableCollection<string> _fileTypeWhitelist;
        
        [Newtonsoft.Json.JsonProperty("fileTypeWhitelist", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public System.Collections.ObjectModel.ObservableCollection<string> FileTypeWhitelist
        {
            get 
            { 
                return _fileTypeWhitelist; 
            }
            set 
            { 
                if (_fileTypeWhitelist != value)
                {
                    _fileTypeWhitelist = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        private System.Collections.ObjectModel.ObservableCollection<Permission> _uploadUsers;
        
        [Newtonsoft.Json.JsonProperty("uploadUsers", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public System.Collections.ObjectModel.ObservableCollection<Permission> UploadUsers
        {
            get 
            { 
                return _uploadUsers; 
            }
            set 
            { 
                if (_uploadUsers != value)
                {
                    _uploadUsers = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        private Capture _capture;
        
        [Newtonsoft.Json.JsonProperty("capture", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public Capture Capture
        {
            get 
            { 
                return _capture; 
            }
            set 
            { 
                if (_capture != value)
                {
                    _capture = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static Import FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<Import>(data, new Newtonsoft.Json.JsonSerializerSettings());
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
    public class Capture : System.ComponentModel.INotifyPropertyChanged
    {
        private System.Collections.ObjectModel.ObservableCollection<string> _fields;
        
        [Newtonsoft.Json.JsonProperty("fields", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public System.Collections.ObjectModel.ObservableCollection<string> Fields
        {
            get 
            { 
                return _fields; 
            }
            set 
            { 
                if (_fields != value)
                {
                    _fields = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static Capture FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<Capture>(data, new Newtonsoft.Json.JsonSerializerSettings());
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
    public class Display2 : System.ComponentModel.INotifyPropertyChanged
    {
        private GeneralDisplay _general;
        
        [Newtonsoft.Json.JsonProperty("general", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public GeneralDisplay General
        {
            get 
            { 
                return _general; 
            }
            set 
            { 
                if (_general != value)
                {
                    _general = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        private ListDisplay _list;
        
        [Newtonsoft.Json.JsonProperty("list", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public ListDisplay List
        {
            get 
            { 
                return _list; 
            }
            set 
            { 
                if (_list != value)
                {
                    _list = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        private DetailDisplay _detail;
        
        [Newtonsoft.Json.JsonProperty("detail", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public DetailDisplay Detail
        {
            get 
            { 
                return _detail; 
            }
            set 
            { 
                if (_detail != value)
                {
                    _detail = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static Display2 FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<Display2>(data, new Newtonsoft.Json.JsonSerializerSettings());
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
    public class GeneralDisplay : System.ComponentModel.INotifyPropertyChanged
    {
        private bool _showBadges;
        
        [Newtonsoft.Json.JsonProperty("showBadges", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public bool ShowBadges
        {
            get 
            { 
                return _showBadges; 
            }
            set 
            { 
                if (_showBadges != value)
                {
                    _showBadges = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        private string _pdfViewerZoom;
        
        [Newtonsoft.Json.JsonProperty("pdfViewerZoom", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public string PdfViewerZoom
        {
            get 
            { 
                return _pdfViewerZoom; 
            }
            set 
            { 
                if (_pdfViewerZoom != value)
                {
                    _pdfViewerZoom = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        private bool _editPdfEnabled;
        
        [Newtonsoft.Json.JsonProperty("editPdfEnabled", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public bool EditPdfEnabled
        {
            get 
            { 
                return _editPdfEnabled; 
            }
            set 
            { 
                if (_editPdfEnabled != value)
                {
                    _editPdfEnabled = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        private bool _uploadAttachmentEnabled;
        
        [Newtonsoft.Json.JsonProperty("uploadAttachmentEnabled", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public bool UploadAttachmentEnabled
        {
            get 
            { 
                return _uploadAttachmentEnabled; 
            }
            set 
            { 
                if (_uploadAttachmentEnabled != value)
                {
                    _uploadAttachmentEnabled = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        private System.Collections.ObjectModel.ObservableCollection<string> _uploadAttachmentFileTypeWhitelist;
        
        [Newtonsoft.Json.JsonProperty("uploadAttachmentFileTypeWhitelist", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public System.Collections.ObjectModel.ObservableCollection<string> UploadAttachmentFileTypeWhitelist
        {
            get 
            { 
                return _uploadAttachmentFileTypeWhitelist; 
            }
            set 
            { 
                if (_uploadAttachmentFileTypeWhitelist != value)
                {
                    _uploadAttachmentFileTypeWhitelist = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        private bool _splitEnabled;
        
        [Newtonsoft.Json.JsonProperty("splitEnabled", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public bool SplitEnabled
        {
            get 
            { 
                return _splitEnabled; 
            }
            set 
            { 
                if (_splitEnabled != value)
                {
                    _splitEnabled = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        private bool _copyMetadataDefault;
        
        [Newtonsoft.Json.JsonProperty("copyMetadataDefault", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public bool CopyMetadataDefault
        {
            get 
            { 
                return _copyMetadataDefault; 
            }
            set 
            { 
                if (_copyMetadataDefault != value)
                {
                    _copyMetadataDefault = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        private bool _copyMetadataUserAccess;
        
        [Newtonsoft.Json.JsonProperty("copyMetadataUserAccess", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public bool CopyMetadataUserAccess
        {
            get 
            { 
                return _copyMetadataUserAccess; 
            }
            set 
            { 
                if (_copyMetadataUserAccess != value)
                {
                    _copyMetadataUserAccess = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        private bool _deleteDocumentPageEnabled;
        
        [Newtonsoft.Json.JsonProperty("deleteDocumentPageEnabled", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public bool DeleteDocumentPageEnabled
        {
            get 
            { 
                return _deleteDocumentPageEnabled; 
            }
            set 
            { 
                if (_deleteDocumentPageEnabled != value)
                {
                    _deleteDocumentPageEnabled = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        private bool _rotateDocumentPageEnabled;
        
        [Newtonsoft.Json.JsonProperty("rotateDocumentPageEnabled", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public bool RotateDocumentPageEnabled
        {
            get 
            { 
                return _rotateDocumentPageEnabled; 
            }
            set 
            { 
                if (_rotateDocumentPageEnabled != value)
                {
                    _rotateDocumentPageEnabled = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        private bool _downloadDocumentEnabled;
        
        [Newtonsoft.Json.JsonProperty("downloadDocumentEnabled", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public bool DownloadDocumentEnabled
        {
            get 
            { 
                return _downloadDocumentEnabled; 
            }
            set 
            { 
                if (_downloadDocumentEnabled != value)
                {
                    _downloadDocumentEnabled = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        private bool _movePageEnabled;
        
        [Newtonsoft.Json.JsonProperty("movePageEnabled", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public bool MovePageEnabled
        {
            get 
            { 
                return _movePageEnabled; 
            }
            set 
            { 
                if (_movePageEnabled != value)
                {
                    _movePageEnabled = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        private bool _showFieldsHeader;
        
        [Newtonsoft.Json.JsonProperty("showFieldsHeader", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public bool ShowFieldsHeader
        {
            get 
            { 
                return _showFieldsHeader; 
            }
            set 
            { 
                if (_showFieldsHeader != value)
                {
                    _showFieldsHeader = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        private string _pdfSidebar;
        
        [Newtonsoft.Json.JsonProperty("pdfSidebar", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public string PdfSidebar
        {
            get 
            { 
                return _pdfSidebar; 
            }
            set 
            { 
                if (_pdfSidebar != value)
                {
                    _pdfSidebar = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        private bool _useFullScreenWidth;
        
        [Newtonsoft.Json.JsonProperty("useFullScreenWidth", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public bool UseFullScreenWidth
        {
            get 
            { 
                return _useFullScreenWidth; 
            }
            set 
            { 
                if (_useFullScreenWidth != value)
                {
                    _useFullScreenWidth = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        private bool _useFullWidthGrids;
        
        [Newtonsoft.Json.JsonProperty("useFullWidthGrids", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public bool UseFullWidthGrids
        {
            get 
            { 
                return _useFullWidthGrids; 
            }
            set 
            { 
                if (_useFullWidthGrids != value)
                {
                    _useFullWidthGrids = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        private string _fieldsColWidth;
        
        [Newtonsoft.Json.JsonProperty("fieldsColWidth", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public string FieldsColWidth
        {
            get 
            { 
                return _fieldsColWidth; 
            }
            set 
            { 
                if (_fieldsColWidth != value)
                {
                    _fieldsColWidth = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        private string _gridFieldsHeight;
        
        [Newtonsoft.Json.JsonProperty("gridFieldsHeight", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public string GridFieldsHeight
        {
            get 
            { 
                return _gridFieldsHeight; 
            }
            set 
            { 
                if (_gridFieldsHeight != value)
                {
                    _gridFieldsHeight = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        private string _confidenceBadgeDisplayLevel;
        
        [Newtonsoft.Json.JsonProperty("confidenceBadgeDisplayLevel", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public string ConfidenceBadgeDisplayLevel
        {
            get 
            { 
                return _confidenceBadgeDisplayLevel; 
            }
            set 
            { 
                if (_confidenceBadgeDisplayLevel != value)
                {
                    _confidenceBadgeDisplayLevel = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static GeneralDisplay FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<GeneralDisplay>(data, new Newtonsoft.Json.JsonSerializerSettings());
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
    public class ListDisplay : System.ComponentModel.INotifyPropertyChanged
    {
        private string _defaultView;
        
        [Newtonsoft.Json.JsonProperty("defaultView", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public string DefaultView
        {
            get 
            { 
                return _defaultView; 
            }
            set 
            { 
                if (_defaultView != value)
                {
                    _defaultView = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        private int _defaultListCount;
        
        [Newtonsoft.Json.JsonProperty("defaultListCount", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public int DefaultListCount
        {
            get 
            { 
                return _defaultListCount; 
            }
            set 
            { 
                if (_defaultListCount != value)
                {
                    _defaultListCount = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        private bool _showExport;
        
        [Newtonsoft.Json.JsonProperty("showExport", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public bool ShowExport
        {
            get 
            { 
                return _showExport; 
            }
            set 
            { 
                if (_showExport != value)
                {
                    _showExport = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        private ListNoteConfigurationModel _listNoteDisplay;
        
        [Newtonsoft.Json.JsonProperty("listNoteDisplay", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public ListNoteConfigurationModel ListNoteDisplay
        {
            get 
            { 
                return _listNoteDisplay; 
            }
            set 
            { 
                if (_listNoteDisplay != value)
                {
                    _listNoteDisplay = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        private AutoRefreshOptions _autoRefresh;
        
        [Newtonsoft.Json.JsonProperty("autoRefresh", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public AutoRefreshOptions AutoRefresh
        {
            get 
            { 
                return _autoRefresh; 
            }
            set 
            { 
                if (_autoRefresh != value)
                {
                    _autoRefresh = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        private DetailDisplayOptions _detail;
        
        [Newtonsoft.Json.JsonProperty("detail", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public DetailDisplayOptions Detail
        {
            get 
            { 
                return _detail; 
            }
            set 
            { 
                if (_detail != value)
                {
                    _detail = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        private ContentDisplayOptions _content;
        
        [Newtonsoft.Json.JsonProperty("content", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public ContentDisplayOptions Content
        {
            get 
            { 
                return _content; 
            }
            set 
            { 
                if (_content != value)
                {
                    _content = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static ListDisplay FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ListDisplay>(data, new Newtonsoft.Json.JsonSerializerSettings());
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
    public class AutoRefreshOptions : System.ComponentModel.INotifyPropertyChanged
    {
        private bool _enabled;
        
        [Newtonsoft.Json.JsonProperty("enabled", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public bool Enabled
        {
            get 
            { 
                return _enabled; 
            }
            set 
            { 
                if (_enabled != value)
                {
                    _enabled = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        private int _timeout;
        
        [Newtonsoft.Json.JsonProperty("timeout", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public int Timeout
        {
            get 
            { 
                return _timeout; 
            }
            set 
            { 
                if (_timeout != value)
                {
                    _timeout = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static AutoRefreshOptions FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<AutoRefreshOptions>(data, new Newtonsoft.Json.JsonSerializerSettings());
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
    public class DetailDisplayOptions : System.ComponentModel.INotifyPropertyChanged
    {
        private bool _enabled;
        
        [Newtonsoft.Json.JsonProperty("enabled", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public bool Enabled
        {
            get 
            { 
                return _enabled; 
            }
            set 
            { 
                if (_enabled != value)
                {
                    _enabled = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        private bool _enableCustomColumns;
        
        [Newtonsoft.Json.JsonProperty("enableCustomColumns", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public bool EnableCustomColumns
        {
            get 
            { 
                return _enableCustomColumns; 
            }
            set 
            { 
                if (_enableCustomColumns != value)
                {
                    _enableCustomColumns = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        private bool _enableMerge;
        
        [Newtonsoft.Json.JsonProperty("enableMerge", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public bool EnableMerge
        {
            get 
            { 
                return _enableMerge; 
            }
            set 
            { 
                if (_enableMerge != value)
                {
                    _enableMerge = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        private bool _showThumbnails;
        
        [Newtonsoft.Json.JsonProperty("showThumbnails", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public bool ShowThumbnails
        {
            get 
            { 
                return _showThumbnails; 
            }
            set 
            { 
                if (_showThumbnails != value)
                {
                    _showThumbnails = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        private System.Collections.ObjectModel.ObservableCollection<CustomColumn> _customColumns;
        
        [Newtonsoft.Json.JsonProperty("customColumns", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public System.Collections.ObjectModel.ObservableCollection<CustomColumn> CustomColumns
        {
            get 
            { 
                return _customColumns; 
            }
            set 
            { 
                if (_customColumns != value)
                {
                    _customColumns = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        private BulkActions _bulkActions;
        
        [Newtonsoft.Json.JsonProperty("bulkActions", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public BulkActions BulkActions
        {
            get 
            { 
                return _bulkActions; 
            }
            set 
            { 
                if (_bulkActions != value)
                {
                    _bulkActions = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static DetailDisplayOptions FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<DetailDisplayOptions>(data, new Newtonsoft.Json.JsonSerializerSettings());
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
