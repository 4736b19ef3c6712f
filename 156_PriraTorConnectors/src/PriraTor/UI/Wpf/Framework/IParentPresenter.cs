/*
 * Lets a presenter attach a WPF FrameworkElement view and detach it again.
 */
using System.Windows;

namespace PriraTor.UI.Wpf.Framework;

public interface IParentPresenter
{
    void AttachView (FrameworkElement view);
    void DetachView ();
}
