/*
 * Lists the kinds of node a moniker can name, each with a fixed integer; Unknown is zero, the
 * default for an unset Type.
 */
namespace PriraTor.Connectors.iManageWork.Service
{
    internal enum FolderItemTypes
    {
        Client = 14,
        ClientsTab = 7,
        Document = 1,
        FavouritesTab = 9,
        Folder = 4,
        Matter = 10,
        MattersTab = 6,
        RecentClientsTab = 8,
        RecentMattersTab = 2,
        MyMattersTab = 12,
        Search = 3,
        Tab = 21,
        Unknown = 0,
        Workspace = 5,
        ServerRoot = 13,
    }
}
