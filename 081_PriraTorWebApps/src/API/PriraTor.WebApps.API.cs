namespace PriraTor.WebApps.API
{

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class NumericMinFieldValidationModel : FieldValidationModel
    {
        private NumericValueLimiterModel _minValueLimiter;
        private float _minValue;
        private string _minValueFieldId;

        [Newtonsoft.Json.JsonProperty("minValueLimiter", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public NumericValueLimiterModel MinValueLimiter
        {
            get { return _minValueLimiter; }
            set
            {
                if (_minValueLimiter != value)
                {
                    _minValueLimiter = value;
                    RaisePropertyChanged("MinValueLimiter");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("minValue", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public float MinValue
        {
            get { return _minValue; }
            set
            {
                if (_minValue != value)
                {
                    _minValue = value;
                    RaisePropertyChanged("MinValue");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("minValueFieldId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MinValueFieldId
        {
            get { return _minValueFieldId; }
            set
            {
                if (_minValueFieldId != value)
                {
                    _minValueFieldId = value;
                    RaisePropertyChanged("MinValueFieldId");
                }
            }
        }

        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }

        public static NumericMinFieldValidationModel FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<NumericMinFieldValidationModel>(data);
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class NumericMaxFieldValidationModel : FieldValidationModel
    {
        private NumericValueLimiterModel _maxValueLimiter;
        private float _maxValue;
        private string _maxValueFieldId;

        [Newtonsoft.Json.JsonProperty("maxValueLimiter", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public NumericValueLimiterModel MaxValueLimiter
        {
            get { return _maxValueLimiter; }
            set
            {
                if (_maxValueLimiter != value)
                {
                    _maxValueLimiter = value;
                    RaisePropertyChanged("MaxValueLimiter");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("maxValue", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public float MaxValue
        {
            get { return _maxValue; }
            set
            {
                if (_maxValue != value)
                {
                    _maxValue = value;
                    RaisePropertyChanged("MaxValue");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("maxValueFieldId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MaxValueFieldId
        {
            get { return _maxValueFieldId; }
            set
            {
                if (_maxValueFieldId != value)
                {
                    _maxValueFieldId = value;
                    RaisePropertyChanged("MaxValueFieldId");
                }
            }
        }

        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }

        public static NumericMaxFieldValidationModel FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<NumericMaxFieldValidationModel>(data);
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class NumericMinDecimalsFieldValidationModel : FieldValidationModel
    {
        private int _minDecimalsValue;

        [Newtonsoft.Json.JsonProperty("minDecimalsValue", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int MinDecimalsValue
        {
            get { return _minDecimalsValue; }
            set
            {
                if (_minDecimalsValue != value)
                {
                    _minDecimalsValue = value;
                    RaisePropertyChanged("MinDecimalsValue");
                }
            }
        }

        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }

        public static NumericMinDecimalsFieldValidationModel FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<NumericMinDecimalsFieldValidationModel>(data);
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class NumericMaxDecimalsFieldValidationModel : FieldValidationModel
    {
        private int _maxDecimalsValue;

        [Newtonsoft.Json.JsonProperty("maxDecimalsValue", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int MaxDecimalsValue
        {
            get { return _maxDecimalsValue; }
            set
            {
                if (_maxDecimalsValue != value)
                {
                    _maxDecimalsValue = value;
                    RaisePropertyChanged("MaxDecimalsValue");
                }
            }
        }

        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }

        public static NumericMaxDecimalsFieldValidationModel FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<NumericMaxDecimalsFieldValidationModel>(data);
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class DateFutureFieldValidationModel : FieldValidationModel
    {
        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }

        public static DateFutureFieldValidationModel FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<DateFutureFieldValidationModel>(data);
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class DatePastFieldValidationModel : FieldValidationModel
    {
        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }

        public static DatePastFieldValidationModel FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<DatePastFieldValidationModel>(data);
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class DateMinFieldValidationModel : FieldValidationModel
    {
        private DateValueLimiterModel _minValueLimiter;
        private string _startDate;
        private string _startDateFieldId;
        private string _startDateOffset;

        [Newtonsoft.Json.JsonProperty("minValueLimiter", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public DateValueLimiterModel MinValueLimiter
        {
            get { return _minValueLimiter; }
            set
            {
                if (_minValueLimiter != value)
                {
                    _minValueLimiter = value;
                    RaisePropertyChanged("MinValueLimiter");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("startDate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string StartDate
        {
            get { return _startDate; }
            set
            {
                if (_startDate != value)
                {
                    _startDate = value;
                    RaisePropertyChanged("StartDate");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("startDateFieldId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string StartDateFieldId
        {
            get { return _startDateFieldId; }
            set
            {
                if (_startDateFieldId != value)
                {
                    _startDateFieldId = value;
                    RaisePropertyChanged("StartDateFieldId");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("startDateOffset", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string StartDateOffset
        {
            get { return _startDateOffset; }
            set
            {
                if (_startDateOffset != value)
                {
                    _startDateOffset = value;
                    RaisePropertyChanged("StartDateOffset");
                }
            }
        }

        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }

        public static DateMinFieldValidationModel FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<DateMinFieldValidationModel>(data);
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class DateMaxFieldValidationModel : FieldValidationModel
    {
        private DateValueLimiterModel _maxValueLimiter;
        private string _endDate;
        private string _endDateFieldId;
        private string _endDateOffset;

        [Newtonsoft.Json.JsonProperty("maxValueLimiter", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public DateValueLimiterModel MaxValueLimiter
        {
            get { return _maxValueLimiter; }
            set
            {
                if (_maxValueLimiter != value)
                {
                    _maxValueLimiter = value;
                    RaisePropertyChanged("MaxValueLimiter");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("endDate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string EndDate
        {
            get { return _endDate; }
            set
            {
                if (_endDate != value)
                {
                    _endDate = value;
                    RaisePropertyChanged("EndDate");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("endDateFieldId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string EndDateFieldId
        {
            get { return _endDateFieldId; }
            set
            {
                if (_endDateFieldId != value)
                {
                    _endDateFieldId = value;
                    RaisePropertyChanged("EndDateFieldId");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("endDateOffset", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string EndDateOffset
        {
            get { return _endDateOffset; }
            set
            {
                if (_endDateOffset != value)
                {
                    _endDateOffset = value;
                    RaisePropertyChanged("EndDateOffset");
                }
            }
        }

        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }

        public static DateMaxFieldValidationModel FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<DateMaxFieldValidationModel>(data);
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class QueryFieldValidationModel : FieldValidationModel
    {
        private string _provider;
        private System.Guid? _dataSourceId;
        private System.Guid? _dataQueryId;

        [Newtonsoft.Json.JsonProperty("provider", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Provider
        {
            get { return _provider; }
            set
            {
                if (_provider != value)
                {
                    _provider = value;
                    RaisePropertyChanged("Provider");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("dataSourceId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? DataSourceId
        {
            get { return _dataSourceId; }
            set
            {
                if (_dataSourceId != value)
                {
                    _dataSourceId = value;
                    RaisePropertyChanged("DataSourceId");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("dataQueryId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? DataQueryId
        {
            get { return _dataQueryId; }
            set
            {
                if (_dataQueryId != value)
                {
                    _dataQueryId = value;
                    RaisePropertyChanged("DataQueryId");
                }
            }
        }

        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }

        public static QueryFieldValidationModel FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<QueryFieldValidationModel>(data);
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class ConnectorFieldValidationModel : FieldValidationModel
    {
        private System.Guid? _instanceId;
        private string _actionId;
        private System.Collections.ObjectModel.ObservableCollection<ConnectorSetting> _settings;

        [Newtonsoft.Json.JsonProperty("instanceId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? InstanceId
        {
            get { return _instanceId; }
            set
            {
                if (_instanceId != value)
                {
                    _instanceId = value;
                    RaisePropertyChanged("InstanceId");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("actionId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ActionId
        {
            get { return _actionId; }
            set
            {
                if (_actionId != value)
                {
                    _actionId = value;
                    RaisePropertyChanged("ActionId");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("settings", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.ObjectModel.ObservableCollection<ConnectorSetting> Settings
        {
            get { return _settings; }
            set
            {
                if (_settings != value)
                {
                    _settings = value;
                    RaisePropertyChanged("Settings");
                }
            }
        }

        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }

        public static ConnectorFieldValidationModel FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ConnectorFieldValidationModel>(data);
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class RatingFieldValidationModel : FieldValidationModel
    {
        private string _validator;

        [Newtonsoft.Json.JsonProperty("validator", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Validator
        {
            get { return _validator; }
            set
            {
                if (_validator != value)
                {
                    _validator = value;
                    RaisePropertyChanged("Validator");
                }
            }
        }

        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }

        public static RatingFieldValidationModel FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<RatingFieldValidationModel>(data);
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class ConfidenceFieldValidationModel : FieldValidationModel
    {
        private decimal _minimumConfidenceLevel;
        private bool _skipIfNoConfidenceLevel;

        [Newtonsoft.Json.JsonProperty("minimumConfidenceLevel", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public decimal MinimumConfidenceLevel
        {
            get { return _minimumConfidenceLevel; }
            set
            {
                if (_minimumConfidenceLevel != value)
                {
                    _minimumConfidenceLevel = value;
                    RaisePropertyChanged("MinimumConfidenceLevel");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("skipIfNoConfidenceLevel", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool SkipIfNoConfidenceLevel
        {
            get { return _skipIfNoConfidenceLevel; }
            set
            {
                if (_skipIfNoConfidenceLevel != value)
                {
                    _skipIfNoConfidenceLevel = value;
                    RaisePropertyChanged("SkipIfNoConfidenceLevel");
                }
            }
        }

        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }

        public static ConfidenceFieldValidationModel FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ConfidenceFieldValidationModel>(data);
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class QueryFieldVisibilityModel : FieldVisibilityModel
    {
        private string _provider;
        private System.Guid? _dataSourceId;
        private System.Guid? _dataQueryId;

        [Newtonsoft.Json.JsonProperty("provider", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Provider
        {
            get { return _provider; }
            set
            {
                if (_provider != value)
                {
                    _provider = value;
                    RaisePropertyChanged("Provider");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("dataSourceId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? DataSourceId
        {
            get { return _dataSourceId; }
            set
            {
                if (_dataSourceId != value)
                {
                    _dataSourceId = value;
                    RaisePropertyChanged("DataSourceId");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("dataQueryId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? DataQueryId
        {
            get { return _dataQueryId; }
            set
            {
                if (_dataQueryId != value)
                {
                    _dataQueryId = value;
                    RaisePropertyChanged("DataQueryId");
                }
            }
        }

        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }

        public static QueryFieldVisibilityModel FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<QueryFieldVisibilityModel>(data);
        }
    }
}
