using System.Collections.Generic;
using System.Text.Json;

namespace PriraTor.WebApps.Seedwork.API.Utilities
{
    /// <summary>
    /// Builds a route of the single-page application (a named route and its parameters) that the
    /// server hands to the client, e.g. as the base-64 "path" of a redirect.
    /// </summary>
    public class RouteBuilder
    {
        public static RouteBuilder Instance { get; } = new RouteBuilder(null, new Dictionary<string, string>());

        private readonly string _name;
        private readonly Dictionary<string, string> _parameters;

        private RouteBuilder(string name, Dictionary<string, string> parameters)
        {
            _name = name;
            _parameters = parameters;
        }

        public RouteBuilder Named(string name)
        {
            return new RouteBuilder(name, new Dictionary<string, string>(_parameters));
        }

        public RouteBuilder WithParameter(string key, string value)
        {
            var parameters = new Dictionary<string, string>(_parameters) { [key] = value };
            return new RouteBuilder(_name, parameters);
        }

        public ClientRoute Build()
        {
            return new ClientRoute(_name, new Dictionary<string, string>(_parameters));
        }
    }

    /// <summary>
    /// A client route: its name and parameters.
    /// </summary>
    public class ClientRoute
    {
        public ClientRoute(string name, IReadOnlyDictionary<string, string> parameters)
        {
            Name = name;
            Parameters = parameters;
        }

        public string Name { get; }

        public IReadOnlyDictionary<string, string> Parameters { get; }

        public string AsJson()
        {
            return JsonSerializer.Serialize(new { name = Name, parameters = Parameters });
        }
    }
}
