/*
 * Abstract base for item action visibility rules, with an id, name, enabled flag, success and
 * failure actions, a failure message and related field ids that start as an empty list.
 */
using System;
using System.Collections.Generic;
using NJsonSchema.NewtonsoftJson.Converters;
using Newtonsoft.Json;

namespace PriraTor.WebApps.App.Indexing.API.Models.Visibility
{
    /// <summary>
    /// The converter writes a discriminator, "comparison" or "query", so the concrete subclass
    /// survives a JSON round trip; each new subclass needs its own attribute here.
    /// </summary>
    [JsonConverter(typeof(JsonInheritanceConverter))]
    [JsonInheritance("comparison", typeof(ActionComparisonVisibilityModel))]
    [JsonInheritance("query", typeof(ActionQueryVisibilityModel))]
    public abstract class ItemActionVisibilityModel
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public bool Enabled { get; set; }
        public string SuccessfulAction { get; set; }
        public string FailureAction { get; set; }
        public string FailureMessage { get; set; }

        //ids
        public List<string> RelatedFieldIds { get; set; } = new List<string>();
    }
}
