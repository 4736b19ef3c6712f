
/*
 * Progress of producing a form's output: created, running, successful, or failed.
 */
namespace PriraTor.WebApps.Administration.API.Models.Management.Forms;

public enum ManagementFormOutputStatus
{
    Created,
    Running,
    Successful,
    Failed
}
