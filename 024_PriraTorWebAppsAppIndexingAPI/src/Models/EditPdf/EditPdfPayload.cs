/*
 * Request body holding a list of page modifications and a flag for copying the document metadata.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.App.Indexing.API.Models.EditPdf;

public class EditPdfPayload
{
    public List<PdfModificationModel> Modifications { get; set; } = new();

    public bool CopyMetadata { get; set; }
}
