// Namespaces the connector's using lines name and that no part declares (nothing in this part uses a type
// from them): declared empty so that the shipped using lines stand.
namespace PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.Models.MailMessage.Filters { }
namespace PriraTor.Connectors.Shared.Core.Xml { }
