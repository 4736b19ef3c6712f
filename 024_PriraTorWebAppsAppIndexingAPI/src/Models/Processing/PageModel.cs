/*
 * Page settings for processing views: identity, group, history detail and layout options, with
 * sizes held as strings.
 */
namespace PriraTor.WebApps.App.Indexing.API.Models.Processing
{
    public class PageModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public GroupModel Group { get; set; }
        public bool DetailedHistory { get; set; }
        /// <summary>
        /// The fields header shows by default, while both width options default to false.
        /// </summary>
        public bool ShowFieldsHeader { get; set; } = true;
        public bool UseFullScreenWidth { get; set; } = false;
        public bool UseFullWidthGrids { get; set; } = false;
        public string FieldsColWidth { get; set; }
        public string GridFieldsHeight { get; set; }
        public string ConfidenceBadgeDisplayLevel { get; set; }
    }
}
