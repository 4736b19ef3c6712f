// PriraTor.Drawing: the project's own drawing library, not among the shipped parts; this project holds
// only the types and members that the parts call, written from their callers.
namespace PriraTor.Drawing
{
    /// <summary>
    /// Standard paper sizes chosen in the settings (page size limits, resize targets). The
    /// callers name some sizes in more than one way; those names share one value.
    /// </summary>
    public enum PaperSizes
    {
        None = 0,
        NA = None,
        Unspecified = None,
        Unknown = None,
        PaperUnknown = None,
        Letter,
        LetterPaper = Letter,
        Legal,
        LegalPaper = Legal,
        Executive,
        ExecutivePaper = Executive,
        Ledger,
        LedgerPaper = Ledger,
        Statement,
        A0,
        A1,
        A2,
        A3,
        A4,
        A5,
        A6,
        A7,
        B0,
        B1,
        B2,
        B3,
        B4,
        B5,
        ANSIC,
        AnsiC = ANSIC,
        ANSID,
        AnsiD = ANSID,
        ANSIE,
        AnsiE = ANSIE,
        ArchA,
        EngAArchSheet = ArchA,
        ArchB,
        EngBArchSheet = ArchB,
        ArchC,
        EngCArchSheet = ArchC,
        ArchD,
        EngDArchSheet = ArchD,
        ArchE,
        EngEArchSheet = ArchE,
        ArchE1,
        EngE1ArchSheet = ArchE1,
        NinePointFourSix,
        AutoDetect,
        Auto = AutoDetect,
        Custom,
    }
}
