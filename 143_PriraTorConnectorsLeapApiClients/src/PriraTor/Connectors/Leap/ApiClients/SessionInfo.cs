/*
 * Immutable record of the firm, staff and user ids, all required.
 */
namespace PriraTor.Connectors.Leap.ApiClients;

public record SessionInfo
{
    public required Guid FirmId { get; init; }
    public required Guid StaffId { get; init; }
    public required Guid UserId { get; init; }
}
