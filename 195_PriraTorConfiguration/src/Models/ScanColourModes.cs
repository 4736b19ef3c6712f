namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// BlackWhite is 0 and the default when unset.
    /// </summary>
    public enum ScanColourModes
    {
        BlackWhite,
        Grayscale,
        Colour,
        AutoColour,
        AutoGrayscale,

        // Names the scanner code (112) uses; a name meaning an existing setting shares its value.
        AUTO_COLOUR = AutoColour,
        AUTO_GRAY = AutoGrayscale,
        AutoColourBlackAndWhite = 5,
        AutoColourFrontColourBackBlackWhite = 6,
        AutoColourFrontGrayscaleBackBlackWhite = 7,
        AutoColourGreyscale = AutoGrayscale,
        AutoDetect = 8,
        AutoDetectBitonal = 9,
        AutoDetectColourMonochrome = 10,
        AutoDetectGrayscale = 11,
        AutoDetectMonochrome = 12,
        Automatic = 13,
        AutomaticBlackWhite = 14,
        Bitonal = BlackWhite,
        BlackAndWhite = BlackWhite,
        BlackWhiteFrontBlackWhiteBack = 15,
        BwGrayAutoColour = 16,
        BwRgbAutoColour = 17,
        COLOUR = Colour,
        ColourFrontColourBackBlackWhite = 18,
        ColourMode = 19,
        FullColour = Colour,
        GRAY = Grayscale,
        GrayScale = Grayscale,
        GrayscaleFrontGrayscaleBackBlackWhite = 20,
        Monochrome = BlackWhite,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        AutoGreyscale = AutoGrayscale,
        AutoMonochrome = 21,
        Color = Colour,
        Color_DeSpeck = 22,
        ColourAutoDetect = AutoColour,
        GrayscaleAutoDetect = AutoGrayscale,
        Mono = BlackWhite,
    }
}
