/*
 * Five regex modes; the first, InputReplace, is the default value zero.
 */
namespace PriraTor.Desktop.Dialogs
{
    internal enum RegexModes
    {
        InputReplace,
        Find,
        FindWithReverse,
        Skip,
        OutputReplace
    }
}
