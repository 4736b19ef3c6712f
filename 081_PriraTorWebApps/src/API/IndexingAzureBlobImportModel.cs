using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.ObjectModel;

namespace PriraTor.WebApps.API
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class IndexingAzureBlobImportModel : IndexingImportModel
    {
        private Guid? _externalConnectionId;
        private string? _directory;
        private string? _container;
        private string? _metadataXPath;
        private bool _requireImportMetadata;
        private ObservableCollection<string>? _fileExtensions;
        private AzureDepthModel _depth;

        [JsonProperty("externalConnectionId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public Guid? ExternalConnectionId
        {
            get { return _externalConnectionId; }

            set
            {
                if (_externalConnectionId != value)
                {
                    _externalConnectionId = value;
                    RaisePropertyChanged("ExternalConnectionId");
                }
            }
        }

        [JsonProperty("directory", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string? Directory
        {
            get { return _directory; }

            set
            {
                if (_directory != value)
                {
                    _directory = value;
                    RaisePropertyChanged("Directory");
                }
            }
        }

        [JsonProperty("container", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string? Container
        {
            get { return _container; }

            set
            {
                if (_container != value)
                {
                    _container = value;
                    RaisePropertyChanged("Container");
                }
            }
        }

        [JsonProperty("metadataXPath", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string? MetadataXPath
        {
            get { return _metadataXPath; }

            set
            {
                if (_metadataXPath != value)
                {
                    _metadataXPath = value;
                    RaisePropertyChanged("MetadataXPath");
                }
            }
        }

        [JsonProperty("requireImportMetadata", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        public bool RequireImportMetadata
        {
            get { return _requireImportMetadata; }

            set
            {
                if (_requireImportMetadata != value)
                {
                    _requireImportMetadata = value;
                    RaisePropertyChanged("RequireImportMetadata");
                }
            }
        }

        [JsonProperty("fileExtensions", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ObservableCollection<string>? FileExtensions
        {
            get { return _fileExtensions; }

            set
            {
                if (_fileExtensions != value)
                {
                    _fileExtensions = value;
                    RaisePropertyChanged("FileExtensions");
                }
            }
        }

        [JsonProperty("depth", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public AzureDepthModel Depth
        {
            get { return _depth; }

            set
            {
                if (_depth != value)
                {
                    _depth = value;
                    RaisePropertyChanged("Depth");
                }
            }
        }

        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }

        public static IndexingAzureBlobImportModel FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<IndexingAzureBlobImportModel>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
}
