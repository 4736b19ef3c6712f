/*
 * Settings for choosing an import file: initiator options, job, an Edrms import flag and page
 * range action.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Documents;

namespace PriraTor.Core.Jobs.Managers;

public class SelectImportFileOptions
{
    public InitiatorOptions InitiatorOptions { get; set; }

    public JobConfiguration Job { get; set; }

    public bool ImportFromEdrms { get; set; }

    public PageRangeActionOptions PagesActionOptions { get; set; }
}
