/*
 * Defines a MediatR request that carries provider settings to be tried out; its handler answers
 * true or false.
 */
using PriraTor.WebApps.Administration.API.Models.Authentication;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Authentication
{
    public class TestAuthenticationProvider : IRequest<bool>
    {
        public TestAuthenticationProvider(AdminAuthenticationProviderSettings settings)
        {
            Settings = settings;
        }
        
        public AdminAuthenticationProviderSettings Settings { get; }
    }
}
