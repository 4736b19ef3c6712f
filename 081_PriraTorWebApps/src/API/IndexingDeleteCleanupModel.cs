namespace PriraTor.WebApps.API
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class IndexingDeleteCleanupModel : IndexingCleanupModel
    {
        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }

        public static IndexingDeleteCleanupModel FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<IndexingDeleteCleanupModel>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
}
