/*
 * Queue subtype adding nothing to QueueBase; only its type distinguishes it from SharedQueue.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;

public class PersonalQueue : QueueBase
{
}
