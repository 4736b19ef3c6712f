/*
 * Immutable record holding the path of an exception index file.
 */
namespace PriraTor.Kfis.Models
{
    public record ExceptionIndexFile(string Path)
    {
        
    }
}
