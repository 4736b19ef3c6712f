/*
 * Holds named string parameters in a dictionary, reachable by name or by position, and keeps the
 * first value added under each name.
 */
using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Core.Integrations.Connectors;

public class ExtendedParameters : IExtendedParameters
{
    private readonly Dictionary<string, ExtendedParameter> _parameters;

    public ExtendedParameters()
    {
        _parameters = new Dictionary<string, ExtendedParameter>();
    }
    
	/// <summary>
	/// An unknown name throws KeyNotFoundException, so callers test Contains first.
	/// </summary>
	public ExtendedParameter this[string parameter_name] => _parameters[parameter_name];

	/// <summary>
	/// Position follows the dictionary's enumeration order. ElementAt walks the values on each
	/// call, and an out-of-range index throws.
	/// </summary>
	public ExtendedParameter this[int parameter_index] => _parameters.Values.ElementAt(parameter_index);

	public int Count => _parameters.Count;

	public List<string> Names => _parameters.Keys.ToList();

	/// <summary>
	/// Names use the default ordinal, case-sensitive comparer. A repeated name returns false and
	/// leaves the stored value unchanged.
	/// </summary>
	public bool Add(string name, string value)
	{
		if (!_parameters.ContainsKey(name))
		{
			var descriptor = new ExtendedParameter(name, value);
			_parameters.Add(name, descriptor);

			return true;
		}

		return false;
	}

	public bool Contains(string parameter_name)
	{
		return _parameters.ContainsKey(parameter_name);
	}

	public ExtendedParameter ItemByIndex(int parameter_index)
	{
		return _parameters.Values.ElementAt(parameter_index);
	}

	public ExtendedParameter ItemByName(string parameter_name)
	{
		return _parameters[parameter_name];
	}
}
