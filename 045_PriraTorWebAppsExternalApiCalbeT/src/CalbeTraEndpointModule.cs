/*
 * Binds the test endpoint to its connection settings and to a ProcessStrategy that receives this
 * module. ProcessRequest hands every request to that strategy. GenerateFieldSettings ignores the
 * capability id and the external-api values. It builds a JSON object from two connection values
 * plus a fixed "action" of "test".
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.ExternalApi.Modules;
using PriraTor.WebApps.ExternalApi.Operations;
using PriraTor.WebApps.ExternalApi.Settings;
using Newtonsoft.Json.Linq;

namespace PriraTor.WebApps.ExternalApi.CalbeTra
{
    public class CalbeTraEndpointModule : IEndpointModule
    {
        private readonly ProcessStrategy _processStrategy;

        public IEndpoint Endpoint { get; } = new CalbeTraEndpoint();
        /// <summary>
        /// MockSettings is a static property, so it is already set before this instance initializer
        /// calls getConnectionSettings.
        /// </summary>
        public EndpointSetting[] Connection { get; } = getConnectionSettings();

        private static EndpointSetting[] MockSettings { get; } = new EndpointSetting[]
        {
            new TextEndpointSetting
            {
                // ProcessStrategy reads both of these connection values. It parses "recordCount"
                // as an int and treats empty or non-numeric text as 0.
                Id = "text",
                Name = "Test text setting",
                Description = "Test text setting input"
            },
            new TextEndpointSetting
            {
                Id = "recordCount",
                Name = "Record Count",
                Description = "number of records which should be returned",
                Required = false
            }
        };

        public CalbeTraEndpointModule()
        {
            _processStrategy = new ProcessStrategy(this);
        }

        public async Task<EndpointResponse> ProcessRequest(ExternalApiContext context, CancellationToken ct) =>
             await _processStrategy.Process(context, ct);
    
    public JObject GenerateFieldSettings(string capabilityId, IEnumerable<SettingValue> connection,
        IEnumerable<SettingValue> externalApi) {
        return TestFieldSettings(connection);
    }

    private static JObject TestFieldSettings(IEnumerable<SettingValue> connection) {
        // Converts to an array only if needed, so the sequence is not enumerated once per lookup.
        var cs = connection as SettingValue[] ?? connection.ToArray();
        var recordCount = cs.GetSettingValue("recordCount");
        var testText = cs.GetSettingValue("text");
        var definition = new JObject();
        // Values are stored as the strings entered. For example, "3" and "hi" give
        // {"recordCount":"3","text":"hi","action":"test"}.
        definition.Add("recordCount", recordCount);
        definition.Add("text", testText);
        definition.Add("action", "test");
    
        return definition;
    }

        private static EndpointSetting[] getConnectionSettings()
        {
            return MockSettings;
        }
    }
}
