/*
 * Stores three image density results for the blank-page, separator-page and full-page tests, filed
 * under a string key.
 */
using PriraTor.Core.Documents.Imaging;

namespace PriraTor.Core.Documents.Serialisation;

public class ImageDensityDetailsStorageModel
{
	public required string Key{ get; init; }
	public required ImageDensityResult BlankPageTestResult{ get; init; }
	public required ImageDensityResult SeparatorPageTestResult{ get; init; }
	public required ImageDensityResult FullPageTestResult{ get; init; }
}
