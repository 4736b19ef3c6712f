using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace PriraTor.WebApps.API {

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class AzureBlobStorageDestination : Destination
    {
        private ObservableCollection<OutputFileItem> _items;
        private string _typeId;
        private System.Guid _externalConnectionId;
        private string _container;
        private string _outputDirectory;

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

        /// <summary>Gets or sets the external connection id.</summary>
        [JsonProperty("externalConnectionId", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        public System.Guid ExternalConnectionId
        {
            get => _externalConnectionId;
            set
            {
                if (_externalConnectionId != value)
                {
                    _externalConnectionId = value;
                    RaisePropertyChanged("ExternalConnectionId");
                }
            }
        }

        /// <summary>Gets or sets the container.</summary>
        [JsonProperty("container", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Container
        {
            get => _container;
            set
            {
                if (_container != value)
                {
                    _container = value;
                    RaisePropertyChanged("Container");
                }
            }
        }

        /// <summary>Gets or sets the output directory.</summary>
        [JsonProperty("outputDirectory", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string OutputDirectory
        {
            get => _outputDirectory;
            set
            {
                if (_outputDirectory != value)
                {
                    _outputDirectory = value;
                    RaisePropertyChanged("OutputDirectory");
                }
            }
        }

        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }

        public static AzureBlobStorageDestination FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<AzureBlobStorageDestination>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
}
