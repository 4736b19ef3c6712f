/*
 * Finds a queue id for a QueueLookup, optionally creating one, and reads a queue's info by Guid.
 */
using PriraTor.WebApps.Administration.Pages.Indexing;
using System;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Indexing.Services;

public interface IQueueLocator
{
    Task<Guid?> Locate(QueueLookup target, bool createQueue = false);

    Task<QueueInfoResult> LookupQueueInfo(Guid queueId);
}
