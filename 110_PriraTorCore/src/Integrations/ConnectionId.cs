/*
 * Wraps a connection's Id string in a record with value equality.
 */
namespace PriraTor.Core.Integrations;

public record ConnectionId(string Id);
