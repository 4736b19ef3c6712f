/*
 * Translates an RIAPage's auto-open setting into an AutoOpenType and AutoOpenOrder pair, mapping
 * each known type string to a sort key and direction.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Indexing;

internal class LegacyProcessDisplayConfiguration : IProcessDisplayConfiguration
{
    public LegacyProcessDisplayConfiguration(RIAPage ria)
    {
        // When auto-open is off, the order stays at its Desc initializer.
        if (!ria.AutoOpenNextFile)
        {
            AutoOpenType = AutoOpenType.Off;
            return;
        }

        // Matching is exact and case-sensitive, and an unknown string leaves AutoOpenType at its
        // default value. "size" and "position" set no order, so they keep Desc. For example,
        // "oldest" gives FileModified with Asc.
        switch (ria.AutoOpenNextFileType)
        {
            case "newest":
                AutoOpenType = AutoOpenType.FileModified;
                AutoOpenOrder = AutoOpenOrder.Desc;
                break;
            case "oldest":
                AutoOpenType = AutoOpenType.FileModified;
                AutoOpenOrder = AutoOpenOrder.Asc;
                break;
            case "size":
                AutoOpenType = AutoOpenType.FileSize;
                break;
            case "alphabetical":
                AutoOpenType = AutoOpenType.FileName;
                AutoOpenOrder = AutoOpenOrder.Asc;
                break;
            case "position":
                AutoOpenType = AutoOpenType.Position;
                break;
        }
    }

    public AutoOpenType AutoOpenType { get; }
    public AutoOpenOrder AutoOpenOrder { get; } = AutoOpenOrder.Desc;
}
