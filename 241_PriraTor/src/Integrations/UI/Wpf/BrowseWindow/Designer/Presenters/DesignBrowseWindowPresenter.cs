/*
 * Builds a browse window presenter that needs no constructor arguments, for the designer, by
 * supplying a null logger, a design mediator and the application dispatcher.
 */
using System.Windows;
using System.Windows.Threading;
using PriraTor.Integrations.UI.Wpf.BrowseWindow.Designer.Mediators;
using PriraTor.Integrations.UI.Wpf.BrowseWindow.Presenters;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.Integrations.UI.Wpf.BrowseWindow.Designer.Presenters
{
    internal class DesignBrowseWindowPresenter : BrowseWindowPresenter
    {

        /// <summary>
        /// This needs a running WPF Application, because it reads Application.Current.Dispatcher.
        /// </summary>
        public DesignBrowseWindowPresenter() : base(NullLogger.Instance, new DesignBrowseWindowMediator(new DesignBrowseTypes()), Application.Current.Dispatcher, null)
        {
        }

    }
}
