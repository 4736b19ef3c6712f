/*
 * Declares a try-style conversion of a string in an unknown date format to a DateTime.
 */
namespace PriraTor.Discovery;

public interface IDateConverter
{
    bool ConvertDateUnknownFormat(string value, out DateTime result);
}
