/*
 * Flat data carrier for an artefact's form info, with every field, including the dates and
 * version, held as a string.
 */
using System;

namespace PriraTor.WebApps.FileManagement.Bundle.Forms.Dto;

public class ArtefactFormInfoDto
{
    public string Id { get; set; }
    public string Created { get; set; }
    public string Modified { get; set; }
    public string CreatedBy { get; set; }
    public string CreatedByUser { get; set; }
    public string Token { get; set; }
    public string Version { get; set; }
}
