using System;
using System.IO;

namespace PriraTor.WebApps.License
{
    /// <summary>
    /// Holds the loaded web-app licence and answers whether it, and each module in it, is in force.
    /// Implemented by LicenseManager (PriraTor.WebApps.License).
    /// </summary>
    public interface ILicenseManager
    {
        void Load(Stream stream);

        Licensing.License License { get; }

        ILicenseQuota LicenseQuota { get; }

        ILicenseStatus Status { get; }

        string HostName { get; }

        bool TryGetModule(string name, out Licensing.Module module);
    }

    /// <summary>
    /// The state of the loaded licence; Valid needs it signed, unexpired and bound to this host.
    /// </summary>
    public interface ILicenseStatus
    {
        bool Signed { get; }

        bool Expired { get; }

        bool CorrectHost { get; }

        bool Demonstration { get; }

        string HostName { get; }

        bool Valid { get; }

        bool Found { get; }
    }

    /// <summary>
    /// Each licensed module's quota period, the end of the current period and whether overage is allowed.
    /// </summary>
    public interface ILicenseQuota
    {
        DateTime? IndexingQuotaExpiry { get; }
        DateTime? FormsQuotaExpiry { get; }
        DateTime? AppCreditQuotaExpiry { get; }
        DateTime? CaptureQuotaExpiry { get; }
        string IndexingQuotaPeriod { get; }
        string FormsQuotaPeriod { get; }
        string AppCreditQuotaPeriod { get; }
        string CaptureQuotaPeriod { get; }
        bool AppCreditQuotaOverageAllowed { get; }
        bool CaptureQuotaOverageAllowed { get; }
        bool FormsQuotaOverageAllowed { get; }
        bool IndexingQuotaOverageAllowed { get; }
    }
}
