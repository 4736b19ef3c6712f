/*
 * Lists a resource file by its name and creation time.
 */
namespace PriraTor.WebApps.Administration.API.Models.Resources
{
    public class ResourceModel
    {
        public string FileName { get; set; }
        public DateTime Created { get; set; }
    }
}
