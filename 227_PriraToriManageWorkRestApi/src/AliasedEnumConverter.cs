using Newtonsoft.Json;
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace PriraTor.iManageWork.RestApi
{
	/// <summary>
	/// Writes and reads the API's enums that hold other names for some members (DefaultSecurity,
	/// SecurityAccess, SecurityType): a value is written as the EnumMember name of the first member
	/// that holds it, so another name for it never reaches the server; a value is read by its
	/// EnumMember name or any member name, ignoring case.
	/// </summary>
	internal sealed class AliasedEnumConverter : JsonConverter
	{
		public override bool CanConvert(Type object_type)
		{
			var type = Nullable.GetUnderlyingType(object_type) ?? object_type;
			if (!type.IsEnum)
				return false;
			var values = Enum.GetValues(type).Cast<object>().ToArray();
			return values.Distinct().Count() != values.Length;
		}

		public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
		{
			if (value is null)
			{
				writer.WriteNull();
				return;
			}
			var field = value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static)
				.First(f => Equals(f.GetValue(null), value));
			writer.WriteValue(field.GetCustomAttribute<EnumMemberAttribute>()?.Value ?? field.Name);
		}

		public override object? ReadJson(JsonReader reader, Type object_type, object? existing_value, JsonSerializer serializer)
		{
			var type = Nullable.GetUnderlyingType(object_type) ?? object_type;
			if (reader.TokenType == JsonToken.Null)
				return null;
			if (reader.TokenType == JsonToken.Integer)
				return Enum.ToObject(type, Convert.ToInt64(reader.Value));
			var text = reader.Value?.ToString() ?? string.Empty;
			var field = type.GetFields(BindingFlags.Public | BindingFlags.Static)
				.FirstOrDefault(f => string.Equals(f.GetCustomAttribute<EnumMemberAttribute>()?.Value, text, StringComparison.OrdinalIgnoreCase))
				?? type.GetFields(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(f => string.Equals(f.Name, text, StringComparison.OrdinalIgnoreCase));
			if (field is null)
				throw new JsonSerializationException($"Error converting value \"{text}\" to type '{type.Name}'.");
			return field.GetValue(null);
		}
	}
}
