/*
 * Five kinds of HTML item; Node has value 0, the default.
 */
namespace PriraTor.Connectors.Shared.Core.Xml;

internal enum HtmlTagTypes {
  Node,
  Text,
  Comment,
  Condition,
  Script
}
