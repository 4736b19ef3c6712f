namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing
{
    public class RenameItemPreProcessorStage : StageProcessor
    {

        /// <summary>
        /// This can include utilizing variables like %originalname%
        /// </summary>
        public string NewName { get; set; }

    }
}
