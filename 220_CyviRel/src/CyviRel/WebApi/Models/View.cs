using System.Runtime.Serialization;

namespace CyviRel.WebApi.Models;

/// <summary>
/// The view a folder content item stands for (written for the build: FolderContentItem carries it; nothing reads its members).
/// </summary>
[DataContract()]
public class View
{
}
