using System.Reflection;
using Newtonsoft.Json;

namespace PriraTor.Connectors.NetDocuments.ApiClients.Models.Requests;

/// <summary>
/// Request parameters sent as a query string, a form or the text parts of an upload: each set property under its
/// API name (its JsonProperty name, else its own).
/// </summary>
public abstract class RequestParameters
{
    public Dictionary<string, object> GenerateDictionary()
    {
        var parameters = new Dictionary<string, object>();
        foreach (var property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            var value = property.GetValue(this);
            if (value != null)
                parameters[property.GetCustomAttribute<JsonPropertyAttribute>()?.PropertyName ?? property.Name] = value;
        }
        return parameters;
    }
}
