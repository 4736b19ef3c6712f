// PROBE (110-A): the class that IntegrationsUtil imports statically; its members are added from the callers.
namespace PriraTor.Core.LineItems;

internal static class LineItemRecogniser
{
}
