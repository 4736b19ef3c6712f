/*
 * Names the three upload modes, each with a display name and description.
 */
using System.ComponentModel.DataAnnotations;

namespace PriraTor.Connectors.NetDocuments.Client.Actions.Upload;

public enum UploadMode
{
    [Display(Name = "CreateNew", Description = "Create a new Document")]
    CreateNew = 0,

    [Display(Name = "CreateNewVersion", Description = "Create a new Document Version")]
    CreateNewVersion,

    [Display(Name = "Replace", Description = "Replace an existing Document")]
    Replace,
}
