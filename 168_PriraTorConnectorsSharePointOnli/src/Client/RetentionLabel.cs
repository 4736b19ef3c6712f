/*
 * Wraps a retention label's string value in an immutable record with value equality.
 */
namespace PriraTor.Connectors.SharePointOnline.Client;

public record RetentionLabel(string Value);
