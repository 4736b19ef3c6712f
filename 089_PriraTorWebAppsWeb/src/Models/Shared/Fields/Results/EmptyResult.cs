// Written for the build: a field that was posted with no answer; FieldResultConverter gives no metadata for it.
namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results
{
    internal class EmptyResult : IFieldResult
    {
        public EmptyResult(string id, string displayName)
        {
            Id = id;
            DisplayName = displayName;
        }

        public string Id { get; }
        public string DisplayName { get; }
    }
}
