/*
 * Exposes an FUA upload page's size, file-type and count limits, each as null when its restriction
 * flag is off; the values are read from the page on every access.
 */
using PriraTor.WebApps.Administration.Pages.Upload;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Upload;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Upload {
    class LegacyRestrictions : IRestrictions
    {
        private readonly FUAPage _page;

        public LegacyRestrictions(FUAPage page)
        {
            _page = page;
        }

        public long? Length
        {
            get
            {
                // For example, RestrictFileSize false with an amount of 1048576 gives null; with
                // the flag set to true it gives 1048576.
                if (!_page.RestrictFileSize) return null;

                return _page.RestrictFileSizeAmount;
            }
        }

        public string Type
        {
            get
            {
                if (!_page.RestrictFileTypes) return null;

                return _page.RestrictFileTypesRegex;
            }
        }

        public int? Count
        {
            get
            {
                if (!_page.RestrictFileCount) return null;

                return _page.RestrictFileCountAmount;
            }
        }
    }
}
