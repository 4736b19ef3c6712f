/*
 * Tests submitted authentication settings against a directory server without saving them. Only the
 * ActiveDirectory provider is tested, and every other provider yields false. A blank binding
 * password in the request falls back to the decrypted password from the current settings.
 */
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using System.Threading;
using Autofac;
using PriraTor.WebApps.Authentication.Providers;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Util;
using MediatR;
using System;

namespace PriraTor.WebApps.Administration.API.Requests.Authentication.Handlers
{
    public static class TestAuthenticationProviderHandler
    {
        public class Handler : IRequestHandler<TestAuthenticationProvider, bool>
        {
            private readonly ILifetimeScope _scope;
            private readonly SettingsModel _settings;
            private readonly IEncryptionHelper _encryptionHelper;

            public Handler(ILifetimeScope scope, SettingsModel settings, IEncryptionHelper encryptionHelper)
            {
                _scope = scope;
                _settings = settings;
                _encryptionHelper = encryptionHelper;
            }

            public async Task<bool> Handle(TestAuthenticationProvider request, CancellationToken cancellationToken)
            {
                // The synchronous test runs on the thread pool. The token can only stop it from
                // starting; once running, it is not cancelled.
                return await Task.Run(() => test(request), cancellationToken);
            }

            private bool test(TestAuthenticationProvider request)
            {
                if (request.Settings.Provider == AuthenticationSettings.AuthenticationProviders.ActiveDirectory)
                {
                    string password;

                    // A null or empty request password means the stored binding password is
                    // decrypted and used instead. Any non-empty value is used as typed, without
                    // decryption.
                    if (string.IsNullOrEmpty(request.Settings.BindingPassword))
                    { 
                        password = _encryptionHelper.Decrypt(_settings.AuthenticationSettings.BindingPassword);
                    }
                    else
                    {
                        password = request.Settings.BindingPassword;    
                    }

                    // The directory service is resolved from the Autofac scope on each call. A
                    // whitespace-only BaseOU is turned into null by WhitespaceToNull before it is
                    // passed on.
                    return _scope.Resolve<ActiveDirectoryAuthenticationService>().TestAuthenticationSettings(request.Settings.ServerAddress, request.Settings.BindingUsername, password, request.Settings.BaseOU.WhitespaceToNull(), request.Settings.UseSsl);
                }

                return false; 
            }
        }
    }
}
