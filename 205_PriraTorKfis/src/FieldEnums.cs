namespace PriraTor.Kfis;

public enum FieldErrorCodes
{
    BarcodeNotFound,
    InvalidFormat,
    InvalidLength,
    LowConfidence,
    MissingValue,
    QuestionableFill,
    Other,
    SpellingError,
    SubstitutedCharacters,
    TooManyLineMarks,
    ValueCleared,
    ImportZoneException
}

public enum GroupErrorCodes
{
    ConfirmHits,
    InvalidHitCount,
    InvalidNaCount,
    InvalidValues
}
