/*
 * Exposes a batch document's output pages as an indexed page collection. Every member re-runs
 * OutputPages() on each access, so Count, the indexer, PageAtIndex and enumeration reflect the
 * document's current pages rather than a stored snapshot.
 */
namespace PriraTor.Core.Kfis;

using System.Collections;
using PriraTor.Core.Documents;
using PriraTor.Documents;
using PriraTor.Kfis;

public class BatchDocumentPageCollection : IDocumentPageCollection
{
    private readonly BatchDocument _document;

    public BatchDocumentPageCollection(BatchDocument document)
    {
        _document = document;
    }

    /// <summary>
    /// Calling OutputPages() afresh each time means indexing walks the sequence from the start
    /// through ElementAt, and an out-of-range index throws ArgumentOutOfRangeException.
    /// </summary>
    private IEnumerable<IDocumentPage> PagesInternal => this._document.OutputPages();

    public int Count => this.PagesInternal.Count();

    public IDocumentPage this[int index] => this.PagesInternal.ElementAt(index);

    public IDocumentPage PageAtIndex(int index)
    {
        return this.PagesInternal.ElementAt(index);
    }

    public IEnumerator<IDocumentPage> GetEnumerator()
    {
        return this.PagesInternal.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.PagesInternal.GetEnumerator();
    }
}
