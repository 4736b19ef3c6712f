/*
 * Wraps a Guid as a distinct capture identifier so that, at compile time, it cannot be confused
 * with other Guid-based ids. Implicit conversions in both directions still let it pass to and from
 * Guid-based code. Equality, hashing and text all defer to the wrapped Guid.
 */
using System;

namespace PriraTor.WebApps.Capture.Throughput.Domain
{
	public struct CaptureId: IEquatable<CaptureId>
	{
		private readonly Guid _id;

		/// <summary>
		/// Create produces a fresh random id, while the implicit conversion from Guid accepts any
		/// value unchecked.
		/// </summary>
		public static CaptureId Create()
		{
			return new CaptureId(Guid.NewGuid());
		}

		private CaptureId(Guid id)
		{
			_id = id;
		}

		public bool Equals(CaptureId other)
		{
			return _id.Equals(other._id);
		}


		public override bool Equals(object? obj)
		{
			return obj is CaptureId other && Equals(other);
		}

		public override int GetHashCode()
		{
			return _id.GetHashCode();
		}

		public override string ToString()
		{
			return _id.ToString();
		}


		public static bool operator ==(CaptureId left, CaptureId right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(CaptureId left, CaptureId right)
		{
			return !left.Equals(right);
		}

		public static implicit operator Guid(CaptureId id)
		{
			return id._id;
		}


		public static implicit operator CaptureId(Guid id)
		{
			return new CaptureId(id);
		}
	}
}
