namespace PriraTor.Connectors.Microsoft.OneDrive.Library;

/// <summary>
/// Defines the results of an operation
/// </summary>
public enum ResultStatus
{
  /// <summary>
  /// Success is zero, so a default ResultStatus reads as Success.
  /// </summary>
  Success,
  Cancelled,
  Error,
  Unauthorised
}
