/*
 * Serves requests for the test endpoint without calling anything external. Process logs each call
 * and routes the "prirator" capability to ProcessCalbeTra. ProcessCalbeTra builds a synthetic
 * response from three inputs: the connection's "recordCount", an optional "reply" key in the
 * request JSON and the capability's "requestSucceed" setting. Each call gets a fresh Guid
 * reference.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.ExternalApi.Operations;
using PriraTor.WebApps.ExternalApi.Settings;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Serilog;

namespace PriraTor.WebApps.ExternalApi.CalbeTra
{
    internal class ProcessStrategy
    {
        private readonly CalbeTraEndpointModule _module;
        private readonly ILogger _logger = Log.ForContext<ProcessStrategy>();

        public ProcessStrategy(CalbeTraEndpointModule module)
        {
            _module = module;
        }

        public async Task<EndpointResponse> Process(ExternalApiContext context, CancellationToken ct)
        {
            _logger.Information("Processing endpoint {endpoindId} with capability {capability}", context.EndpointId, context.CapabilityId);
            // Only "prirator" is handled. Any other capability id is logged and then throws.
            if (context.CapabilityId == "prirator")
            {
                return await ProcessCalbeTra(context, ct);
            }

            _logger.Error("Capability {capability} not recognised", context.CapabilityId);
            // Nothing catches this here, so it propagates to the ProcessRequest caller.
            throw new InvalidOperationException("Invalid capability");
        }

        private async Task<EndpointResponse> ProcessCalbeTra(ExternalApiContext context, CancellationToken ct)
        {
            var recordCountSetting = context.Connection.GetSettingValue("recordCount");
            var recordCount = 0;
            if (!string.IsNullOrEmpty(recordCountSetting))
            {
                // A failed parse leaves 0. A value of "abc" gives no records, while "-2" gives
                // none but reports "Returning -2 records.".
                int.TryParse(recordCountSetting, out recordCount);
            }

            var replyStr = "";
            if (!string.IsNullOrEmpty(context.Payload.RequestObject))
            {
                // JObject.Parse throws if the text is not a JSON object, and that exception
                // propagates to the caller.
                var reqo = JObject.Parse(context.Payload.RequestObject);
                if (reqo.ContainsKey("reply"))
                {
                    // No separator is added. A reply of "hi" with 2 records gives "Returning 2
                    // records.Reply from server: hi".
                    replyStr = "Reply from server: " + reqo["reply"];
                }
            }
            
            // Records are stamped with local time, while the response Timestamp uses UTC.
            var records = new List<EndpointRecord>();
            for (var i = 0; i < recordCount; i++)
            {
                // A count of 3 yields "Record 0", "Record 1" and "Record 2", each with its own
                // Guid.
                records.Add(new CalbeTraEndpointRecord() { Value = $"Record {i}" });
            }
            // The request fails only when the capability's "requestSucceed" setting contains "no". An absent
            // setting counts as success.
            return new EndpointResponse
            {
                IsSuccess = context.Settings.GetSettingValue("requestSucceed")?.Contains("no") != true,
                Reference = Guid.NewGuid().ToString(),
                Timestamp = DateTimeOffset.UtcNow,
                Message = $"Returning {recordCount} records." + replyStr,
                Data = records
            };
        }
    }
}
