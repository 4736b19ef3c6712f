/*
 * Assembles the LicenseModel from the license manager's license and status plus the cloud license
 * settings. Two message helpers pick text from the status flags. Both rely on willExpireSoon,
 * whose threshold is 14 days when cloud licensed and 30 days otherwise, measured by daysLeft.
 */
using PriraTor.WebApps.Administration.API.Models.License;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.License;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.License.Handlers;

public static class GetLicenseHandler
{
    public class Handler : IRequestHandler<GetLicenseRequest, LicenseModel>
    {
        private readonly ILicenseManager _licenseManager;
        private readonly SettingsModel _settingsModel;
        private readonly ConfigurationService _configurationService;

        public Handler(ILicenseManager licenseManager, SettingsModel settingsModel, ConfigurationService configurationService)
        {
            _licenseManager = licenseManager;
            _settingsModel = settingsModel;
            _configurationService = configurationService;
        }

        public async Task<LicenseModel> Handle(GetLicenseRequest request, CancellationToken cancellationToken)
        {
            return new LicenseModel()
            {
                License = _licenseManager.License,
                Error = getError(),
                StatusMessage = getStatus(),
                Status = _licenseManager.Status,
                CmsLicenseId = _settingsModel.CloudLicenseConfiguration.CmsLicenseId,
                LastLicenseSync = _settingsModel.CloudLicenseConfiguration.LastSynced
            };
        }

        private string? getStatus()
        {
            // An invalid license gets no status message. A valid one gets the expiry message only
            // when it is not expiring soon; the expiring-soon case is reported by getError
            // instead.
            if (!_licenseManager.Status.Valid)
            {
                return null;
            }

            if (!willExpireSoon())
            {
                return expiryMessage();
            }

            return null;
        }

        private string expiryMessage()
        {
            DateTime? expiry = _licenseManager.License?.Expiry;
            // With no license the difference is zero, so the text reads "today". TotalDays keeps
            // fractions, so an expiry 3.5 days away reads "in 3.5 days".
            var days = ((expiry ?? DateTime.Today) - DateTime.Today).TotalDays;
            var expiryDesc = days > 0 ? $"in {days} days on {expiry:D}" : "today";
            return "This instance of PriraTor WebApps is set to expire " + expiryDesc;
        }

        private string? getError()
        {
            // The checks run in a fixed order and the first match wins, so an expired license
            // reports expiry even if it is also a demonstration instance.
            if (!_licenseManager.Status.Found)
            {
                return "This instance of PriraTor WebApps is not licensed";
            }

            if (_licenseManager.Status.Expired)
            {
                return "This instance of PriraTor WebApps has expired";
            }

            if (!_licenseManager.Status.Valid)
            {
                return "This instance of PriraTor WebApps does not have a valid license";
            }

            if (willExpireSoon())
            {
                return expiryMessage();
            }

            if (_licenseManager.Status.Demonstration)
            {
                return "This is a Demonstration instance of PriraTor WebApps";
            }
         
            return null;
        }

        private bool willExpireSoon()
        {
            if (_configurationService.IsCloudLicensed())
            {
                return daysLeft() <= 14;
            }

            return daysLeft() <= 30;
        }

        private int daysLeft()
        {
            if (_licenseManager.License == null)
            {
                return -1;
            }
            // For example, an expiry at noon three days from today gives 3.5 days, floored to 3.
            // An expiry yesterday gives -1, as does a missing license, and both count as expiring
            // soon.
            return (int) Math.Floor((_licenseManager.License.Expiry - DateTime.Today).TotalDays);
        }
    }
}
