/*
 * Returns document properties asynchronously; the Task completes with the whole list at once.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PriraTor.Documents;

namespace PriraTor.Core.Documents.DocumentPropertyProviders;

public interface IDocumentPropertiesProvider
{
    Task<List<DocumentProperty>> GetProperties();
}
