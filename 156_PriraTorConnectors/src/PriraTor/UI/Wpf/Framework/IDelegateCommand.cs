using System.Windows.Input;

namespace PriraTor.UI.Wpf.Framework;

/// <summary>
/// Mimics the MVVM ICommand interface, but provides a means to manually notify the
/// bound controls that the can-execute state has changed.
/// </summary>
/// <remarks>
/// In order for a control's enabled state to be correct, we need to notify it when changes
/// to the model happen that cause the can-execute state to change.
///
/// <para>
/// The [SystemCommands.ShowSystemMenuCommand()] doesn't provide a mechanism for us to
/// notify the control that the enabled state should change.  This code works around that
/// problem.
/// </para>
/// </remarks>
public interface IDelegateCommand : ICommand
{
    /// <summary>
    /// Lets a caller tell bound controls that the can-execute state has changed, so their enabled
    /// state is updated after the model changes.
    /// </summary>
    void RaiseCanExecuteChanged ();
}
