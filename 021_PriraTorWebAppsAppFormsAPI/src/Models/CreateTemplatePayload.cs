/*
 * Holds a name and an enabled flag, with no logic of its own.
 */
namespace PriraTor.WebApps.App.Forms.API.Models
{
    public class CreateTemplatePayload
    {
        public string Name { get; set; }

        public bool Enabled { get; set; }
    }
}
