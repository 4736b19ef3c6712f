/*
 * Exposes an RIA page's capture fields as ICaptureField wrappers; the Select is deferred, so each
 * enumeration of Fields builds fresh CaptureField objects.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Indexing
{
    using Administration.Pages.Indexing;

    internal class Capture : ICapture
    {
        public Capture(RIAPage ria)
        {
            Fields = ria.CaptureFields.Select(s => new CaptureField(s));
        }
        public IEnumerable<ICaptureField> Fields { get; }
    }
}
