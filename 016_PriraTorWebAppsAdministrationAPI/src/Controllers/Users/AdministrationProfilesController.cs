/*
 * Manages user profiles over HTTP under api/administration/profiles: paged listing, listing all
 * managers, adding and deleting profiles and assigning a manager. It also serves per-user
 * notifications, permission delegates and user defined values. Each action packs its query, route
 * or body inputs into a request object and sends it through the injected IMediator with the
 * request's cancellation token. It answers 200 OK, carrying Send's result where the request
 * returns one. The sub-resource actions name the target user through a userId argument, so the
 * caller chooses whose data is read or changed.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Models.Profiles;
using PriraTor.WebApps.Administration.API.Requests.Profiles;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace PriraTor.WebApps.Administration.API.Controllers.Users
{
    /// <summary>
    /// Every action needs the administrator policy, and each action also carries its own
    /// NorvetraPermission check on top of it.
    /// </summary>
    [Authorize(Policy = "administrator")]
    [Route("api/administration/profiles")]
    public class AdministrationProfilesController : Controller
    {
        /// <summary>
        /// The only dependency; injected through the constructor and shared by all actions of this
        /// instance.
        /// </summary>
        private readonly IMediator _mediator;

        public AdministrationProfilesController(IMediator mediator)
        {
            _mediator = mediator;
        }

        /// <summary>
        /// Retrieves the list of user profiles.
        /// </summary>
        [HttpGet]
        [Route("")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(GetUserProfilesResponse), Description = "Retrieve the list of user profiles")]
        [NorvetraPermission("users", "users.profiles.read", PermissionLevel.Read)]
        public async Task<IActionResult> GetProfiles(int skip = 0, int take = 0, string filter = "", string sort = "", CancellationToken cancellationToken = default)
        {
            // The four paging and filtering values are passed on exactly as bound; when a client
            // omits them they arrive as 0, 0, "" and "". This action does not interpret them.
            GetUserProfilesResponse ret = await _mediator.Send(new GetProfilesRequest(skip, take, filter, sort), cancellationToken);

            return Ok(ret);
        }

        [HttpGet]
        [Route("all")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(IEnumerable<ManagerModel>), Description = "Retrieve the list of all profiles")]
        [NorvetraPermission("users", "users.profiles.read", PermissionLevel.Read)]
        public async Task<IActionResult> GetAllManagers(CancellationToken cancellationToken = default)
        {
            // Sends a request with no arguments and returns the whole sequence, with no skip or
            // take applied here.
            IEnumerable<ManagerModel> managers = await _mediator.Send(new GetAllManagersRequest(), cancellationToken);

            return Ok(managers);
        }

        /// <summary>
        /// Add user profile
        /// </summary>
        [HttpPost]
        [Route("")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Add user profile")]
        [SwaggerResponse(HttpStatusCode.NotFound, typeof(void), Description = "Unable to find local user")]
        [SwaggerResponse(HttpStatusCode.Conflict, typeof(void), Description = "A profile for this user already exists")]
        [NorvetraPermission("users", "users.profiles.write", PermissionLevel.Write)]
        public async Task<IActionResult> AddUserProfile(string userId, CancellationToken cancellationToken = default)
        {
            // Only userId is supplied to the request. This method itself produces nothing but 200,
            // so any other status listed above depends on how Send finishes.
            await _mediator.Send(new AddUserProfileRequest(userId), cancellationToken);

            return Ok();
        }

        /// <summary>
        /// Sets a specified user's manager.
        /// </summary>
        [HttpPost]
        [Route("manager")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(UserProfile), Description = "Sets a specified user's manager")]
        [NorvetraPermission("users", "users.profiles.write", PermissionLevel.Write)]
        public async Task<IActionResult> SetManager(string userId, string manager, CancellationToken cancellationToken = default)
        {
            // Both userId and manager bind by name from the query or form. The UserProfile
            // returned by the request is sent back in the response body.
            UserProfile profile = await _mediator.Send(new AssignManagerRequest(userId, manager), cancellationToken);

            return Ok(profile);
        }

        /// <summary>
        /// Deletes a user profile.
        /// </summary>
        [HttpDelete]
        [Route("")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Deletes a user profile")]
        [NorvetraPermission("users", "users.profiles.delete", PermissionLevel.Delete)]
        public async Task<IActionResult> DeleteProfile(Guid profileId, CancellationToken cancellationToken = default)
        {
            // Unlike most actions in this class, which are keyed by userId, this one selects the
            // profile by its own Guid.
            await _mediator.Send(new DeleteProfileRequest(profileId), cancellationToken);

            return Ok();
        }

        /// <summary>
        /// Gets a user profile.
        /// </summary>
        [HttpGet]
        [Route("notifications")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(UserProfile), Description = "Gets a user profile")]
        [NorvetraPermission("users", "users.profiles.read", PermissionLevel.NoAccess)]
        public async Task<IActionResult> GetProfile(string userId, CancellationToken ct)
        {
            // Although the route is notifications, the action returns the whole UserProfile the
            // request yields for userId.
            GetProfileRequest req = new(userId);

            UserProfile resp = await _mediator.Send(req, ct);

            return Ok(resp);
        }

        /// <summary>
        /// Adds a notification for the specified user.
        /// </summary>
        [HttpPost]
        [Route("notifications")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Adds a notification for the specified user")]
        [NorvetraPermission("users", "users.profiles.write", PermissionLevel.NoAccess)]
        public async Task<IActionResult> AddNotification(string userId, [FromBody] UserProfileNotification Notification, CancellationToken ct)
        {
            // The request takes the notification first and userId second, the reverse of this
            // action's parameter order.
            AddProfileNotificationRequest req = new(Notification, userId);

            await _mediator.Send(req, ct);

            return Ok();
        }

        /// <summary>
        /// Updates the configuration for a selected notification.
        /// </summary>
        [HttpPost]
        [Route("notifications/{notification.Id}/update")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Updates the configuration for a selected notification")]
        [NorvetraPermission("users", "users.profiles.write", PermissionLevel.NoAccess)]
        public async Task<IActionResult> UpdateNotification(string userId, [FromBody] UserProfileNotification notification, CancellationToken ct)
        {
            // Same argument order as adding: the notification from the JSON body, then userId.
            UpdateProfileNotificationRequest req = new(notification, userId);

            await _mediator.Send(req, ct);

            return Ok();
        }

        /// <summary>
        /// Deletes a notification for the specified user.
        /// </summary>
        [HttpDelete]
        [Route("notifications/{id}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Deletes a notification for the current user")]
        [NorvetraPermission("users", "users.profiles.delete", PermissionLevel.NoAccess)]
        public async Task<IActionResult> DeleteNotification(string userId, Guid id, CancellationToken ct)
        {
            // id comes from the notifications/{id} route segment and userId from the query or
            // form. They reach the request as (id, userId).
            DeleteProfileNotificationRequest req = new(id, userId);

            await _mediator.Send(req, ct);

            return Ok();
        }

        /// <summary>
        /// Deletes a user's permission delegate.
        /// </summary>
        [HttpDelete]
        [Route("permissions")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Deletes a user's permission delegate")]
        [NorvetraPermission("users", "users.profiles.delete", PermissionLevel.Delete)]
        public async Task<IActionResult> DeletePermissionDelegate(string userId, Guid permissionDelegateId, CancellationToken cancellationToken = default)
        {
            // Removal names both the owning userId and the delegate's Guid.
            await _mediator.Send(new DeletePermissionDelegateRequest(userId, permissionDelegateId),
                                 cancellationToken);

            return Ok();
        }

        /// <summary>
        /// Adds a permission delegate for the specified user.
        /// </summary>
        [HttpPost]
        [Route("permissions")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Adds a permission delegate for the specified user")]
        [NorvetraPermission("users", "users.profiles.write", PermissionLevel.NoAccess)]
        public async Task<IActionResult> AddPermissionDelegate(string userId, string addedUserId, CancellationToken ct)
        {
            // Both identifiers are plain strings, passed to the request in the order userId,
            // addedUserId.
            AddPermissionDelegateRequest req = new(userId, addedUserId);

            await _mediator.Send(req, ct);

            return Ok();
        }

        /// <summary>
        /// Retrieves the permission delegates of the specified user.
        /// </summary>
        [HttpGet]
        [Route("permissions")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(UserProfileDelegatePermission[]),
            Description = "Adds a permission delegate for the specified user")]
        [NorvetraPermission("users", "users.profiles.read", PermissionLevel.NoAccess)]
        public async Task<IActionResult> GetPermissionDelegate(string userId, CancellationToken ct)
        {
            GetPermissionDelegatesRequest req = new(userId);

            // The array from the request is returned as is, so an empty result serialises as [].
            UserProfileDelegatePermission[] profiles = await _mediator.Send(req, ct);

            return Ok(profiles);
        }

        [HttpPost]
        [Route("userDefinedValue")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Updates a new user defined value")]
        [NorvetraPermission("users", "users.profiles.write", PermissionLevel.NoAccess)]
        public async Task<IActionResult> UpdateUserDefinedValue([FromBody] UserDefinedValue model, string userId, CancellationToken ct)
        {
            // The body is the profiles-namespace UserDefinedValue, and userId binds from the query
            // or form. The request receives them as (userId, model), the reverse of the parameter
            // order.
            UpdateUserDefinedValueRequest req = new(userId, model);

            await _mediator.Send(req, ct);

            return Ok();
        }

        [HttpGet]
        [Route("userDefinedValue")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(UserDefinedValue[]), Description = "Get a list of user defined values")]
        [NorvetraPermission("users", "users.profiles.read", PermissionLevel.NoAccess)]
        public async Task<IActionResult> GetUsersDefinedValues(string userId, CancellationToken ct)
        {
            GetUsersDefinedValuesRequest req = new(userId);

            // The list produced for userId is returned as a JSON array.
            List<UserDefinedValue> resp = await _mediator.Send(req, ct);

            return Ok(resp);
        }
    }
}
