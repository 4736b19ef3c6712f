/*
 * Models one page of a document and its processing state, plus a barcode summary record and a
 * helper that reduces discard-pages options. A page points at its render file through
 * PageReference, may keep alternate renders, and links back to the input document and the source
 * page number it came from. Pages are made with CreateNew, which assigns a fresh Guid. Clone
 * copies a page so its lists and annotation bytes can change independently, and CloneAsNew also
 * gives the copy a new identity. Enhancement results build up through RegisterAppliedEnhancements,
 * and RotationApplied derives the page's rotation from them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PriraTor.Configuration.Models;
using PriraTor.Core.Documents.Collections;
using PriraTor.Core.Documents.Separation;
using PriraTor.Core.Recognition.Integrations.SmartZone;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.Images.Enhancements;
using PriraTor.Recognition;
using PriraTor.Scanning;

#nullable enable annotations

namespace PriraTor.Core.Documents
{
    /// <summary>
    /// Immutable record of one barcode found on a page: its text, two value fields, its position
    /// and its type flags.
    /// </summary>
    public class DocumentBarcodeSummary : IDocumentBarcodeSummary
    {
        public required string Text { get; init; }
        
        public required string Value1 { get; init; }
        
        public required string Value2 { get; init; }

        public required Point Location { get; init; }

        public required BarcodeTypeFlags Type { get; init; }
    }

    public class DocumentPage : IDocumentPage
    {
        public Guid Guid { get; set; }
        
        public int Revision { get; set; }

        public required IFilePageReference PageReference { get; set; }

        public List<IFilePageReference>? AlternateRenders { get; set; }

        /// <summary>
        /// List implements IReadOnlyList, so interface callers see the same list, not a copy.
        /// </summary>
        IReadOnlyList<IFilePageReference>? IDocumentPage.AlternateRenders => AlternateRenders;

        public InputDocument? SourceDocument { get; set; }

        IInputDocument? IDocumentPage.SourceDocument => SourceDocument;

        public ScannedPageInfo? ScannedPageInfo { get; set; }
        
        public ScanSource? ScanSource { get; set; }

        public int SourcePageNumber { get; set; }

        public DocumentSeparators SeparatorType { get; set; }

        public DocumentSeparators AutoSeparatorType { get; set; }

        public PageRecognitionResults? RecognitionResults { get; set; }

        public List<IEnhancementResult>? AppliedEnhancements { get; set; }

        public AnnotationSources AnnotationSource { get; set; }

        public byte[]? AnnotationData { get; set; }

        public bool AnnotationsBranded { get; set; }
        
        public OriginalDocumentPriority OriginalDocumentPriority { get; set; }

        /// <summary>
        /// A null enhancement list is treated as empty. The angle is rounded half away from zero,
        /// so 89.6 gives 90, 45.5 gives 46 and -45.5 gives -46.
        /// </summary>
        public int RotationApplied
        {
            get
            {
                return Convert.ToInt32(Math.Round(new RotationFromEnhancementResultsQuery(AppliedEnhancements ?? []).RotationAngle, MidpointRounding.AwayFromZero));
            }
        }

        /// <summary>
        /// MemberwiseClone copies every field, so SourceDocument, RecognitionResults and the items
        /// inside the lists stay shared. Only the AlternateRenders and AppliedEnhancements lists
        /// and the AnnotationData array are new, and null ones stay null. StorePageRenders relies
        /// on this when it replaces AlternateRenders entries on the clone and leaves the original's
        /// list untouched.
        /// </summary>
        public DocumentPage Clone()
        {
            var clone = MemberwiseClone() as DocumentPage;
            clone!.AlternateRenders = AlternateRenders?.ToList();
            clone.AnnotationData = AnnotationData?.ToArray();
            clone.AppliedEnhancements = AppliedEnhancements?.ToList();
            return clone;
        }

        /// <summary>
        /// Same copy as Clone, Revision included, but with a new Guid so it counts as a separate
        /// page.
        /// </summary>
        public DocumentPage CloneAsNew()
        {
            var clone = Clone();
            clone.Guid = Guid.NewGuid();
            return clone;
        }

        // Added for the build: a page with no input document behind it (KfiManager's basic document
        // info over an image file); its source page number is the page's own.
        public static DocumentPage CreateNew(IFilePageReference page_reference)
            => CreateNew(page_reference, null, page_reference.PageNumber);

        /// <summary>
        /// Revision starts at 0, and separator types, enhancements and annotations keep their
        /// defaults.
        /// </summary>
        public static DocumentPage CreateNew(IFilePageReference page_reference, InputDocument source_document, int source_page_number)
        {
            return new DocumentPage
            {
               Guid = Guid.NewGuid(),
               PageReference = page_reference,
               SourceDocument = source_document,
               SourcePageNumber = source_page_number
            };
        }
        
        /// <summary>
        /// Only results whose outcome is Applied are kept. The list is created on first use and
        /// appended to afterwards, so registering the same result twice stores it twice.
        /// </summary>
        public void RegisterAppliedEnhancements(IEnumerable<IEnhancementResult> enhancement_results)
        {
            var applied_enhancements_results = enhancement_results.Where(result => result.Outcome == EnhancementOutcome.Applied);
            if (AppliedEnhancements == null)
            {
                AppliedEnhancements = applied_enhancements_results.ToList();
            }
            else
            {
                AppliedEnhancements.AddRange(applied_enhancements_results);
            }
        }

        /// <summary>
        /// Sets both properties to the same value, so AutoSeparatorType remembers the automatic
        /// choice even if SeparatorType is reassigned later.
        /// </summary>
        public void SetAutoSelectedSeparatorType(DocumentSeparators separator_type)
        {
            SeparatorType = separator_type;
            AutoSeparatorType = separator_type;
        }
    }

    public static class DocumentPagesToDiscard
    {
        /// <summary>
        /// Given a configuration that instructs to discard pages at the start of a batch adjust it to take into account other
        /// parts of the process outside of initial batch creation
        /// </summary>
        public static DiscardPagesOptions Simplify(DiscardPagesOptions discard_options, Batch batch)
        {
            // Exit clause - if the action only applies to the first document and that doesn't include the current one just return
            // a command to discard none
            if (batch.CompletedDocuments?.Count > 0 && discard_options.OnlyAppliesToFirstDocument || discard_options.ActualPagesToDiscard == 0)
            {
                // Because && binds tighter than ||, this branch runs when (there are completed
                // documents and the option only covers the first document) or ActualPagesToDiscard
                // is 0. A null CompletedDocuments counts as no completed documents.
                return new DiscardPagesOptions { DiscardType = DiscardPagesType.None, PagesToDiscard = 0 };
            }
            
            // Convert to more basic types
            if (discard_options.DiscardType == DiscardPagesType.DetectedAndDiscard)
            {
                // The page count carries over unchanged. Only the type is mapped to its simpler
                // form.
                return new DiscardPagesOptions { DiscardType = DiscardPagesType.DetectedStart, PagesToDiscard = discard_options.PagesToDiscard };
            }

            if (discard_options.DiscardType == DiscardPagesType.DetectEveryXPagesAndDiscard)
            {
                return new DiscardPagesOptions { DiscardType = DiscardPagesType.EveryFirstXPages, PagesToDiscard = discard_options.PagesToDiscard };    
            }
            
            // If we haven't simplified it this far just return the original options
            return discard_options;
        }
    }
}
