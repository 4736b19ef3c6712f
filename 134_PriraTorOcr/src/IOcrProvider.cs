/*
 * Entry point to an OCR engine that opens option-configured scopes and reports recognition limits.
 */
using PriraTor.Recognition.Text;
using JetBrains.Annotations;

namespace PriraTor.Ocr;

[PublicAPI]
public interface IOcrProvider
{
	IOcrProviderScope CreateScope(OcrProviderScopeOptions options);

	IOcrRecognitionLimits QueryLimits();
}
