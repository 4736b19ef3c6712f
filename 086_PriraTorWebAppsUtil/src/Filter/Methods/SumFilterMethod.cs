/*
 * Sums numbers drawn from arguments, from collections, or from one property of each record in a
 * collection. The result is an int when every value is an int and a decimal once any value is a
 * decimal. Execute picks the source: a lone collection argument first, then a non-empty input
 * collection read through the property named by args[0], otherwise the arguments themselves.
 * parseAndNormalise flattens each source into object-wrapped numbers, and executeDiscrete picks
 * the result type and adds them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.WebApps.Logging;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Runtime;

namespace PriraTor.WebApps.Util.Filter.Methods
{
    public class SumFilterMethod : IFilterMethod
    {
        private readonly ILog _logger = LogProvider.For<SumFilterMethod>();
        
        public string Name => "sum";
        
        public async Task<IFilterData> Execute(IFilterData input = null, params IFilterData[] args)
        {
            // If input is null and no arguments have been passed, return 0
            if (input == null && !args.Any())
            {
                _logger.Warn("Input collection is null and args is empty. Returning 0");
                return await Task.FromResult((IFilterData)new FilterPrimitive<int>("result", 0));
            }
            
            // validate if any of the arguments are an iterable,
            // if so run sum over it
            if (args.Length == 1)
            {
                if (args.First() is FilterCollectionData coll)
                {
                    return await executeCollection(coll);
                }
            }

            // An input collection takes priority over the remaining arguments, and args[0] then
            // names the record property to add; for example "amount" sums obj["amount"] across the
            // records.
            if (input is FilterCollectionData collection && collection.Any())
            {
                var prop = parseObjectProp(args);
                return await executeDiscrete(collection, prop);
            }

            // Input that is not a non-empty collection is left out here, and only the arguments
            // are summed.
            return await executeDiscrete(args);
        }

        /// <summary>
        /// Reads the property name from the first argument as a string or an object-wrapped value.
        /// With no arguments or another type, no name is given and records count as zero.
        /// </summary>
        private string parseObjectProp(params IFilterData[] args)
        {
            if (args.Length == 0)
            {
                return null;
            }
            
            var prop = args[0];

            if (prop is FilterPrimitive<string> str)
            {
                return str.Value;
            }

            if (prop is FilterPrimitive<object> obj)
            {
                return obj.Value.ToString();
            }

            return null;
        }

        private Task<IFilterData> executeDiscrete(IEnumerable<IFilterData> args, string objectProp = null)
        {
            // Only the outer list is materialised. Each inner sequence is an iterator, so every
            // SelectMany pass below runs the parsing and its debug logging again.
            var enumerated = args.Select(v => parseAndNormalise(v, objectProp)).ToList(); //force LINQ to go thru enumerable at least once before  applying sum
            IFilterData result = null;
            
            // if decimal was used in sum, return result as decimal
            // otherwise, return as int - loses size, but not a problem for this version
            if (enumerated.SelectMany(y => y).Any(v => v.Value is decimal))
            {
                result = new FilterPrimitive<decimal>("result", enumerated.SelectMany(y => y)
                    .Sum(primitive => Convert.ToDecimal(primitive.Value)));
            }
            else if (enumerated.SelectMany(y => y).All(v => v.Value is int))
            {
                // Enumerable.Sum over ints is checked and throws OverflowException when the total
                // passes int's range.
                result = new FilterPrimitive<int>("result", enumerated.SelectMany(y => y)
                    .Sum(primitive => Convert.ToInt32(primitive.Value)));
            }

            return Task.FromResult(result);
        }
        
        private Task<IFilterData> executeCollection(IFilterCollectionData collection)
        {
            return executeDiscrete(collection);
        }
        
        private IEnumerable<IFilterPrimitive<object>> parseAndNormalise(IFilterData arg, string objectProp = null)
        {
            switch (arg)
            {
                case IFilterPrimitive<string> str:
                    yield return new FilterPrimitive<object>("number", parseStringNumber(str.Value));
                    break;
                case IFilterPrimitive<int> i:
                    yield return new FilterPrimitive<object>("number", i.Value);
                    break;
                case IFilterPrimitive<decimal> deci:
                    yield return new FilterPrimitive<object>("number", deci.Value);
                    break;
                case IFilterObjectData obj:
                {
                    // A record with no property name counts as zero.
                    if (objectProp != null)
                    {
                        var prop = obj[objectProp];
                        // objectProp is not passed on to this call, so a record found inside the
                        // property's value counts as zero.
                        var collection = parseAndNormalise(prop);
                    
                        foreach (var a in collection)
                        {
                            yield return a;
                        }
                    }
                    else
                    {
                        yield return new FilterPrimitive<object>("number", 0);
                    }
                    

                    break;
                }
                // Nested collections are flattened recursively, again without the property name,
                // so records inside them count as zero.
                case IFilterCollectionData coll:
                    foreach (var a in coll)
                    {
                        var normalisedA = parseAndNormalise(a);

                        foreach (var b in normalisedA)
                        {
                            yield return b;
                        }
                    }

                    break;
                // Nulls and any other type, such as a double or a bool, count as zero.
                default:
                    _logger.Debug("Sum includes null/empty/invalid value. Assuming zero");
                    yield return new FilterPrimitive<object>("number", 0);
                    break;
            }
        }

        /// <summary>
        /// Blank text counts as int 0. Text containing "." is tried as a decimal first, and
        /// anything else as an int. "42" gives int 42; "3.25" gives decimal 3.25 when the current
        /// culture uses "." as its decimal point; "abc" gives null.
        /// </summary>
        private object parseStringNumber(string s)
        {
            #pragma warning disable CA1806
            
            if (s.IsNullOrWhitespace())
            {
                _logger.Debug("Sum includes null/empty value. Assuming zero");
                return 0;
            }

            if (s.Contains(".")) //be careful with global settings EN Australian vs European culture decimal numbers
            {
                if (decimal.TryParse(s, out var result))
                {
                    return result;
                }
            }

            if (int.TryParse(s, out var r))
            {
                return r;
            }
            
            return null;
            #pragma warning restore CA1806
        }
    }
}
