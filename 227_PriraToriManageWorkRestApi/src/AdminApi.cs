using PriraTor.iManageWork.RestApi.Models;
using PriraTor.iManageWork.RestApi.QueryParams;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.iManageWork.RestApi
{
	/// <summary>
	/// Administrative calls on the client's library (the web-app connector's connection test lists
	/// the classes through it). A refused call throws <see cref="ApiException"/> as every call does.
	/// </summary>
	public interface IAdminApi
	{
		/// <summary>
		/// The library's document classes. A limit of 0 or less asks for all; the flags, when set,
		/// list only the HIPAA classes or only those that require a subclass.
		/// </summary>
		Task<AdminApiResult<IList<Class>>> GetClassesAsync(int limit, bool hipaa_only, bool subclass_required_only, CancellationToken cancellation_token = default);
	}

	/// <summary>Outcome of an administrative call, with its data.</summary>
	public class AdminApiResult<TData>
	{
		public required ResultStatus Status { get; init; }

		public TData? Data { get; init; }
	}

	/// <summary>The status of an administrative call.</summary>
	public class ResultStatus
	{
		public Status.StatusE Status { get; init; }

		public string? Message { get; init; }
	}

	/// <summary>The states an administrative call ends in.</summary>
	public static class Status
	{
		public enum StatusE
		{
			Success,
			Failure,
		}
	}

	internal sealed class AdminApi(RestClientV2 client) : IAdminApi
	{
		public async Task<AdminApiResult<IList<Class>>> GetClassesAsync(int limit, bool hipaa_only, bool subclass_required_only, CancellationToken cancellation_token = default)
		{
			var query = new ClassesQueryParams
			{
				Limit = limit > 0 ? limit : null,
				Hipaa = hipaa_only ? "true" : null,
				SubclassRequired = subclass_required_only ? "true" : null,
			};
			var response = await client.SearchClassesAsync(query, cancellation_token: cancellation_token).ConfigureAwait(false);
			return new AdminApiResult<IList<Class>>
			{
				Status = new ResultStatus { Status = response?.Data != null ? Status.StatusE.Success : Status.StatusE.Failure },
				Data = response?.Data,
			};
		}
	}
}
