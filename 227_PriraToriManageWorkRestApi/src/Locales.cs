/*
 * Holds the integer locale code that GetCaptions uses as its default.
 */
namespace PriraTor.iManageWork.RestApi
{
    public static class Locales
    {
        public const int EnglishUS = 1033;
    }
}
