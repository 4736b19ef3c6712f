/*
 * Reads a named value: from an object it returns the property named by the first argument, and
 * from a collection it returns the first element whose Name equals that argument.
 */
using System.Linq;
using System.Threading.Tasks;
using PriraTor.WebApps.Util.Filter.Data;

namespace PriraTor.WebApps.Util.Filter.Methods
{
    public class PropertyFilterMethod : IFilterMethod
    {
        public string Name => "property";

        /// <summary>
        /// Input that is neither an object nor a collection is passed through unchanged, as is a
        /// collection with no match or with a key that is not an object primitive. An object with a
        /// missing key, or a key that is not an object primitive, returns a null task.
        /// </summary>
        public Task<IFilterData> Execute(IFilterData input = default, params IFilterData[] args)
        {
            var primitive = input as IFilterObjectData;

            if (primitive is null)
            {
                if (input is IFilterCollectionData filterCollection && args.Any())
                {

                    var arg = args.FirstOrDefault();
                    if (arg is IFilterPrimitive<object> stringPrimitive)
                    {
                        // FindIndex returns the first matching position, so with duplicate names
                        // the earliest element wins; -1 means no match.
                        var result = filterCollection.ToList().FindIndex(y => y.Name == stringPrimitive.Value.ToString());
                        if (result > -1)
                        {
                            return Task.FromResult(filterCollection[result]);
                        }
                    }
                }

                return Task.FromResult(input);
            }

            if (!(args.FirstOrDefault() is IFilterPrimitive<object> keyPrimitive))
            {
                return null;
            }

            return Task.FromResult(primitive[keyPrimitive.Value.ToString()]);
        }
    }
}
