/*
 * Signals a missing page by id, keeping that id both in PageId and in the message.
 */
using System;

namespace PriraTor.WebApps.Administration.Infrastructure.Services;

public class AppPageNotFoundException : Exception
{
    public AppPageNotFoundException(string pageId)
        : base($"Page with Id {pageId} could not be found")
    {
        PageId = pageId;
    }

    public string PageId { get; }
}
