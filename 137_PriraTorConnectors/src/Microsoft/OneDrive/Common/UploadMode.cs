using System.ComponentModel.DataAnnotations;

namespace PriraTor.Connectors.Microsoft.OneDrive.Common;

/// <summary>
/// Display attributes supply the names and descriptions shown for each choice in the upload
/// options.
/// </summary>
public enum UploadMode
{
  /// <summary>
  /// Create a new Document
  /// </summary>
  [Display(Name = nameof(CreateNew), Description = "Create a new Document")]
  CreateNew,
  
  /// <summary>
  /// Replace an existing Document
  /// </summary>
  [Display(Name = nameof(Replace), Description = "Replace an existing Document")]
  Replace,
}
