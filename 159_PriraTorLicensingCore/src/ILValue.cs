/*
 * Declares two methods, EValue and DValue, each mapping one string to another.
 */
namespace PriraTor.Licensing.Core
{
    public interface ILValue
    {
        string EValue(string value);
        string DValue(string value);
    }
}
