/*
 * Holds one terminal form field read from an FDF file: its dotted full name, either a single value
 * or a list of selected values, and six flag numbers. Every flag starts at long.MaxValue, the same
 * value CollectFields passes along with each flag key when it reads them.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard {
	/// <summary>
	/// Represents FDF field.
	/// </summary>
	internal class ProjectSerializer {
		/// <summary>
		/// Field name.
		/// </summary>
		private string name;

		/// <summary>
		/// Field value.
		/// </summary>
		private string value;

		/// <summary>
		/// Field values, for fields with multiple selected values.
		/// </summary>
		private string[] values;

		/// <summary>
		/// Field value.
		/// </summary>
		private PdfCosArray valueArray;

		/// <summary>
		/// Field flags.
		/// </summary>
		private long fieldFlags = long.MaxValue;

		/// <summary>
		/// Set field flags.
		/// </summary>
		private long setFieldFlags = long.MaxValue;

		/// <summary>
		/// Clear field flags.
		/// </summary>
		private long clearFieldFlags = long.MaxValue;

		/// <summary>
		/// Annotation flags.
		/// </summary>
		private long annotationFlags = long.MaxValue;

		/// <summary>
		/// Set annotation flags.
		/// </summary>
		private long setAnnotationFlags = long.MaxValue;

		/// <summary>
		/// Clear annotation flags.
		/// </summary>
		private long clearAnnotationFlags = long.MaxValue;

		/// <summary>
		/// Field name.
		/// </summary>
		internal string Name {
			// A dotted path such as parent.child, built from the /T entries of the field and its
			// ancestors.
			get {
				return name;
			}
			set {
				name = value;
			}
		}

		/// <summary>
		/// Field value.
		/// </summary>
		internal string Value {
			get {
				return this.value;
			}
			set {
				this.value = value;
			}
		}

		/// <summary>
		/// Field values, for fields with multiple selected values.
		/// </summary>
		internal string[] Values {
			// CollectFields sets this only when /V is an array and sets Value otherwise, so one of
			// the two stays null.
			get {
				return values;
			}
			set {
				values = value;
			}
		}

		/// <summary>
		/// Field flags.
		/// </summary>
		internal long FieldFlags {
			// Read from /Ff, while SetFieldFlags and ClearFieldFlags come from /SetFf and /ClrFf.
			get {
				return fieldFlags;
			}
			set {
				fieldFlags = value;
			}
		}

		/// <summary>
		/// Set field flags.
		/// </summary>
		internal long SetFieldFlags {
			get {
				return setFieldFlags;
			}
			set {
				setFieldFlags = value;
			}
		}

		/// <summary>
		/// Clear field flags.
		/// </summary>
		internal long ClearFieldFlags {
			get {
				return clearFieldFlags;
			}
			set {
				clearFieldFlags = value;
			}
		}

		/// <summary>
		/// Annotation flags.
		/// </summary>
		internal long AnnotationFlags {
			// Read from /F of the field dictionary, with /SetF and /ClrF feeding the next two
			// properties.
			get {
				return annotationFlags;
			}
			set {
				annotationFlags = value;
			}
		}

		/// <summary>
		/// Set annotation flags.
		/// </summary>
		internal long SetAnnotationFlags {
			get {
				return setAnnotationFlags;
			}
			set {
				setAnnotationFlags = value;
			}
		}

		/// <summary>
		/// Clear annotation flags.
		/// </summary>
		internal long ClearAnnotationFlags {
			get {
				return clearAnnotationFlags;
			}
			set {
				clearAnnotationFlags = value;
			}
		}

		/// <summary>
		/// Field value.
		/// </summary>
		internal PdfCosArray ValueArray {
			get {
				return valueArray;
			}
			set {
				valueArray = value;
			}
		}
	}
}
