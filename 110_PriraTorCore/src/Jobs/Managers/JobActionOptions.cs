/*
 * One requested job action: Action names the kind and the matching options property holds its
 * settings. Action is virtual so a subclass can pin it.
 */
namespace PriraTor.Core.Jobs.Managers
{
    public class JobActionOptions
    {
        public virtual JobUserActions Action { get; set; }

        public JobProfileOptions ProfileDocument { get; set; }

        public ScanBatchOptions ScanPages { get; set; }

        public AcquirePagesOptions AcquirePages { get; set; }

        public SelectImportFileOptions SelectImportFile { get; set; }

        public ImportFolderOptions ImportFolder { get; set; }

        public ShowJobFormOptions ShowJobForm { get; set; }
    }
}
