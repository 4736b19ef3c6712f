/*
 * Reads a value from one ECM object using a reader built from the placeholder text. The object is
 * fetched on the first call and cached. Any text is attempted, so this handler declines only when
 * building or running the reader throws. The exception is then logged and null is returned.
 */
using System;
using Microsoft.Extensions.Logging;
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using PriraTor.Connectors.Shared.Core;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Common.Placeholders
{
    class ObjectPropertyPlaceholderHandler : IPlaceholderHandler
    {
        readonly ILogger _logger;
        readonly EcmHttpClient _ecmHttpClient;
        readonly string _objectId;
        ResponseRef? _objectInfo;
        bool _isLoaded;

        public ObjectPropertyPlaceholderHandler(ILogger logger, EcmHttpClient ecm_http_client, string object_id)
        {
            _logger = logger;
            _ecmHttpClient = ecm_http_client;
            _objectId = object_id;
        }

        public PlaceholderValue? GetValue(string placeholder_text)
        {
            if (!_isLoaded)
            {
                _logger.LogDebug("Looking up object info. ObjectId={Id}", _objectId);

                // This fetch sits outside the try, so a failure propagates and leaves _isLoaded
                // false. The next call then retries the fetch.
                _objectInfo = _ecmHttpClient.GetObjectByIdAsync(_objectId).GetAwaiter().GetResult();
                _isLoaded = true;
            }

            try
            {
                var reader = new InstancePropertyReader(placeholder_text);
                var result = reader.ReadValue(_objectInfo);
                // A null read still yields a non-null PlaceholderValue.
                return new PlaceholderValue(result?.ToString());

            }
            catch(Exception ex)
            {
                _logger.LogWarning(ex, "Resolve object placeholder failed. Ex={Exception}", ex);
                return null;
            }
        }
    }

}
