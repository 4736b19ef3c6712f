/*
 * Result of a hook action for one item, with an optional processor id and a page id.
 */
namespace PriraTor.WebApps.App.Indexing.API.Models;

public class HookActionResponse
{
    public Guid ItemId { get; set; }

    public HookActionType Action { get; set; }

    public Guid? ProcessorId { get; set; }

    public string PageId { get; set; }

    public HookActionResultType Result { get; set; }

    /// <summary>
    /// Builds a no-op result for the given item and action; ProcessorId and PageId are not set, so
    /// they stay null.
    /// </summary>
    public static HookActionResponse NoOp(Guid ItemId, HookActionType Action)
    {
        return new HookActionResponse()
        {
            ItemId = ItemId,
            Action = Action,
            Result = HookActionResultType.NoOp
        };
    }
}
