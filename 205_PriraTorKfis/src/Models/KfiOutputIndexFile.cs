/*
 * Immutable record pairing an index with an output index path.
 */
namespace PriraTor.Kfis.Models
{
    public record KfiOutputIndexFile(int Index, string Path)
    {
        
    }
}
