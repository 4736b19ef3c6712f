/*
 * Holds, immutably, the recognised lines of one page, whether it succeeded, and the two quit
 * flags.
 */
namespace PriraTor.Core.Recognition.Text;

public class OcrPageResult
{
    public required string[] PageLines { get; init; }
    public required bool PageSuccess { get; init; }
    public required bool UserQuitPage { get; init; }
    public required bool UserQuitAll { get; init; }
}
