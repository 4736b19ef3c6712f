/*
 * Holds one form-output process manager row: string ids, a status, a completion flag and the
 * userId column of the FormOutput table.
 */
using PriraTor.WebApps.Forms.Domain.Entities;

namespace PriraTor.WebApps.Forms.Process_Managers.Shared;

public class FormOutputProcessManagerDto
{
    public string? Id { get; set; }

    public string? FormId { get; set; }

    public string? OutputId { get; set; }

    public FormOutputStatus Status { get; set; }

    public bool Completed { get; set; }

    public string? UserId { get; set; }
}
