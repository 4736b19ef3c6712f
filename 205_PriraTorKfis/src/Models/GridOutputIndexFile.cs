/*
 * Immutable record pairing a field index with a grid output path.
 */
namespace PriraTor.Kfis.Models
{
    public record GridOutputIndexFile(int FieldIndex, string Path)
    {
        
    }
}
