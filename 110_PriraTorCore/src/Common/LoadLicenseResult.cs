/*
 * Holds the outcome of LoadLicense. Loaded and IsMissing describe the source, and the validity
 * flags are copied from LicenseValidation. All of them default to false.
 */
using PriraTor.Licensing.Models;

namespace PriraTor.Core.Common;

public class LoadLicenseResult
{
	public bool Loaded { get; set; }
	public PriraTorLicense? License { get; set; }
	public string FilePath { get; set; } = string.Empty;
	public bool IsMissing { get; set; }
	public List<string> ErrorMessages { get; } = new();
	public bool IsValid { get; set; }
	public bool IsValidName { get; set; }
	public bool IsValidSyntax { get; set; }
	public bool IsValidInstance { get; set; }
}
