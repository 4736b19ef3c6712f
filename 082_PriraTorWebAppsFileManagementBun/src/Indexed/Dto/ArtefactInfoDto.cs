/*
 * Plain carrier for the single row of the info table, which Dapper maps by column name.
 */
namespace PriraTor.WebApps.FileManagement.Bundle.Indexed.Dto
{
    public class ArtefactInfoDto
    {
        public string Id { get; set; }
        public string Created { get; set; }
        public string Modified { get; set; }
        public string CreatedBy { get; set; }
        public string CreatedByUser { get; set; }
        public string Version { get; set; }

    }
}
