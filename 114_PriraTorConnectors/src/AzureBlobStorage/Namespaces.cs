// The SDK namespace that OutputDocument and BulkImportDocuments name in their using lines; no part declares a type in it.
namespace PriraTor.Connectors.Sdk.Core.Constants
{
}
