/*
 * Holds the bindable state of an integration's authentication panel: a busy flag, support flags,
 * connection status text and an error flag, plus sign-in, sign-out and connection-test commands.
 * Boolean setters go through the base class's SetValueProperty and the status string through
 * SetProperty. The commands carry no behavior here; whoever constructs the model must supply all
 * three, because they are required members.
 */
using PriraTor.UI.Wpf.Framework;
using PriraTor.UI.Wpf.Framework.Controls;

namespace PriraTor.Desktop.Integrations.UI.Wpf
{
    internal class IntegrationAuthenticationViewModel : ObservableObject
    {
        private bool _isBusy = false;
        private bool _isSupported = false;

        private bool _supportsOAuthAuthentication = false;

        private bool _supportsConnectionTesting = false;

        private string _connectionStatus = string.Empty;

        private bool _hasConnectionError = false;

        public bool IsBusy
        {
            get => _isBusy;
            set => SetValueProperty(ref _isBusy, value);
        }

        public bool IsSupported
        {
            get => _isSupported;
            set => SetValueProperty(ref _isSupported, value);
        }

        public bool SupportsOAuthAuthentication
        {
            get => _supportsOAuthAuthentication;
            set => SetValueProperty(ref _supportsOAuthAuthentication, value);
        }

        public bool SupportsConnectionTesting
        {
            get => _supportsConnectionTesting;
            set => SetValueProperty(ref _supportsConnectionTesting, value);
        }

        /// <summary>
        /// Because these are required, an object initializer that omits any of the three commands
        /// does not compile.
        /// </summary>
        public required IDelegateCommand SignInCommand { get; set; }

        public required IDelegateCommand SignOutCommand { get; set; }

        public required IDelegateCommand TestConnectionCommand { get; set; }

        /// <summary>
        /// The status text and HasConnectionError are set separately, so a caller updating one must
        /// also keep the other consistent.
        /// </summary>
        public string ConnectionStatus 
        { 
            get => _connectionStatus; 
            set => SetProperty(ref _connectionStatus, value); 
        }

        public bool HasConnectionError
        {
            get => _hasConnectionError;
            set => SetValueProperty(ref _hasConnectionError, value);
        }
    }
}
