namespace PriraTor.WebApps.API
{

    /// <summary>
    /// Processor that uploads the file and places the root folder in the target Content Source
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class PriraTorProcessor : StageProcessor
    {
        private global::System.Guid _targetId;
        private global::System.Nullable<global::System.Guid> _routeId;
        private string _routeName;
        private string _id;
        private string _returnType;

        [Newtonsoft.Json.JsonProperty("targetId", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Guid TargetId
        {
            get
            {
              return _targetId;
            }

            set
            {
                if (_targetId != value)
                {
                    _targetId = value;
                    RaisePropertyChanged("TargetId");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("routeId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Nullable<global::System.Guid> RouteId
        {
            get
            {
              return _routeId;
            }

            set
            {
                if (_routeId != value)
                {
                    _routeId = value;
                    RaisePropertyChanged("RouteId");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("routeName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RouteName
        {
            get
            {
              return _routeName;
            }

            set
            {
                if (_routeName != value)
                {
                    _routeName = value;
                    RaisePropertyChanged("RouteName");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Id
        {
            get
            {
              return _id;
            }

            set
            {
                if (_id != value)
                {
                    _id = value;
                    RaisePropertyChanged("Id");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("returnType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ReturnType
        {
            get
            {
              return _returnType;
            }

            set
            {
                if (_returnType != value)
                {
                    _returnType = value;
                    RaisePropertyChanged("ReturnType");
                }
            }
        }

        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static PriraTorProcessor FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<PriraTorProcessor>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
    /// <summary>
    /// Attempts to convert attachments to PDF so that all Documents are in the most compatible form of PDF
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class ConverterProcessor : StageProcessor
    {
        private string _id;
        private bool _convertEmail;
        private bool _convertWord;
        private bool _convertExcel;
        private bool _convertCsv;
        private bool _convertPowerPoint;
        private bool _convertTiff;
        private bool _convertImages;
        private bool _recursive;

        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Id
        {
            get
            {
              return _id;
            }

            set
            {
                if (_id != value)
                {
                    _id = value;
                    RaisePropertyChanged("Id");
                }
            }
        }

        /// <summary>
        /// Indicate whether to convert Email to PDF
        /// </summary>
        [Newtonsoft.Json.JsonProperty("convertEmail", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool ConvertEmail
        {
            get
            {
              return _convertEmail;
            }

            set
            {
                if (_convertEmail != value)
                {
                    _convertEmail = value;
                    RaisePropertyChanged("ConvertEmail");
                }
            }
        }

        /// <summary>
        /// Indicate whether to convert Word documents to PDF
        /// </summary>
        [Newtonsoft.Json.JsonProperty("convertWord", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool ConvertWord
        {
            get
            {
              return _convertWord;
            }

            set
            {
                if (_convertWord != value)
                {
                    _convertWord = value;
                    RaisePropertyChanged("ConvertWord");
                }
            }
        }

        /// <summary>
        /// Indicate whether to convert Excel documents to PDF
        /// </summary>
        [Newtonsoft.Json.JsonProperty("convertExcel", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool ConvertExcel
        {
            get
            {
              return _convertExcel;
            }

            set
            {
                if (_convertExcel != value)
                {
                    _convertExcel = value;
                    RaisePropertyChanged("ConvertExcel");
                }
            }
        }

        /// <summary>
        /// Indicate whether to convert CSV documents to PDF
        /// </summary>
        [Newtonsoft.Json.JsonProperty("convertCsv", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool ConvertCsv
        {
            get
            {
              return _convertCsv;
            }

            set
            {
                if (_convertCsv != value)
                {
                    _convertCsv = value;
                    RaisePropertyChanged("ConvertCsv");
                }
            }
        }

        /// <summary>
        /// Indicate whether to convert PowerPoint documents to PDF
        /// </summary>
        [Newtonsoft.Json.JsonProperty("convertPowerPoint", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool ConvertPowerPoint
        {
            get
            {
              return _convertPowerPoint;
            }

            set
            {
                if (_convertPowerPoint != value)
                {
                    _convertPowerPoint = value;
                    RaisePropertyChanged("ConvertPowerPoint");
                }
            }
        }

        /// <summary>
        /// Indicate whether to convert Tiff documents to PDF
        /// </summary>
        [Newtonsoft.Json.JsonProperty("convertTiff", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool ConvertTiff
        {
            get
            {
              return _convertTiff;
            }

            set
            {
                if (_convertTiff != value)
                {
                    _convertTiff = value;
                    RaisePropertyChanged("ConvertTiff");
                }
            }
        }

        /// <summary>
        /// Indicate whether to convert Image documents to PDF
        /// </summary>
        [Newtonsoft.Json.JsonProperty("convertImages", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool ConvertImages
        {
            get
            {
              return _convertImages;
            }

            set
            {
                if (_convertImages != value)
                {
                    _convertImages = value;
                    RaisePropertyChanged("ConvertImages");
                }
            }
        }

        /// <summary>
        /// Indicate whether to convert embedded documents to PDF
        /// </summary>
        [Newtonsoft.Json.JsonProperty("recursive", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool Recursive
        {
            get
            {
              return _recursive;
            }

            set
            {
                if (_recursive != value)
                {
                    _recursive = value;
                    RaisePropertyChanged("Recursive");
                }
            }
        }

        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static ConverterProcessor FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ConverterProcessor>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
    /// <summary>
    /// Optical Character Recognition (OCR) converts a Page Image to OCR Text and returns an XML response
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class OCRProcessor : StageProcessor
    {
        private string _id;
        private bool _processSubject;
        private bool _processAttachments;
        private bool _processGenerated;
        private int _resolution;
        private bool _removeBlank;
        private bool _rotate;
        private bool _skipText;
        private bool _deskew;
        private bool _addTextLayer;
        private decimal _blankAreaWhitePercent;
        private decimal _verticalAreaPercent;
        private decimal _horizontalAreaPercent;
        private bool _optimization;
        private bool _imageCompression;
        private int _imageQuality;
        private bool _textLayerDebugEnabled;

        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Id
        {
            get
            {
              return _id;
            }

            set
            {
                if (_id != value)
                {
                    _id = value;
                    RaisePropertyChanged("Id");
                }
            }
        }

        /// <summary>
        /// Process OCR on the Email subject
        /// </summary>
        [Newtonsoft.Json.JsonProperty("processSubject", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool ProcessSubject
        {
            get
            {
              return _processSubject;
            }

            set
            {
                if (_processSubject != value)
                {
                    _processSubject = value;
                    RaisePropertyChanged("ProcessSubject");
                }
            }
        }

        /// <summary>
        /// Process OCR on all Email attachments
        /// </summary>
        [Newtonsoft.Json.JsonProperty("processAttachments", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool ProcessAttachments
        {
            get
            {
              return _processAttachments;
            }

            set
            {
                if (_processAttachments != value)
                {
                    _processAttachments = value;
                    RaisePropertyChanged("ProcessAttachments");
                }
            }
        }

        /// <summary>
        /// Process OCR on all generated Documents
        /// </summary>
        [Newtonsoft.Json.JsonProperty("processGenerated", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool ProcessGenerated
        {
            get
            {
              return _processGenerated;
            }

            set
            {
                if (_processGenerated != value)
                {
                    _processGenerated = value;
                    RaisePropertyChanged("ProcessGenerated");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("resolution", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Resolution
        {
            get
            {
              return _resolution;
            }

            set
            {
                if (_resolution != value)
                {
                    _resolution = value;
                    RaisePropertyChanged("Resolution");
                }
            }
        }

        /// <summary>
        /// Remove blank pages from Email subject, attachments and generated images
        /// </summary>
        [Newtonsoft.Json.JsonProperty("removeBlank", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool RemoveBlank
        {
            get
            {
              return _removeBlank;
            }

            set
            {
                if (_removeBlank != value)
                {
                    _removeBlank = value;
                    RaisePropertyChanged("RemoveBlank");
                }
            }
        }

        /// <summary>
        /// Rotate pages in Email subject, attachments and generated images if required to make text more readable
        /// </summary>
        [Newtonsoft.Json.JsonProperty("rotate", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool Rotate
        {
            get
            {
              return _rotate;
            }

            set
            {
                if (_rotate != value)
                {
                    _rotate = value;
                    RaisePropertyChanged("Rotate");
                }
            }
        }

        /// <summary>
        /// Skip pages in Email subject, attachments and generated images if page already includes Text Layer
        /// </summary>
        [Newtonsoft.Json.JsonProperty("skipText", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool SkipText
        {
            get
            {
              return _skipText;
            }

            set
            {
                if (_skipText != value)
                {
                    _skipText = value;
                    RaisePropertyChanged("SkipText");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("deskew", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool Deskew
        {
            get
            {
              return _deskew;
            }

            set
            {
                if (_deskew != value)
                {
                    _deskew = value;
                    RaisePropertyChanged("Deskew");
                }
            }
        }

        /// <summary>
        /// Add text layer for html content and other documents when no text layer is available.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("addTextLayer", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool AddTextLayer
        {
            get
            {
              return _addTextLayer;
            }

            set
            {
                if (_addTextLayer != value)
                {
                    _addTextLayer = value;
                    RaisePropertyChanged("AddTextLayer");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("blankAreaWhitePercent", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public decimal BlankAreaWhitePercent
        {
            get
            {
              return _blankAreaWhitePercent;
            }

            set
            {
                if (_blankAreaWhitePercent != value)
                {
                    _blankAreaWhitePercent = value;
                    RaisePropertyChanged("BlankAreaWhitePercent");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("verticalAreaPercent", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public decimal VerticalAreaPercent
        {
            get
            {
              return _verticalAreaPercent;
            }

            set
            {
                if (_verticalAreaPercent != value)
                {
                    _verticalAreaPercent = value;
                    RaisePropertyChanged("VerticalAreaPercent");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("horizontalAreaPercent", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public decimal HorizontalAreaPercent
        {
            get
            {
              return _horizontalAreaPercent;
            }

            set
            {
                if (_horizontalAreaPercent != value)
                {
                    _horizontalAreaPercent = value;
                    RaisePropertyChanged("HorizontalAreaPercent");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("optimization", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool Optimization
        {
            get
            {
              return _optimization;
            }

            set
            {
                if (_optimization != value)
                {
                    _optimization = value;
                    RaisePropertyChanged("Optimization");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("imageCompression", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool ImageCompression
        {
            get
            {
              return _imageCompression;
            }

            set
            {
                if (_imageCompression != value)
                {
                    _imageCompression = value;
                    RaisePropertyChanged("ImageCompression");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("imageQuality", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int ImageQuality
        {
            get
            {
              return _imageQuality;
            }

            set
            {
                if (_imageQuality != value)
                {
                    _imageQuality = value;
                    RaisePropertyChanged("ImageQuality");
                }
            }
        }

        /// <summary>
        /// Use Yellow and Blue characters in the Text Layer to annotate the word direction and aid debugging this feature
        /// </summary>
        [Newtonsoft.Json.JsonProperty("textLayerDebugEnabled", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool TextLayerDebugEnabled
        {
            get
            {
              return _textLayerDebugEnabled;
            }

            set
            {
                if (_textLayerDebugEnabled != value)
                {
                    _textLayerDebugEnabled = value;
                    RaisePropertyChanged("TextLayerDebugEnabled");
                }
            }
        }

        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static OCRProcessor FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<OCRProcessor>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
    /// <summary>
    /// Updates the document metadata
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class UpdataMetadataProcessor : StageProcessor
    {
        private string _id;
        private bool _clearExistingMetadata;
        private bool _copyAttributes;
        private System.Collections.ObjectModel.ObservableCollection<MappingValueModel> _mappingValues;

        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Id
        {
            get
            {
              return _id;
            }

            set
            {
                if (_id != value)
                {
                    _id = value;
                    RaisePropertyChanged("Id");
                }
            }
        }

        /// <summary>
        /// Clear existing metadata
        /// </summary>
        [Newtonsoft.Json.JsonProperty("clearExistingMetadata", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool ClearExistingMetadata
        {
            get
            {
              return _clearExistingMetadata;
            }

            set
            {
                if (_clearExistingMetadata != value)
                {
                    _clearExistingMetadata = value;
                    RaisePropertyChanged("ClearExistingMetadata");
                }
            }
        }

        /// <summary>
        /// Copy metadata to attachment
        /// </summary>
        [Newtonsoft.Json.JsonProperty("copyAttributes", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool CopyAttributes
        {
            get
            {
              return _copyAttributes;
            }

            set
            {
                if (_copyAttributes != value)
                {
                    _copyAttributes = value;
                    RaisePropertyChanged("CopyAttributes");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("mappingValues", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.ObjectModel.ObservableCollection<MappingValueModel> MappingValues
        {
            get
            {
              return _mappingValues;
            }

            set
            {
                if (_mappingValues != value)
                {
                    _mappingValues = value;
                    RaisePropertyChanged("MappingValues");
                }
            }
        }

        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static UpdataMetadataProcessor FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<UpdataMetadataProcessor>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class ModifyPdfDocumentProcessor : StageProcessor
    {
        private string _id;
        private string _documentTitle;
        private string _documentAuthor;
        private string _documentSubject;
        private string _documentKeywords;

        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Id
        {
            get
            {
              return _id;
            }

            set
            {
                if (_id != value)
                {
                    _id = value;
                    RaisePropertyChanged("Id");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("documentTitle", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DocumentTitle
        {
            get
            {
              return _documentTitle;
            }

            set
            {
                if (_documentTitle != value)
                {
                    _documentTitle = value;
                    RaisePropertyChanged("DocumentTitle");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("documentAuthor", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DocumentAuthor
        {
            get
            {
              return _documentAuthor;
            }

            set
            {
                if (_documentAuthor != value)
                {
                    _documentAuthor = value;
                    RaisePropertyChanged("DocumentAuthor");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("documentSubject", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DocumentSubject
        {
            get
            {
              return _documentSubject;
            }

            set
            {
                if (_documentSubject != value)
                {
                    _documentSubject = value;
                    RaisePropertyChanged("DocumentSubject");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("documentKeywords", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DocumentKeywords
        {
            get
            {
              return _documentKeywords;
            }

            set
            {
                if (_documentKeywords != value)
                {
                    _documentKeywords = value;
                    RaisePropertyChanged("DocumentKeywords");
                }
            }
        }

        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static ModifyPdfDocumentProcessor FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ModifyPdfDocumentProcessor>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
    /// <summary>
    /// Validate and update PDF documents to be PDF/A-2B Compliant when generated PDF documents or attachments upon ingestion
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class PdfComplianceProcessor : StageProcessor
    {
        private string _id;
        private bool _processSubject;
        private bool _processAttachments;
        private bool _processGenerated;

        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Id
        {
            get
            {
              return _id;
            }

            set
            {
                if (_id != value)
                {
                    _id = value;
                    RaisePropertyChanged("Id");
                }
            }
        }

        /// <summary>
        /// Update PDF Email subject to be PDF/A-2B Compliant
        /// </summary>
        [Newtonsoft.Json.JsonProperty("processSubject", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool ProcessSubject
        {
            get
            {
              return _processSubject;
            }

            set
            {
                if (_processSubject != value)
                {
                    _processSubject = value;
                    RaisePropertyChanged("ProcessSubject");
                }
            }
        }

        /// <summary>
        /// Update PDF Attachments to be PDF/A-2B Compliant
        /// </summary>
        [Newtonsoft.Json.JsonProperty("processAttachments", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool ProcessAttachments
        {
            get
            {
              return _processAttachments;
            }

            set
            {
                if (_processAttachments != value)
                {
                    _processAttachments = value;
                    RaisePropertyChanged("ProcessAttachments");
                }
            }
        }

        /// <summary>
        /// Update generated PDF Documents to be PDF/A-2B Compliant
        /// </summary>
        [Newtonsoft.Json.JsonProperty("processGenerated", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool ProcessGenerated
        {
            get
            {
              return _processGenerated;
            }

            set
            {
                if (_processGenerated != value)
                {
                    _processGenerated = value;
                    RaisePropertyChanged("ProcessGenerated");
                }
            }
        }

        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static PdfComplianceProcessor FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<PdfComplianceProcessor>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class AzureFormsRecognizerProcessor : StageProcessor
    {
        private string _id;
        private global::System.Guid _externalConnectionId;
        private string _modelId;
        private PageRangeOptions _selectedPageRange;
        private System.Collections.ObjectModel.ObservableCollection<string> _selectedPages;
        private bool _keyValuePairsFeatureEnabled;
        private string _textLayerMode;
        private bool _textLayerDebugEnabled;

        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Id
        {
            get
            {
              return _id;
            }

            set
            {
                if (_id != value)
                {
                    _id = value;
                    RaisePropertyChanged("Id");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("externalConnectionId", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Guid ExternalConnectionId
        {
            get
            {
              return _externalConnectionId;
            }

            set
            {
                if (_externalConnectionId != value)
                {
                    _externalConnectionId = value;
                    RaisePropertyChanged("ExternalConnectionId");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("modelId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ModelId
        {
            get
            {
              return _modelId;
            }

            set
            {
                if (_modelId != value)
                {
                    _modelId = value;
                    RaisePropertyChanged("ModelId");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("selectedPageRange", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public PageRangeOptions SelectedPageRange
        {
            get
            {
              return _selectedPageRange;
            }

            set
            {
                if (_selectedPageRange != value)
                {
                    _selectedPageRange = value;
                    RaisePropertyChanged("SelectedPageRange");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("selectedPages", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.ObjectModel.ObservableCollection<string> SelectedPages
        {
            get
            {
              return _selectedPages;
            }

            set
            {
                if (_selectedPages != value)
                {
                    _selectedPages = value;
                    RaisePropertyChanged("SelectedPages");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("keyValuePairsFeatureEnabled", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool KeyValuePairsFeatureEnabled
        {
            get
            {
              return _keyValuePairsFeatureEnabled;
            }

            set
            {
                if (_keyValuePairsFeatureEnabled != value)
                {
                    _keyValuePairsFeatureEnabled = value;
                    RaisePropertyChanged("KeyValuePairsFeatureEnabled");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("textLayerMode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TextLayerMode
        {
            get
            {
              return _textLayerMode;
            }

            set
            {
                if (_textLayerMode != value)
                {
                    _textLayerMode = value;
                    RaisePropertyChanged("TextLayerMode");
                }
            }
        }

        /// <summary>
        /// Use Yellow and Blue characters in the Text Layer to annotate the word direction and aid debugging this feature
        /// </summary>
        [Newtonsoft.Json.JsonProperty("textLayerDebugEnabled", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool TextLayerDebugEnabled
        {
            get
            {
              return _textLayerDebugEnabled;
            }

            set
            {
                if (_textLayerDebugEnabled != value)
                {
                    _textLayerDebugEnabled = value;
                    RaisePropertyChanged("TextLayerDebugEnabled");
                }
            }
        }

        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static AzureFormsRecognizerProcessor FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<AzureFormsRecognizerProcessor>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }

}
