/*
 * Wraps a path string in its own type that converts to string implicitly and from string only by
 * explicit cast. Equality and hashing follow the Value text.
 */
using System;

namespace PriraTor.Configuration.Models
{
	/// <summary>
	/// A distinct representation of a string that is used for file paths
	/// </summary>
	public class PathSetting
	{
        public static readonly PathSetting Empty = new PathSetting(string.Empty);

        [System.Diagnostics.CodeAnalysis.SetsRequiredMembers]
        public PathSetting(string value)
		{
			Value = value;
		}

		public required string Value { get; init; }

		public static implicit operator string (PathSetting secret)
		{
			return secret.Value;
		}

		public static explicit operator PathSetting(string value)
		{
			return new PathSetting(value);
		}

		public override string ToString()
		{
			return Value;
		}

		public static bool operator == (PathSetting s1, PathSetting s2)
		{
			if (s1 is null)
			{
				return s2 is null;
			} 
			return s1.Equals(s2);
		}

		public static bool operator !=(PathSetting s1, PathSetting s2) => !(s1 == s2);

		public override bool Equals(object obj)
		{
			if (obj is PathSetting ps)
			{
				// Comparison is ordinal and case-sensitive, so C:\Data and c:\data differ; a plain
				// string with the same text also counts as equal.
				return Value == ps.Value;
			}
			if (obj is string s)
			{
				return Value == s;
			}
			// Any other object, null included, is unequal unless it is this very instance.
			return ReferenceEquals(this, obj);
		}

		public override int GetHashCode()
		{
			return Value.GetHashCode();
		}
	}
}
