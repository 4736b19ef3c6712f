/*
 * Bundle output item holding a name and subject, with attachments included unless turned off.
 */
using PriraTor.WebApps.Administration.Pages.Forms.Output;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Forms
{
    public class BundleItem : IBundleOutputItem
    {
        public BundleItem(string name) => Name = name;

        /// <summary>
        /// Leaves Name null, since it has no setter.
        /// </summary>
        public BundleItem()
        {
        }

        public string Name { get; }
        public string SubjectName { get; set; }
        public bool IncludeAttachments { get; set; } = true;
    }
}
