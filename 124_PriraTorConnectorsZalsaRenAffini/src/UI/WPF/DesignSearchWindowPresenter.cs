/*
 * Design-time presenter whose view model holds fixed sample fields, operators and columns.
 */
using PriraTor.Connectors.ZalsaRen.Affinity.UI.WPF.ViewModels;

namespace PriraTor.Connectors.ZalsaRen.Affinity.UI.WPF;

internal class DesignSearchWindowPresenter : SearchWindowPresenter<SearchWindowViewModel>
{
			public DesignSearchWindowPresenter()
			{
				ViewModel = new DesignSearchWindowViewModel();
			}
		}
