/*
 * Pairs an identifier with its description as an immutable value.
 */
namespace PriraTor.Connectors.AuthorityAltitude.Actions.RecordLinks;

internal record RecordLink(string Id, string Description);
