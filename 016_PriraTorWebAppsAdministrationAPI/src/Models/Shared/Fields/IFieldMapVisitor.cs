/*
 * Visitor contract for copying image field data in both directions between the API model and the
 * administration field type. Each Visit overload takes a source and a target and returns a Task.
 */
namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields
{
    using System.Threading.Tasks;
    using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
    using PriraTor.WebApps.Administration.Fields;

    public interface IFieldMapVisitor<TModel, TField>
        where TModel : Models.Field
        where TField : Administration.Fields.Field
    {
        Task Visit(Administration.Fields.ImageField from, Models.ImageField to);

        Task Visit(Models.ImageField from, Administration.Fields.ImageField to);
    }
}
