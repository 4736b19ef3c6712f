/*
 * Enumerates the six ways an upload can be applied: create a new document, replace an existing
 * one, or append or prepend the uploaded file as either a new or a replacement document. Display
 * attributes give each value a name and a description, and the numeric values 0 to 5 are explicit.
 */
using System.ComponentModel.DataAnnotations;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Common;

public enum UploadMode
{
    // Create a new document
    [Display(Name = "CreateNew", Description = "Create a new Document")]
    CreateNew = 0,
    
    // Replace an existing document
    [Display(Name = "Replace", Description = "Replace an existing Document")]
    Replace = 1,
    
    [Display(Name = "AppendNew", Description = "Append the Upload Document as a new Document")]
    AppendNew = 2,
    
    [Display(Name = "AppendReplace", Description = "Append the Upload Document as a replacement Document")]
    AppendReplace = 3,
    
    [Display(Name = "PrependNew", Description = "Prepend the Upload Document as a new Document")]
    PrependNew = 4,
    
    [Display(Name = "PrependReplace", Description = "Prepend the Upload Document as a replacement Document")]
    PrependReplace = 5,
}
