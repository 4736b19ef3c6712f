/*
 * Holds the display name constant used by this connector.
 */
namespace PriraTor.Connectors.HPRecordsManager;

internal static class Constants {

  public const string DISPLAY_NAME = "AlraVia Content Manager";
}
