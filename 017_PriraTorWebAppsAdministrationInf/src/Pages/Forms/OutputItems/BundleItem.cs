/*
 * Bundle output item with a fixed Name, a settable subject name and an IncludeAttachments flag
 * that starts true.
 */
using PriraTor.WebApps.Administration.Pages.Forms.OutputItems;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Forms.OutputItems
{
    public class BundleItem : IBundleOutputItem
    {
        public string Name { get; }
        public string SubjectName { get; set; }
        public bool IncludeAttachments { get; set; } = true;

        public BundleItem(string name)
        {
            Name = name;
        }
        
        /// <summary>
        /// Name has no setter, so an item built this way keeps a null Name.
        /// </summary>
        public BundleItem()
        {
        }
    }
}
