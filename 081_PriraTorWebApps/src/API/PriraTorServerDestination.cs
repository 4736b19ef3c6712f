using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace PriraTor.WebApps.API {

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class PriraTorServerDestination : Destination
    {
        private string _typeId;
        private PriraTorOutputConfigurationModel _configuration;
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

        /// <summary>Gets or sets the configuration.</summary>
        [JsonProperty("configuration", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public PriraTorOutputConfigurationModel Configuration
        {
            get => _configuration;
            set
            {
                if (_configuration != value)
                {
                    _configuration = value;
                    RaisePropertyChanged("Configuration");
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

        public static PriraTorServerDestination FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<PriraTorServerDestination>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
}
