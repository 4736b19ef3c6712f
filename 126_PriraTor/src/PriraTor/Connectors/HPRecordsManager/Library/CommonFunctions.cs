/*
 * Shared helpers and data holders for the records-manager connector. The static functions build
 * and parse "name -lu uri" location strings, pull a numeric uri or a record number out of a field
 * value, join caveat names, show owned message boxes and release COM objects. The Info classes
 * copy fields out of SDK COM objects into plain objects through static From factories, each
 * returning null for a null source. ClientResult carries either a value or the error that took its
 * place.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using PriraTor.Connectors.Sdk.UI;

namespace PriraTor.Connectors.HPRecordsManager.Library {
	public static class CommonFunctions {
		const string LOCATION_VALUE_DELIMITER = " -lu ";
		const string DOCUMENT_REFERENCES_DELIMITER = "|+|+|";

		public static void ShowUserMessage(IntPtr parent_handle, string message, string caption, MessageBoxIcon icon) {
			MessageBoxButtons button = MessageBoxButtons.OK;

			// Wrapping the raw handle lets MessageBox take it as its owner window, so the box is
			// shown over that window.
			MessageBox.Show(new SimpleNativeWindow(parent_handle), message, caption, button, icon);
		}

		public static string JoinSecurityCaveats(ISecurityCaveatInfo[] security_caveats) {
			string caveats_string = "";
			if (security_caveats != null && security_caveats.Length > 0) {
				string[] names = new string[security_caveats.Length];
				for (int i = 0; i < security_caveats.Length; i++) {
					var security_caveat = security_caveats[i];
					names[i] = security_caveat.Name;
				}

				// Names are joined with "|||", and a null or empty array gives "". For two caveats
				// named A and B the result is "A|||B".
				caveats_string = String.Join("|||", names);
			}

			return caveats_string;
		}

		public static string GetLocationString(ILocationInfo location_info) {
			// Produces text such as "Finance -lu 42", which GetInfoFromLocationString splits back
			// into name and uri.
			return location_info.SortName + LOCATION_VALUE_DELIMITER + location_info.Uri.ToString();
		}

		public static string GetUserString(ILocationInfo user_info) {
			return user_info.FullFormattedName + LOCATION_VALUE_DELIMITER + user_info.Uri.ToString();
		}

		public static int GetUriFromLocationString(string location_data) {
			string sort_name;
			int location_uri;
			GetInfoFromLocationString(location_data, out sort_name, out location_uri);
			return location_uri;
		}

		public static void GetInfoFromLocationString(string location_data, out string sort_name, out int location_uri) {
			string[] parts = location_data.Split(new string[] { LOCATION_VALUE_DELIMITER }, StringSplitOptions.None);
			sort_name = "";
			location_uri = 0;

			// Exactly one delimiter gives two parts. With no delimiter, or with two, the whole
			// text is tried as a number and also kept as the sort name, so "42" yields uri 42 and
			// "Finance" yields uri 0.
			if (parts.Length == 2) {
				sort_name = parts[0];
				Int32.TryParse(parts[1], out location_uri);
			} else {
				Int32.TryParse(location_data, out location_uri);
				sort_name = location_data;
			}
		}

		public static void ExtractRecordIdentifierFromValue(string input_value, out String record_number, out Int32 unique_record_id) {
			// ensures that a record number or a uri within the title will be extracted
			bool uri_is_numeric = false;
			input_value = CalculateIfFieldValueIsNumericURI(input_value, ref uri_is_numeric);

			// Exactly one of the two outputs is filled: "Budget - 123" gives uri 123 and an empty
			// record number, while "AB/1" gives that record number and uri 0.
			if (uri_is_numeric) {
				Int32.TryParse(input_value, out unique_record_id);
				record_number = "";
			} else {
				record_number = input_value;
				unique_record_id = 0;
			}
		}

		public static string CalculateIfFieldValueIsNumericURI(string field_value, ref bool uri_is_numeric) {
			string sanitised_field_value = "";
			int sanitised_field_value_as_int = 0;

			// The " - " form is checked before "uri=", so "Title - uri=5" takes the last dash
			// segment "uri=5". That segment does not parse, so it is handed back as text.
			if (field_value.Contains(" - ")) {
				string[] sanitised_field_value_array = field_value.Split(new string[] { " - " }, StringSplitOptions.None);
				if (sanitised_field_value_array.Length > 0) {
					sanitised_field_value = sanitised_field_value_array[sanitised_field_value_array.GetUpperBound(0)];
					uri_is_numeric = int.TryParse(sanitised_field_value, out sanitised_field_value_as_int);
					// The AND requires both a parsed integer and more than one part. For example,
					// "Report - ABC" gives "ABC" with the flag false.
					uri_is_numeric = uri_is_numeric & sanitised_field_value_array.Length > 1;
				}
			} else if (field_value.ToLower().Contains("uri=")) {
				// Splitting on '=' keeps the text after the last '=', so "uri=55" gives "55" and
				// sets the flag.
				string[] sanitised_field_value_array = field_value.Split("=".ToCharArray());
				if (sanitised_field_value_array.Length > 0) {
					sanitised_field_value = sanitised_field_value_array[sanitised_field_value_array.GetUpperBound(0)];
					uri_is_numeric = int.TryParse(sanitised_field_value, out sanitised_field_value_as_int);
					uri_is_numeric = uri_is_numeric & sanitised_field_value_array.Length > 1;
				}


			} else {
				// Without either marker the value passes through unchanged and is never treated as
				// a uri.
				sanitised_field_value = field_value;
				uri_is_numeric = false;
			}

			return sanitised_field_value;
		}
		public static void ReleaseComObject(object com_object) {
			if (com_object != null) {
				// The final release drops the runtime wrapper's reference count to zero, so the
				// object must not be used afterwards; a full garbage collection is then forced.
				Marshal.FinalReleaseComObject(com_object);
				GC.Collect();
			}

		}

		public static bool Contains(this string source, string search_string, StringComparison compare_type) {
			// Lets callers pick the comparison, for example OrdinalIgnoreCase. An empty
			// search_string matches any source because IndexOf returns 0.
			return source.IndexOf(search_string, compare_type) >= 0;
		}
	}


	public class ActionInfo : IActionInfo {
		internal static ActionInfo FromActionDef(Interop.TRIMSDK.IActionDef action) {
			if (action == null) {
				return null;
			}

			// RespLocation goes through LocationInfo.FromLocation, so a missing responsible
			// location stays null.
			return new ActionInfo {
				ActionName = action.ActionName,
				RespLocation = LocationInfo.FromLocation(action.RespLocation)
			};
		}

		public string ActionName { get; set; }
		public ILocationInfo RespLocation { get; set; }
	}

	public class ClassificationInfo : IClassificationInfo {
		internal static ClassificationInfo FromClassification(Interop.TRIMSDK.IClassification classification) {
			if (classification == null) {
				return null;
			}

			// Convert.ToInt32 narrows the SDK uri and throws OverflowException if it falls outside
			// Int32 range; the other factories narrow their uris the same way.
			return new ClassificationInfo {
				IdNumber = classification.IdNumber,
				Name = classification.Name,
				Title = classification.Title,
				Uri = Convert.ToInt32(classification.Uri)
			};
		}

		public string IdNumber { get; set; }
		public string Name { get; set; }
		public string Title { get; set; }
		public Int32 Uri { get; set; }
	}

	// A simple union-style wrapper holding either a value or the error that occurred.
	public class ClientResult<T> {
		/// <summary>
		/// Success depends only on Error being null, so a result whose Value is null still counts
		/// as a success.
		/// </summary>
		public bool IsSuccess => Error == null;
		public T Value { get; set; }
		public ClientErrorInfo Error { get; set; }
	}

	public class ClientErrorInfo {
		public string Message { get; set; }
		public string TypeName { get; set; }
		public int ErrorCode { get; set; }
	}

	public static class ClientResult {
		public static ClientResult<T> Success<T>(T value) {
			return new ClientResult<T> {
				Value = value
			};
		}

		public static ClientResult<T> Error<T>(Exception ex) {
			var error = new ClientErrorInfo {
				Message = ex.Message,
				TypeName = ex.GetType().FullName
			};
			// Only COM and SEH exceptions carry an HRESULT to copy; any other exception leaves
			// ErrorCode at 0.
			if (ex is COMException com_ex) {
				error.ErrorCode = com_ex.ErrorCode;
			} else if (ex is SEHException seh_ex) {
				error.ErrorCode = seh_ex.ErrorCode;
			}

			return new ClientResult<T> {
				Error = error
			};
		}

		public static ClientResult<T> Error<T>(string message) {
			// A message-only error has a null TypeName and an ErrorCode of 0.
			return new ClientResult<T> {
				Error = new ClientErrorInfo { Message = message }
			};
		}
	}

	public class CreateRecordOptions {
		public string RecordType { get; set; }
		public string DefaultTitle { get; set; }
		public string DefaultContainer { get; set; }
		public string InField { get; set; }
		public string UseValue { get; set; }
		public string InheritSDFValues { get; set; }
		public string InheritUDFValues { get; set; }
		public int ParentRecordUri { get; set; }
		public RelationshipType ParentRelationship { get; set; }
		public string NotesText { get; set; }
		public bool MakeRecord { get; set; }
		public bool DefaultTitleToFileName { get; set; }
	}

	/// <summary>
	/// Because this is a struct, a default CustomField has null Name, Value and Type, and copies
	/// are independent.
	/// </summary>
	public struct CustomField {
		public string Name { get; set; }
		public string Value { get; set; }
		public string Type { get; set; }
	}

	public class FieldDefinitionInfo {
		public string Name { get; set; }
		public UserFieldTypes FieldType { get; set; }
		public int Length { get; set; }
		public string LookupSet { get; set; }
	}

	public class LocationDialogOptions {
		public bool ShowActiveLocations { get; set; }
		public bool ShowInactiveLocations { get; set; }
		public bool ShowInternalLocations { get; set; }
		public bool ShowExternalLocations { get; set; }
		public LocationSelections InitialSelection { get; set; }
	}

	public class LocationInfo : ILocationInfo {
		internal static LocationInfo FromLocation(Interop.TRIMSDK.ILocation location) {
			if (location == null) {
				return null;
			}

			return new LocationInfo {
				Uri = Convert.ToInt32(location.Uri),
				SortName = location.SortName,
				FullFormattedName = location.FullFormattedName,
				EmailAddress = location.EmailAddress,
				IdNumber = location.IdNumber
			};
		}

		public int Uri { get; set; }
		public string SortName { get; set; }
		public string FullFormattedName { get; set; }
		public string EmailAddress { get; set; }
		public string IdNumber { get; set; }
	}

	public class LookupSetInfo : ILookupSetInfo {
		internal static LookupSetInfo FromLookupSet(Interop.TRIMSDK.ILookupSet lookupset) {
			if (lookupset == null) {
				return null;
			}

			return new LookupSetInfo {
				Name = lookupset.Name,
				Uri = Convert.ToInt32(lookupset.Uri)
			};
		}

		public string Name { get; set; }
		public int Uri { get; set; }
	}

	public class RecordInfo : IRecordInfo {
		internal static RecordInfo FromRecord(Interop.TRIMSDK.IRecord record) {
			if (record == null) {
				return null;
			}

			// IsContainer is true when the record says so, or when its type's usual behaviour is
			// anything other than document.
			var info = new RecordInfo {
				Title = record.Title,
				Uri = Convert.ToInt32(record.Uri),
				Number = record.Number,
				IsElectronic = record.IsElectronic,
				IsContainer = record.IsContainer || record.RecordType.UsualBehaviour != Interop.TRIMSDK.bhRecordBehaviour.bhDocument,
				Extension = record.Extension,
				RecordType = RecordTypeInfo.FromRecordType(record.RecordType),
			};

			// Failures reading these two properties are swallowed, which leaves DateModified at
			// DateTime.MinValue and CheckedOutPath null.
			try {
				info.DateModified = record.DateModified;
			} catch { }
			try {
				info.CheckedOutPath = record.CheckedOutPath;
			} catch { }

			return info;
		}

		public string Title { get; set; }
		public int Uri { get; set; }
		public string Number { get; set; }
		public bool IsElectronic { get; set; }
		public bool IsContainer { get; set; }
		public string Extension { get; set; }
		public RecordTypeInfo RecordType { get; set; }
		public DateTime DateModified { get; set; }
		public string CheckedOutPath { get; set; }
	}

	public class RecordSearchInfo : IRecordSearchInfo {
		internal static RecordSearchInfo FromRecordSearch(Interop.TRIMSDK.IRecordSearch record_search) {
			if (record_search == null) {
				return null;
			}

			return new RecordSearchInfo {
				Name = record_search.Name,
				Uri = Convert.ToInt32(record_search.Uri)
			};
		}

		public string Name { get; set; }
		public int Uri { get; set; }
	}

	public class RecordTypeInfo : IRecordTypeInfo {
		internal static RecordTypeInfo FromRecordType(Interop.TRIMSDK.IRecordType record_type) {
			if (record_type == null) {
				return null;
			}

			// HasElectronicStore is true for any nonzero StoreType.
			return new RecordTypeInfo {
				Name = record_type.Name,
				Uri = Convert.ToInt32(record_type.Uri),
				AllowReplace = record_type.AllowReplace,
				AllowVersions = record_type.AllowVersions,
				HasElectronicStore = record_type.StoreType != 0
			};
		}

		public string Name { get; set; }
		public int Uri { get; set; }
		public bool AllowReplace { get; set; }
		public bool AllowVersions { get; set; }
		public bool HasElectronicStore { get; set; }
	}
}
