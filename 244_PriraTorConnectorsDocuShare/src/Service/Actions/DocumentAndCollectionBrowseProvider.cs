/*
 * Lets a user browse a DocuShare server as a tree of collections, documents and files, and
 * controls which of them can be selected. Two check-box settings are defined by SettingDefinitions
 * and read back by LoadSettings on each call; they decide whether documents and collections are
 * selectable. GetNodeAsync and GetChildrenAsync each acquire a connection from the Connector and
 * parse the node id with DeSerialiseId into a type and an id. They then call the DocuShare client
 * and map the returned items to BrowseNode objects through the MakeBrowseNode overloads. Each call
 * disposes its connection in a finally block, and failures come back as status codes rather than
 * exceptions.
 */
using PriraTor.Connectors.DocuShare.Library;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Browse;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.DocuShare.Service.Actions
{
	//-----------------------------------------------------------------------
	internal class DocumentAndCollectionBrowseObject
	{
		/// <summary>
		/// Digits after the dash in an id such as "Collection-12", kept as text; empty when the id
		/// ends at the dash.
		/// </summary>
		public string? TypeId { get; set; }
		/// <summary>
		/// Letters before the dash, e.g. "Collection"; the switch statements below compare it
		/// case-sensitively even though the regex ignores case.
		/// </summary>
		public string? Type { get; set; }
	}

	//-----------------------------------------------------------------------
	internal class DocumentAndCollectionBrowseProvider : IBrowse
	{
		const string BROWSE_COLLECTIONS = "BrowseCollections";
		const string BROWSE_DOCUMENTS = "BrowseDocuments";
		/// <summary>
		/// Id of the root node built by GetNodeAsync; GetChildrenAsync treats it the same as an
		/// empty id.
		/// </summary>
		const string SERVER_HANDLE = "Server";
		private readonly Connector _connector;

		//-----------------------------------------------------------------------
		public DocumentAndCollectionBrowseProvider(Connector connector)
		{
			_connector = connector;
		}

		//-----------------------------------------------------------------------
		public bool SettingDefinitions(IContext context, ISettings browse_settings)
		{
			// The setting names use the same constants that LoadSettings reads, so the two must
			// stay in step.
			browse_settings.AddCheckBoxSetting(BROWSE_DOCUMENTS, "Browse Documents", "Browse for Documents to select", "true", "false", true);

			browse_settings.AddCheckBoxSetting(BROWSE_COLLECTIONS, "Browse Collections", "Browse for Collections to select", "true", "false", false);

			return true;
		}

		//-----------------------------------------------------------------------
		static DocumentAndCollectionBrowseProviderSettings LoadSettings(ISettings action_settings)
		{
			// Reads the Checked state of both check boxes by the keys registered in
			// SettingDefinitions.
			var settings = new DocumentAndCollectionBrowseProviderSettings
			{
				BrowseCollections = action_settings[BROWSE_COLLECTIONS].Checked,
				BrowseDocuments = action_settings[BROWSE_DOCUMENTS].Checked,
			};

			return settings;
		}

		//-----------------------------------------------------------------------
		private DocumentAndCollectionBrowseObject? DeSerialiseId(string id)
		{
			// Letters, a dash and optional digits: "Document-345" gives Type "Document" and TypeId
			// "345", "Document-" gives an empty TypeId, and "Server" does not match.
			Regex regex = new(@"^(?<type>[a-zA-Z]+)-(?<id>\d+)?$", RegexOptions.IgnoreCase);
			DocumentAndCollectionBrowseObject? browse_object = null;
			// Any exception while matching is swallowed, so the caller gets null instead.
			try
			{
				if (!String.IsNullOrEmpty(id))
				{
					var match = regex.Match(id);
					if (match.Success)
					{
						browse_object = new DocumentAndCollectionBrowseObject
						{
							Type = match.Groups["type"].Value,
							TypeId = match.Groups["id"].Value,
						};
					}
				}
			}
			catch
			{
			}
			// Null when id is null, empty or does not fit the pattern.
			return browse_object;
		}

		//-----------------------------------------------------------------------
		public Task<GetNodeResult> GetNodeAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings browse_settings, string node_id, CancellationToken cancellation_token)
		{
			// Declared outside the try so the finally block can dispose it on every return path.
			IPooledConnection? connection = null;
			try
			{
				var settings = LoadSettings(browse_settings);
				// Reports failure as a status code; Instance is only read after Success.
				var result = _connector.CreateConnection(context, connection_settings, out connection);
				if (result != StatusCodes.Success)
				{
					context.Logger.LogWarning("Error logging on");
					return Task.FromResult<GetNodeResult>(new GetNodeResult(result, "Error logging on"));
				}

				var ds = connection.Instance;

				BrowseNode? browseNode = null;
				var properties = new List<NodeProperty>();
				// An empty id asks for the root, which is built locally without querying the
				// server, although a connection has already been opened.
				if (String.IsNullOrEmpty(node_id))
				{
					context.Logger.LogDebug("Using Server as root node");
					browseNode = new BrowseNode
					{
						Id = SERVER_HANDLE,
						Name = "Root",
						CanSelect = false,
						IsContainer = true,
						HasChildren = true,
					};
					return Task.FromResult<GetNodeResult>(new GetNodeResult(StatusCodes.Success, properties, browseNode));
				}
				else
				{
					var parts = DeSerialiseId(node_id);

					ClientResult? clientResult = null;

					// Matching is case-sensitive, so "collection-5" parses but falls to the
					// default branch.
					switch (parts.Type)
					{
						case "Collection":
							// The client result supplies both the item and the Success flag and
							// ErrorMessage checked below.
							var two = ds.GetCollectionProperties(parts.TypeId!);
							var collection = two.Value;
							clientResult = two;
							// Whether the node can be selected comes straight from the collections
							// setting.
							browseNode = MakeBrowseNode(collection, settings.BrowseCollections);
							properties = GetCommonDisplayProperties();
							break;

						case "Document":
						// Document and File ids are both fetched as documents and use the
						// documents setting.
						case "File":
							var one = ds.GetDocumentProperties(parts.TypeId!);
							var document = one.Value;
							clientResult = one;
							browseNode = MakeBrowseNode(document, settings.BrowseDocuments);
							properties = GetCommonDisplayProperties();
							break;

						default:
							clientResult = ClientResult.Error(parts.Type + " is not a supported browse type.");
							break;
					}

					// Any result that is not successful becomes UnknownError carrying the client's
					// message.
					if (clientResult?.Success == true)
					{
						return Task.FromResult<GetNodeResult>(new GetNodeResult(StatusCodes.Success, properties, browseNode));
					}

					return Task.FromResult<GetNodeResult>(new GetNodeResult(StatusCodes.UnknownError, clientResult?.ErrorMessage));
				}
			}
			catch (Exception ex)
			{
				context.Logger.LogWarning(ex, ex.ToString());
				return Task.FromResult<GetNodeResult>(new GetNodeResult(StatusCodes.UnknownError, ex.Message));
			}
			finally
			{
				// Runs on every path, including early returns and caught exceptions.
				connection?.Dispose();
			}
		}

		//-----------------------------------------------------------------------
		public Task<GetChildrenResult> GetChildrenAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings browse_settings, string node_id, CancellationToken cancellation_token)
		{
			DocumentAndCollectionBrowseProviderSettings settings;
			IPooledConnection? connection = null;
			try
			{
				settings = LoadSettings(browse_settings);
				var result = _connector.CreateConnection(context, connection_settings, out connection);
				if (result != StatusCodes.Success)
				{
					context.Logger.LogWarning("Error logging on");
					return Task.FromResult<GetChildrenResult>(new GetChildrenResult(result, "Error logging on"));
				}

				var ds = connection.Instance;

				List<BrowseNode>? list = null;
				var properties = new List<NodeProperty>();
				ClientResult? clientResult = null;
				// The root is reached with an empty id or with "Server"; either way node_id is
				// passed to the client unchanged.
				if (String.IsNullOrEmpty(node_id) || node_id == SERVER_HANDLE)
				{
					var collectionResult = ds.GetCollectionChildren(node_id);
					clientResult = collectionResult;
					if (collectionResult.Success)
					{
						// Only collection children are shown as containers. Their
						// selectability depends on the type through BrowseItem.
						list = collectionResult.Value.Select(x => MakeBrowseNode(x, BrowseItem(settings, x.Type))).ToList();
						properties = GetDSItemDisplayProperties();
					}
				}
				else
				{
					var parts = DeSerialiseId(node_id);
					// Only collections are expanded; document and file ids produce an error
					// result.
					if (parts.Type == "Collection")
					{
						// Here the full id, e.g. "Collection-12", is passed, not the parsed TypeId
						// that GetNodeAsync uses.
						var collectionResult = ds.GetCollectionChildren(node_id);
						clientResult = collectionResult;
						if (collectionResult.Success)
						{
							list = collectionResult.Value.Select(x => MakeBrowseNode(x, BrowseItem(settings, x.Type))).ToList();
							properties = GetDSItemDisplayProperties();
						}
					}
					else
					{
						clientResult = ClientResult.Error(parts.Type + " is not a supported browse type.");
					}
				}

				if (clientResult?.Success == true)
				{
					return Task.FromResult<GetChildrenResult>(new GetChildrenResult(StatusCodes.Success, properties, list));
				}
				return Task.FromResult<GetChildrenResult>(new GetChildrenResult(StatusCodes.UnknownError, clientResult?.ErrorMessage));
			}
			catch (Exception ex)
			{
				context.Logger.LogWarning(ex, ex.ToString());
				return Task.FromResult<GetChildrenResult>(new GetChildrenResult(StatusCodes.UnknownError, ex.Message));
			}
			finally
			{
				connection?.Dispose();
			}
		}

		/// <summary>
		/// Columns for child listings: only Id and Name, the keys the DSItemInfo overload of
		/// MakeBrowseNode fills.
		/// </summary>
		private List<NodeProperty> GetDSItemDisplayProperties()
		{
			return new List<NodeProperty> {
				new ("Id", "Id"),
				new ("Name", "Name"),
			};
		}

		/// <summary>
		/// Adds Description, which only the Collection and Document overloads of MakeBrowseNode
		/// fill.
		/// </summary>
		private List<NodeProperty> GetCommonDisplayProperties()
		{
			return new List<NodeProperty> {
				new ("Id", "Id"),
				new ("Name", "Name"),
				new ("Description", "Description"),
			};
		}

		//-----------------------------------------------------------------------
		BrowseNode MakeBrowseNode(DSItemInfo item, bool can_select = false)
		{
			// Only items whose Type is exactly "Collection" become expandable containers; every
			// other type is a leaf.
			return new BrowseNode
			{
				Id = item.Handle,
				Name = item.Title,
				CanSelect = can_select,
				IsContainer = item.Type == "Collection",
				HasChildren = item.Type == "Collection",
				Properties = new Dictionary<string, string>
				{
					{ "Id", item.Handle },
					{ "Name", item.Title },
				},
			};
		}

		//-----------------------------------------------------------------------
		BrowseNode MakeBrowseNode(PriraTor.Connectors.DocuShare.Library.Models.Collection collection, bool can_select = false)
		{
			// Uses the handle nested in Handle.DSReference as both the node Id and the "Id"
			// property.
			return new BrowseNode
			{
				Id = collection.Handle.DSReference.Handle,
				Name = collection.DisplayName,
				CanSelect = can_select,
				IsContainer = true,
				HasChildren = true,
				Properties = new Dictionary<string, string>
				{
					{ "Id", collection.Handle.DSReference.Handle },
					{ "Name", collection.DisplayName },
					{ "Description", collection.Description },
				},
			};
		}

		//-----------------------------------------------------------------------
		BrowseNode MakeBrowseNode(PriraTor.Connectors.DocuShare.Library.Models.Document document, bool can_select = false)
		{
			// Documents are always leaves: not containers and without children.
			return new BrowseNode
			{
				Id = document.Handle.DSReference.Handle,
				Name = document.DisplayName,
				CanSelect = can_select,
				IsContainer = false,
				HasChildren = false,
				Properties = new Dictionary<string, string>
				{
					{ "Id", document.Handle.DSReference.Handle },
					{ "Name", document.DisplayName },
					{ "Description", document.Description },
				},
			};
		}

		//-----------------------------------------------------------------------
		internal static bool BrowseItem(DocumentAndCollectionBrowseProviderSettings settings, string type)
		{
			// Collections follow BrowseCollections; Document, File and any unknown type follow
			// BrowseDocuments. E.g. with documents on and collections off, a "File" item is
			// selectable and a "Collection" item is not.
			switch (type)
			{
				case "Collection":
					return settings.BrowseCollections;
				case "Document":
				case "File":
				default:
					return settings.BrowseDocuments;
			}
		}
	}
}
