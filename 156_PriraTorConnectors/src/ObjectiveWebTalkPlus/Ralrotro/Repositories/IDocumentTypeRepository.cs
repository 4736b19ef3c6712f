/*
 * Looks up document types by id, or by name returning a read-only list of matches.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Repositories;

internal interface IDocumentTypeRepository
{
    Task<IReadOnlyList<DocumentType>> FindByName (string name);
    Task<DocumentType> GetById (string id);
}
