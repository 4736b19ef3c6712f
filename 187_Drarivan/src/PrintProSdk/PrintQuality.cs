/*
 * Wraps one integer quality setting: FromDpi keeps the resolution as given, while High, Medium,
 * Low and Draft use the fixed codes -4 to -1, and equality and hashing compare only that integer.
 */
using System;

namespace Drarivan.PrintProSdk {
	public class PrintQuality {
		private int _val;

		public static PrintQuality FromDpi(int Dpi) {
			return new PrintQuality(Dpi);
		}

		public static PrintQuality High() {
			return new PrintQuality(-4);
		}

		public static PrintQuality Medium() {
			return new PrintQuality(-3);
		}

		public static PrintQuality Low() {
			return new PrintQuality(-2);
		}

		public static PrintQuality Draft() {
			return new PrintQuality(-1);
		}

		internal PrintQuality(int quality) {
			_val = quality;
		}

		internal int InternalValue {
			get { return _val; }
		}

		/// <summary>
		/// Returns the stored value unchanged, so a preset such as Medium gives -3 rather than a
		/// resolution.
		/// </summary>
		public int Dpi() {
			return _val;
		}

		/// <summary>
		/// Casting to object avoids recursing into this operator; two nulls are equal, while one
		/// null is not.
		/// </summary>
		public static bool operator ==(PrintQuality pq1, PrintQuality pq2) {
			if ((object) pq1 != null) {
				return pq1.Equals(pq2);
			} else {
				return ((object) pq2 == null);
			}
		}

		public static bool operator !=(PrintQuality pq1, PrintQuality pq2) {
			return !(pq1 == pq2);
		}

		public override int GetHashCode() {
			return this._val;
		}

		public override bool Equals(object obj) {
			if (obj == null) {
				return false;
			}
			if (obj is PrintQuality) {
				return (this._val == (obj as PrintQuality)._val);
			}
			return false;
		}
	}
}
