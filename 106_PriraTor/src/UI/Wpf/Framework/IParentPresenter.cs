/*
 * Presenter that attaches and detaches a hosted WPF view element.
 */
using System.Windows;
using System.Windows.Controls;

namespace PriraTor.UI.Wpf.Framework
{
    public interface IParentPresenter
    {
        void AttachView(FrameworkElement view);
        void DetachView();
    }
}
