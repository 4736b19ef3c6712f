using PriraTor.WebApps.API;
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace PriraTor.WebApps.API {

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class IntegrationServerDestination : Destination
    {
        private string _typeId;
        private UploadSettingsModel _integration;
        private ObservableCollection<OutputFileItem> _items;

        /// <summary>Gets or sets the type id.</summary>
        [JsonProperty("typeId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string TypeId
        {
            get => _typeId;
            set
            {
                if (_typeId != value)
                {
                    _typeId = value;
                    RaisePropertyChanged("TypeId");
                }
            }
        }

        /// <summary>Gets or sets the integration.</summary>
        [JsonProperty("integration", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public UploadSettingsModel Integration
        {
            get => _integration;
            set
            {
                if (_integration != value)
                {
                    _integration = value;
                    RaisePropertyChanged("Integration");
                }
            }
        }

        /// <summary>Gets or sets the items.</summary>
        [JsonProperty("items", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ObservableCollection<OutputFileItem> Items
        {
            get => _items;
            set
            {
                if (_items != value)
                {
                    _items = value;
                    RaisePropertyChanged("Items");
                }
            }
        }

        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }

        public static IntegrationServerDestination FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<IntegrationServerDestination>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
}
