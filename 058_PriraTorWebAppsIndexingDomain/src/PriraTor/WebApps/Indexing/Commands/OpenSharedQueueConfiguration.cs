/*
 * Configuration built from a SharedQueueType plus an optional name, which is stored as given and
 * is null when omitted.
 */
using PriraTor.WebApps.Administration.Pages.Indexing;

namespace PriraTor.WebApps.Indexing.Commands;

public class OpenSharedQueueConfiguration : OpenQueueConfiguration
{
    public const string DefaultName = "default";

    public string Name { get; }

    public OpenSharedQueueConfiguration(SharedQueueType type, string name = null) : base(type)
    {
        Name = name;
    }
}
