/*
 * Reads named values from an upload field set and writes each value it returns to the log. Empty
 * values are replaced by a default that the caller supplies.
 */
using Microsoft.Extensions.Logging;

using PriraTor.Connectors.Sdk.Client.Actions.Upload;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Client.Actions {
    internal class FieldReaderWithLogging {
        private readonly ILogger _logger;
        private readonly IFieldSet _fieldSet;

        public FieldReaderWithLogging(
            ILogger logger,
            IFieldSet field_set
        ) {
            _logger = logger;
            _fieldSet = field_set;
        }

        /// <summary>
        /// Returns the requested field value from the container or <paramref name="default_value"/> if the field value is empty.
        /// </summary>
        public string GetValueOrDefault(
            string field_name,
            string default_value = ""
        ) {
            // The lookup goes straight through the field set's indexer with the given name.
            var value = _fieldSet.Fields[field_name].Value;

            // Null and empty strings are treated the same. For either one, the default is returned
            // without logging, so only real field values reach the log.
            if (string.IsNullOrEmpty(value)) {
                return default_value;
            }

            _logger.LogInformation("{FieldName} = {FieldValue}", field_name, value);
            return value;
        }
    }
}
