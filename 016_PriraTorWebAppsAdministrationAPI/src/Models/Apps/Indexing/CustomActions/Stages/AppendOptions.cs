/*
 * Whether a stage adds its value after the existing one, before it, or not at all.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages
{
    public enum AppendOptions
    {
        Append,
        Prepend,
        NoAction
    }
}
