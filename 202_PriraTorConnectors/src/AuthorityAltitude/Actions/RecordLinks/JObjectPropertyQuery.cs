/*
 * Reads one value out of a JSON object as a string. It uses a JSON path lookup or a plain
 * top-level property lookup, and a lookup that throws is logged as a warning and returns null, the
 * same as a missing property.
 */
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;

namespace PriraTor.Connectors.AuthorityAltitude.Actions.RecordLinks;

internal class JObjectPropertyQuery
{
    private readonly ILogger _logger;
    private readonly JObject _object;

    public JObjectPropertyQuery(ILogger logger, JObject @object)
    {
        _logger = logger;
        _object = @object;
    }

    /// <summary>
    /// A dot switches to path mode, so "Vendor.Name" walks into the nested Vendor object. Without a
    /// dot, "vendorname" matches a top-level VendorName property regardless of case.
    /// </summary>
    public string? GetValue(string property_name)
    {
        if (property_name.Contains('.'))
        {
            return GetPropertyByPath(property_name);
        }

        return GetPropertyByName(property_name);
    }

    private string? GetPropertyByPath(string property_path)
    {
        try
        {
            // SelectToken throws when several tokens match the path; that lands in the catch and
            // gives null.
            var search_value = _object.SelectToken(property_path);
            if (search_value is not null)
                return search_value.ToString();
        }
        catch (Exception ex)
        {
            _logger.LogWarning("Replace JSON path '{JsonPath}' placeholder failed. Ex={Exception}", property_path, ex);
        }

        return null;
    }

    private string? GetPropertyByName(string property_name)
    {
        try
        {
            if (_object.TryGetValue(property_name, StringComparison.CurrentCultureIgnoreCase, out var search_value))
                return search_value.ToString();
        }
        catch (Exception ex)
        {
            _logger.LogWarning("Replace JSON property '{JsonProperty}' placeholder failed. Ex={Exception}", property_name, ex);
        }

        return null;
    }
}
