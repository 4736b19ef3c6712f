using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Indexing;

internal class LegacyProcessDisplayConfiguration : IProcessDisplayConfiguration
{
    public LegacyProcessDisplayConfiguration(RIAPage ria)
    {
        if (!ria.AutoOpenNextFile)
        {
            AutoOpenType = AutoOpenType.None;
            return;
        }

        // An unrecognised type leaves AutoOpenType at its default while auto-open is on. "size"
        // and "position" keep the default descending order.
        switch (ria.AutoOpenNextFileType)
        {
            case "newest":
                AutoOpenType = AutoOpenType.Created;
                AutoOpenOrder = AutoOpenOrder.Descending;
                break;
            case "oldest":
                AutoOpenType = AutoOpenType.Created;
                AutoOpenOrder = AutoOpenOrder.Ascending;
                break;
            case "size":
                AutoOpenType = AutoOpenType.Size;
                break;
            case "alphabetical":
                AutoOpenType = AutoOpenType.Alphabetical;
                AutoOpenOrder = AutoOpenOrder.Ascending;
                break;
            case "position":
                AutoOpenType = AutoOpenType.Position;
                break;
        }
    }

    public AutoOpenType AutoOpenType { get; }
    /// <summary>
    /// Orders start descending and only "oldest" and "alphabetical" switch them to ascending.
    /// </summary>
    public AutoOpenOrder AutoOpenOrder { get; } = AutoOpenOrder.Descending;
}
