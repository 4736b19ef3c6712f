/*
 * Caller-facing scope options, which OcrService.CreateScope copies into OcrProviderScopeOptions.
 */
using JetBrains.Annotations;

namespace PriraTor.Ocr;

[PublicAPI]
public class OcrServiceScopeOptions
{
	public bool DecompSingleColumnMode { get; init; }
}
