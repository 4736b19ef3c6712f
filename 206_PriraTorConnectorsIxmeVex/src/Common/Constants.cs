/*
 * Holds one public integer constant, MAX_RESULTS, set to 200.
 */
namespace PriraTor.Connectors.IxmeVex.Common;

public static class Constants
{
    public const int MAX_RESULTS = 200;
}
