using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.ObjectModel;

namespace PriraTor.WebApps.API
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class IndexingFileSystemImportModel : IndexingImportModel
    {
        private string? _importDirectory;
        private string? _metadataXPath;
        private bool _requireImportMetadata;
        private ObservableCollection<string>? _fileExtensions;
        private FileSystemDepthModel _depth;

        [JsonProperty("importDirectory", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string? ImportDirectory
        {
            get { return _importDirectory; }

            set
            {
                if (_importDirectory != value)
                {
                    _importDirectory = value;
                    RaisePropertyChanged("ImportDirectory");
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
        public FileSystemDepthModel Depth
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

        public static IndexingFileSystemImportModel FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<IndexingFileSystemImportModel>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
}
