using System.Linq;
using PriraTor.WebApps.License.ConcurrentUsers;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace PriraTor.WebApps.Web.Controllers
{
    public class ConcurrentUserController : Controller
    {
        private IConcurrentUserService _concurrentUserService;

        public ConcurrentUserController(IConcurrentUserService concurrentUserService)
        {
            _concurrentUserService = concurrentUserService;
        }
    
        /// <summary>
        /// Module, the session cookie and the signed-in user name together select the licence
        /// status shown by the view.
        /// </summary>
        public ActionResult Status(string Module)
        {
            var UserId = HttpContext.User.Identity.Name;
            // If no X-NORVETRA-SESSION cookie is sent, the default pair has a null Value, so SessionId
            // is passed on as null.
            var SessionId = HttpContext.Request.Cookies.Where(y => y.Key == "X-NORVETRA-SESSION").FirstOrDefault().Value;
            var currentStatus = _concurrentUserService.CurrentUserStatus(Module, SessionId, UserId);
            return View(currentStatus);
        }
    }
}
