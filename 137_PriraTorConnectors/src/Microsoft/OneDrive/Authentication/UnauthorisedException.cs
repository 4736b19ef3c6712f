namespace PriraTor.Connectors.Microsoft.OneDrive.Authentication;

/// <summary>
/// Represents an exception where the operation is unauthorised
/// </summary>
/// <param name="message">Message</param>
internal class UnauthorisedException(string message) : Exception(message) { }
