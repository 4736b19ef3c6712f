/*
 * Prompts for a zone-page error and for an output index base name, filtered by a string-cleansing
 * delegate.
 */
namespace PriraTor.Kfis.ViewManagers
{
    public delegate string CleanseOutputIndexNameDelegate(string input_value);
    
    public interface IKfiUserPrompts
    {
        void ZonePageMissingError(string message);
        bool EnterOutputIndexFileBaseName(string suggested_name, CleanseOutputIndexNameDelegate input_filter, out string new_name);
    }
}
