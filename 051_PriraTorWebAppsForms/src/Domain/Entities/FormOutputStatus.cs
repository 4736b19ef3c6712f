/*
 * States of a form output run: created, running, successful, failed.
 */
namespace PriraTor.WebApps.Forms.Domain.Entities;

public enum FormOutputStatus
{
    Created,
    Running,
    Successful,
    Failed,
}
