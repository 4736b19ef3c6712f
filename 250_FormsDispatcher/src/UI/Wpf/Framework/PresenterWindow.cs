global using PriraTor.UI.Wpf.Framework;
using System.Windows;
using PriraTor.UI.Wpf;

namespace Forms_Dispatcher.UI.Wpf.Framework;

// The dispatcher's view models and commands (ObservableObject, IDelegateCommand, DelegateCommand,
// AsyncDelegateCommand) are the one built copy of the WPF framework (lib/PriraTor.UI.Wpf.Framework),
// brought in by the global using above; this namespace holds what that copy lacks.

/// <summary>
/// A presenter of a window that the dispatcher shows modally, without remembering its position.
/// </summary>
internal abstract class PresenterWindow<TViewModel, TView> : PresenterBase<TViewModel, TView>
    where TViewModel : ObservableObject
    where TView : Window, new()
{
    public bool? ShowDialog()
    {
        Initialise();

        return View.ShowDialog();
    }
}
