namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// The field post-map step the page handlers call after AutoMapper. The field converters already
    /// copy every member the API models and the stored fields share; the only member left over is an
    /// image field's picture (Models.ImageField.Data), which is stored apart from the field and whose
    /// UriData carries no members, so there is nothing further to copy in either direction.
    /// </summary>
    public class FieldPostMapStrategy : IFieldPostMapStrategy
    {
        public Task FromModel(IEnumerable<Models.Field> modelFields, IEnumerable<Administration.Fields.Field> pageFields)
        {
            return Task.CompletedTask;
        }

        public Task ToModel(IEnumerable<Administration.Fields.Field> pageFields, IEnumerable<Models.Field> modelFields)
        {
            return Task.CompletedTask;
        }
    }
}
