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
    /// Validation settings for a field
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class FieldValidationSettings : INotifyPropertyChanged
    {
        private bool _runValidationOnLoad;
        private ObservableCollection<FieldValidation> _rules;

        [Newtonsoft.Json.JsonProperty("runValidationOnLoad", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool RunValidationOnLoad
        {
            get { return _runValidationOnLoad; }
            set 
            {
                if (_runValidationOnLoad != value)
                {
                    _runValidationOnLoad = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("rules", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ObservableCollection<FieldValidation> Rules
        {
            get { return _rules; }
            set 
            {
                if (_rules != value)
                {
                    _rules = value;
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
        /// Parses the JSON string and returns an instance of <see cref="FieldValidationSettings"/>.
        /// </summary>
        public static FieldValidationSettings FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<FieldValidationSettings>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
}
