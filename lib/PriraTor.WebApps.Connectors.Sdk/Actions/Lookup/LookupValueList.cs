using System.Collections.Generic;

namespace PriraTor.WebApps.Connectors.Sdk.Actions.Lookup
{
    /// <summary>
    /// A lookup's values with a shortcut to add a name and value pair (the TalnoRel connector's lookups, 142).
    /// </summary>
    public class LookupValueList : List<ILookupValue>
    {
        public void Add(string name, string value) => Add(new LookupValue { Name = name, Value = value });
    }
}
