/*
 * Declares producing a path string for a requested file extension.
 */
namespace PriraTor.Pdf;

public interface ITempFilePathGenerator
{
    string Generate(string extension);
}
