/*
 * Field result, visible only inside the assembly, for a field without a specific result type. Its
 * id, display name and values are fixed by the constructor.
 */
namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results
{
    internal class UnknownFieldResult : IFieldResult
    {
        public UnknownFieldResult(string id, string displayName, string[] values)
        {
            Id = id;
            DisplayName = displayName;
            Values = values;
        }

        public string Id { get; }

        public string DisplayName { get; }

        public string[] Values { get; }
    }
}
