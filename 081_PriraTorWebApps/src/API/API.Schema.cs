namespace PriraTor.WebApps.API
{
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class HtmlField : PriraTor.WebApps.API.Field
    {
        private PriraTor.WebApps.API.HtmlFieldRenderType _display = PriraTor.WebApps.API.HtmlFieldRenderType.Text;
        private string _content;
        private PriraTor.WebApps.API.HtmlContentTypeModel _contentType;
        private System.Guid? _htmlTemplateId;
    
        [Newtonsoft.Json.JsonPropertyAttribute("display", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public PriraTor.WebApps.API.HtmlFieldRenderType Display
        { 
            get
            {
                return _display;
            }
            set 
            {
                if (_display != value)
                {
                    _display = value;
                    RaisePropertyChanged("Display");
                }
            }
        }
    
        [Newtonsoft.Json.JsonPropertyAttribute("content", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Content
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
                    RaisePropertyChanged("Content");
                }
            }
        }
    
        [Newtonsoft.Json.JsonPropertyAttribute("contentType", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public PriraTor.WebApps.API.HtmlContentTypeModel ContentType
        { 
            get
            {
                return _contentType;
            }
            set 
            {
                if (_contentType != value)
                {
                    _contentType = value;
                    RaisePropertyChanged("ContentType");
                }
            }
        }
    
        [Newtonsoft.Json.JsonPropertyAttribute("htmlTemplateId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? HtmlTemplateId
        { 
            get
            {
                return _htmlTemplateId;
            }
            set 
            {
                if (_htmlTemplateId != value)
                {
                    _htmlTemplateId = value;
                    RaisePropertyChanged("HtmlTemplateId");
                }
            }
        }
    
        public string ToJson() {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
    
        public static HtmlField FromJson(string data) {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<HtmlField>(data);
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class IDCounterField : PriraTor.WebApps.API.Field
    {
        private string _idCounterName;
        private string _value;
    
        [Newtonsoft.Json.JsonPropertyAttribute("idCounterName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string IdCounterName
        { 
            get
            {
                return _idCounterName;
            }
            set 
            {
                if (_idCounterName != value)
                {
                    _idCounterName = value;
                    RaisePropertyChanged("IdCounterName");
                }
            }
        }
    
        [Newtonsoft.Json.JsonPropertyAttribute("value", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Value
        { 
            get
            {
                return _value;
            }
            set 
            {
                if (_value != value)
                {
                    _value = value;
                    RaisePropertyChanged("Value");
                }
            }
        }
    
        public string ToJson() {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
    
        public static IDCounterField FromJson(string data) {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<IDCounterField>(data);
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class ImageField : PriraTor.WebApps.API.Field
    {
        private PriraTor.WebApps.API.UriData _data;
        private string _altText;
    
        [Newtonsoft.Json.JsonPropertyAttribute("data", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public PriraTor.WebApps.API.UriData Data
        { 
            get
            {
                return _data;
            }
            set 
            {
                if (_data != value)
                {
                    _data = value;
                    RaisePropertyChanged("Data");
                }
            }
        }
    
        [Newtonsoft.Json.JsonPropertyAttribute("altText", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AltText
        { 
            get
            {
                return _altText;
            }
            set 
            {
                if (_altText != value)
                {
                    _altText = value;
                    RaisePropertyChanged("AltText");
                }
            }
        }
    
        public string ToJson() {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
    
        public static ImageField FromJson(string data) {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ImageField>(data);
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class IntegrationBrowseField : PriraTor.WebApps.API.Field
    {
        private string _integrationId;
        private PriraTor.WebApps.API.IntegrationBrowseConfiguration _integration;
    
        [Newtonsoft.Json.JsonPropertyAttribute("integrationId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string IntegrationId
        { 
            get
            {
                return _integrationId;
            }
            set 
            {
                if (_integrationId != value)
                {
                    _integrationId = value;
                    RaisePropertyChanged("IntegrationId");
                }
            }
        }
    
        [Newtonsoft.Json.JsonPropertyAttribute("integration", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public PriraTor.WebApps.API.IntegrationBrowseConfiguration Integration
        { 
            get
            {
                return _integration;
            }
            set 
            {
                if (_integration != value)
                {
                    _integration = value;
                    RaisePropertyChanged("Integration");
                }
            }
        }
    
        public string ToJson() {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
    
        public static IntegrationBrowseField FromJson(string data) {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<IntegrationBrowseField>(data);
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class IntegrationFindField : PriraTor.WebApps.API.Field
    {
        private System.Guid? _integrationId;
        private string _defaultView = "browse";
        private PriraTor.WebApps.API.IntegrationBrowseConfiguration _browse;
        private PriraTor.WebApps.API.IntegrationSearchConfiguration _search;
        private PriraTor.WebApps.API.IntegrationFindValueConfiguration _value;
        private string _defaultValue;
        private string _defaultDisplayValue;
        private string _modalSize;
    
        [Newtonsoft.Json.JsonPropertyAttribute("integrationId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? IntegrationId
        { 
            get
            {
                return _integrationId;
            }
            set 
            {
                if (_integrationId != value)
                {
                    _integrationId = value;
                    RaisePropertyChanged("IntegrationId");
                }
            }
        }
    
        [Newtonsoft.Json.JsonPropertyAttribute("defaultView", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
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
                    RaisePropertyChanged("DefaultView");
                }
            }
        }
    
        [Newtonsoft.Json.JsonPropertyAttribute("browse", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public PriraTor.WebApps.API.IntegrationBrowseConfiguration Browse
        { 
            get
            {
                return _browse;
            }
            set 
            {
                if (_browse != value)
                {
                    _browse = value;
                    RaisePropertyChanged("Browse");
                }
            }
        }
    
        [Newtonsoft.Json.JsonPropertyAttribute("search", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public PriraTor.WebApps.API.IntegrationSearchConfiguration Search
        { 
            get
            {
                return _search;
            }
            set 
            {
                if (_search != value)
                {
                    _search = value;
                    RaisePropertyChanged("Search");
                }
            }
        }
    
        [Newtonsoft.Json.JsonPropertyAttribute("value", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public PriraTor.WebApps.API.IntegrationFindValueConfiguration Value
        { 
            get
            {
                return _value;
            }
            set 
            {
                if (_value != value)
                {
                    _value = value;
                    RaisePropertyChanged("Value");
                }
            }
        }
    
        [Newtonsoft.Json.JsonPropertyAttribute("defaultValue", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DefaultValue
        { 
            get
            {
                return _defaultValue;
            }
            set 
            {
                if (_defaultValue != value)
                {
                    _defaultValue = value;
                    RaisePropertyChanged("DefaultValue");
                }
            }
        }
    
        [Newtonsoft.Json.JsonPropertyAttribute("defaultDisplayValue", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DefaultDisplayValue
        { 
            get
            {
                return _defaultDisplayValue;
            }
            set 
            {
                if (_defaultDisplayValue != value)
                {
                    _defaultDisplayValue = value;
                    RaisePropertyChanged("DefaultDisplayValue");
                }
            }
        }
    
        [Newtonsoft.Json.JsonPropertyAttribute("modalSize", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ModalSize
        { 
            get
            {
                return _modalSize;
            }
            set 
            {
                if (_modalSize != value)
                {
                    _modalSize = value;
                    RaisePropertyChanged("ModalSize");
                }
            }
        }
    
        public string ToJson() {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
    
        public static IntegrationFindField FromJson(string data) {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<IntegrationFindField>(data);
        }
    }
}

#pragma warning restore  // Enable all warnings
