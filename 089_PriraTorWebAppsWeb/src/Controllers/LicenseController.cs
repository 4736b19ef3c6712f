/*
 * Shows the current license status, with an optional error message.
 */
using System;
using PriraTor.WebApps.License;
using Microsoft.AspNetCore.Mvc;

namespace PriraTor.WebApps.Web.Controllers
{
    public class LicenseController : Controller
    {
        private readonly ILicenseManager _licenseManager;

        public LicenseController(ILicenseManager licenseManager)
        {
            _licenseManager = licenseManager;
        }

        public ActionResult Status(String message)
        {
            // The message is stored only when given, so a plain status view has no error text.
            if (message != null)
                ViewBag.ErrorMessage = message;

            return View(_licenseManager.License);
        }
    }
}
