// Needed to make use of `required` keyword

namespace System.Diagnostics.CodeAnalysis
{
	/// <summary>
	/// Declared here so the compiler finds this type by its full name when the target framework
	/// does not supply it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Parameter, AllowMultiple = false, Inherited = false)]
	[ExcludeFromCodeCoverage]
	sealed class UnscopedRefAttribute : Attribute
	{
		public UnscopedRefAttribute()
		{
		}
	}

	/// <summary>
	/// Marks constructors that set all required members.
	/// </summary>
	[AttributeUsage(AttributeTargets.Constructor, AllowMultiple = false, Inherited = false)]
	[ExcludeFromCodeCoverage]
	sealed class SetsRequiredMembersAttribute : Attribute
	{
		public SetsRequiredMembersAttribute()
		{
		}
	}
}
