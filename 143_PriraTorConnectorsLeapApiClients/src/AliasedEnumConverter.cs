using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Writes an enum value as the EnumMember string of its member, for the search enums whose other names (the ones
    /// the connector uses) share a member's value. StringEnumConverter refuses an EnumMember name given twice, and
    /// without one it may write the other name; this picks the member that carries the EnumMember. Write only: the
    /// search terms are only sent.
    /// </summary>
    internal class AliasedEnumConverter : JsonConverter
    {
        public override bool CanRead => false;

        public override bool CanConvert(Type object_type) => (Nullable.GetUnderlyingType(object_type) ?? object_type).IsEnum;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var member = value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(field => Equals(field.GetValue(null), value))
                .Select(field => field.GetCustomAttribute<EnumMemberAttribute>()?.Value)
                .FirstOrDefault(name => name != null);

            writer.WriteValue(member ?? value.ToString());
        }

        public override object ReadJson(JsonReader reader, Type object_type, object existing_value, JsonSerializer serializer) => throw new NotSupportedException();
    }
}
