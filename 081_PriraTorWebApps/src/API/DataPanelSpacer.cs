namespace PriraTor.WebApps.API
{
    using System = global::System;
    using Newtonsoft.Json;
    using System.Diagnostics.CodeAnalysis;
    using System.Dynamic;

    /// <summary>
    /// Dynamic Dashboard Panel Spacer
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class DataPanelSpacer : DataPanel
    {

        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }

        public static DataPanelSpacer FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<DataPanelSpacer>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
}
