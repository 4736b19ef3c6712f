/*
 * Holds a clockwise rotation in whole degrees, with a shared Zero instance and deconstruction to
 * the integer.
 */
using JetBrains.Annotations;

namespace PriraTor.Ocr;

[PublicAPI]
public record DegreesClockwise(int Value)
{
    public static readonly DegreesClockwise Zero = new DegreesClockwise(0);
    
    public void Deconstruct(out int Value)
    {
        Value = this.Value;
    }
}
