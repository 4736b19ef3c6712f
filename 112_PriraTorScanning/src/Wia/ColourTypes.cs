/*
 * Colour modes numbered 1, 2 and 4, each a separate bit.
 */
namespace PriraTor.Scanning.Wia;

internal enum ColourTypes
{
    Colour = 1, 
    Grayscale = 2, 
    Bitonal = 4,
}
