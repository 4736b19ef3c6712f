/*
 * AutoMapper converter from QueueDto to QueueModel that copies only the queue Id.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Web.Models.Apps.Indexing;

using PriraTor.WebApps.App.Indexing.API.Models.Processing;
namespace PriraTor.WebApps.Web.Areas.Apps.Indexing.Converters.Main.Indexing;

internal class QueueModelConverter : ITypeConverter<QueueDto, QueueModel>
{
    public QueueModel Convert(QueueDto source, QueueModel destination, ResolutionContext context)
    {
        // Reuses a destination passed by the caller; other fields, such as Type set by
        // QueueTypeToQueueModelConverter, are left untouched.
        if (destination == null)
        {
            destination = new QueueModel();
        }

        destination.Id = source.Id;

        return destination;
    }
}
