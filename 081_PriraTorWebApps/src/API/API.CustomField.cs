using System.Linq;
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace PriraTor.WebApps.API
{
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class CustomField : Field
    {
        /// <summary>A comma seperated list of HTML attributes which can be applied to the field eg. disabled, required, min, max, minlength, maxlength, pattern</summary>
        private string _customCss;
        /// <summary>Comma seperated list of display values</summary>
        private string _values;
        /// <summary>Control type for the custom button. Radio: please provide custom values. Dropdown: Disabled. Checkbox: please provide the value that should be returned on checked. MultiCheckbox: provide value to be concat from multiple checked</summary>
        private CustomDisplayType _display;
        /// <summary>Default value fills with the provided value</summary>
        private string _default;
        /// <summary>This will force the field to paste in the default value even if the field already contains data</summary>
        private bool _overwriteExistingWithDefault;
        /// <summary>Display the checkbox or radio button on the same line as the input field</summary>
        private bool _displayInline;
        /// <summary>Advanced settings must be applied. Instead of using the display mode configured above to paste in the value provided in the Values text area this will paste in a SelectionValue in specific columns</summary>
        private int _inlineColumns;
        /// <summary>Turns on the jQuery text area auto complete</summary>
        private bool _autoComplete;
        /// <summary>Only applies to ONLABEL fields. Turn on the browsers input autocomplete feature. Allows you to add custom text areas and use the browsers built in helper</summary>
        private bool _browserAutoComplete;
        /// <summary>Trigger the database index search when the input element is focused</summary>
        private bool _findValueOnFocus;
        /// <summary>These are datbase values which can be used with checkbox or radio buttons only. They allow access to set complex values which dont display on the document and cannot be manually seen by the user</summary>
        private System.Collections.ObjectModel.ObservableCollection<SelectionValue> _selectionValues;
        /// <summary>The symbol which will infront of the input field - $ for dollars etc</summary>
        private string _prefixSymbol;
        /// <summary>The symbol which will appear after the input field - % for percent etc</summary>
        private string _suffixSymbol;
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
        
        /// <summary>Control type for the custom button. Radio: please provide custom values. Dropdown: Disabled. Checkbox: please provide the value that should be returned on checked. MultiCheckbox: provide value to be concat from multiple checked</summary>
        [Newtonsoft.Json.JsonProperty("display", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public CustomDisplayType Display
        {
            get { return _display; }
            set 
            {
                if (_display != value)
                {
                    _display = value;
                    RaisePropertyChanged("Display");
                }
            }
        }
        
        /// <summary>Default value fills with the provided value</summary>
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
        
        /// <summary>This will force the field to paste in the default value even if the field already contains data</summary>
        [Newtonsoft.Json.JsonProperty("overwriteExistingWithDefault", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool OverwriteExistingWithDefault
        {
            get { return _overwriteExistingWithDefault; }
            set 
            {
                if (_overwriteExistingWithDefault != value)
                {
                    _overwriteExistingWithDefault = value;
                    RaisePropertyChanged("OverwriteExistingWithDefault");
                }
            }
        }
        
        /// <summary>Display the checkbox or radio button on the same line as the input field</summary>
        [Newtonsoft.Json.JsonProperty("displayInline", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool DisplayInline
        {
            get { return _displayInline; }
            set 
            {
                if (_displayInline != value)
                {
                    _displayInline = value;
                    RaisePropertyChanged("DisplayInline");
                }
            }
        }
        
        /// <summary>Advanced settings must be applied. Instead of using the display mode configured above to paste in the value provided in the Values text area this will paste in a SelectionValue in specific columns</summary>
        [Newtonsoft.Json.JsonProperty("inlineColumns", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int InlineColumns
        {
            get { return _inlineColumns; }
            set 
            {
                if (_inlineColumns != value)
                {
                    _inlineColumns = value;
                    RaisePropertyChanged("InlineColumns");
                }
            }
        }
        
        /// <summary>Turns on the jQuery text area auto complete</summary>
        [Newtonsoft.Json.JsonProperty("autoComplete", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool AutoComplete
        {
            get { return _autoComplete; }
            set 
            {
                if (_autoComplete != value)
                {
                    _autoComplete = value;
                    RaisePropertyChanged("AutoComplete");
                }
            }
        }
        
        /// <summary>Only applies to ONLABEL fields. Turn on the browsers input autocomplete feature. Allows you to add custom text areas and use the browsers built in helper</summary>
        [Newtonsoft.Json.JsonProperty("browserAutoComplete", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool BrowserAutoComplete
        {
            get { return _browserAutoComplete; }
            set 
            {
                if (_browserAutoComplete != value)
                {
                    _browserAutoComplete = value;
                    RaisePropertyChanged("BrowserAutoComplete");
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
        
        /// <summary>These are datbase values which can be used with checkbox or radio buttons only. They allow access to set complex values which dont display on the document and cannot be manually seen by the user</summary>
        [Newtonsoft.Json.JsonProperty("selectionValues", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.ObjectModel.ObservableCollection<SelectionValue> SelectionValues
        {
            get { return _selectionValues; }
            set 
            {
                if (_selectionValues != value)
                {
                    _selectionValues = value;
                    RaisePropertyChanged("SelectionValues");
                }
            }
        }
        
        /// <summary>The symbol which will infront of the input field - $ for dollars etc</summary>
        [Newtonsoft.Json.JsonProperty("prefixSymbol", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PrefixSymbol
        {
            get { return _prefixSymbol; }
            set 
            {
                if (_prefixSymbol != value)
                {
                    _prefixSymbol = value;
                    RaisePropertyChanged("PrefixSymbol");
                }
            }
        }
        
        /// <summary>The symbol which will appear after the input field - % for percent etc</summary>
        [Newtonsoft.Json.JsonProperty("suffixSymbol", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SuffixSymbol
        {
            get { return _suffixSymbol; }
            set 
            {
                if (_suffixSymbol != value)
                {
                    _suffixSymbol = value;
                    RaisePropertyChanged("SuffixSymbol");
                }
            }
        }

        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static CustomField FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<CustomField>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }

    }

}
