/*
 * Lists the feature options the current administrator may use, each with its tree of child
 * permission nodes. Callers whose HasPermissions check is false get every option. Everyone else
 * gets only the options whose Id is in their permission list, and the child trees are rebuilt
 * through FilterChildren so that only permitted paths remain. Cloned nodes are filled again from
 * snapshots taken before each Children list is cleared.
 */
using System.Security.Principal;
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.AdminPermissions.Handlers;

public class GetAdministratorAccessibleFeaturesHandler : IRequestHandler<GetAdministratorAccessibleFeaturesRequest,
    List<AccessibleFeatureOption>>
{
    private readonly IAdminPermissionService _adminPermissionService;
    private readonly IPrincipal _user;

    public GetAdministratorAccessibleFeaturesHandler(IAdminPermissionService adminPermissionService, IPrincipal user)
    {
        _adminPermissionService = adminPermissionService;
        _user = user;
    }

    /// <inheritdoc />
    public async Task<List<AccessibleFeatureOption>> Handle(GetAdministratorAccessibleFeaturesRequest request, CancellationToken cancellationToken)
    {
        var result = new List<AccessibleFeatureOption>();

        // This is the super-admin case, the same negated check the other handlers use.
        if (!_adminPermissionService.HasPermissions(_user))
        {
            // The full option list is returned as it is, without cloning.
            result = Controllers.Permissions.NorvetraPermissionList.AllAccessibleFeatureOptions;
        }
        else
        {
            var permissions = _adminPermissionService.GetUserPermissions(_user);

            // Options are cloned before filtering, so that rebuilding Children below works on
            // copies.
            var allowedFeatureOptions = Controllers.Permissions
                .NorvetraPermissionList.AllAccessibleFeatureOptions.Select(y => y.Clone())
                .Cast<AccessibleFeatureOption>()
                .Where(y => permissions.Contains(y.Id)).ToList();

            foreach (var accessibleFeatureOption in allowedFeatureOptions)
            {
                if (accessibleFeatureOption.Children != null && accessibleFeatureOption.Children.Any())
                {
                    // The children are snapshotted before Clear, so the loop reads from the copy
                    // while the live list is refilled.
                    var children = accessibleFeatureOption.Children.Select(y => y.Clone()).Cast<PermissionNode>()
                        .ToList();
                    accessibleFeatureOption.Children.Clear();

                    foreach (var child in children)
                    {
                        // Each child yields either one pruned node or nothing.
                        accessibleFeatureOption.Children.AddRange(FilterChildren(child, permissions));
                    }
                }
            }

            result = allowedFeatureOptions;
        }

        return result;
    }

    /// <summary>
    /// Returns the node pruned to permitted descendants, or nothing. A permitted node with no
    /// children is returned as it is.
    /// </summary>
    IEnumerable<PermissionNode> FilterChildren(PermissionNode node, List<string> permissions)
    {
        // A node that is not permitted drops its whole subtree, even descendants that are
        // permitted themselves.
        if (!permissions.Contains(node.PermissionFullName))
        {
            yield break;
        }

        if (!node.Children.Any())
        {
            yield return node;
            yield break;
        }

        // The same snapshot-then-clear pattern is used. A child that is not permitted is skipped
        // at the check below.
        var children = node.Children.Select(y => y.Clone()).Cast<PermissionNode>().ToList();
        node.Children.Clear();
        foreach (var nodeChild in children)
        {
            if (permissions.Contains(nodeChild.PermissionFullName))
            {
                var childChildren = nodeChild.Children.Select(y => y.Clone()).Cast<PermissionNode>().ToList();
                nodeChild.Children.Clear();

                foreach (var child in childChildren)
                {
                    // A permitted grandchild that is a leaf is kept as it is. So at this depth
                    // only permitted nodes remain.
                    nodeChild.Children.AddRange(FilterChildren(child, permissions));
                }

                // The child is attached only after its own children have been filtered, so it
                // carries its pruned subtree.
                node.Children.Add(nodeChild);
            }
        }

        // The node is yielded with only permitted children. Deeper levels are pruned by the
        // recursive calls, so this holds all the way down.
        yield return node;
    }
}
