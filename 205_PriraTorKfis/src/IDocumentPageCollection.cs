/*
 * A read-only collection of document pages that also allows lookup by index.
 */
using System.Collections.Generic;
using PriraTor.Documents;

namespace PriraTor.Kfis;

public interface IDocumentPageCollection : IReadOnlyCollection<IDocumentPage>
{
    IDocumentPage PageAtIndex(int index);

}
