/*
 * Page model for the MTF page type, listing monitored folders and observees with an auto-refresh
 * interval in seconds; FoldersToMonitor is null until set.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using PriraTor.WebApps.Administration.Infrastructure.Pages;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Monitoring
{
    public class MTFPage : AppPage
    {
        public MTFPage()
        {
            // Set in the constructor, so each new MTFPage, including one XmlSerializer creates,
            // starts as PageType.MTF.
            PageType = PageType.MTF;
        }

        public List<MonitorFolder> FoldersToMonitor { get; set; }

        /// <summary>
        /// XmlElement writes each observee as a sibling element instead of nesting them in a
        /// wrapper element.
        /// </summary>
        [XmlElement(IsNullable = true)]
        public Observee[] Observees { get; set; }
        public int AutoRefreshPageSeconds { get; set; }
    }
}
