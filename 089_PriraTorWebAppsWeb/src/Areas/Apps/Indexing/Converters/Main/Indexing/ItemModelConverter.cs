/*
 * AutoMapper converter from ItemDto to ItemModel that carries over only the item Id.
 */
using AutoMapper;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Web.Models.Apps.Indexing;

namespace PriraTor.WebApps.Web.Areas.Apps.Indexing.Converters.Main.Indexing;

internal class ItemModelConverter : ITypeConverter<ItemDto, ItemModel>
{
    public ItemModel Convert(ItemDto source, ItemModel destination, ResolutionContext context)
    {
        // When AutoMapper supplies an existing model, only Id is overwritten and its other
        // properties keep their values.
        destination = destination ?? new ItemModel();
        destination.Id = source.Id.ToString();

        return destination;
    }
}
