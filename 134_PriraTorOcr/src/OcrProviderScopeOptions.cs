/*
 * Settings handed to an OCR provider when it opens a scope.
 */
using JetBrains.Annotations;

namespace PriraTor.Ocr;

[PublicAPI]
public class OcrProviderScopeOptions
{	
	public bool DecompSingleColumnMode { get; init; }

	public OcrProviderScopeOptions()
	{ }
}
