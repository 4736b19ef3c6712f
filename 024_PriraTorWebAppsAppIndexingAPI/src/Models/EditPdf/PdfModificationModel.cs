/*
 * Describes one page edit: a list of action kinds, the source page number, an optional move target
 * and rotation, a page number, and an Id that each new instance draws as a fresh Guid.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.WebApps.App.Indexing.API.Models.EditPdf;

public class PdfModificationModel
{
    public List<PdfModificationTypeModel> Action { get; set; } = new ();

    public int OriginalPageNumber { get; set; }

    public int? MoveTargetPageNumber { get; set; }

    public int? RotateDegrees { get; set; }

    public int PageNumber { get; set; }
    
    public Guid Id { get; set; } = Guid.NewGuid();
}
