using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace PriraTor.iManageWork.RestApi.Models
{
	/// <summary>
	/// Moves the numbered custom properties of a profile between its JSON members ("custom1" to
	/// "custom30", their descriptions "custom1_description" ...) and the indexed values.
	/// </summary>
	internal static class CustomPropertiesJson
	{
		public const int COUNT = 30;

		public static void Read(IDictionary<string, JToken> members, CustomPropertyValues<string?> customs, CustomPropertyValues<string?>? descriptions)
		{
			for (var number = 1; number <= COUNT; number++)
			{
				if (members.Remove($"custom{number}", out var value) && value.Type != JTokenType.Null)
					customs[number] = value.ToString();
				if (members.Remove($"custom{number}_description", out var description) && description.Type != JTokenType.Null && descriptions != null)
					descriptions[number] = description.ToString();
			}
		}

		public static void Write(IDictionary<string, JToken> members, CustomPropertyValues<string?> customs)
		{
			for (var number = 1; number <= COUNT; number++)
			{
				if (customs[number] != null)
					members[$"custom{number}"] = customs[number];
			}
		}
	}
}
