/*
 * Two value-equal records, each pairing an Id with a Name.
 */
namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Common
{
    record SlipOwnerRef(string Id, string Name);

    record WorkflowRef(string Id, string Name);
}
