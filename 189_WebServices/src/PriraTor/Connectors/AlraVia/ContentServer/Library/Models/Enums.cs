namespace PriraTor.Connectors.AlraVia.ContentServer.Library.Models;

/// <summary>
/// The type of a category attribute. The library names the list forms ...Select and the free-text string String; the
/// actions and controls name the same types ...Popup and StringField.
/// </summary>
public enum AttributeTypes {
	Unknown,
	Boolean,
	Date,
	DatePopup,
	Integer,
	IntegerPopup,
	Real,
	RealPopup,
	StringField,
	StringMulti,
	StringPopup,
	User,
	Set,
	DateSelect = DatePopup,
	IntegerSelect = IntegerPopup,
	RealSelect = RealPopup,
	String = StringField,
	StringSelect = StringPopup,
}

/// <summary>The kinds of node the connector tells apart (the server's node type names, mapped by ConvertNode).</summary>
public enum NodeTypes {
	Unknown,
	Folder,
	Shortcut,
	Document,
	CompoundDocument,
	Category,
	CategoryFolder,
	WorkflowMap,
	Project,
	TransactionBinder,
}

/// <summary>How a node is listed: the node's Catalog value (0 listed, 1 featured, 2 hidden).</summary>
public enum DisplayTypes {
	Listed = 0,
	Featured = 1,
	Hidden = 2,
}

/// <summary>The column a member search matches against.</summary>
public enum MemberSearchColumns {
	Name,
	FirstName,
	LastName,
	MailAddress,
}

/// <summary>The kind of member a member search returns.</summary>
public enum MemberSearchTypes {
	User,
	Group,
}

/// <summary>The root workspaces (GetWorkspacesInfoAsync maps each onto the server's root type).</summary>
public enum WorkspaceTypes {
	Enterprise,
	Personal,
	Category,
}
