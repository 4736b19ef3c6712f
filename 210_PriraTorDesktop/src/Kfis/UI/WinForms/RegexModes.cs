/*
 * Ways a regex is applied, from input replacement to output replacement.
 */
namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    internal enum RegexModes
    {
        InputReplace,
        Find,
        FindWithReverse,
        Skip,
        OutputReplace,
    }
}
