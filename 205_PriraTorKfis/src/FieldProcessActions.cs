using PriraTor.Configuration.Models;

namespace PriraTor.Kfis;


public enum FieldProcessActionTypes
{
    IgnoreField,
    HideField
}

public enum FieldProcessAs
{
    ActualState,
    Unprocessed,
    Processed
}

public enum ErrorLevels
{
    Error,
    Warning
}

public enum AutoCompleteDateStatus
{
    Unmodified,
    Succeeded,
    Failed
}
