/*
 * Bit flags that select which character sets SmartZoneIcr loads; combine them with |. Aliases such
 * as Numerics or Alpha share their original's bit, so HasFlag cannot tell them apart.
 */
using System;

namespace PriraTor.Recognition.SmartZone.Text;

[Flags]
public enum SmartZoneCharacterFilters
{
    None = 0x0000,
    AllAlphas = 0x0001,
    AllCharacters = 0x0002,
    AlphaNumeric = 0x0004,
    Arithmetic = 0x0008,
    ArithmeticSymbols = 0x0010,
    Currency = 0x0020,
    CurrencySymbols = 0x0040,
    Custom = 0x0080,
    Digits = 0x0100,
    Lowercase = 0x0200,
    Punctuation = 0x0400,
    Uppercase = 0x0800,
    // Names Core (110) uses; new members.
    Alpha = AllAlphas,
    AlphaNumericUppercase = 8192,
    AlphaNumerics = AlphaNumeric,
    CustomFilter = Custom,
    Numerics = Digits,
    NumericsIncludingPeriod = 131072,
    Signs = 262144,
    Special = 524288,
}
