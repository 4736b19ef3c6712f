using System.Collections.Generic;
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
    /// Base class for all Vue-based fields
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public abstract class VueFieldModel : INotifyPropertyChanged
    {
        private string _id;
        private string _name;
        private bool _hidden;
        private bool _labelHidden;
        private string _inputPlaceholder;
        private string _customCss;
        private string _subHeader;
        private string _helpText;
        private string _helpBubble;
        private bool _reuseValue;
        private bool _readOnly;
        private Dictionary<string, string> _metadataAttributes;
        private FieldColumnSettings _fieldColumnSettings;
        private FieldValidationSettings _fieldValidationSettings;
        private Dictionary<string, ObservableCollection<string>> _fieldValidationRelatedFields;
        private FieldVisibilitySettings _fieldVisibilitySettings;
        private Dictionary<string, ObservableCollection<string>> _fieldVisibilityRelatedFields;

        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Id
        {
            get { return _id; }
            set 
            {
                if (_id != value)
                {
                    _id = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("name", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Name
        {
            get { return _name; }
            set 
            {
                if (_name != value)
                {
                    _name = value;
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

        [Newtonsoft.Json.JsonProperty("subHeader", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SubHeader
        {
            get { return _subHeader; }
            set 
            {
                if (_subHeader != value)
                {
                    _subHeader = value;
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

        [Newtonsoft.Json.JsonProperty("helpBubble", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string HelpBubble
        {
            get { return _helpBubble; }
            set 
            {
                if (_helpBubble != value)
                {
                    _helpBubble = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("reuseValue", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool ReuseValue
        {
            get { return _reuseValue; }
            set 
            {
                if (_reuseValue != value)
                {
                    _reuseValue = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("readOnly", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool ReadOnly
        {
            get { return _readOnly; }
            set 
            {
                if (_readOnly != value)
                {
                    _readOnly = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("metadataAttributes", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public Dictionary<string, string> MetadataAttributes
        {
            get { return _metadataAttributes; }
            set 
            {
                if (_metadataAttributes != value)
                {
                    _metadataAttributes = value;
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

        [Newtonsoft.Json.JsonProperty("fieldValidationSettings", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public FieldValidationSettings FieldValidationSettings
        {
            get { return _fieldValidationSettings; }
            set 
            {
                if (_fieldValidationSettings != value)
                {
                    _fieldValidationSettings = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("fieldValidationRelatedFields", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public Dictionary<string, ObservableCollection<string>> FieldValidationRelatedFields
        {
            get { return _fieldValidationRelatedFields; }
            set 
            {
                if (_fieldValidationRelatedFields != value)
                {
                    _fieldValidationRelatedFields = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("fieldVisibilitySettings", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public FieldVisibilitySettings FieldVisibilitySettings
        {
            get { return _fieldVisibilitySettings; }
            set 
            {
                if (_fieldVisibilitySettings != value)
                {
                    _fieldVisibilitySettings = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("fieldVisibilityRelatedFields", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public Dictionary<string, ObservableCollection<string>> FieldVisibilityRelatedFields
        {
            get { return _fieldVisibilityRelatedFields; }
            set 
            {
                if (_fieldVisibilityRelatedFields != value)
                {
                    _fieldVisibilityRelatedFields = value;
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
        /// Parses the JSON string and returns an instance of <see cref="VueFieldModel"/>.
        /// </summary>
        public static VueFieldModel FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<VueFieldModel>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
}
