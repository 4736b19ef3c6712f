using PriraTor.Configuration.Models;

namespace PriraTor.Kfis;


public enum FieldProcessActionTypes
{
    IgnoreField,
    HideField,
    // Names Core (110) uses; new members.
    Hide = HideField,
    Ignore = IgnoreField,
    IgnoreGroup = 4,
}

public enum FieldProcessAs
{
    ActualState,
    Unprocessed,
    Processed,
    // Names Core (110) uses; new members.
    AtEntry = 3,
    AtValidation = 4,
    Current = 5,
    Field = 6,
    ItselfFinished = 7,
    Keyboard = 8,
    None = 9,
    Recognition = 10,
}

public enum ErrorLevels
{
    Error,
    Warning,
    // Names Core (110) uses; new members.
    ERROR = Error,
    Fatal = 3,
    WARNING = Warning,
}

public enum AutoCompleteDateStatus
{
    Unmodified,
    Succeeded,
    Failed,
    // Names Core (110) uses; new members (an alias where the name means a member above).
    AlreadyMatches = 3,
    Success = Succeeded,

    // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
    CompletedOk = Succeeded,
    FailedToParse = Failed,
    NotApplied = Unmodified,
}
