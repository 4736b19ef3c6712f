/*
 * Immutable record grouping a server URL with customer and database identifiers.
 */
namespace PriraTor.iManageWork.RestApi;

public record ConnectionInfo(Uri ServerUrl, string CustomerId, string DatabaseId);
