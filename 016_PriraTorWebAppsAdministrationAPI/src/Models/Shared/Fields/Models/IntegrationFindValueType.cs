/*
 * String constants naming the two kinds of integration find value, simple and record. The struct
 * holds no instance data.
 */
namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models
{
    using Administration.Fields;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    internal struct IntegrationFindValueType
    {
        public const string Simple = "simple";
        public const string Record = "record";
    }
}
