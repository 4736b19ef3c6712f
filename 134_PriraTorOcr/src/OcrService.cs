/*
 * Process-wide facade over a single IOcrProvider. InitialiseInstance must run before Instance is
 * read; until then Instance is null. CreateScope copies the caller's scope options into provider
 * options and wraps the provider's scope in an OcrServiceScope, which the caller must dispose.
 */
using JetBrains.Annotations;
using PriraTor.Recognition.Text;

namespace PriraTor.Ocr;

[PublicAPI]
public sealed class OcrService
	{
		private readonly IOcrProvider _ocrProvider;
		
        public static OcrService Instance { get; private set; }
        
        /// <summary>
        /// Each call replaces the shared instance, but scopes already created stay bound to their
        /// own provider scope.
        /// </summary>
        public static void InitialiseInstance(IOcrProvider ocr_provider)
        {
            Instance = new OcrService(ocr_provider);
        }
        
        private OcrService(IOcrProvider ocr_provider)
        {
            _ocrProvider = ocr_provider;
        }
        
        public OcrServiceScope CreateScope()
        {
            // Here false is the same as the bool default.
            var options = new OcrServiceScopeOptions
            {
                DecompSingleColumnMode = false
            };
            return CreateScope(options);
        }
        
        public OcrServiceScope CreateScope(OcrServiceScopeOptions options)
        {
            return new OcrServiceScope(_ocrProvider.CreateScope(new OcrProviderScopeOptions()
            {
                DecompSingleColumnMode = options.DecompSingleColumnMode
            }));
        }

        public IOcrRecognitionLimits QueryLimits()
        {
	        return _ocrProvider.QueryLimits();
        }
    }
