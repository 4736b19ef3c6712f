/*
 * Serializable quick-link page model: the constructor tags it with the QLA page type, and Link
 * holds an abstract QuickLink.
 */
using PriraTor.WebApps.Administration.Infrastructure.Pages;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.QuickLinks
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    public class QLAPage : AppPage
    {
        public QLAPage()
        {
            PageType = PageType.QLA;
        }

        public QuickLink Link { get; set; }
    }

    /// <summary>
    /// XmlInclude lets XmlSerializer write and read a UrlQuickLink through the abstract Link
    /// property, and any new subtype needs its own XmlInclude.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(UrlQuickLink))]
    public abstract class QuickLink
    {
        protected QuickLink()
        {
        }
    }

    [Serializable]
    public class UrlQuickLink : QuickLink
    {
        public UrlQuickLink()
        {
        }

        public string Target { get; set; }
    }
}
