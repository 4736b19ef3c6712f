/*
 * Makes an independent copy of a DFAPage by round-tripping it through XML serialization, then
 * gives the copy a new id, a " (cloned)" name suffix and a disabled state. Each share link gets a
 * new id and a suffixed alias so the copy's links don't clash with the source's. Any page that is
 * not a DFAPage gives null.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace PriraTor.WebApps.Administration.Infrastructure.Services;

public class FormsPageCloner : IPageCloner<IAppPage>
{
    private readonly ILogger _logger;

    public FormsPageCloner(Microsoft.Extensions.Logging.ILogger<FormsPageCloner> logger)
    {
        _logger = logger;
    }

    public IAppPage Clone(IAppPage page)
    {
        if (page is not DFAPage dfa)
            return null;

        var cloned = clone(dfa);

        cloned.Id = Guid.NewGuid().ToString();
        cloned.Name += " (cloned)";
        cloned.Enabled = false;

        duplicateShareLinks(cloned);

        return cloned;
    }

    private void duplicateShareLinks(DFAPage cloned)
    {
        //Just stop new links from having the same alias as the old ones
        foreach (var link in cloned.Links)
        {
            link.Id = Guid.NewGuid();
            // An alias "invoice" becomes "invoice-" plus the first 8 hex digits of a new GUID,
            // since format "n" writes 32 hex digits with no hyphens.
            link.Alias = $"{link.Alias}-{Guid.NewGuid().ToString("n").Substring(0, 8)}";
        }
    }

    private DFAPage clone(DFAPage ria)
    {
        using var stream = new MemoryStream();
        Serialiser.Serialize(stream, ria);
        stream.Position = 0;

        return (DFAPage)Serialiser.Deserialize(stream);
    }

    /// <summary>
    /// One serializer per type is built once and shared, because constructing an XmlSerializer is
    /// costly.
    /// </summary>
    private static readonly XmlSerializer Serialiser = new XmlSerializer(typeof(DFAPage));
}
