/*
 * Declares read-only caption lookup by alias, and the profile fields that search filters are
 * mapped to before a query is built.
 */
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.iManageWork.Library;

public interface IReadOnlyDatabasePropertyCache
{
    Task<string> GetCaptionAsync(string alias, CancellationToken cancellation_token);
}

internal enum ProfileSearchFields
{
    Name = 0,
    Description = 1,
    DocumentNumber = 2,
    Email = 3,
    ObjectId = 4,
    CustomProperty1 = 5,
    CustomProperty2 = 6,
    ParentName = 7,
    WorkspaceId = 8
}
