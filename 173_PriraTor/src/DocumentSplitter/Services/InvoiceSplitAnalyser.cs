/*
 * Groups a document's pages into invoice splits in three passes over a shared list of pages not
 * yet assigned. First, pages with the same ABN, invoice number and document type form a split.
 * Next, each remaining page joins the split holding the page just before it, when its non-empty
 * fields agree with a page there. Whatever is left becomes a split of its own. The two fields
 * carry state between passes and are reset by each Analyse call, so concurrent calls on one
 * instance would share them.
 */
using System.Collections.Generic;
using System.Linq;
using DocumentSplitter.Models;

namespace DocumentSplitter.Services
{
    public class InvoiceSplitAnalyser
    {
        private List<DocumentSplit> _documentSplits;
        private List<DocumentSplitPage> _unmatchedPages;

        public List<DocumentSplit> Analyse(IReadOnlyList<DocumentSplitPage> pages)
        {
            _documentSplits = new List<DocumentSplit>();
            _unmatchedPages = pages.ToList();

            MatchAbnAndInvoiceNumber();
            MatchRemainingDocIdsDesc();
            CreateNewOutOfRemains();

            _documentSplits.RemoveAll(split => split.Pages.Count == 0);

            return _documentSplits;
        }

        private void CreateNewOutOfRemains()
        {
            var page_array = _unmatchedPages.ToArray();
            // Iterates a copy, because removing items from the list being enumerated would throw.
            foreach (var page in page_array)
            {
                var new_pages = new[] { page };
                _documentSplits.Add(new DocumentSplit(new_pages));
                _unmatchedPages.Remove(page);
            }
        }

        private void MatchAbnAndInvoiceNumber()
        {
            // Pages with an empty ABN or document type are not grouped here. Grouped pages need
            // not be adjacent: pages 1 and 7 with equal keys form one split, kept in page-list
            // order.
            var matched_groups = _unmatchedPages
                .Where(page => page.IndexData.ABN != "" && page.IndexData.DocumentType != "")
                .GroupBy(page => new { page.IndexData.ABN, page.IndexData.InvoiceNumber, page.IndexData.DocumentType })
                .ToArray();

            foreach (var group in matched_groups)
            {
                var new_main_pages = new List<DocumentSplitPage>();
                foreach (var page in group)
                {
                    // Only the invoice number can still be empty at this point. Such pages stay
                    // unmatched, and a group made only of them adds no split.
                    if (page.IndexData.ABN == "" || page.IndexData.InvoiceNumber == "") continue;
                    new_main_pages.Add(page);
                    _unmatchedPages.Remove(page);
                }

                if (new_main_pages.Any())
                {
                    _documentSplits.Add(new DocumentSplit(new_main_pages));
                }
            }
        }

        private void MatchRemainingDocIdsDesc()
        {
            var page_array = _unmatchedPages.ToArray();
            // Pages are visited in list order and are added to splits as the loop goes, so a run
            // of consecutive pages chains together. For example, page 4 joins the split that holds
            // page 3, and page 5 then finds page 4 there. This chaining depends on pages appearing
            // in ascending page order.
            for (var i = 0; i < page_array.Length; i++)
            {
                var page = page_array[i];
                // The 'with' copy keeps every other member of the reference and changes only the
                // page number. Record equality in FindDocumentSplitWithPage then matches the page
                // before this one.
                var prev_page_ref = page.Reference with { PageNumber = page.Reference.PageNumber - 1 };
                var prev_split = FindDocumentSplitWithPage(prev_page_ref);
                if (prev_split == null ||
                    !prev_split.Pages.Any(x => IsUnmatchedPageRelatedToDocumentSplitPage(page.IndexData, x.IndexData)))
                    continue;

                prev_split.Pages.Add(page);
                _unmatchedPages.Remove(page);
            }
        }

        private DocumentSplit FindDocumentSplitWithPage(PdfPageReference page_reference)
        {
            return _documentSplits.FirstOrDefault(
                    split => split.Pages.Any(page => page.Reference.Equals(page_reference)));
        }

        /// <summary>
        /// Each field must either equal the split page's value or be empty on the unmatched page.
        /// For example, a page with only AccountNumber 'A1' set is related to any split page whose
        /// AccountNumber is 'A1'.
        /// </summary>
        private static bool IsUnmatchedPageRelatedToDocumentSplitPage(PageIndexData page, PageIndexData compare_to)
        {
            return (page.DocumentType == compare_to.DocumentType || page.DocumentType == "") &&
                   (page.InvoiceNumber == compare_to.InvoiceNumber || page.InvoiceNumber == "") &&
                   (page.AccountNumber == compare_to.AccountNumber || page.AccountNumber == "") &&
                   (page.ABN == compare_to.ABN || page.ABN == "");
        }
    }    
}
