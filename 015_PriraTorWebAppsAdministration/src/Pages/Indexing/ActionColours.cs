/*
 * String constants naming the colours an action can take, held in a struct that serves only as a
 * holder for these constants.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing
{
    public struct ActionColours
    {
        public const string Success = "success";
        public const string Danger = "danger";
        public const string Primary = "primary";
        public const string Warning = "warning";
        public const string Default = "default";
        public const string Info = "info";
    }
}
