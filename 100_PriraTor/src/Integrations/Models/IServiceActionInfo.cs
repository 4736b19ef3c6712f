/*
 * Read-only identity and display text for one service action type.
 */
namespace PriraTor.Integrations.Models
{
    public interface IServiceActionInfo
    {
        string Id { get; }

        string DisplayName { get; }

        string Description { get; }

        ServiceActionTypes ActionType { get; }
    }
}
