using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace PriraTor.WebApps.API
{
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class ComparisonFieldVisibilityModel : FieldVisibilityModel
    {
        /// <summary>Checks to compare source field with</summary>
        private System.Collections.ObjectModel.ObservableCollection<ComparisonVisibilityModel> _comparisonChecks;
        /// <summary>Checks to compare source field with</summary>
        [Newtonsoft.Json.JsonProperty("comparisonChecks", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.ObjectModel.ObservableCollection<ComparisonVisibilityModel> ComparisonChecks
        {
            get { return _comparisonChecks; }
            set 
            {
                if (_comparisonChecks != value)
                {
                    _comparisonChecks = value;
                    RaisePropertyChanged("ComparisonChecks");
                }
            }
        }

        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static ComparisonFieldVisibilityModel FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ComparisonFieldVisibilityModel>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }

    }

}
