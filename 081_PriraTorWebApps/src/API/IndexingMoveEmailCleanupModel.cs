using Newtonsoft.Json;

namespace PriraTor.WebApps.API
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class IndexingMoveEmailCleanupModel : IndexingCleanupModel
    {
        private string? _moveDestinationFolder;

        [JsonProperty("moveDestinationFolder", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string? MoveDestinationFolder
        {
            get { return _moveDestinationFolder; }

            set
            {
                if (_moveDestinationFolder != value)
                {
                    _moveDestinationFolder = value;
                    RaisePropertyChanged("MoveDestinationFolder");
                }
            }
        }

        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }

        public static IndexingMoveEmailCleanupModel FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<IndexingMoveEmailCleanupModel>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
}
