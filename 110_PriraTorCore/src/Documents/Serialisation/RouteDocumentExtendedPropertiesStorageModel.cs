/*
 * Declares no members, so an instance carries no stored data.
 */
namespace PriraTor.Core.Documents.Serialisation;

public class RouteDocumentExtendedPropertiesStorageModel
{
}
