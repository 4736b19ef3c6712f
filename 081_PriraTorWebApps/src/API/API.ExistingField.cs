using Newtonsoft.Json;

namespace PriraTor.WebApps.API
{
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class ExistingField : Field
    {
        /// <summary>A comma seperated list of HTML attributes which can be applied to the field eg. disabled, required, min, max, minlength, maxlength, pattern</summary>
        private string _customCss;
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

        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static ExistingField FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ExistingField>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }

    }

}
