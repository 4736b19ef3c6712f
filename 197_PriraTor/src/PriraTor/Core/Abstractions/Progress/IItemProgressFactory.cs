/*
 * Creates an ItemProgress, with defaults for an empty title and message, maximum 100 and value 0.
 */
namespace PriraTor.Core.Abstractions.Progress
{
    public interface IItemProgressFactory
    {
        ItemProgress CreateItemProgress(string? title = null, string? status_message = null, int status_max = 100, int status_value = 0);
    }

}
