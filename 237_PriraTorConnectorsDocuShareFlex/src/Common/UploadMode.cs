/*
 * Lists the six ways an upload is placed: create new, replace, or append/prepend into a new or a
 * replacement document. Each Display name equals its member name, so a stored display name parses
 * back with Enum.TryParse.
 */
using System.ComponentModel.DataAnnotations;

namespace PriraTor.Connectors.DocuShare.Flex.Common;
    
public enum UploadMode 
{
    [Display(Name = "CreateNew", Description = "Create a new Document")] CreateNew,
    [Display(Name = "Replace", Description = "Replace an existing Document")] Replace,
    [Display(Name = "AppendNew", Description = "Append the Upload Document as a new Document")] AppendNew,
    [Display(Name = "AppendReplace", Description = "Append the Upload Document as a replacement Document")] AppendReplace,
    [Display(Name = "PrependNew", Description = "Prepend the Upload Document as a new Document")] PrependNew,
    [Display(Name = "PrependReplace", Description = "Prepend the Upload Document as a replacement Document")] PrependReplace
}
