/*
 * Bindable connection settings, holding the same values that ApiClientFactory's constructor takes:
 * the server URL, the API key and whether certificate errors are ignored. It also exposes a
 * TestConnection command that is assigned from outside.
 */
using Forms_Dispatcher.UI.Wpf.Framework;
using System.Runtime.CompilerServices;

namespace Forms_Dispatcher.UI.Wpf.Main
{
    internal class ConnectionViewModel : ObservableObject
    {
        /// <summary>
        /// Fields start null, so ServerUrl and ApiKey return null until assigned.
        /// </summary>
        private string? _serverUrl = null;
        private string? _apiKey = null;
        private bool _ignoreSslCertificateErrors = false;

        public string ServerUrl
        {
            get => _serverUrl;
            set => SetProperty(ref _serverUrl, value);
        }

        public string ApiKey
        {
            get => _apiKey;
            set => SetProperty(ref _apiKey, value);
        }

        public bool IgnoreSslCertificateErrors
        {
            get => _ignoreSslCertificateErrors;
            set => SetValueProperty(ref _ignoreSslCertificateErrors, value);
        }

        public IDelegateCommand TestConnection { get; set; }
    }
}
