/*
 * Model-side form output states, with the same names and order as FormOutputStatus.
 */
namespace PriraTor.WebApps.Forms.Models;

public enum FormOutputModelStatus
{
    Created,
    Running,
    Successful,
    Failed,
}
