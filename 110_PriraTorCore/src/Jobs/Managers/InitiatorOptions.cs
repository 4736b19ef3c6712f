/*
 * Which initiator started the job, plus optional settings for the import-file form or job form.
 */
namespace PriraTor.Core.Jobs.Managers
{
    public class InitiatorOptions
    {
        public JobInitiators Initiator { get; set; }

        public ShowImportFileFormOptions ShowImportFileFormOptions { get; set; }
        
        public ShowJobFormOptions ShowJobFormOptions { get; set; }
    }
}
