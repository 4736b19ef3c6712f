/*
 * Tells which kind of id a value is: FolderId, CabinetId or EnvId.
 */
namespace PriraTor.Connectors.NetDocuments.Common
{
    public enum IdType
    {
        FolderId,
        CabinetId,
        EnvId
    }
}
