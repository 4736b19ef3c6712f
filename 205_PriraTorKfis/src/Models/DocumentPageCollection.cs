/*
 * A List of document pages that also serves as IDocumentPageCollection, created empty or from an
 * existing page sequence.
 */
using PriraTor.Documents;
using System.Collections.Generic;

namespace PriraTor.Kfis.Models
{
    public class DocumentPageCollection : List<IDocumentPage>, IDocumentPageCollection
    {
        public DocumentPageCollection()
        {
        }

        public DocumentPageCollection(IEnumerable<IDocumentPage> collection) : base(collection)
        {
        }

        /// <summary>
        /// Plain List indexer access, so an out-of-range index throws ArgumentOutOfRangeException.
        /// </summary>
        public IDocumentPage PageAtIndex(int index)
        {
            return this[index];
        }
    }
}
