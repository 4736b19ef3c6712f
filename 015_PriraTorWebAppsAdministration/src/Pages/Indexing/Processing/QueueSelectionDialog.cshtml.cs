/*
 * Settings holder implementing IFrontEnd: identity and display strings plus routing flags, a
 * page-id list and a default page. Every member is a public settable property, with no logic or
 * validation.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
    public class QueueSelectionDialog : IFrontEnd
    {
        // IFrontEnd's members, settable as on the other front ends (FrontEndBase).
        public System.Guid Id { get; set; }
        public string Name { get; set; }
        public string Alias { get; set; }
        public string Heading { get; set; }

        public bool UserSelectablePage { get; set; }

        public bool RestrictRouteToGroup { get; set; }

        public bool RestrictRouteToPageList { get; set; }

        /// <summary>
        /// Left null unless assigned, because no default array is created.
        /// </summary>
        public string[] RestrictedPageIds { get; set; }

        public bool RouteCommentsMandatory { get; set; }

        public string DefaultPage { get; set; }
    }
}
