/*
 * Note priorities with explicit values from Hidden at 0 to Danger at 4.
 */
namespace PriraTor.WebApps.Indexing.ReadModel.Enums
{
    public enum NotePriority
    {
        Hidden = 0,
        Information = 1,
        Success = 2,
        Warning = 3,
        Danger = 4
    }
}
