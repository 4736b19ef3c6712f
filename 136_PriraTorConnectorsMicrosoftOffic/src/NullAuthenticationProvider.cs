/*
 * Fills the Graph client's authentication provider slot while leaving every request unchanged,
 * returning an already completed task.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Graph;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary
{
    internal class NullAuthenticationProvider : IAuthenticationProvider
    {
        public Task AuthenticateRequestAsync(HttpRequestMessage request)
        {
            return Task.CompletedTask;
        }
    }
}
