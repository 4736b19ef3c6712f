/*
 * Holds the authentication dialog's bindable state: the wait spinner flag, the cancel command and
 * the nested authentication view model, with setters that go through the base class's property
 * helpers.
 */
using System.Diagnostics.CodeAnalysis;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Integrations.UI.Wpf;

internal class IntegrationAuthenticationDialogViewModel : ObservableObject
{
	private bool _showWaitSpinner;

	private IntegrationAuthenticationViewModel _authentication;

	public bool ShowWaitSpinner
	{
		get
		{
			return _showWaitSpinner;
		}
		set
		{
			SetValueProperty( ref _showWaitSpinner, value, "ShowWaitSpinner" );
		}
	}

	public required IDelegateCommand CancelTask { get; set; }

	public required IntegrationAuthenticationViewModel Authentication
	{
		get
		{
			return _authentication;
		}
		[MemberNotNull( "_authentication" )]
		set
		{
			SetProperty( ref _authentication, value, "Authentication" );
		}
	}
}
