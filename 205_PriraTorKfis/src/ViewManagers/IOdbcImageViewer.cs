/*
 * Shows ODBC images in a secondary viewer or the default program.
 */
namespace PriraTor.Kfis.ViewManagers
{
    public interface IOdbcImageViewer
    {
        void ShowInSecondaryViewer(string blob_file_path);
        void OpenWithDefaultProgram(string image_file_path);
    }
}
