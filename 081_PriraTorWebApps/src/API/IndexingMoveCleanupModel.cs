using Newtonsoft.Json;

namespace PriraTor.WebApps.API
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class IndexingMoveCleanupModel : IndexingCleanupModel
    {
        private string? _moveDestination;

        [JsonProperty("moveDestination", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string? MoveDestination
        {
            get { return _moveDestination; }

            set
            {
                if (_moveDestination != value)
                {
                    _moveDestination = value;
                    RaisePropertyChanged("MoveDestination");
                }
            }
        }

        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }

        public static IndexingMoveCleanupModel FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<IndexingMoveCleanupModel>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
}
