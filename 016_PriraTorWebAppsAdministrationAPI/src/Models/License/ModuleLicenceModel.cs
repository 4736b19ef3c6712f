/*
 * Per-module license state: two flags plus Used and Instances counts, with no check between them.
 */
namespace PriraTor.WebApps.Administration.API.Models.License
{
    public class ModuleLicenceModel
    {
        public bool Enabled { get; set; }

        public bool Creatable { get; set; }

        public int Used { get; set; }

        public int Instances { get; set; }
    }
}
