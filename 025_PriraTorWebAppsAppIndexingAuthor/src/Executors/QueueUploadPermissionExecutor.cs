/*
 * Decides whether a user may upload to an indexing queue, and lists the users who may. Handles
 * accepts only a queue resource URI whose fragment parses as a GUID, together with the exact
 * upload operation URI. The work for each check goes to an Instance made by the injected factory.
 * That instance first requires view permission on the queue's type, which it finds through the
 * queue's read-model record. It then tests the claims against the upload permissions stored for
 * that exact queue resource, and Authorize and Authorized both use this two-stage order.
 */
using System;
using System.Security.Claims;
using System.Security.Principal;
using System.Text.RegularExpressions;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.Executors;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;

namespace PriraTor.WebApps.App.Indexing.Authorization.Executors
{
    using System.Collections.Generic;
    using System.Linq;

    public class QueueUploadPermissionExecutor : PermissionExecutorBase<QueueUploadPermissionExecutor.Instance>
    {
        private const string UploadToQueueOperation = "http://webapps.prirator.com/authorization/operations/indexing/queue#upload";
        private const string QueueTypeViewOperation = "http://webapps.prirator.com/authorization/operations/indexing/queueType#view";
        /// <summary>
        /// The escaped pattern's single capture group takes everything after queue# up to the end
        /// of the string, and GetQueueId then requires that text to parse as a GUID.
        /// </summary>
        private const string QueueResourcePattern = "http:\\/\\/webapps\\.prirator\\.com\\/resource\\/indexing\\/queue#(.+)$";

        private readonly Func<Instance> _instanceFactory;

        public QueueUploadPermissionExecutor(Func<Instance> instanceFactory)
        {
            _instanceFactory = instanceFactory;
        }

        public override bool Handles(string resource, string operation)
        {
            // Both tests must pass, so another operation on a valid queue resource, or the upload
            // operation on a URI without a GUID fragment, returns false.
            return isResource(resource) && operation == UploadToQueueOperation;
        }

        private static bool isResource(string resource)
        {
            return Instance.GetQueueId(resource) != null;
        }

        protected override Instance createInstance()
        {
            // Each call returns whatever the injected factory produces, so the instance's
            // dependencies come from that factory.
            return _instanceFactory();
        }

        public class Instance : ExecutorInstanceBase
        {
            private readonly IPermissionsService _permissionsService;
            private readonly IndexingReadContext _indexingContext;
            private readonly IPageManagementService _pageManagement;
            private readonly SettingsManager _settings;
            private readonly IPermissionsRepository _permissionsRepository;

            public Instance(
                    IPermissionsService permissionsService,
                    IndexingReadContext indexingContext,
                    IPageManagementService pageManagement,
                    SettingsManager settings,
                    IPermissionsRepository permissionsRepository)
            {
                _permissionsService = permissionsService;
                _indexingContext = indexingContext;
                _pageManagement = pageManagement;
                _settings = settings;
                _permissionsRepository = permissionsRepository;
            }

            public override bool Authorize(IPrincipal principal, string resource, string operation)
            {
                // A failed guard or a principal that is not a ClaimsPrincipal is denied before any
                // lookup is made.
                if (!guard(resource, operation))
                    return false;

                var claims = principal as ClaimsPrincipal;

                if (claims == null)
                    return false;

                // Stage one: the caller must be able to view the queue's type, and without that
                // the upload permissions are never read.
                if (!_permissionsService.Authorize(claims, getQueueTypeResource(resource),
                        QueueTypeViewOperation))
                    return false;

                var permissions = getUploadPermissions(resource, operation);

                var hasPermission = false;

                // FailFastOptimistic is passed straight to the tester; when Test returns true its
                // out value decides the result, otherwise the user is denied.
                if (PermissionTester.Test(claims, permissions, out hasPermission, TestOptimism.FailFastOptimistic))
                    return hasPermission;

                return false;
            }

            private IEnumerable<IPermission> getUploadPermissions(string resource, string operation)
            {
                // Only permissions stored for this exact resource string whose Operation equals
                // the requested one count, and the Where filter runs lazily when enumerated.
                return _permissionsRepository.ForResource(resource).Where(r => r.Operation == operation);
            }

            public override IEnumerable<UserSummary> Authorized(string resource, string operation)
            {
                // ToList materializes the queue-type viewers once, before FilterAuthorized
                // combines them with the upload permissions for the queue.
                var queueTypePermissions = _permissionsService.Authorized(getQueueTypeResource(resource),
                    QueueTypeViewOperation).ToList();

                var permissions = getUploadPermissions(resource, operation);

                return FilterAuthorized(queueTypePermissions, permissions);
            }

            private string getQueueTypeResource(string resource)
            {
                var queueId = GetQueueId(resource);

                var queue = getQueue(queueId);

                Guid? queueTypeId = queue?.TypeId;

                // When no queue matches the id, or the queue has no type id, null is returned
                // instead of a queue-type resource URI.
                return queueTypeId.HasValue ? IndexingResource.ForQueueType(queueTypeId.Value) : null;
            }

            private QueueDto getQueue(Guid? queueId)
            {
                // The nullable id is passed to Find unchanged.
                return _indexingContext.Queues.Find(queueId);
            }

            private bool guard(string resource, string operation)
            {
                return operation == UploadToQueueOperation ||
                       GetQueueId(resource) != null;
            }

            protected internal static Guid? GetQueueId(string resource)
            {
                Match m = Regex.Match(resource, QueueResourcePattern);

                Guid id;
                // For example, a resource ending in queue#3f2504e0-4f89-11d3-9a0c-0305e82c3301
                // yields that GUID, while a resource that fails the pattern or has a fragment that
                // is not a GUID yields null.
                return !Guid.TryParse(m.Groups.Count != 2 ? null : m.Groups[1].Value, out id) ? (Guid?)null : id;
            }
        }
    }
}
