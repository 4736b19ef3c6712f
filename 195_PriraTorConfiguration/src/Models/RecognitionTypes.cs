namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// NoRecognition is 0, the value an unset field holds.
    /// </summary>
    public enum RecognitionTypes
    {
        NoRecognition,
        BcrRecognition,
        OcrRecognition,
        IcrRecognition,
        OmrRecognition,
        MicrRecognition,
        DiscoveryRecognition,
        LineMarkRecognition,

        // Names used by callers in other files; an alias only where the name says the same member.
        Grid = 8,
        Omr = OmrRecognition,
        // Names Core (110) uses; new members.
        Barcode = BcrRecognition,
        BarcodeCode128Concatenate = 10,
        BarcodeLookup = 11,
        BeltafenFind = 12,
        BitonalOCR = 13,
        CheckBoxes = 14,
        ClassicOmr = 15,
        Discovery = DiscoveryRecognition,
        DiscoveryOcr = 17,
        ForcedIntelligentOcr = 18,
        GridRecognition = Grid,
        ICR = IcrRecognition,
        ICREngineFullText = 21,
        ICREngineNumeric = 22,
        Icr = IcrRecognition,
        ImgXMicr = 24,
        IntelligentOcr = 25,
        LineMark = LineMarkRecognition,
        LineMarks = LineMarkRecognition,
        MICR = MicrRecognition,
        Magnetic = 29,
        None = NoRecognition,
        OCR = OcrRecognition,
        OMR = Omr,
        Ocr = OcrRecognition,
        OcrClassic = 34,
        OcrText = 35,
        OpticalCharacter = 36,
        Recognition = 37,
        Shape = 38,
        SmartZone_Advanced_OCR = 39,
        SmartZone_Agg_OCR = 40,
        SmartZone_Text_OCR = 41,
        Text = 42,
        WebCamPhoto = 43,
        Zone = 44,
    };
}
