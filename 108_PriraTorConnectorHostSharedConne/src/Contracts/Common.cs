/*
 * Enumerations shared by connector host contracts, each marked for protobuf-net with a ProtoEnum
 * name equal to its member name: setting editors and their browse buttons, edit modes and text
 * validations, document references, field definitions, field kinds, service actions and value
 * requirement levels.
 */
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts
{
	[ProtoContract]
	public enum ConnectorBrowseButtons
	{
		[ProtoEnum(Name = "CustomBrowseButton")]
		CustomBrowseButton,
		[ProtoEnum(Name = "FileBrowseButton")]
		FileBrowseButton,
		[ProtoEnum(Name = "FolderBrowseButton")]
		FolderBrowseButton
	}

	[ProtoContract]
	public enum ConnectorEditModes
	{
		[ProtoEnum(Name = "FreeFormEntry")]
		FreeFormEntry,
		[ProtoEnum(Name = "GuidedEntry")]
		GuidedEntry
	}

	/// <summary>
	/// With no explicit values, UndefinedSettingEditor is 0, so a default-initialised field of this
	/// type reads as undefined rather than as any real editor.
	/// </summary>
	[ProtoContract]
	public enum ConnectorSettingEditors
	{
		[ProtoEnum(Name = "UndefinedSettingEditor")]
		UndefinedSettingEditor,
		[ProtoEnum(Name = "TextBoxSettingEditor")]
		TextBoxSettingEditor,
		[ProtoEnum(Name = "PasswordSettingEditor")]
		PasswordSettingEditor,
		[ProtoEnum(Name = "ComboBoxSettingEditor")]
		ComboBoxSettingEditor,
		[ProtoEnum(Name = "TextWithBrowseButtonSettingEditor")]
		TextWithBrowseButtonSettingEditor,
		[ProtoEnum(Name = "CheckBoxSettingEditor")]
		CheckBoxSettingEditor
	}

	[ProtoContract]
	public enum ConnectorTextBoxValidations
	{
		[ProtoEnum(Name = "NoValidation")]
		NoValidation,
		[ProtoEnum(Name = "IntegerValidation")]
		IntegerValidation,
		[ProtoEnum(Name = "PositiveIntegerValidation")]
		PositiveIntegerValidation,
		[ProtoEnum(Name = "DecimalValidation")]
		DecimalValidation,
		[ProtoEnum(Name = "PositiveDecimalValidation")]
		PositiveDecimalValidation
	}

	[ProtoContract]
	public enum DocumentReferenceTypes
	{
		[ProtoEnum(Name = "Custom")]
		Custom,
		[ProtoEnum(Name = "DocumentId")]
		DocumentId,
		[ProtoEnum(Name = "DocumentUri")]
		DocumentUri
	}

	/// <summary>
	/// None is 0 here as well, the value a field of this type holds before anything is assigned.
	/// </summary>
	[ProtoContract]
	public enum FieldDefinitionObjectTypes
	{
		[ProtoEnum(Name = "None")]
		None,
		[ProtoEnum(Name = "Field")]
		Field,
		[ProtoEnum(Name = "FieldSet")]
		FieldSet
	}

	/// <summary>
	/// Numbering starts at 1, so no member has the value 0; SimpleListAndBrowseDialog is 3, that is
	/// BrowseDialog (1) plus SimpleList (2).
	/// </summary>
	[ProtoContract]
	public enum KfiFieldTypes
	{
		[ProtoEnum(Name = "BrowseDialog")]
		BrowseDialog = 1,
		[ProtoEnum(Name = "SimpleList")]
		SimpleList = 2,
		[ProtoEnum(Name = "SimpleListAndBrowseDialog")]
		SimpleListAndBrowseDialog = 3
	}

	[ProtoContract]
	public enum ServiceActionTypes
	{
		[ProtoEnum(Name = "DownloadDocument")]
		DownloadDocument,
		[ProtoEnum(Name = "LookupValues")]
		LookupValues,
		[ProtoEnum(Name = "BrowseNodes")]
		BrowseNodes,
		[ProtoEnum(Name = "SearchNodes")]
		SearchNodes,
		[ProtoEnum(Name = "UploadDocument")]
		UploadDocument
	}

	/// <summary>
	/// Declaration order sets the values Optional 0, UserMandatory 1 and SystemMandatory 2, so
	/// moving a member changes what each name maps to.
	/// </summary>
	[ProtoContract]
	public enum ValueRequiredTypes
	{
		[ProtoEnum(Name = "Optional")]
		Optional,
		[ProtoEnum(Name = "UserMandatory")]
		UserMandatory,
		[ProtoEnum(Name = "SystemMandatory")]
		SystemMandatory
	}
}
