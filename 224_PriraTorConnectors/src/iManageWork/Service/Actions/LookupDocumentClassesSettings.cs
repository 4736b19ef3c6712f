/*
 * Holds the parsed parent class filter and result cap for class lookups.
 */
namespace PriraTor.Connectors.iManageWork.Service.Actions
{
    internal record LookupDocumentClassesSettings
    {
        public string ParentDocumentClassName { get; init; }

        public int MaxResults { get; init; }
    }
}
