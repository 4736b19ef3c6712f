using System.Collections.Generic;

namespace PriraTor.WebApps.Connectors.Sdk.Actions.Lookup
{
	/// <summary>
	/// List of lookup entries with a shortcut to add a name and value pair.
	/// </summary>
	public class LookupValueList : List<ILookupValue>
	{
		public void Add(string name, string value)
		{
			this.Add(new LookupValue { Name = name, Value = value });
		}
	}
}
