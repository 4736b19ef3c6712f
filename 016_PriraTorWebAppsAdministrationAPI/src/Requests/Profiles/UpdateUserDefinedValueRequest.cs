/*
 * MediatR command with no result that carries a user id and the user defined value to store for
 * that user.
 */
using PriraTor.WebApps.Administration.API.Models.Profiles;
using MediatR;
using JetBrains.Annotations;

namespace PriraTor.WebApps.Administration.API.Requests.Profiles
{
    public class UpdateUserDefinedValueRequest : IRequest
    {
	    public string UserId { get; set; }

	    public UserDefinedValue Model { get; set; }

	    /// <summary>
	    /// Despite the [NotNull] annotations, this constructor stores both arguments without
	    /// checking them.
	    /// </summary>
	    public UpdateUserDefinedValueRequest([NotNull] string userId, [NotNull] UserDefinedValue model)
	    {
		    UserId = userId;
		    Model = model;
	    }
    }
}
