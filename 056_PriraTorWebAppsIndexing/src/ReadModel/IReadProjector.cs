/*
 * Read-model projector: handles one domain event or a batch with an optional last id, updates
 * files, cleans with optional vacuum, and reports the last event's Guid.
 */
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.FileManagement.Domain;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using System.Linq.Expressions;
using PriraTor.WebApps.FileManagement.Domain.Folders.Files;

namespace PriraTor.WebApps.Indexing.ReadModel
{
    public interface IReadProjector
    {
        Task Handle(IDomainEvent @event);

        /// <summary>
        /// last is an optional Guid; LastEvent returns a nullable Guid of the same shape.
        /// </summary>
        Task Handle(IEnumerable<IDomainEvent> events, Guid? last = null);

        Task UpdateFiles(IEnumerable<IFile> files, CancellationToken cancellationToken);

        Task Clean(bool vacuum = false);

        Task<Guid?> LastEvent();
    }
}
