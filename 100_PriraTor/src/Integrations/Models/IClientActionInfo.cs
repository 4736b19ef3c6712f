/*
 * Read-only identity and display text for one client action type.
 */
namespace PriraTor.Integrations.Models
{
    public interface IClientActionInfo
    {
        string Id { get; }

        string DisplayName { get; }

        string Description { get; }

        ClientActionTypes ActionType { get; }
    }
}
