/*
 * Marks whether a modifier applies before or after a search runs.
 */
namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Import;

public enum ModifierTypes
{
    BeforeSearch,
    AfterSearch
}
