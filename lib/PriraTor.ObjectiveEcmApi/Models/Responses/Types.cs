// Models of the ECM REST API client, written from 156's callers (JSON over HTTP).
using Newtonsoft.Json;

namespace PriraTor.ObjectiveEcmApi.Models.Responses;

public partial class ResponseRef
{
}

public partial class ResponseEDocument
{
}

public partial class ResponseCatalogue
{
}

public partial class ResponseDocumentVersion
{
}

public partial class ResponseFile
{
}

public partial class ResponseCatalogueValue
{
}

public partial class ResponseFolder
{
}

public partial class ResponseFieldDefinition
{
}

public partial class ResponseFieldValue
{
}

public partial class ResponseHierarchyObject
{
}

public partial class ResponseElectronicObject
{
}

public partial class ResponseGroup
{
}

public partial class ResponseSecurityDetails
{
}

public partial class ResponsePrivilege
{
}

public partial class ResponseKeyword
{
}

public partial class ResponseCatalogueableObject
{
}

public partial class ResponseKeywordLibrary
{
}

public partial class ResponseFolderItem
{
}

public partial class ResponseFieldView
{
}

public partial class ResponseAdvancedSearch
{
    public int HitCount { get; set; }
    public List<SearchHit> Hits { get; set; }
}

public partial class ResponseWorkflow
{
}

public partial class ResponseValue
{
}

public partial class ResponseUser
{
}

public partial class ResponseRepository
{
}

public partial class ResponseReport
{
}

public partial class ResponsePhysicalObject
{
}

public partial class ResponsePhysicalDocument
{
}

public partial class ResponsePhysicalContainer
{
}

public partial class ResponseLocation
{
}

public partial class ResponseInternetLink
{
}

public partial class ResponseFilePart
{
}

public partial class ResponseMainObject
{
}

public partial class ResponseAlias
{
}

public partial class ResponseObjectType
{
}

public partial class SearchHit
{
    public ResponseRef Result { get; set; }
}

public partial class PageItemsOfResponseKeyword
{
}

public partial class PageItemsOfResponseKeywordLibrary
{
}

