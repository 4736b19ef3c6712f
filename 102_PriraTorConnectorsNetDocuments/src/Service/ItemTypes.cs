/*
 * Kinds of item: Root, repositories, cabinets, recent workspaces, workspaces, folders and
 * documents.
 */
namespace PriraTor.Connectors.NetDocuments.Service
{
    enum ItemTypes
    {
        Root,
        Repositories,
        Repository,
        Cabinets,
        Cabinet,
        RecentWorkspaces,
        Workspace,
        Folder,
        Document
    }
}
