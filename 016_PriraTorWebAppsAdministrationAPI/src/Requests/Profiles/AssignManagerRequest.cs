/*
 * Holds user and manager identifiers, fixed at construction as get-only properties, in a MediatR
 * request whose handler answers with a UserProfile.
 */
using PriraTor.WebApps.Administration.API.Models.Profiles;
using FluentValidation;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Profiles
{
    public class AssignManagerRequest : IRequest<UserProfile>
    {
        public string User { get; }
        public string Manager { get; }

        public AssignManagerRequest(string user, string manager)
        {
            User = user;
            Manager = manager;
        }
    }
}
