/*
 * Turns NorvetraPermission markers found by reflection into a tree of permission nodes under a
 * fixed set of top-level features. The first read of AllAccessibleFeatureOptions walks each
 * feature and collects the markers whose Page equals the feature Id. It splits each dotted
 * Permission string into segments and hangs one node per segment beneath the feature, sorted by
 * order and then by name. The tree is built into the static feature list itself and cached, so
 * later reads return the same objects without scanning again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;
using Microsoft.AspNetCore.Mvc;

namespace PriraTor.WebApps.Administration.API.Controllers.Permissions
{
    /// <summary>
    /// Builds the feature and permission tree shown to administrators from the NorvetraPermission
    /// markers in this assembly.
    /// </summary>
    public static class NorvetraPermissionList
    {
        /// <summary>
        /// Null until the first read of AllAccessibleFeatureOptions, then the same list instance as
        /// acessibleFeatureOptions; this null check is what stops the children from being added a
        /// second time.
        /// </summary>
        private static List<AccessibleFeatureOption> _accessibleFeatureOptions;
        /// <summary>
        /// Top-level features in the order they are returned. Each Id is compared exactly, case
        /// included, against NorvetraPermission.Page, so a marker whose page has no entry here
        /// never appears in the tree.
        /// </summary>
        private static readonly List<AccessibleFeatureOption> acessibleFeatureOptions =
            new List<AccessibleFeatureOption>()
            {
                new()
                {
                    Id = "dashboard",
                    Name = "Dashboard",
                    Description = "",
                    Icon = "chart-line"
                },
                new()
                {
                    Id = "general",
                    Name = "General Settings",
                    Description = "",
                    Icon = "clipboard"
                },
                new()
                {
                    Id = "apppages",
                    Name = "App Pages",
                    Description = "",
                    Icon = "clone"
                },
                new()
                {
                    Id = "notifications",
                    Name = "Notifications",
                    Description = "",
                    Icon = "bell"
                },
                new()
                {
                    Id = "authentication",
                    Name = "Authentication",
                    Description = "",
                    Icon = "user-shield"
                },
                new()
                {
                    Id = "users",
                    Name = "Users",
                    Description = "",
                    Icon = "users-cog"
                },
                new()
                {
                    Id = "license",
                    Name = "License",
                    Description = "",
                    Icon = "certificate"
                },
                new()
                {
                    Id = "integrations",
                    Name = "Prirator Integration Server",
                    Description = "",
                    Icon = "share-alt"
                },
                new()
                {
                    Id = "logs",
                    Name = "Logs",
                    Description = "",
                    Icon = "archive"
                },
                new()
                {
                    Id = "prirator",
                    Name = "Prirator Server",
                    Description = "",
                    Icon = "server"
                },
                new()
                {
                    Id = "capture",
                    Name = "Capture Devices",
                    Description = "",
                    Icon = "camera"
                },
                new()
                {
                    Id = "payments",
                    Name = "Payments",
                    Description = "",
                    Icon = "dollar-sign"
                },
                new()
                {
                    Id = "reporting",
                    Name = "Reporting",
                    Description = "",
                    Icon = "chart-bar"
                },
                new()
                {
                    Id = "smtp",
                    Name = "Smtp Server",
                    Description = "",
                    Icon = "mail-bulk"
                },
                new()
                {
                    Id = "authority",
                    Name = "Authority Server",
                    Description = "",
                    Icon = "toolbox"
                },
                new()
                {
                    Id = "quota",
                    Name = "Throughput Quota",
                    Description = "",
                    Icon = "exchange-alt"
                },
                new()
                {
                    Id = "connections",
                    Name = "Connections",
                    Description = "",
                    Icon = "database"
                },
                new()
                {
                    Id = "externalApis",
                    Name = "External APIs",
                    Description = "",
                    Icon = "feather"
                },
                new()
                {
                    Id = "adminActions",
                    Name = "Admin Actions",
                    Description = "",
                    Icon = "toolbox"
                },
                new()
                {
                    Id = "scheduling",
                    Name = "Scheduling",
                    Description = "",
                    Icon = "notes"
                },
                new()
                {
                    Id = "templates",
                    Name = "Templates",
                    Description = "",
                    Icon = "paperclip"
                }
            };

        /// <summary>
        /// Filtering by option.Id and then grouping by Page leaves at most one group, keyed by
        /// option.Id, so the feature gets a single batch of nodes. The full list is passed on
        /// because MapPermissionNode filters by page again. A feature with no markers keeps its
        /// existing children.
        /// </summary>
        private static void MapPermissionTree(AccessibleFeatureOption option, List<NorvetraPermission> permissions) {
            foreach (var topGroup in permissions.Where(y => y.Page == option.Id).GroupBy(y => y.Page))
            {
                option.Children.AddRange(MapPermissionNode( topGroup.Key, permissions));
            }
        }

        private static int GetNthCharacterIndex(string input, char @char, int charOccurance)
        {
            var charOccurances = 0;

            for (var i = 0; i < input.Length; i++)
            {
                if (input[i] == @char)
                {
                    charOccurances++;

                    if (charOccurances == charOccurance)
                        return i;
                }
            }
            
            return input.Length;
        }
        /// <summary>
        /// Builds the node list for one page from the distinct Permission strings marked with it.
        /// Each string is walked segment by segment. At each level a node with the same Name is
        /// reused, and one is created where none exists, so "templates.html" and
        /// "templates.html.edit" share the html node.
        /// </summary>
        private static List<PermissionNode> MapPermissionNode( string page, List<NorvetraPermission>  permissions) {

            var root = new List<PermissionNode>();

            foreach (var permission in permissions.Where(p => p.Page == page).Select(y => y.Permission)
                         .Distinct().ToList())
            {
                var segments = permission.Split('.');
                PermissionNode currentNode = null;
                for(var i = 0; i < segments.Length; i++)
                {
                    var segment = segments[i];
                    // Only a leading segment equal to the page is dropped, because the feature
                    // itself stands for it; a first segment naming something else becomes a
                    // top-level node of its own.
                    if (segment == page && i == 0)
                        continue;

                    // Only the first kept segment is looked up among the top-level nodes; deeper
                    // segments are searched in the current node's children.
                    if(currentNode == null)
                        currentNode = root.FirstOrDefault(y => y.Name == segment);
                    
                    if (currentNode == null)
                    {
                        // Segment i ends just before dot number i+1, so the prefix is the node's
                        // full dotted name. For "templates.html" at i = 1 there is no second dot,
                        // and the whole string is used.
                        var currentOcurranceIdx = GetNthCharacterIndex(permission, '.', i + 1);
                        var fullName = permission.Substring(0, currentOcurranceIdx);
                        // Description, Icon and Order come from markers whose Permission equals
                        // the whole string being walked, not the prefix. A node created on the way
                        // to a deeper permission therefore takes that permission's values. A node
                        // that already exists keeps the values it was created with, so which
                        // values win depends on the order in which reflection returns the markers.
                        currentNode = new PermissionNode(segment, fullName)
                        {
                            Description = permissions.FirstOrDefault(p => p.Permission == permission && !String.IsNullOrEmpty(p.Description))?.Description,
                            Icon = permissions.FirstOrDefault(p => p.Permission == permission && !String.IsNullOrEmpty(p.Icon))?.Icon,
                            Order = permissions.FirstOrDefault(p => p.Permission == permission)?.PermissionOrder ?? 0
                        };
                        root.Add(currentNode);

                        continue;
                    }

                    // A segment with the same name as the current node gets no child of its own
                    // and is folded into that node.
                    if (currentNode.Name != segment)
                    {
                        var child = currentNode.Children.FirstOrDefault(y => y.Name == segment);
                        if (child != null)
                        {
                            currentNode = child;
                        }
                        else
                        {
                            var currentOcurranceIdx = GetNthCharacterIndex(permission, '.', i + 1);
                            var fullName = permission.Substring(0, currentOcurranceIdx);

                            var newNode = new PermissionNode(segment, fullName)
                            {
                                Description = permissions.FirstOrDefault(p => p.Permission== permission && !String.IsNullOrEmpty(p.Description))?.Description,
                                Icon = permissions.FirstOrDefault(p => p.Permission== permission && !String.IsNullOrEmpty(p.Icon))?.Icon,
                                Order = permissions.FirstOrDefault(p => p.Permission == permission)?.PermissionOrder ?? 0

                            };
                            currentNode.Children.Add(newNode);
                            // Siblings are sorted again on each insertion so children stay ordered
                            // by Order and then Name; the top level is sorted only once, at the
                            // return.
                            currentNode.Children = currentNode.Children.OrderBy(y => y.Order).ThenBy(y => y.Name).ToList();
                            currentNode = newNode;
                        }
                    }
                }
            }

            return root.OrderBy(y => y.Order).ThenBy(y => y.Name).ToList();
        }
        
        /// <summary>
        /// Gathers NorvetraPermission markers from public methods and from types in this assembly; Union
        /// drops equal attribute instances.
        /// </summary>
        private static List<NorvetraPermission> GetEndpointPermissions()
        {
            // Collects markers on the public methods of every type in the assembly.
            // GetCustomAttribute throws AmbiguousMatchException when a member carries more than
            // one NorvetraPermission.
            var controllerPermission = typeof(NorvetraPermission).Assembly.GetTypes()
                .SelectMany(t => t.GetMethods())
                .Where(t => t.GetCustomAttribute<NorvetraPermission>() != null)
                .Select(y => y.GetCustomAttribute<NorvetraPermission>()).ToList();

            // Collects markers placed on types, such as controller classes; the template
            // controllers put theirs here.
            var controllerClassPermission = typeof(NorvetraPermission).Assembly.GetTypes()
                .Where(t => t.GetCustomAttribute<NorvetraPermission>() != null)
                .Select(y => y.GetCustomAttribute<NorvetraPermission>()).ToList();

            return controllerPermission.Union(controllerClassPermission).ToList(); 
        }
        public static List<AccessibleFeatureOption> AllAccessibleFeatureOptions {
            get
            {
                if (_accessibleFeatureOptions == null)
                {
                    _accessibleFeatureOptions = acessibleFeatureOptions;
                    foreach (var option in _accessibleFeatureOptions)
                    {
                        // The assembly is scanned again for each feature, and each scan yields the
                        // same set of markers.
                        MapPermissionTree(option, GetEndpointPermissions());
                        if (option.Id == "apppages")
                        {
                            // Adds two fixed nodes under apppages.pages after that node's children
                            // have been sorted, so they stay at the end. Some marker must yield
                            // the apppages.pages node; otherwise FirstOrDefault returns null and
                            // the Children access throws.
                            option.Children.Where(y => y.PermissionFullName == "apppages.pages").FirstOrDefault().Children
                                .AddRange(new List<PermissionNode>()
                                {
                                    new PermissionNode("EditAll", "apppages.pages.editall"),
                                    new PermissionNode("EditOwner", "apppages.pages.editowner"),
                                });
                        }
                    }
                }

                return _accessibleFeatureOptions;
            }

        }
    }
}
