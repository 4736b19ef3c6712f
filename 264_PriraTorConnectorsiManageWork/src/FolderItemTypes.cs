/*
 * Kinds of folder tree items, each with a fixed numeric value. Workspace tags the monikers that
 * workspace search results carry.
 */
namespace PriraTor.Connectors.iManageWork;

enum FolderItemTypes
{
    ServerRoot = 0,
    Client = 1,
    ClientsTab = 2,
    Document = 3,
    FavouritesTab = 4,
    Folder = 5,
    Matter = 6,
    MattersTab = 7,
    RecentClientsTab = 8,
    RecentMattersTab = 9,
    MyMattersTab = 10,
    Tab = 11,
    Workspace = 12
}
