/*
 * Wraps an injected optimiser factory in a process-wide instance that InitialiseInstance must set
 * before Create is used; Create returns the wrapped factory's optimiser only when cleanup is
 * requested, and otherwise the shared null optimiser.
 */
using PriraTor.Ocr;

namespace PriraTor.Core.Recognition.Text;

public sealed class OcrImageOptimiserFactory
{
    public static OcrImageOptimiserFactory Instance = default!;
    public static void InitialiseInstance(IOcrImageOptimiserFactory factory)
    {
        Instance = new OcrImageOptimiserFactory(factory);
    }

    private readonly IOcrImageOptimiserFactory _factory;
    private OcrImageOptimiserFactory(IOcrImageOptimiserFactory factory) => _factory = factory;

    public IOcrImageOptimiser Create(bool use_image_cleanup)
    {
        return use_image_cleanup ? _factory.Create() : NullOcrImageOptimiser.Instance;
    }
}
