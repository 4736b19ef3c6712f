/*
 * Builds a new PDF from an ordered list of page references, which may come from several source
 * files. Each page is read by reopening its source file and extracting that page into a fresh
 * document. Fonts are merged before the document is saved. If the pages are exactly every page of
 * a single source, in order, the source file is copied instead of rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mivoza.Pdf;
using Mivoza.Pdf.Core;
using DocumentSplitter.Models;
using System.IO;

namespace DocumentSplitter.Services
{
    public class PdfService
    {
        public void MergePages(IReadOnlyList<PdfPageReference> page_references, string target_path)
        {
            // Paths differing only in letter case count as one source here.
            var multiple_source_paths = page_references.Select(p => p.FilePath)
                .Distinct(StringComparer.CurrentCultureIgnoreCase)
                .Count() > 1;

            PdfFixedDocument new_document = new PdfFixedDocument();

            foreach (PdfPageReference page_reference in page_references)
            {
                using (FileStream file = File.OpenRead(page_reference.FilePath))
                {
                    PdfFileEx pdf_file = new PdfFileEx(file);
                    file.Dispose();

                    //we want to avoid copying the original document where the new document is the same
                    if (!multiple_source_paths && page_references.Count == pdf_file.PageCount)
                    {
                        var page_numbers = System.Linq.Enumerable.Range(1, pdf_file.PageCount);
                        if (page_references.Select(p => p.PageNumber).SequenceEqual(page_numbers))
                        {
                            // File.Copy without overwrite throws if target_path already exists.
                            File.Copy(page_reference.FilePath, target_path);
                            return;
                        }
                    }

                    // References are 1-based while ExtractPage takes a zero-based index, so page 3
                    // becomes index 2.
                    var extracted_page = pdf_file.ExtractPage(page_reference.PageNumber - 1);
                    new_document.Pages.Add(extracted_page);
                }
            }

            // The optimizer merges the fonts of pages that came from separate extractions before
            // the document is written.
            PdfResourceOptimizer file_optimizer = new PdfResourceOptimizer(new_document);
            file_optimizer.MergeFonts();

            new_document.Save(target_path);
        }
    }
}
