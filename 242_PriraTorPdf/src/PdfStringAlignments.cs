namespace PriraTor.Pdf;

/// <summary>Enumerates the different horizontal alignments that may apply a body of text.</summary>
public enum PdfStringHorizontalAlignment
{
    /// <summary>Align with the left side of the text run.</summary>
    Left,
    /// <summary>Align with the center of the text run.</summary>
    Center,
    /// <summary>Align with the right side of the text run.</summary>
    Right,
    /// <summary>Stretch the text to align with both the left and right side of the text run.</summary>
    Justified,

        Justify = Justified,
}

/// <summary>Enumerates the different vertical alignments for text.</summary>
public enum PdfStringVerticalAlignment
{
    /// <summary>Align with the top of the text run.</summary>
    Top,
    /// <summary>Align with the middle of the text run.</summary>
    Middle,
    /// <summary>Align with the bottom of the text run.</summary>
    Bottom,
    // Names Core (110) uses; new members.
    Center = Middle,
}
