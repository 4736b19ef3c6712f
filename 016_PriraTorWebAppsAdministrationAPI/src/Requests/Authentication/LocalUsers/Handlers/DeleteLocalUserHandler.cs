/*
 * Removes a local user from the cached settings by username and returns that username. An unknown
 * username throws.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Authentication.LocalUsers.Handlers
{
    public static class DeleteLocalUserHandler
    {
        public class Handler : IRequestHandler<DeleteLocalUserRequest, string>
        {
            private readonly SettingsManager _settingsManager;

            public Handler(SettingsManager settingsManager)
            {
                _settingsManager = settingsManager;
            }

            public Task<string> Handle(DeleteLocalUserRequest request, CancellationToken cancellationToken)
            {
                // The work runs on the thread pool. The token only prevents it from starting.
                return Task.Run(() => handle(request), cancellationToken);
            }

            private string handle(DeleteLocalUserRequest request)
            {
                // == is an ordinal, case-sensitive match, unlike the case-insensitive duplicate
                // check used on creation, so "Admin" does not find "admin".
                var userToDelte =
                    _settingsManager.Cached.LocalUsersSettings.Users.FirstOrDefault(u =>
                        u.UserName == request.Username);

                if (userToDelte == null)
                { 
                    throw new Exception($"Username {request.Username} does not exists");
                }

                _settingsManager.Cached.LocalUsersSettings.Users.Remove(userToDelte);

                return request.Username;
            }
        }
    }
}
