using System.Collections.Generic;

namespace PriraTor.WebApps.Domain
{
	public enum DomainOperationStatusEnum
	{
		Success,
		Error,
		NotFound,
		Cancelled
	}

	/// <summary>
	/// The outcome of a domain operation: its status and, for an error, the messages that explain
	/// it. DomainOperationResultExtensions turns it into an MVC response.
	/// </summary>
	public class DomainOperationResult
	{
		protected DomainOperationResult(DomainOperationStatusEnum status, IEnumerable<string> domainErrors)
		{
			Status = status;
			DomainErrors = new List<string>(domainErrors ?? new string[0]);
		}

		public DomainOperationStatusEnum Status { get; }

		public IReadOnlyList<string> DomainErrors { get; }

		public bool Successful => Status == DomainOperationStatusEnum.Success;

		public bool NotSuccessful => !Successful;

		public static DomainOperationResult Success() =>
			new DomainOperationResult(DomainOperationStatusEnum.Success, null);

		public static DomainOperationResult<T> Success<T>(T value) =>
			new DomainOperationResult<T>(DomainOperationStatusEnum.Success, null, value);

		public static DomainOperationResult Error(params string[] errors) =>
			new DomainOperationResult(DomainOperationStatusEnum.Error, errors);

		/// <summary>
		/// Carries this outcome's status and errors over to a result that holds a value.
		/// </summary>
		public DomainOperationResult<T> WithValue<T>(T value) =>
			new DomainOperationResult<T>(Status, DomainErrors, value);
	}

	public class DomainOperationResult<T> : DomainOperationResult
	{
		internal DomainOperationResult(DomainOperationStatusEnum status, IEnumerable<string> domainErrors, T value)
			: base(status, domainErrors)
		{
			Value = value;
		}

		public T Value { get; }
	}
}
