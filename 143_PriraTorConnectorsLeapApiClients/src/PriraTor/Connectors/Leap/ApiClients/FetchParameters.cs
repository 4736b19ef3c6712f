namespace PriraTor.Connectors.Leap.ApiClients;

/// <summary>
/// The query parameters of one page fetch (written for the build: FetchAsyncDelegate takes it; LeapClient adds the
/// page number and size to them and appends them to the request path).
/// </summary>
public class FetchParameters : Dictionary<string, string>
{
    public FetchParameters()
    {
    }

    public FetchParameters(IDictionary<string, string> parameters) : base(parameters)
    {
    }

    /// <summary>Appends the parameters with a value to path as its escaped query string.</summary>
    public string AppendTo(string path)
    {
        var query = string.Join("&", this
            .Where(x => !string.IsNullOrEmpty(x.Value))
            .Select(x => $"{Uri.EscapeDataString(x.Key)}={Uri.EscapeDataString(x.Value)}"));

        return query.Length == 0 ? path : $"{path}{(path.Contains('?') ? "&" : "?")}{query}";
    }
}
