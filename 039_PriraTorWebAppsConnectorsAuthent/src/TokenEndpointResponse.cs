using System;
using System.Net;
using Newtonsoft.Json.Linq;

namespace PriraTor.WebApps.Connectors.Authentication
{
    /// <summary>
    /// Represents a response from a token endpoint.
    /// </summary>
    public class TokenEndpointResponse
    {
        /// <summary>
        /// Gets or sets a value indicating when the message was received.
        /// </summary>
        /// <value>
        /// The date.
        /// </value>
        public DateTimeOffset Date { get; init; }

        /// <summary>
        /// Gets the status code on the response.
        /// </summary>
        public HttpStatusCode StatusCode { get; init; }

        /// <summary>
        /// Gets the response content.
        /// </summary>
        /// <value>
        /// The content.
        /// </value>
        public JToken? Content { get; init; }
    }
}
