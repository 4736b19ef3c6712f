namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing;

/// <summary>
/// The indexing API's (024) names for the selection types: every page the user may view (Global), the front end's own
/// page (Queue), its page's group (Group) and a chosen app page group (AppQueueGroup). Kept off the enum, whose names
/// the settings store and write.
/// </summary>
public static class FrontEndQueueSelectionTypeNames
{
    extension(FrontEndQueueSelectionType)
    {
        public static FrontEndQueueSelectionType Global => FrontEndQueueSelectionType.UserAccessiblePages;
        public static FrontEndQueueSelectionType Queue => FrontEndQueueSelectionType.CurrentPage;
        public static FrontEndQueueSelectionType Group => FrontEndQueueSelectionType.CurrentGroup;
        public static FrontEndQueueSelectionType AppQueueGroup => FrontEndQueueSelectionType.SpecificGroup;
    }
}
