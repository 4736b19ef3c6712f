/*
 * Decides whether a principal may reopen an indexing queue, and lists users who may. The outer
 * executor claims a request when the operation equals IndexingOperations.Queue.Reopen and the
 * resource ends in "queue#" followed by parsable GUID text. It then takes an Instance from the
 * injected factory. Instance.Authorize tests only the caller's claims, pessimistically, against
 * the queue's reopen permissions. Instance.Authorized starts from users allowed to view the
 * queue's type, which it resolves through the read model, and keeps those the reopen permissions
 * allow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Security.Principal;
using System.Text.RegularExpressions;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.Executors;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.ReadModel;

namespace PriraTor.WebApps.App.Indexing.Authorization.Executors
{
    public class QueueReopenPermissionExecutor : PermissionExecutorBase<QueueReopenPermissionExecutor.Instance>
    {        
        private readonly Func<Instance> _instanceFactory;

        public QueueReopenPermissionExecutor(Func<Instance> instanceFactory)
        {
            _instanceFactory = instanceFactory;
        }

        public override bool Handles(string resource, string operation)
        {
            // Both a parsable queue id and the exact Reopen operation are required; guard repeats
            // this inside Instance.
            return isResource(resource) && operation == IndexingOperations.Queue.Reopen;
        }

        private static bool isResource(string resource)
        {
            return Instance.GetQueueId(resource).HasValue;
        }

        protected override Instance createInstance()
        {
            return _instanceFactory();
        }

        public class Instance : ExecutorInstanceBase
        {
            private readonly IPermissionsService _permissionsService;
            private readonly IndexingReadContext _indexingContext;
            private readonly IPermissionsRepository _permissionsRepository;

            public Instance(IPermissionsService permissionsService, IndexingReadContext indexingContext, IPermissionsRepository permissionsRepository)
            {
                _permissionsService = permissionsService;
                _indexingContext = indexingContext;
                _permissionsRepository = permissionsRepository;
            }

            /// <summary>
            /// Yields false for unhandled requests, non-claims principals, or an undecided test. A
            /// decided test returns its verdict directly, so an explicit deny is final.
            /// </summary>
            public override bool Authorize(IPrincipal principal, string resource, string operation)
            {
                if (!guard(resource, operation))
                    return false;

                var claimsPrincipal = principal as ClaimsPrincipal;
                if (claimsPrincipal == null)
                    return false;

                var permissions = pagePermissions(resource, operation);

                bool granted;
                if (PermissionTester.Test(claimsPrincipal, permissions, out granted, TestOptimism.Pessimistic))
                    return granted;

                return false;
            }

            public override IEnumerable<UserSummary> Authorized(string resource, string operation)
            {
                // The queue-type view list is materialized first, then FilterAuthorized narrows it
                // by the queue's own reopen permissions.
                var typeAuthorized = _permissionsService
                    .Authorized(getQueueTypeResource(resource), "http://webapps.prirator.com/authorization/operations/indexing/queueType#view").ToList();

                var permissions = pagePermissions(resource, operation);

                return FilterAuthorized(typeAuthorized, permissions);
            }

            private IEnumerable<IPermission> pagePermissions(string resource, string operation)
            {
                // Returns stored permissions for the queue resource whose Operation equals the
                // requested one; evaluation is deferred to enumeration.
                return _permissionsRepository
                    .ForResource(resource)
                    .Where(p => p.Operation == operation);
            }

            private string getQueueTypeResource(string resource)
            {
                // Authorized reaches this without guard, so the id may be null. An unknown queue
                // or missing TypeId gives a null resource, passed on unchanged to the permissions
                // service.
                var queueId = GetQueueId(resource);
                var queue = getQueue(queueId);
                var typeId = queue?.TypeId;
                return typeId != null ? IndexingResource.ForQueueType(typeId.Value) : null;
            }

            private QueueDto getQueue(Guid? queueId)
            {
                return _indexingContext.Queues.Find(queueId);
            }

            private bool guard(string resource, string operation)
            {
                return operation == IndexingOperations.Queue.Reopen
                    && GetQueueId(resource).HasValue;
            }

            protected internal static Guid? GetQueueId(string resource)
            {
                // Any format Guid.TryParse accepts after "queue#" gives an id. Text such as
                // "queue#abc", or a resource that does not match, gives null, so Handles and guard
                // reject it.
                var match = Regex.Match(resource,
                    @"http:\/\/webapps\.prirator\.com\/resource\/indexing\/queue#(.+)$");
                Guid queueId;
                return Guid.TryParse(match.Groups.Count == 2 ? match.Groups[1].Value : null, out queueId)
                    ? (Guid?)queueId
                    : null;
            }
        }
    }
}
