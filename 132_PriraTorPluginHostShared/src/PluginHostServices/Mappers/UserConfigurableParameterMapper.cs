/*
 * Converts sequences of user-configurable parameters between the interface model and the gRPC
 * contract, copying each element field by field. Only the array overloads are public, and the
 * single-item converters stay private.
 */
using PriraTor.PluginHost.Shared.PluginHostServices.Contracts;

namespace PriraTor.PluginHost.Shared.PluginHostServices.Mappers;

public class UserConfigurableParameterMapper
{
	private static UserConfigurableParameter ToGrpc(Interfaces.UserConfigurableParameter input)
	{
		// ParameterType is cast from one enum to the other by its numeric value, so the members of
		// both enums must keep matching values. A null LookupValues becomes an empty array.
		return new UserConfigurableParameter
		{
			ID = input.ID,
			DisplayName = input.DisplayName,
			Value = input.Value,
			ParameterType = (ParameterType)input.ParameterType,
			DefaultValue = input.DefaultValue,
			LookupValues = input.LookupValues?.ToArray() ?? [],
			Tooltip = input.Tooltip,
			ChangeRequiresConnection = input.ChangeRequiresConnection
		};
	}

	/// <summary>
	/// An empty input gives an empty array.
	/// </summary>
	public UserConfigurableParameter[] ToGrpc(IEnumerable<Interfaces.UserConfigurableParameter> input)
	{
		return input.Select(ToGrpc).ToArray();
	}

	private static Interfaces.UserConfigurableParameter FromGrpc(UserConfigurableParameter input)
	{
		return new Interfaces.UserConfigurableParameter
		{
			ID = input.ID,
			DisplayName = input.DisplayName,
			Value = input.Value,
			ParameterType = (Interfaces.ParameterType)input.ParameterType,
			DefaultValue = input.DefaultValue,
			LookupValues = input.LookupValues?.ToArray() ?? [],
			Tooltip = input.Tooltip,
			ChangeRequiresConnection = input.ChangeRequiresConnection
		};
	}

	public Interfaces.UserConfigurableParameter[] FromGrpc(IEnumerable<UserConfigurableParameter> input)
	{
		return input.Select(FromGrpc).ToArray();
	}
}
