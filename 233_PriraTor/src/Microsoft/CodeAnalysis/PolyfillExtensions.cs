// NOTE: this file includes some necessary polyfills
namespace Microsoft.CodeAnalysis
{
	/// <summary>
	/// Used to indicate to the compiler that the .NETFramework version we are targeting does not
	/// have a certain type, but that we wish to use the internally defined type for our own purposes.
	/// 
	/// This allows us to not only make our code compilable across .NETFramework and .NET, but also .NET
	/// versions where a certain type is not available.
	/// </summary>
    internal sealed class EmbeddedAttribute : System.Attribute { }
}

namespace System.Runtime.CompilerServices
{
	[AttributeUsage( AttributeTargets.Class | 
		AttributeTargets.Event | 
		AttributeTargets.Field | 
		AttributeTargets.GenericParameter | 
		AttributeTargets.Parameter | 
		AttributeTargets.Property | 
		AttributeTargets.ReturnValue, 
		AllowMultiple = false, Inherited = false )]
	/// <summary>
	/// Polyfill copied from Roslyn sources
	/// </summary>
	internal sealed partial class NullableAttribute : Attribute
	{
		public readonly byte[] NullableFlags;

		/// <summary>
		/// A single flag applies to the whole type, including any nested generic arguments.
		/// </summary>
		public NullableAttribute( byte flag )
		{
			NullableFlags = new byte[] { flag };
		}

		/// <summary>
		/// One flag per type position, in the order the compiler emits them.
		/// </summary>
		public NullableAttribute( byte[] flags )
		{
			NullableFlags = flags;
		}
	}
	
	[AttributeUsage( AttributeTargets.Class | 
		AttributeTargets.Delegate | 
		AttributeTargets.Interface | 
		AttributeTargets.Method | 
		AttributeTargets.Struct, 
		AllowMultiple = false, Inherited = false )]
	/// <summary>
	/// Polyfill copied from Roslyn sources
	/// </summary>
	internal sealed partial class NullableContextAttribute : Attribute
	{
		public readonly byte Flag;

		public NullableContextAttribute( byte flag )
		{
			Flag = flag;
		}
	}

	[AttributeUsage( AttributeTargets.Module, AllowMultiple = false, Inherited = false )]
	/// <summary>
	/// Polyfill copied from Roslyn sources
	/// </summary>
	internal sealed partial class RefSafetyRulesAttribute : Attribute
	{
		public readonly int Version;

		public RefSafetyRulesAttribute( int version )
		{
			this.Version = version;
		}
	}

	/// <summary>
	/// Polyfill copied from Roslyn sources
	/// </summary>
	internal sealed class IsReadOnlyAttribute : System.Attribute
	{

	}
}
