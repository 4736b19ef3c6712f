/*
 * Checks whether a claims principal may view a quick-link page, and finds the users allowed to,
 * from the permissions stored for that page resource. The executor takes a request only if the
 * resource holds a page id and the operation is the quick-links view URI, and builds Instance
 * objects through an injected factory. Instance.Authorize gets the matching permissions and asks
 * PermissionTester. Instance.Authorized expands granted permissions into user summaries via the
 * authentication service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Security.Principal;
using System.Text.RegularExpressions;
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Agents;
using PriraTor.WebApps.Authorization.Executors;
using PriraTor.WebApps.Authorization.PermissionService;

namespace PriraTor.WebApps.Web.Authorization.Permissions.Apps.QuickLinks
{
	internal class QuickLinkPageViewPermissionExecutor
		: PermissionExecutorBase<QuickLinkPageViewPermissionExecutor.Instance>
	{
		private readonly Func<Instance> _instanceFactory;

		public QuickLinkPageViewPermissionExecutor(Func<Instance> instanceFactory)
		{
			this._instanceFactory = instanceFactory;
		}

		public override bool Handles(string resource, string operation)
		{
			// The resource must contain "resource/quickLink/page#" plus an id, while the operation
			// must be the "quickLinks" view URI. A null resource makes Regex.Match throw.
			return isResource(resource) && operation == "http://webapps.prirator.com/authorization/operations/quickLinks/page#view";
		}

		private static bool isResource(string resource)
		{
			return Instance.GetPageId(resource) != null;
		}

		protected override Instance createInstance()
		{
			// No caching: each call returns a fresh result from the factory.
			return this._instanceFactory();
		}

		public class Instance : ExecutorInstanceBase
		{
			private readonly IPermissionsRepository _permissionsRepository;
			private readonly IAuthenticationService _authService;

			public Instance(IPermissionsRepository permissionsRepository, IAuthenticationService authService)
			{
				this._permissionsRepository = permissionsRepository;
				this._authService = authService;
			}

			public override bool Authorize(IPrincipal principal, string resource, string operation)
			{
				// Succeeds if the operation matches the view URI or the resource has a page id, so
				// only a request failing both is rejected at this point.
				if (!this.guard(resource, operation))
				{
					return false;
				}
				ClaimsPrincipal claimsPrincipal = principal as ClaimsPrincipal;
				if (claimsPrincipal == null)
				{
					return false;
				}
				IEnumerable<IPermission> permissions = this.pagePermissions(resource, operation);
				bool authorized;
				// A false return from Test means no verdict was reached, and the request is denied
				// whatever authorized holds.
				if (PermissionTester.Test(claimsPrincipal, permissions, out authorized, TestOptimism.Optimistic))
				{
					return authorized;
				}
				return false;
			}

			public override IEnumerable<UserSummary> Authorized(string resource, string operation)
			{
				return GetAuthorized(this.pagePermissions(resource, operation));
			}

			private IEnumerable<UserSummary> GetAuthorized(IEnumerable<IPermission> permissions)
			{
				// Deny permissions are filtered out and never remove users from the result.
				IEnumerable<IPermission> allGrantedPermissions = permissions.Where(permission => permission.Grant);

				// Results from all agents are merged, deduplicated by UserEqualityComparer and
				// forced by ToList, so the service calls happen now.
				var userNames = allGrantedPermissions
					.SelectMany(permission =>
					{
						IAgent agent = permission.Agent;
						if (agent is AuthenticatedAgent || agent is GlobalAgent)
						{
							// Authenticated and global agents use a filter with neither Role nor
							// Term set.
							return this._authService.GetUsers(new UserSearchFilter());
						}
						var role = agent as RoleAgent;
						if (role != null)
						{
							var roleResult = this._authService.GetUsers(new UserSearchFilter() {Role = role.RoleId});
							return roleResult;
						}
						var user = agent as UserAgent;
						if (user != null)
						{
							// The user's id goes into the free-text Term of the filter.
							var roleResult = this._authService.GetUsers(new UserSearchFilter() {Term = user.UserId});
							return roleResult;
						}
						var norvetraGroup = agent as NorvetraGroupAgent;
						if (norvetraGroup != null)
						{
							// Summaries are built from the group's own member list without calling
							// the auth service, then deduplicated by default equality.
							var userList = new List<UserSummary>();
							var filter = norvetraGroup.Users.Select(user => new UserSummary()
							{
								Email = user.Email, Id = user.UserId, DisplayName = user.DisplayName
							});
							userList.AddRange(filter);
							return userList.Distinct().ToList();
						}
						return Enumerable.Empty<UserSummary>();
					})
					.Distinct(new UserEqualityComparer())
					.ToList();

				return userNames;
			}

			private IEnumerable<IPermission> pagePermissions(string resource, string operation)
			{
				// Operation is compared by exact string equality.
				return this._permissionsRepository.ForResource(resource).Where(p => p.Operation == operation);
			}

			private bool guard(string resource, string operation)
			{
				return operation == "http://webapps.prirator.com/authorization/operations/quickLinks/page#view"
				       || GetPageId(resource) != null;
			}

			protected internal static string GetPageId(string resource)
			{
				const string RESOURCE_REGEX = @"http:\/\/webapps\.prirator\.com\/resource\/quickLink\/page#(.+)$";
				Match resourceMatch = Regex.Match(resource, RESOURCE_REGEX);
				// A successful match always yields two groups; "...quickLink/page#news" gives
				// "news", and a resource ending in "page#" gives null.
				if (resourceMatch.Success && resourceMatch.Groups.Count == 2)
				{
					return resourceMatch.Groups[1].Value;
				}
				return null;
			}
		}
	}
}
