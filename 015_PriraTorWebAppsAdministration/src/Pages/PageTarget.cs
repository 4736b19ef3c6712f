namespace PriraTor.WebApps.Administration.Pages
{
    public class PageTarget
    {
        /// <summary>
        /// The target ID of the page. Page IDs are configured in the Pages section of the Admin Portal.
        /// As this integration is designed to target system agnostic pages the framework simply requires the ID to determine the correct target page. 
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Lookup is an alternative to Id; LookupIsId marks whether Lookup holds a page ID.
        /// </summary>
        public string Lookup { get; set; }
        public bool LookupIsId { get; set; }
    }
}
