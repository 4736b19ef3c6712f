namespace PriraTor.RestSync.Domain.Services;

/// <typeparam name="TOptions">Options used to configure the returned instance.</typeparam>
/// <typeparam name="TDataSource">
/// This factory will create instances of this type.
/// </typeparam>
public interface IFileDataSourceFactory<TOptions, out TDataSource> where TDataSource : IFileDataSource
{
	/// <summary>
	/// Builds a data source from the given options.
	/// </summary>
	TDataSource Create(TOptions options);
}
