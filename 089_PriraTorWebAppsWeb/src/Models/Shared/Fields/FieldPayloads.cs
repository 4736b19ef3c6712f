using System.Collections.Generic;

namespace PriraTor.WebApps.Web.Models.Shared.Fields
{
    /// <summary>
    /// Field values posted with a query visibility rule, keyed by field id.
    /// </summary>
    public class QueryVisibilityPayload
    {
        public Dictionary<string, string> Fields { get; set; }
    }

    /// <summary>
    /// Field values posted with a query validation rule, keyed by field id.
    /// </summary>
    public class QueryValidationPayload
    {
        public Dictionary<string, string> Fields { get; set; }
    }

    /// <summary>
    /// Field values posted for a date field's default, keyed by field id.
    /// </summary>
    public class DateDefaultPayload
    {
        public Dictionary<string, string> Fields { get; set; }
    }

    /// <summary>
    /// Field values posted with a lookup, keyed by field id.
    /// </summary>
    public class LookupPayload
    {
        public Dictionary<string, string> Fields { get; set; }
    }

    /// <summary>
    /// The answer of a lookup: the rows its query gave, each by column name (ExecuteLookupRequestHandler).
    /// </summary>
    public class LookupResults
    {
        public IEnumerable<IDictionary<string, string>> Rows { get; set; }
    }

    /// <summary>
    /// Field values posted with a placeholder rule, keyed by field id.
    /// </summary>
    public class ExecutePlaceholderPayload
    {
        public Dictionary<string, string> Fields { get; set; }
    }

    /// <summary>
    /// The answer of a placeholder rule: the field's default with its placeholders filled (ExecutePlaceholderRequestHandler).
    /// </summary>
    public class ExecutePlaceholderResult
    {
        public string Value { get; set; }
    }

    /// <summary>
    /// Field values posted with a connector validation rule, keyed by field id.
    /// </summary>
    public class ConnectorValidationPayload
    {
        public Dictionary<string, string> Fields { get; set; }
    }

    /// <summary>
    /// The answer of a connector validation rule: whether the connector's validation passed, and its errors
    /// (ExecuteConnectorValidationRequestHandler).
    /// </summary>
    public class ConnectorValidationResponse
    {
        public bool Succeeded { get; set; }
        public IEnumerable<string> Errors { get; set; }
    }

    /// <summary>
    /// The answer of a field's external API call: what the field's endpoint answered (ExecuteExternalApiHandler).
    /// </summary>
    public class ExternalApiResults
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
        public string Reference { get; set; }
        public IEnumerable<object> Data { get; set; }
    }
}
