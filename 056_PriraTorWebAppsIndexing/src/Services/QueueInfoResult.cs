/*
 * Flat record pairing a page, one of its queue types and a queue, each by id and name.
 */
namespace PriraTor.WebApps.Indexing.Services;

public class QueueInfoResult
{
  public string PageId { get; set; }
  public string PageName { get; set; }

  public Guid QueueTypeId { get; set; }
  public string QueueTypeName { get; set; }

  public string QueueTypeType { get; set; }

  public Guid QueueId { get; set; }
  public string QueueName { get; set; }
}
