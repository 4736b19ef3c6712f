/*
 * Holds the ordered pages that make up one output document; the list constructor keeps its own
 * copy of them.
 */
using System.Collections.Generic;
using System.Linq;

namespace DocumentSplitter.Models
{
    public class DocumentSplit
    {
        public DocumentSplit()
        { }

        public DocumentSplit(IList<DocumentSplitPage> pages)
        {
            Pages = pages.ToList();
        }

        public List<DocumentSplitPage> Pages { get; set; }
    }
}
