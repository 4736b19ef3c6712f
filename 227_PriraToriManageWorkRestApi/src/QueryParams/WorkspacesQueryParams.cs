/*
 * Collects workspace search options and turns them into JSON. Almost every option is marked
 * JsonIgnore. Instead, the Filters getter builds a new dictionary on each read and calls AppendTo,
 * which adds one string entry per option that is set and then lets PaginationOptions add its own
 * entries. ProfileFields likewise wraps AdditionalFields under a single "workspace" key. These two
 * dictionaries are the only members of this class that reach the JSON, so a new filter property
 * has no effect until AppendTo copies it in.
 */
using Newtonsoft.Json;

using System;
using System.Collections.Generic;

namespace PriraTor.iManageWork.RestApi.QueryParams
{
	public class WorkspacesQueryParams : PaginationOptions
	{
		/// <summary>
		/// Excluded from the JSON directly; its contents reach the output only through
		/// ProfileFields.
		/// </summary>
		[JsonIgnore]
		public List<String> AdditionalFields { get; set; }

		[JsonProperty("profile_fields", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public Dictionary<String, List<String>> ProfileFields
		{
			// A new dictionary is built on each read, with the single key "workspace" mapped to
			// AdditionalFields itself. The property is therefore never null, and profile_fields is
			// always serialized, even when AdditionalFields is null or empty.
			get => new Dictionary<String, List<String>>() { { "workspace", this.AdditionalFields } };
		}

		/// <summary>
		/// Read-only and recomputed on every access, so changes to the filter properties show up
		/// the next time the object is serialized. The result is never null, so filters is written
		/// even when it holds no entries.
		/// </summary>
		[JsonProperty("filters", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public Dictionary<String, String> Filters
		{
			get
			{
				var i = new Dictionary<String, String>();
				// AppendTo fills this fresh dictionary. Because it is new on each read,
				// Dictionary.Add cannot collide with entries left over from an earlier read.
				this.AppendTo(i);
				return i;
			}
		}

		/// <summary>
		/// Each ignored option below is sent only if AppendTo copies it into Filters. A string
		/// counts as set when it is neither null nor empty; a nullable boolean or number counts as
		/// set when it has a value.
		/// </summary>
		[JsonIgnore]
		public String Anywhere { get; set; }

		[JsonIgnore]
		public String Author { get; set; }

		/// <summary>
		/// Nullable so that null means no filter, while false is still sent explicitly as "false".
		/// </summary>
		[JsonIgnore]
		public Boolean? CheckedOut { get; set; }

		[JsonIgnore]
		public String Comments { get; set; }

		/// <summary>
		/// Dates are kept as strings and copied verbatim, so their format is whatever the caller
		/// supplies.
		/// </summary>
		[JsonIgnore]
		public String CreateDate { get; set; }

		[JsonIgnore]
		public String CreateDateFrom { get; set; }

		[JsonIgnore]
		public String CreateDateTo { get; set; }

		/// <summary>
		/// Custom1 to Custom20 are plain string filters, sent under the keys custom1 to custom20.
		/// </summary>
		[JsonIgnore]
		public String Custom1 { get; set; }

		[JsonIgnore]
		public String Custom2 { get; set; }

		[JsonIgnore]
		public String Custom3 { get; set; }

		[JsonIgnore]
		public String Custom4 { get; set; }

		[JsonIgnore]
		public String Custom5 { get; set; }

		[JsonIgnore]
		public String Custom6 { get; set; }

		[JsonIgnore]
		public String Custom7 { get; set; }

		[JsonIgnore]
		public String Custom8 { get; set; }

		[JsonIgnore]
		public String Custom9 { get; set; }

		[JsonIgnore]
		public String Custom10 { get; set; }

		[JsonIgnore]
		public String Custom11 { get; set; }

		[JsonIgnore]
		public String Custom12 { get; set; }

		[JsonIgnore]
		public String Custom13 { get; set; }

		[JsonIgnore]
		public String Custom14 { get; set; }

		[JsonIgnore]
		public String Custom15 { get; set; }

		[JsonIgnore]
		public String Custom16 { get; set; }

		[JsonIgnore]
		public String Custom17 { get; set; }

		[JsonIgnore]
		public String Custom18 { get; set; }

		[JsonIgnore]
		public String Custom19 { get; set; }

		[JsonIgnore]
		public String Custom20 { get; set; }

		/// <summary>
		/// Custom21 to Custom24 each have three parts, From, Relative and To, sent as
		/// custom21_from, custom21_relative, custom21_to and so on. Any combination may be set, and
		/// each non-empty part becomes its own key.
		/// </summary>
		[JsonIgnore]
		public String Custom21From { get; set; }

		[JsonIgnore]
		public String Custom21Relative { get; set; }

		[JsonIgnore]
		public String Custom21To { get; set; }

		[JsonIgnore]
		public String Custom22From { get; set; }

		[JsonIgnore]
		public String Custom22Relative { get; set; }

		[JsonIgnore]
		public String Custom22To { get; set; }

		[JsonIgnore]
		public String Custom23From { get; set; }

		[JsonIgnore]
		public String Custom23Relative { get; set; }

		[JsonIgnore]
		public String Custom23To { get; set; }

		[JsonIgnore]
		public String Custom24From { get; set; }

		[JsonIgnore]
		public String Custom24Relative { get; set; }

		[JsonIgnore]
		public String Custom24To { get; set; }

		/// <summary>
		/// Custom25 to Custom28 are booleans and, unlike the string customs, are sent when false as
		/// well as when true.
		/// </summary>
		[JsonIgnore]
		public Boolean? Custom25 { get; set; }

		[JsonIgnore]
		public Boolean? Custom26 { get; set; }

		[JsonIgnore]
		public Boolean? Custom27 { get; set; }

		[JsonIgnore]
		public Boolean? Custom28 { get; set; }

		/// <summary>
		/// Custom29 and Custom30 are plain string filters again.
		/// </summary>
		[JsonIgnore]
		public String Custom29 { get; set; }

		[JsonIgnore]
		public String Custom30 { get; set; }

		[JsonIgnore]
		public String Description { get; set; }

		[JsonIgnore]
		public Int32? DocumentNumber { get; set; }

		[JsonIgnore]
		public Int32? DocumentVersion { get; set; }

		[JsonIgnore]
		public String EditDate { get; set; }

		[JsonIgnore]
		public String EditDateFrom { get; set; }

		[JsonIgnore]
		public String EditDateTo { get; set; }

		[JsonIgnore]
		public String Email { get; set; }

		[JsonIgnore]
		public Boolean? EmailOnly { get; set; }

		[JsonIgnore]
		public Boolean? ExcludeEmails { get; set; }

		[JsonIgnore]
		public Boolean? ExcludeShortcuts { get; set; }

		[JsonIgnore]
		public String FileTarget { get; set; }

		[JsonIgnore]
		public String FilterType { get; set; }

		[JsonIgnore]
		public Boolean? HasAttachment { get; set; }

		[JsonIgnore]
		public Boolean? IncludeSubtree { get; set; }

		[JsonIgnore]
		public Boolean? InUse { get; set; }

		[JsonIgnore]
		public String InUseBy { get; set; }

		[JsonIgnore]
		public String LastUser { get; set; }

		[JsonIgnore]
		public String Name { get; set; }

		[JsonIgnore]
		public String NameOrDescription { get; set; }

		[JsonIgnore]
		public String Operator { get; set; }

		[JsonIgnore]
		public String Owner { get; set; }

		[JsonIgnore]
		public Boolean? Personalised { get; set; }

		[JsonIgnore]
		public String ReceivedDate { get; set; }

		[JsonIgnore]
		public String Recipient { get; set; }

		[JsonIgnore]
		public String ReferenceDatabase { get; set; }

		[JsonIgnore]
		public String Scope { get; set; }

		[JsonIgnore]
		public String Sender { get; set; }

		[JsonIgnore]
		public String SentDate { get; set; }

		[JsonIgnore]
		public String Subject { get; set; }

		[JsonIgnore]
		public String Type { get; set; }

		[JsonIgnore]
		public String User { get; set; }

		[JsonIgnore]
		public String UserId { get; set; }

		/// <summary>
		/// Adds one entry per set option in a fixed order, then calls PaginationOptions.AppendTo.
		/// Example: Author "abc", CheckedOut false, Custom25 true, DocumentNumber 7 and Comments ""
		/// produce author=abc, checked_out=false, custom25=true and document_number=7, followed by
		/// whatever the base adds. Comments is skipped because it is empty.
		/// </summary>
		protected override void AppendTo(Dictionary<String, String> dictionary)
		{
			// IsNullOrEmpty treats "" as unset, so an empty-string filter is never sent.
			// Whitespace-only strings still pass the check and are sent as they are.
			if (!String.IsNullOrEmpty(this.Anywhere))
			{
				dictionary.Add("anywhere", this.Anywhere);
			}

			if (!String.IsNullOrEmpty(this.Author))
			{
				dictionary.Add("author", this.Author);
			}

			if (this.CheckedOut != null)
			{
				// Booleans are written as the lowercase strings "true" and "false" rather than
				// through Boolean.ToString, which would give "True" and "False".
				dictionary.Add("checked_out", this.CheckedOut.Value ? "true" : "false");
			}

			if (!String.IsNullOrEmpty(this.Comments))
			{
				dictionary.Add("comments", this.Comments);
			}

			if (!String.IsNullOrEmpty(this.CreateDate))
			{
				dictionary.Add("create_date", this.CreateDate);
			}

			if (!String.IsNullOrEmpty(this.CreateDateFrom))
			{
				dictionary.Add("create_date_from", this.CreateDateFrom);
			}

			if (!String.IsNullOrEmpty(this.CreateDateTo))
			{
				dictionary.Add("create_date_to", this.CreateDateTo);
			}

			if (!String.IsNullOrEmpty(this.Custom1))
			{
				dictionary.Add("custom1", this.Custom1);
			}

			if (!String.IsNullOrEmpty(this.Custom2))
			{
				dictionary.Add("custom2", this.Custom2);
			}

			if (!String.IsNullOrEmpty(this.Custom3))
			{
				dictionary.Add("custom3", this.Custom3);
			}

			if (!String.IsNullOrEmpty(this.Custom4))
			{
				dictionary.Add("custom4", this.Custom4);
			}

			if (!String.IsNullOrEmpty(this.Custom5))
			{
				dictionary.Add("custom5", this.Custom5);
			}

			if (!String.IsNullOrEmpty(this.Custom6))
			{
				dictionary.Add("custom6", this.Custom6);
			}

			if (!String.IsNullOrEmpty(this.Custom7))
			{
				dictionary.Add("custom7", this.Custom7);
			}

			if (!String.IsNullOrEmpty(this.Custom8))
			{
				dictionary.Add("custom8", this.Custom8);
			}

			if (!String.IsNullOrEmpty(this.Custom9))
			{
				dictionary.Add("custom9", this.Custom9);
			}

			if (!String.IsNullOrEmpty(this.Custom10))
			{
				dictionary.Add("custom10", this.Custom10);
			}

			if (!String.IsNullOrEmpty(this.Custom11))
			{
				dictionary.Add("custom11", this.Custom11);
			}

			if (!String.IsNullOrEmpty(this.Custom12))
			{
				dictionary.Add("custom12", this.Custom12);
			}

			if (!String.IsNullOrEmpty(this.Custom13))
			{
				dictionary.Add("custom13", this.Custom13);
			}

			if (!String.IsNullOrEmpty(this.Custom14))
			{
				dictionary.Add("custom14", this.Custom14);
			}

			if (!String.IsNullOrEmpty(this.Custom15))
			{
				dictionary.Add("custom15", this.Custom15);
			}

			if (!String.IsNullOrEmpty(this.Custom16))
			{
				dictionary.Add("custom16", this.Custom16);
			}

			if (!String.IsNullOrEmpty(this.Custom17))
			{
				dictionary.Add("custom17", this.Custom17);
			}

			if (!String.IsNullOrEmpty(this.Custom18))
			{
				dictionary.Add("custom18", this.Custom18);
			}

			if (!String.IsNullOrEmpty(this.Custom19))
			{
				dictionary.Add("custom19", this.Custom19);
			}

			if (!String.IsNullOrEmpty(this.Custom20))
			{
				dictionary.Add("custom20", this.Custom20);
			}

			// Each part of the Custom21 range is checked on its own, so a range with only From set
			// sends just custom21_from.
			if (!String.IsNullOrEmpty(this.Custom21From))
			{
				dictionary.Add("custom21_from", this.Custom21From);
			}

			if (!String.IsNullOrEmpty(this.Custom21Relative))
			{
				dictionary.Add("custom21_relative", this.Custom21Relative);
			}

			if (!String.IsNullOrEmpty(this.Custom21To))
			{
				dictionary.Add("custom21_to", this.Custom21To);
			}

			if (!String.IsNullOrEmpty(this.Custom22From))
			{
				dictionary.Add("custom22_from", this.Custom22From);
			}

			if (!String.IsNullOrEmpty(this.Custom22Relative))
			{
				dictionary.Add("custom22_relative", this.Custom22Relative);
			}

			if (!String.IsNullOrEmpty(this.Custom22To))
			{
				dictionary.Add("custom22_to", this.Custom22To);
			}

			if (!String.IsNullOrEmpty(this.Custom23From))
			{
				dictionary.Add("custom23_from", this.Custom23From);
			}

			if (!String.IsNullOrEmpty(this.Custom23Relative))
			{
				dictionary.Add("custom23_relative", this.Custom23Relative);
			}

			if (!String.IsNullOrEmpty(this.Custom23To))
			{
				dictionary.Add("custom23_to", this.Custom23To);
			}

			if (!String.IsNullOrEmpty(this.Custom24From))
			{
				dictionary.Add("custom24_from", this.Custom24From);
			}

			if (!String.IsNullOrEmpty(this.Custom24Relative))
			{
				dictionary.Add("custom24_relative", this.Custom24Relative);
			}

			if (!String.IsNullOrEmpty(this.Custom24To))
			{
				dictionary.Add("custom24_to", this.Custom24To);
			}

			if (this.Custom25 != null)
			{
				dictionary.Add("custom25", this.Custom25.Value ? "true" : "false");
			}

			if (this.Custom26 != null)
			{
				dictionary.Add("custom26", this.Custom26.Value ? "true" : "false");
			}

			if (this.Custom27 != null)
			{
				dictionary.Add("custom27", this.Custom27.Value ? "true" : "false");
			}

			if (this.Custom28 != null)
			{
				dictionary.Add("custom28", this.Custom28.Value ? "true" : "false");
			}

			if (!String.IsNullOrEmpty(this.Custom29))
			{
				dictionary.Add("custom29", this.Custom29);
			}

			if (!String.IsNullOrEmpty(this.Custom30))
			{
				dictionary.Add("custom30", this.Custom30);
			}

			if (!String.IsNullOrEmpty(this.Description))
			{
				dictionary.Add("description", this.Description);
			}

			if (this.DocumentNumber != null)
			{
				// Interpolating the nullable int yields its digits, so DocumentNumber 1234 becomes
				// "1234". The null check above keeps an unset number out of the filters.
				dictionary.Add("document_number", $"{this.DocumentNumber}");
			}

			if (this.DocumentVersion != null)
			{
				dictionary.Add("document_version", $"{this.DocumentVersion}");
			}

			if (!String.IsNullOrEmpty(this.EditDate))
			{
				dictionary.Add("edit_date", this.EditDate);
			}

			if (!String.IsNullOrEmpty(this.EditDateFrom))
			{
				dictionary.Add("edit_date_from", this.EditDateFrom);
			}

			if (!String.IsNullOrEmpty(this.EditDateTo))
			{
				dictionary.Add("edit_date_to", this.EditDateTo);
			}

			if (!String.IsNullOrEmpty(this.Email))
			{
				dictionary.Add("email", this.Email);
			}

			// The email flags are independent entries: setting both EmailOnly and ExcludeEmails
			// sends both, and this code does not reconcile them.
			if (this.EmailOnly != null)
			{
				dictionary.Add("email_only", this.EmailOnly.Value ? "true" : "false");
			}

			if (this.ExcludeEmails != null)
			{
				dictionary.Add("exclude_emails", this.ExcludeEmails.Value ? "true" : "false");
			}

			if (this.ExcludeShortcuts != null)
			{
				dictionary.Add("exclude_shortcuts", this.ExcludeShortcuts.Value ? "true" : "false");
			}

			if (!String.IsNullOrEmpty(this.FilterType))
			{
				dictionary.Add("filter_type", this.FilterType);
			}

			if (this.HasAttachment != null)
			{
				dictionary.Add("has_attachment", this.HasAttachment.Value ? "true" : "false");
			}

			if (this.IncludeSubtree != null)
			{
				dictionary.Add("include_subtree", this.IncludeSubtree.Value ? "true" : "false");
			}

			if (this.InUse != null)
			{
				dictionary.Add("in_use", this.InUse.Value ? "true" : "false");
			}

			if (!String.IsNullOrEmpty(this.InUseBy))
			{
				dictionary.Add("in_use_by", this.InUseBy);
			}

			if (!String.IsNullOrEmpty(this.LastUser))
			{
				dictionary.Add("last_user", this.LastUser);
			}

			if (!String.IsNullOrEmpty(this.Name))
			{
				dictionary.Add("name", this.Name);
			}

			if (!String.IsNullOrEmpty(this.NameOrDescription))
			{
				dictionary.Add("name_or_description", this.NameOrDescription);
			}

			// Operator is copied as given; its allowed values are not checked here.
			if (!String.IsNullOrEmpty(this.Operator))
			{
				dictionary.Add("operator", this.Operator);
			}

			if (!String.IsNullOrEmpty(this.Owner))
			{
				dictionary.Add("owner", this.Owner);
			}

			if (this.Personalised != null)
			{
				// The property is spelled Personalised, but the key written is "personalized".
				dictionary.Add("personalized", this.Personalised.Value ? "true" : "false");
			}

			if (!String.IsNullOrEmpty(this.ReceivedDate))
			{
				dictionary.Add("received_date", this.ReceivedDate);
			}

			if (!String.IsNullOrEmpty(this.Recipient))
			{
				dictionary.Add("recipient", this.Recipient);
			}

			if (!String.IsNullOrEmpty(this.Sender))
			{
				dictionary.Add("sender", this.Sender);
			}

			if (!String.IsNullOrEmpty(this.SentDate))
			{
				dictionary.Add("sent_date", this.SentDate);
			}

			if (!String.IsNullOrEmpty(this.Subject))
			{
				dictionary.Add("subject", this.Subject);
			}

			if (!String.IsNullOrEmpty(this.Type))
			{
				dictionary.Add("type", this.Type);
			}

			if (!String.IsNullOrEmpty(this.User))
			{
				dictionary.Add("user", this.User);
			}

			if (!String.IsNullOrEmpty(this.UserId))
			{
				// This key is the camelCase "userId", unlike the snake_case keys above, and it is
				// separate from the "user" key set from User.
				dictionary.Add("userId", this.UserId);
			}

			// Base entries are added last. If the base adds a key already written above,
			// Dictionary.Add throws ArgumentException.
			base.AppendTo(dictionary);
		}
	}
}
