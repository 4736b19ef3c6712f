/*
 * Holds a viewer's document pages, the page being viewed, and processing info for its KFI.
 */
using System.Collections.Generic;

namespace PriraTor.Core.Kfis.Discovery.UI.Models
{
    public class ActiveViewerDocument 
    {
        public IReadOnlyList<ViewerDocumentPage> DocumentPages { get; init; }
        public ViewerDocumentPage ViewedPage { get; set; }
        public KfiProcessingInfo Kfi { get; set; }


    }
}
