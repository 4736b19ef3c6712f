using System;
using System.Linq;
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace PriraTor.WebApps.API
{
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class DateField : Field
    {
        /// <summary>A comma seperated list of HTML attributes which can be applied to the field eg. disabled, required, min, max, minlength, maxlength, pattern</summary>
        private string _customCss;
        /// <summary>Comma seperated list of display values</summary>
        private string _values;

        /// <summary>The format to display the value as in the field, this not the format which will be saved down this is only the display option.[Learn More](https://simplemaps.com/resources/daterangepicker)</summary>
        private string _format;

        /// <summary>By default the calendar widget will close after the day is selected. Turning this off will keep it open.</summary>
        private bool _autoClose = true;

        /// <summary>This will default the current date to the current day, useful for Invoice Date</summary>
        private bool _defaultToday;

        /// <summary>By default single and Range date fields will save value as "2023-01-01" but advanced mode is for advanced js style formating</summary>
        private bool _useAdvancedFormat;

        /// <summary>Default value will display the value in the field before the user has interacted with it. Also if the user does not change the value the Default value will be used upon form submit.</summary>
        private string _default;

        /// <summary>This will be a plugin of the date picker. In the case of date range this will default the value in the range from this date up to 30 days later.</summary>
        private DateFieldDefaultType _defaultType;

        private System.Collections.ObjectModel.ObservableCollection<DateFieldDefaultModification> _dateDefaultModifications;

        /// <summary>Trigger the database index search when the input element is focused</summary>
        private bool _findValueOnFocus;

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
        
        /// <summary>Comma seperated list of display values</summary>
        [Newtonsoft.Json.JsonProperty("values", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Values
        {
            get { return _values; }
            set 
            {
                if (_values != value)
                {
                    _values = value;
                    RaisePropertyChanged("Values");
                }
            }
        }
        
        /// <summary>The format to display the value as in the field, this not the format which will be saved down this is only the display option.[Learn More](https://simplemaps.com/resources/daterangepicker)</summary>
        [Newtonsoft.Json.JsonProperty("format", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Format
        {
            get { return _format; }
            set 
            {
                if (_format != value)
                {
                    _format = value;
                    RaisePropertyChanged("Format");
                }
            }
        }
        /// <summary>By default the calendar widget will close after the day is selected. Turning this off will keep it open.</summary>
        [Newtonsoft.Json.JsonProperty("autoClose", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool AutoClose
        {
            get { return _autoClose; }
            set 
            {
                if (_autoClose != value)
                {
                    _autoClose = value;
                    RaisePropertyChanged("AutoClose");
                }
            }
        }
        
        /// <summary>This will default the current date to the current day, useful for Invoice Date</summary>
        [Newtonsoft.Json.JsonProperty("defaultToday", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool DefaultToday
        {
            get { return _defaultToday; }
            set 
            {
                if (_defaultToday != value)
                {
                    _defaultToday = value;
                    RaisePropertyChanged("DefaultToday");
                }
            }
        }
        
        /// <summary>By default single and Range date fields will save value as "2023-01-01" but advanced mode is for advanced js style formating</summary>
        [Newtonsoft.Json.JsonProperty("useAdvancedFormat", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool UseAdvancedFormat
        {
            get { return _useAdvancedFormat; }
            set 
            {
                if (_useAdvancedFormat != value)
                {
                    _useAdvancedFormat = value;
                    RaisePropertyChanged("UseAdvancedFormat");
                }
            }
        }
        
        /// <summary>Default value will display the value in the field before the user has interacted with it. Also if the user does not change the value the Default value will be used upon form submit.</summary>
        [Newtonsoft.Json.JsonProperty("default", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Default
        {
            get { return _default; }
            set 
            {
                if (_default != value)
                {
                    _default = value;
                    RaisePropertyChanged("Default");
                }
            }
        }
        
        /// <summary>This will be a plugin of the date picker. In the case of date range this will default the value in the range from this date up to 30 days later.</summary>
        [Newtonsoft.Json.JsonProperty("defaultType", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public DateFieldDefaultType DefaultType
        {
            get { return _defaultType; }
            set 
            {
                if (_defaultType != value)
                {
                    _defaultType = value;
                    RaisePropertyChanged("DefaultType");
                }
            }
        }
        
        [Newtonsoft.Json.JsonProperty("dateDefaultModifications", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.ObjectModel.ObservableCollection<DateFieldDefaultModification> DateDefaultModifications
        {
            get { return _dateDefaultModifications; }
            set 
            {
                if (_dateDefaultModifications != value)
                {
                    _dateDefaultModifications = value;
                    RaisePropertyChanged("DateDefaultModifications");
                }
            }
        }
        
        /// <summary>Trigger the database index search when the input element is focused</summary>
        [Newtonsoft.Json.JsonProperty("findValueOnFocus", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool FindValueOnFocus
        {
            get { return _findValueOnFocus; }
            set 
            {
                if (_findValueOnFocus != value)
                {
                    _findValueOnFocus = value;
                    RaisePropertyChanged("FindValueOnFocus");
                }
            }
        }

        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static DateField FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<DateField>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }

    }

}
