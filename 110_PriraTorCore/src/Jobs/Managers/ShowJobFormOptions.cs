/*
 * Settings for showing the job form: an alternate title, page action, job name to select, a
 * restricted scan tab flag and the first scan page.
 */
namespace PriraTor.Core.Jobs.Managers;

using PriraTor.Configuration.Models;
using PriraTor.Documents;

public class ShowJobFormOptions
{
    public string AlternateTitle { get; set; }
    public BatchPageActions BatchPageAction { get; set; }

    public string SelectJobName { get; set; }

    public bool OnlyShowRestrictedScanTab { get; set; }

    public int ScanStartingPage { get; set; }

    /// <summary>
    /// Shallow copy made with MemberwiseClone.
    /// </summary>
    public ShowJobFormOptions Clone()
    {
        return (ShowJobFormOptions)MemberwiseClone();
    }
}
