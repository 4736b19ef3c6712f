/*
 * Hosts the integration authentication view in a modal WPF window owned by a WinForms window, and
 * serves as the waitable task executor for the inner authentication presenter. When that presenter
 * runs an operation through ExecuteAsync, a new cancellation source is created and the wait
 * spinner is shown; the cancel command, enabled only while the spinner shows, cancels that source.
 * Clear, Load and IsSupported pass through to the inner presenter.
 */
using System.Windows.Forms;
using System.Windows.Interop;
using Microsoft.Extensions.Logging;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Desktop.UI;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Integrations.UI.Wpf;

internal class IntegrationAuthenticationDialogPresenter : PresenterWindowBaseDeprecated<IntegrationAuthenticationDialogViewModel>, IUserWaitableTaskExecutor
{
	private readonly IntegrationAuthenticationPresenter _authenticationPresenter;
	private CancellationTokenSource _cancellationTokenSource;

	public IntegrationAuthenticationDialogPresenter( ConnectorServices connector_services, string connection_id, ILogger logger )
	{
		_authenticationPresenter = new IntegrationAuthenticationPresenter( connector_services, connection_id, logger, this );
		base.ViewModel = new IntegrationAuthenticationDialogViewModel
		{
			Authentication = _authenticationPresenter.ViewModel,
			ShowWaitSpinner = false,
			CancelTask = Register( new DelegateCommand( CancelCurrentTask, () => base.ViewModel.ShowWaitSpinner ), "ShowWaitSpinner")
		};
		AttachViewModelEvents();
	}

	public bool? ShowDialog( System.Windows.Forms.IWin32Window owner )
	{
		IntegrationAuthenticationDialog integrationAuthenticationDialog = new IntegrationAuthenticationDialog
		{
			DataContext = base.ViewModel,
			WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
		};
		bool? result;
		try
		{
			// The WinForms window's handle becomes the WPF dialog's owner, which the CenterOwner
			// startup placement relies on.
			new WindowInteropHelper( integrationAuthenticationDialog ).Owner = owner.Handle;
			result = integrationAuthenticationDialog.ShowDialog();
		}
		finally
		{
			// DataContext is cleared once the dialog closes, even on failure, detaching the view
			// from the view model.
			integrationAuthenticationDialog.DataContext = null;
		}
		return result;
	}

	async Task<TResult> IUserWaitableTaskExecutor.ExecuteAsync<TResult>( Func<CancellationTokenSource, Task<TResult>> operation )
	{
		_cancellationTokenSource = new CancellationTokenSource();
		TResult result;
		try
		{
			base.ViewModel.ShowWaitSpinner = true;
			try
			{
				result = await operation( _cancellationTokenSource );
			}
			finally
			{
				// The spinner is hidden whether the operation completes, fails or is cancelled,
				// which also disables the cancel command.
				base.ViewModel.ShowWaitSpinner = false;
			}
		}
		finally
		{
			_cancellationTokenSource.Dispose();
			// Nulling the field after disposal makes a later cancel request a no-op rather than
			// touching a disposed source.
			_cancellationTokenSource = null;
		}
		return result;
	}

	private void CancelCurrentTask()
	{
		if (_cancellationTokenSource != null && !_cancellationTokenSource.IsCancellationRequested)
		{
			_cancellationTokenSource.Cancel();
		}
	}

	public bool IsSupported => _authenticationPresenter.IsSupported;

	public void Clear()
	{
		_authenticationPresenter.Clear();
	}

	public void Load( IIntegrationWrapper integration, IntegrationContext context, IIntegrationSettings connection_settings )
	{
		_authenticationPresenter.Load( integration, context, connection_settings );
	}
}
