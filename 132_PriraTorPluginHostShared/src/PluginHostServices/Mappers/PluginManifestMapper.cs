/*
 * Converts plugin manifests, and the plugin info nested in them, between the manifest model and
 * the gRPC contract types by copying each field one to one. In both directions the manifest mapper
 * hands the nested Plugin to PluginInfoMapper. A field added to either PluginInfo type must
 * therefore be added to both of its methods.
 */
using PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
using PriraTor.Plugins.Manifest;
namespace PriraTor.PluginHost.Shared.PluginHostServices.Mappers;

internal static class PluginInfoMapper
{
	/// <summary>
	/// Copies the seven fields one to one, and FromGrpc below copies the same seven back.
	/// </summary>
	internal static Contracts.PluginInfo ToGrpc(Plugins.Manifest.PluginInfo source)
	{
		return new Contracts.PluginInfo
		{
			Id = source.Id,
			DisplayName = source.DisplayName,
			TypeName = source.TypeName,
			SupportsJobImport = source.SupportsJobImport,
			SupportsJobOutput = source.SupportsJobOutput,
			SupportsKfiBrowse = source.SupportsKfiBrowse,
			SupportsUpload = source.SupportsUpload
		};
	}

	internal static Plugins.Manifest.PluginInfo FromGrpc(Contracts.PluginInfo source)
	{
		return new Plugins.Manifest.PluginInfo
		{
			Id = source.Id,
			DisplayName = source.DisplayName,
			TypeName = source.TypeName,
			SupportsJobImport = source.SupportsJobImport,
			SupportsJobOutput = source.SupportsJobOutput,
			SupportsKfiBrowse = source.SupportsKfiBrowse,
			SupportsUpload = source.SupportsUpload
		};
	}
}

public class PluginManifestMapper
{
	public Contracts.PluginManifest ToGrpc(Plugins.Manifest.PluginManifest input)
	{
		// Null text fields become empty strings on the way out, so the contract never gets null
		// for them. FromGrpc copies them back unchanged, so a null in the model comes back as an
		// empty string after a round trip.
		return new Contracts.PluginManifest
		{
			CompanyName = input.CompanyName ?? string.Empty,
			ProductName = input.ProductName ?? string.Empty,
			LegalCopyright = input.LegalCopyright ?? string.Empty,
			AssemblyVersion = input.AssemblyVersion ?? string.Empty,
			FileVersion = input.FileVersion ?? string.Empty,
			FileSize = input.FileSize,
			TargetFramework = input.TargetFramework,
			Plugin = PluginInfoMapper.ToGrpc(input.Plugin)
		};
	}

	public Plugins.Manifest.PluginManifest FromGrpc(Contracts.PluginManifest input)
	{
		return new Plugins.Manifest.PluginManifest
		{
			CompanyName = input.CompanyName,
			ProductName = input.ProductName,
			LegalCopyright = input.LegalCopyright,
			AssemblyVersion = input.AssemblyVersion,
			FileVersion = input.FileVersion,
			FileSize = input.FileSize,
			TargetFramework = input.TargetFramework,
			Plugin = PluginInfoMapper.FromGrpc(input.Plugin)
		};
	}
}
