/*
 * Finds a page by id in the full list returned by the page management service and gives back the
 * first match or null; the explicit interface method forwards to the same lookup.
 */
using System.Linq;

namespace PriraTor.WebApps.Administration.Pages
{
    public class ServicePageLocator : IPageLocator<IPage>, IPageLocator
    {

        private readonly IPageManagementService _service;
        public ServicePageLocator(IPageManagementService service)
        {
            _service = service;
        }

        public IPage GetPage(string id)
        {
            return _service.GetPages().FirstOrDefault(p => p.Id == id);
        }

        IPage IPageLocator.GetPage(string id)
        {
            return GetPage(id);
        }

    }
}
