/*
 * Carries one user id for a MediatR query that returns the user defined values for that user as a
 * list of UserDefinedValue models.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Administration.API.Models.Profiles;
using MediatR;
using JetBrains.Annotations;

namespace PriraTor.WebApps.Administration.API.Requests.Profiles
{
    public class GetUsersDefinedValuesRequest : IRequest<List<UserDefinedValue>>
    {
	    public string UserId { get; set; }

	    public GetUsersDefinedValuesRequest([NotNull] string userId)
	    {
		    UserId = userId;
	    }
    }
}
