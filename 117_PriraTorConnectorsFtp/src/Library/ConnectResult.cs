/*
 * Immutable outcome of a connection attempt: a success flag plus error text.
 */
namespace PriraTor.Connectors.Ftp.Library;

public record ConnectResult(bool Succeeded, string ErrorMessage);
