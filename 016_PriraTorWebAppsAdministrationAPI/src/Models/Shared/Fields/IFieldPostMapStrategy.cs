/*
 * Contract for a step that reconciles field lists after object mapping. FromModel copies API model
 * fields onto page fields, and ToModel goes the other way.
 */
namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface IFieldPostMapStrategy
    {
        Task FromModel(IEnumerable<Models.Field> modelFields, IEnumerable<Administration.Fields.Field> pageFields);

        Task ToModel(IEnumerable<Administration.Fields.Field> pageFields, IEnumerable<Models.Field> modelFields);
    }
}
