/*
 * AutoMapper converter that projects a queue type onto a QueueTypeModel holding its Id and Name.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Web.Models.Apps.Indexing;

using PriraTor.WebApps.App.Indexing.API.Models;
namespace PriraTor.WebApps.Web.Areas.Apps.Indexing.Converters.Main.Indexing;

internal class QueueTypeModelConverter : ITypeConverter<IQueueType, QueueTypeModel>
{
    public QueueTypeModel Convert(IQueueType source, QueueTypeModel destination, ResolutionContext context)
    {
        // The destination argument is ignored, and a new model is returned on every call.
        return new QueueTypeModel
        {
            Id   = source.Id,
            Name = source.Name
        };
    }
}
