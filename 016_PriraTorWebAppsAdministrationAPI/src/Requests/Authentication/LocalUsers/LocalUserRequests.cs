// Written for the build: the local-user requests and responses that AdministrationLocalUsersController
// sends and the handlers beside them (Handlers/) take; not shipped. Shapes follow the controller's
// calls and the handlers' reads.
using System.Collections.Generic;
using MediatR;
using Microsoft.AspNetCore.Http;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Seedwork.API.ActionResults;

namespace PriraTor.WebApps.Administration.API.Requests.Authentication.LocalUsers
{
    /// <summary>One page of local users whose user name or email contains Filter.</summary>
    public class GetLocalUsersRequest : IRequest<GetLocalUsersResponse>
    {
        public GetLocalUsersRequest(int skip, int take, string filter)
        {
            Skip = skip;
            Take = take;
            Filter = filter;
        }

        public int Skip { get; }
        public int Take { get; }
        public string Filter { get; }
    }

    public class GetLocalUsersResponse
    {
        /// <summary>All local users, before filtering.</summary>
        public int TotalCount { get; set; }

        /// <summary>Users matching the filter, before paging.</summary>
        public int Count { get; set; }

        public List<LocalUser> LocalUsers { get; set; }
    }

    public class CreateLocalUserRequest : IRequest<LocalUser>
    {
        public CreateLocalUserRequest(LocalUser newUser)
        {
            NewUser = newUser;
        }

        public LocalUser NewUser { get; }
    }

    /// <summary>Replaces the user named OriginalUserName; NewPassword, when given, is set too.</summary>
    public class UpdateLocalUserRequest : IRequest<LocalUser>
    {
        public UpdateLocalUserRequest(LocalUser updateUser, string originalUserName, string newPassword)
        {
            UpdateUser = updateUser;
            OriginalUserName = originalUserName;
            NewPassword = newPassword;
        }

        public LocalUser UpdateUser { get; }
        public string OriginalUserName { get; }
        public string NewPassword { get; }
    }

    /// <summary>Removes a local user; answers the removed user name.</summary>
    public class DeleteLocalUserRequest : IRequest<string>
    {
        public DeleteLocalUserRequest(string username)
        {
            Username = username;
        }

        public string Username { get; }
    }

    /// <summary>Creates the users listed in an uploaded CSV file.</summary>
    public class CreateLocalUsersFromCsvRequest : IRequest<UploadableLocalUsersResponse>
    {
        public CreateLocalUsersFromCsvRequest(IFormFile file)
        {
            File = file;
        }

        public IFormFile File { get; }
    }

    public class UploadableLocalUsersResponse
    {
        public bool Success { get; set; }
        public string ReturnMessage { get; set; }
        public List<UploadableLocalUser> UploadableLocalUsers { get; set; }
    }

    /// <summary>One CSV row's user and whether it was created (ReturnMessage says why not).</summary>
    public class UploadableLocalUser
    {
        public string UserName { get; set; }
        public string EmailAddress { get; set; }
        public string DisplayName { get; set; }
        public string ReturnMessage { get; set; }
        public bool WasCreated { get; set; }
    }

    /// <summary>The header-only CSV template for the bulk import.</summary>
    public class GenerateTemplateUsersCsvRequest : IRequest<TempFileActionResult>
    {
    }
}
