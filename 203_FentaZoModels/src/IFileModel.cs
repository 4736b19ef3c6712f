/*
 * Describes a file by a link to it and its name.
 */
namespace FentaZo.Models
{
    public interface IFileModel
    {
        string FileLink { get; set; }

        string FileName { get; set; }
    }
}
