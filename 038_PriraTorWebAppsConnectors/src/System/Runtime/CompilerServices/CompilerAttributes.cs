using System.Diagnostics.CodeAnalysis;

namespace System.Runtime.CompilerServices
{
	/// <summary>
	/// Declared here so the compiler's support for required members can find this attribute on a
	/// target framework that does not ship it; the compiler matches it by namespace and name.
	/// </summary>
	[ExcludeFromCodeCoverage, AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
	internal sealed class RequiredMemberAttribute : Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RequiredMemberAttribute"/> class.
		/// </summary>
		public RequiredMemberAttribute()
		{
		}
	}
}

namespace System.Diagnostics.CodeAnalysis
{
	/// <summary>
	/// Lets a constructor tell the compiler it sets every required member, so callers using it need
	/// not set them in an initializer.
	/// </summary>
	[ExcludeFromCodeCoverage, AttributeUsage(AttributeTargets.Constructor, AllowMultiple = false, Inherited = false)]
	internal sealed class SetsRequiredMembersAttribute : Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SetsRequiredMembersAttribute"/> class.
		/// </summary>

		public SetsRequiredMembersAttribute()
		{
		}
	}
}
