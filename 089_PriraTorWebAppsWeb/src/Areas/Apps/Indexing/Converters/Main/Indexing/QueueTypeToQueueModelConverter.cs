/*
 * AutoMapper converter that fills the Type of an existing QueueModel from a queue type.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Web.Models.Apps.Indexing;

using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.App.Indexing.API.Models.Processing;
namespace PriraTor.WebApps.Web.Areas.Apps.Indexing.Converters.Main.Indexing;

internal class QueueTypeToQueueModelConverter : ITypeConverter<IQueueType, QueueModel>
{
    public QueueModel Convert(IQueueType source, QueueModel destination, ResolutionContext context)
    {
        // Destination is not created here, so it must be supplied, for example by mapping onto an
        // existing model. The nested Map uses whatever IQueueType-to-QueueTypeModel map the mapper
        // is configured with.
        destination.Type = context.Mapper.Map<QueueTypeModel>(source);

        return destination;
    }
}
