/*
 * Builds a UserModel from the claims principal of the current request, which is captured at
 * construction. Missing claims yield null fields, and Authenticated falls back to false when there
 * is no identity.
 */
using System;
using System.Linq;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Account.API.Models.Account;
using PriraTor.WebApps.Authorization.Contracts;
using MediatR;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Account.API.Requests.Handlers
{
    public class GetCurrentUserHandler : IRequestHandler<GetCurrentUser, UserModel>
    {
        private readonly ClaimsPrincipal _user;
        private readonly ILogger _logger;

        public GetCurrentUserHandler(IHttpContextAccessor accessor, ILogger<GetCurrentUserHandler> logger)
        {
            _user = accessor.HttpContext.User;
            _logger = logger;
        }
        
        public Task<UserModel> Handle(GetCurrentUser message, CancellationToken cancellationToken)
        {
            // Role claims become Groups. A role found as a key in NorvetraRoles.Map is replaced by
            // its mapped value, and any other role is kept as it is, so an unmapped role passes
            // through unchanged.
            var userModel = new UserModel()
            {
                Id = _user.FindFirst(ClaimTypes.NameIdentifier)?.Value,
                Name = _user.FindFirst(ClaimTypes.Name)?.Value,
                Source = _user.Identity?.AuthenticationType,
                Authenticated = _user.Identity?.IsAuthenticated ?? false,
                Email = _user?.Claims.FirstOrDefault(c => c.Type == ClaimTypes.Email)?.Value,
                Groups =  _user?.Claims.Where(c => c.Type == ClaimTypes.Role).Select(c => NorvetraRoles.Map.ContainsKey(c.Value) ? NorvetraRoles.Map[c.Value] : c.Value).ToArray()
            };

            // Logged at trace level, with the model passed as a structured argument.
            _logger.LogTrace("Mapping user to model. {userModel}", userModel);
            
            return Task.FromResult(userModel);
        }
    }
}
