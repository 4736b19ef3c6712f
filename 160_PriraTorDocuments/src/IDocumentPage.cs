using System;
using System.Collections.Generic;
using PriraTor.Documents.Abstractions;

namespace PriraTor.Documents
{
    /// <summary>
    /// Document Page Abstraction, used by Input and Output Document.
    /// Note this is read only.
    /// </summary>
    public interface IDocumentPage
    {
        /// <summary>
        /// Rendition of this page.
        /// </summary>
        IReadOnlyList<IFilePageReference> AlternateRenders { get; }

        /// <summary>
        /// Unique ID for this Page which carries across Batch processing stages.
        /// </summary>
        Guid Guid { get; set; }

        /// <summary>
        /// Current representation of this page.
        /// </summary>
        IFilePageReference PageReference { get; }

        /// <summary>
        /// Source Document containing this page, immediate and not original.
        /// </summary>
        IInputDocument SourceDocument { get; }

        /// <summary>
        /// Page Number from source document.
        /// </summary>
        int SourcePageNumber { get; }

        /// <summary>
        /// Have annotations been branded on to the image.
        /// </summary>
        bool AnnotationsBranded { get; set; }

        /// <summary>
        /// Rotation applied to this page in degrees.
        /// </summary>
        int RotationApplied { get; }
    }
}
