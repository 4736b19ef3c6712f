/*
 * Wraps a resolved value, so that a null wrapper means the handler declined.
 */
namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Common.Placeholders
{
    record PlaceholderValue(string Value);
}
