/*
 * Queue configuration that adds an email to the type id the base class reads from the given queue
 * type.
 */
using PriraTor.WebApps.Administration.Pages.Indexing;

namespace PriraTor.WebApps.Indexing.Commands;

public class OpenPersonalQueueConfiguration : OpenQueueConfiguration
{
    public OpenPersonalQueueConfiguration(IQueueType type, string email): base(type)
    {
        Email = email;
    }

    public string Email { get; }
}
