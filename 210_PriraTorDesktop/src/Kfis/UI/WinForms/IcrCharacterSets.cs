using System;

namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    /// <summary>
    /// The bits of a KFI field's IcrZoneRecSet that the field form's ICR filter boxes set; all eight low bits
    /// (255) mean every character class. Currency takes two bits (16 and 256), as the form reads it back.
    /// </summary>
    [Flags]
    internal enum IcrCharacterSets
    {
        None = 0,
        AlphaLower = 1,
        AlphaUpper = 2,
        Digits = 4,
        Punctuation = 8,
        Arithmetic = 32,
        Currency = 16 | 256,
    }
}
