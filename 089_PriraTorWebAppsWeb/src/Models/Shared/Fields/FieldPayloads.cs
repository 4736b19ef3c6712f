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
    /// The answer of a placeholder rule (no handler in this part yet; no caller reads a member).
    /// </summary>
    public class ExecutePlaceholderResult
    {
    }

    /// <summary>
    /// Field values posted with a connector validation rule, keyed by field id.
    /// </summary>
    public class ConnectorValidationPayload
    {
        public Dictionary<string, string> Fields { get; set; }
    }

    /// <summary>
    /// The answer of a connector validation rule (no handler in this part yet; no caller reads a member).
    /// </summary>
    public class ConnectorValidationResponse
    {
    }

    /// <summary>
    /// The answer of a field's external API call (no handler in this part yet; no caller reads a member).
    /// </summary>
    public class ExternalApiResults
    {
    }
}
