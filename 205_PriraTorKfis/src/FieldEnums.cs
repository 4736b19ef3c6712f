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
    ImportZoneException,
    // Names Core (110) uses; new members.
    EXTRACT_REPLACE = 12,
    FORMAT_ERROR = InvalidFormat,
    FailedValidationRules = 14,
    FatalKfiProcessingError = 15,
    FillWithinQuestionableLimits = QuestionableFill,
    GeneralError = 17,
    ImportZonalException = ImportZoneException,
    LowRecognitionConfidence = LowConfidence,
    NonListEntryError = 20,
    QA_Warning = 21,
    UnknownWord = 22,
    ValueErasedDueToFilter = 23,
    WrongNumberOfMarks = 24,
    ZeroResults = 25,

    // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
    FieldCommandReturnedNoResult = 26,
    FieldValueFailedListMatch = 27,
}

public enum GroupErrorCodes
{
    ConfirmHits,
    InvalidHitCount,
    InvalidNaCount,
    InvalidValues,
    // Names Core (110) uses; new members.
    HitCountRequiresConfirmation = ConfirmHits,
    OnlyOneNotApplicableIsAllowed = 5,
    OnlySequentialNumericValues = 6,
}
