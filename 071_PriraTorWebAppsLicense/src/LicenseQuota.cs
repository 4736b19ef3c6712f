/*
 * Derives quota reset timestamps, period names and overage flags for four licensed modules from
 * one license's options, all computed once in the constructor. Each setter finds its module by
 * name and reads the QuotaOverageAllowed, QuotaPeriod and QuotaStartMonth options. It then turns
 * the period into an expiry relative to the current date, and an unknown or missing period falls
 * back to the license's own expiry. Each setter writes only its own properties, so call order does
 * not matter. A missing module leaves its values null or false, and nothing rolls forward as time
 * passes.
 */
using PriraTor.WebApps.Licensing;

namespace PriraTor.WebApps.License;

public class LicenseQuota: ILicenseQuota
{
    private readonly Licensing.License _license;
    public DateTime? IndexingQuotaExpiry { get; private set; }
    public DateTime? FormsQuotaExpiry { get; private set; }
    public DateTime? AppCreditQuotaExpiry { get; private set; }
    public DateTime? CaptureQuotaExpiry { get; private set; }
    public string IndexingQuotaPeriod { get; private set; }
    public string FormsQuotaPeriod { get; private set; }
    public string AppCreditQuotaPeriod { get; private set; }
    public string CaptureQuotaPeriod { get; private set; }
    public bool AppCreditQuotaOverageAllowed { get; private set; }
    public bool CaptureQuotaOverageAllowed { get; private set; }
    public bool FormsQuotaOverageAllowed { get; private set; }
    public bool IndexingQuotaOverageAllowed { get; private set; }

    /// <summary>
    /// The license must not be null, because each setter reads LicensedModules straight away.
    /// </summary>
    public LicenseQuota(Licensing.License license)
    {
        _license = license;
        setIndexingQuotaExpiry();
        setFormsQuotaExpiry();
        setAppCreditQuotaExpiry();
        setCaptureQuotaExpiry();
    }

    #region private methods

    private void setCaptureQuotaExpiry()
    {
        const string periodOption = "QuotaPeriod";
        const string startMonthOption = "QuotaStartMonth";
        const string overageOption = "QuotaOverageAllowed";

        // Only the first module named MCD is used; without one, the capture expiry and period stay
        // null and overage stays false.
        var captureModule = _license.LicensedModules.FirstOrDefault(module => module.Name == "MCD");

        if (captureModule == null) return;
        
        
        // A missing or unparsable option leaves the flag false; bool.TryParse accepts true or
        // false in any letter case.
        if(bool.TryParse(captureModule.Options.Find(option => option.Name == overageOption)?.Value, out var overage)) CaptureQuotaOverageAllowed = overage;
        
        var captureQuotaPeriod = captureModule.Options.Find(option => option.Name == periodOption)?.Value;
        var startMonth = captureModule.Options.Find(option => option.Name == startMonthOption)?.Value;

        CaptureQuotaPeriod = captureQuotaPeriod;
        DateTime? expiry = null;

        // Period matching is case-sensitive, so null, "yearly" or any other value falls through to
        // the license expiry.
        switch (captureQuotaPeriod)
        {
            case "Yearly":
                // A start month of 4 gives 1 April of the current year plus 12 months minus 3 ms,
                // which is 31 March 23:59:59.997 of the next year. The window is anchored in the
                // current year even if that month is still ahead. A parsed month outside 1 to 12
                // makes the DateTime constructor throw, and the exception leaves the LicenseQuota
                // constructor.
                if (!string.IsNullOrEmpty(startMonth) && int.TryParse(startMonth, out var month))
                {
                    var startDate = new DateTime(DateTime.Now.Year, month, 1);
                    var endDate = startDate.AddMonths(12);
                    var expiryDate = endDate.AddMilliseconds(-3);
                    expiry = expiryDate;
                }
                // Without a usable start month, the year ends at 31 December 23:59:59.997 of the
                // current year.
                if (!expiry.HasValue)
                {
                    var endDate = new DateTime(DateTime.Now.Year, 12, 31);
                    endDate = endDate.AddDays(1);
                    var expiryDate = endDate.AddMilliseconds(-3);
                    expiry = expiryDate;
                }
                break;
            case "Monthly":
                {
                    // The first of the current month plus one month minus 3 ms is the month's last
                    // instant; in a non-leap February that is 28 February 23:59:59.997.
                    var startDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                    var endDate = startDate.AddMonths(1);
                    var expiryDate = endDate.AddMilliseconds(-3);
                    expiry = expiryDate;
                    break;
                }
            default:
                expiry = _license.Expiry;
                break;
        }
        CaptureQuotaExpiry = expiry;
    }

    private void setAppCreditQuotaExpiry()
    {
        const string periodOption = "QuotaPeriod";
        const string startMonthOption = "QuotaStartMonth";
        const string overageOption = "QuotaOverageAllowed";

        // Looks up the module named AppCredits and applies the same option names and period rules
        // as the capture setter.
        var appCreditModule = _license.LicensedModules.FirstOrDefault(module => module.Name == "AppCredits");

        if (appCreditModule == null) return;
        
        if(bool.TryParse(appCreditModule.Options.Find(option => option.Name == overageOption)?.Value, out var overage)) AppCreditQuotaOverageAllowed = overage;
        
        var appCreditQuotaPeriod = appCreditModule.Options.Find(option => option.Name == periodOption)?.Value;
        var startMonth = appCreditModule.Options.Find(option => option.Name == startMonthOption)?.Value;

        // The raw period string is stored even when it is null or unrecognised, and the expiry
        // then comes from the default branch.
        AppCreditQuotaPeriod = appCreditQuotaPeriod;
        DateTime? expiry = null;

        switch (appCreditQuotaPeriod)
        {
            case "Yearly":
                if (!string.IsNullOrEmpty(startMonth) && int.TryParse(startMonth, out var month))
                {
                    var startDate = new DateTime(DateTime.Now.Year, month, 1);
                    var endDate = startDate.AddMonths(12);
                    var expiryDate = endDate.AddMilliseconds(-3);
                    expiry = expiryDate;
                }
                // This only runs when the start-month branch produced nothing, for example when
                // the option is empty or not a number.
                if (!expiry.HasValue)
                {
                    var endDate = new DateTime(DateTime.Now.Year, 12, 31);
                    endDate = endDate.AddDays(1);
                    var expiryDate = endDate.AddMilliseconds(-3);
                    expiry = expiryDate;
                }
                break;
            case "Monthly":
                {
                    var startDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                    var endDate = startDate.AddMonths(1);
                    var expiryDate = endDate.AddMilliseconds(-3);
                    expiry = expiryDate;
                    break;
                }
            // Any other period value uses the license expiry unchanged, not a computed window.
            default:
                expiry = _license.Expiry;
                break;
        }
        AppCreditQuotaExpiry = expiry;
    }

    private void setFormsQuotaExpiry()
    {

        const string periodOption = "QuotaPeriod";
        const string startMonthOption = "QuotaStartMonth";
        const string overageOption = "QuotaOverageAllowed";

        // Looks up the module named DFA, the same id LicenseService uses to count forms pages.
        var formsModule = _license.LicensedModules.FirstOrDefault(module => module.Name == "DFA");

        if (formsModule == null) return;
        
        if (bool.TryParse(formsModule.Options.Find(option => option.Name == overageOption)?.Value,
                out var overage)) FormsQuotaOverageAllowed = overage;

        var formsQuotaPeriod = formsModule.Options.Find(option => option.Name == periodOption)?.Value;
        var startMonth = formsModule.Options.Find(option => option.Name == startMonthOption)?.Value;

        FormsQuotaPeriod = formsQuotaPeriod;
        DateTime? expiry = null;

        switch (formsQuotaPeriod)
        {
            case "Yearly":
                // A start month of 12 gives 1 December this year plus 12 months minus 3 ms, which
                // is 30 November 23:59:59.997 next year.
                if (!string.IsNullOrEmpty(startMonth) && int.TryParse(startMonth, out var month))
                {
                    var startDate = new DateTime(DateTime.Now.Year, month, 1);
                    var endDate = startDate.AddMonths(12);
                    var expiryDate = endDate.AddMilliseconds(-3);
                    expiry = expiryDate;
                }

                if (!expiry.HasValue)
                {
                    // 31 December plus one day is 1 January of the next year; subtracting 3 ms
                    // brings it back to the last instant of this year.
                    var endDate = new DateTime(DateTime.Now.Year, 12, 31);
                    endDate = endDate.AddDays(1);
                    var expiryDate = endDate.AddMilliseconds(-3);
                    expiry = expiryDate;
                }

                break;
            case "Monthly":
            {
                // DateTime.Now is read at construction, so a quota built late in a month keeps
                // that month's end until Load builds a new LicenseQuota.
                var startDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                var endDate = startDate.AddMonths(1);
                var expiryDate = endDate.AddMilliseconds(-3);
                expiry = expiryDate;
                break;
            }
            default:
                expiry = _license.Expiry;
                break;
        }

        FormsQuotaExpiry = expiry;
    }

    private void setIndexingQuotaExpiry()
    {
        const string periodOption = "QuotaPeriod";
        const string startMonthOption = "QuotaStartMonth";
        const string overageOption = "QuotaOverageAllowed";

        // Looks up the module named RIA, the same id LicenseService uses to count indexing pages.
        var indexingModule = _license.LicensedModules.FirstOrDefault(module => module.Name == "RIA");

        if (indexingModule == null) return;
        
        // For example, a value of "True" sets the flag, while "yes" fails to parse and leaves it
        // false.
        if(bool.TryParse(indexingModule.Options.Find(option => option.Name == overageOption)?.Value, out var overage)) IndexingQuotaOverageAllowed = overage;

        var indexingQuotaPeriod = indexingModule.Options.Find(option => option.Name == periodOption)?.Value;
        var startMonth = indexingModule.Options.Find(option => option.Name == startMonthOption)?.Value;

        IndexingQuotaPeriod = indexingQuotaPeriod;
        DateTime? expiry = null;

        switch (indexingQuotaPeriod)
        {
            case "Yearly":
                if (!string.IsNullOrEmpty(startMonth) && int.TryParse(startMonth, out var month))
                {
                    var startDate = new DateTime(DateTime.Now.Year, month, 1);
                    var endDate = startDate.AddMonths(12);
                    var expiryDate = endDate.AddMilliseconds(-3);
                    expiry = expiryDate;
                }
                if (!expiry.HasValue)
                {
                    var endDate = new DateTime(DateTime.Now.Year, 12, 31);
                    endDate = endDate.AddDays(1);
                    var expiryDate = endDate.AddMilliseconds(-3);
                    expiry = expiryDate;
                }
                break;
            case "Monthly":
                {
                    var startDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                    var endDate = startDate.AddMonths(1);
                    var expiryDate = endDate.AddMilliseconds(-3);
                    expiry = expiryDate;
                    break;
                }
            default:
                expiry = _license.Expiry;
                break;
        }
        // Null when the period is Yearly or Monthly can't occur here; only the default branch can
        // carry a missing license expiry through.
        IndexingQuotaExpiry = expiry;
    }

    #endregion
}
