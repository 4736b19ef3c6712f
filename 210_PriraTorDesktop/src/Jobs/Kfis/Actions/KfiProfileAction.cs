/*
 * Kinds of user action during KFI profiling, and the action contract that tags each action with
 * its kind and carries an optional settable PendingFieldValue. Each kind has a same-named handler
 * on IKfiProfileState, with Abort handling AbortProfiling.
 */
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Jobs.Kfis.States;
using PriraTor.Kfis.Managers;

namespace PriraTor.Desktop.Jobs.Kfis.Actions
{
  internal enum KfiProfileActionTypes
  {
    AbortProfiling,
    BrowseForValue,
    DeleteDocument,
    EmailDocument,
    MoveToField,
    NextField,
    RecogniseAdhocZone,
    RedirectDocument,
    ResetField,
    EnsureFieldsInitialised,
    SubmitDocument,
    SwitchKfi,
    ToggleOmrValue,
    DocumentModified,
  }

  internal interface IKfiProfileAction : IProfileUserAction
  {
    KfiProfileActionTypes Type { get; }

    PendingFieldValue? PendingFieldValue { get; set; }
  }
}
