// Written for the build: the factory MvcModule registers as one instance and LookupGridItemMetadataFactory takes to
// build each column of a grid. It hands a field to the IItemMetadataFieldFactory<T> registered for the field's own
// type (MvcModule registers every closed one in this assembly); a field type with no factory is not registered and
// throws. The model carries the field's name, display name and disabled state, which the pages that take the models
// read (the barcode coversheet and forms by name, the forms and indexing pages leave disabled fields out).
using System.Reflection;
using System.Runtime.ExceptionServices;
using Autofac;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Web.Models.Shared.Fields;

namespace PriraTor.WebApps.Web.Helpers.Fields.IMF
{
    internal class ItemMetadataFieldFactory
    {
        private readonly ILifetimeScope _scope;

        public ItemMetadataFieldFactory(ILifetimeScope scope)
        {
            _scope = scope;
        }

        public ItemMetaDataField Create(Field field, IFilterContext? filterContext = null)
        {
            var factoryType = typeof(IItemMetadataFieldFactory<>).MakeGenericType(field.GetType());
            var factory = _scope.Resolve(factoryType);
            try
            {
                var imf = (ItemMetaDataField)factoryType.GetMethod(nameof(IItemMetadataFieldFactory<Field>.Create))!
                    .Invoke(factory, new object?[] { field, filterContext })!;
                imf.FieldName = field.FieldName;
                imf.DisplayName = field.DisplayName;
                imf.Disabled = field.Disabled;
                return imf;
            }
            catch (TargetInvocationException e) when (e.InnerException is not null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
