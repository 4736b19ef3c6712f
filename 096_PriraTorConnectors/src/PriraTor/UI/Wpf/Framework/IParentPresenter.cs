/*
 * A presenter that can attach a WPF view element and detach it.
 */
using System.Windows;

namespace PriraTor.UI.Wpf.Framework;

public interface IParentPresenter
{
    void AttachView(FrameworkElement view);

    void DetachView();
}
