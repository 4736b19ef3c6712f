/*
 * Selects whether a returned value carries the object id, the name, or both.
 */
namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Common;

internal enum ReturnValueTypeEnum
{
    ObjectIdString,
    ObjectIdNameString,
    ObjectNameString
}
