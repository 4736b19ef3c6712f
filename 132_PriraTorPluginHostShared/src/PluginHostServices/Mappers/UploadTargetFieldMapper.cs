/*
 * Copies upload target fields between the interface model and the gRPC contract type, either one
 * item or a whole sequence at a time. Both directions copy the same thirteen properties. The
 * sequence overloads pass every element through the single-item method and collect the results in
 * a new array.
 */
using PriraTor.PluginHost.Shared.PluginHostServices.Contracts;

namespace PriraTor.PluginHost.Shared.PluginHostServices.Mappers;

public class UploadTargetFieldMapper
{
	public UploadTargetField ToGrpc(Interfaces.UploadTargetField input)
	{
		// A null FieldTypes becomes an empty array, and a non-null one is copied into a new array,
		// so the result never shares the caller's collection.
		return new UploadTargetField
		{
			FieldName = input.FieldName,
			Value = input.Value,
			StaticValueDefault = input.StaticValueDefault,
			DefaultToStaticValue = input.DefaultToStaticValue,
			isIgnored = input.isIgnored,
			FieldTypes = input.FieldTypes?.ToArray() ?? [],
			SelectedType = input.SelectedType,
			SystemMaxLength = input.SystemMaxLength,
			UserMaxLengthDefault = input.UserMaxLengthDefault,
			isSystemMandatory = input.isSystemMandatory,
			UserMandatoryDefault = input.UserMandatoryDefault,
			isCustomLookup = input.isCustomLookup,
			isUserCustom = input.isUserCustom
		};
	}

	public UploadTargetField[] ToGrpc(IEnumerable<Interfaces.UploadTargetField> input)
	{
		return input.Select(ToGrpc).ToArray();
	}

	public Interfaces.UploadTargetField FromGrpc(UploadTargetField input)
	{
		// FieldTypes follows the same rule here, so a null list becomes empty after a round trip.
		return new Interfaces.UploadTargetField
		{
			FieldName = input.FieldName,
			Value = input.Value,
			StaticValueDefault = input.StaticValueDefault,
			DefaultToStaticValue = input.DefaultToStaticValue,
			isIgnored = input.isIgnored,
			FieldTypes = input.FieldTypes?.ToArray() ?? [],
			SelectedType = input.SelectedType,
			SystemMaxLength = input.SystemMaxLength,
			UserMaxLengthDefault = input.UserMaxLengthDefault,
			isSystemMandatory = input.isSystemMandatory,
			UserMandatoryDefault = input.UserMandatoryDefault,
			isCustomLookup = input.isCustomLookup,
			isUserCustom = input.isUserCustom
		};
	}

	public Interfaces.UploadTargetField[] FromGrpc(IEnumerable<UploadTargetField> input)
	{
		return input.Select(FromGrpc).ToArray();
	}
}
