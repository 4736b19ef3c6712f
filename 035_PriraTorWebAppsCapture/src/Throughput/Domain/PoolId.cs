/*
 * Wraps a Guid as a pool identifier, with equality, hashing and ToString all using the wrapped
 * value. The implicit conversions in both directions let a PoolId? receive a Guid?, such as the
 * result of getCurrentPool.
 */
using System;

namespace PriraTor.WebApps.Capture.Throughput.Domain
{
	public struct PoolId : IEquatable<PoolId>
	{
		private readonly Guid _id;

		public static implicit operator Guid(PoolId id)
		{
			return id._id;
		}

		/// <summary>
		/// Converts any Guid without validation; New is the way to get a fresh random one.
		/// </summary>
		public static implicit operator PoolId(Guid id)
		{
			return new PoolId(id);
		}

		private PoolId(Guid id)
		{
			_id = id;
		}

		public static PoolId New()
		{
			return new PoolId(Guid.NewGuid());
		}

		public bool Equals(PoolId other)
		{
			return _id.Equals(other._id);
		}


		public override bool Equals(object? obj)
		{
			return obj is PoolId other && Equals(other);
		}

		public override int GetHashCode()
		{
			return _id.GetHashCode();
		}

		public static bool operator ==(PoolId left, PoolId right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(PoolId left, PoolId right)
		{
			return !left.Equals(right);
		}

		public override string ToString()
		{
			return _id.ToString();
		}
	}
}
