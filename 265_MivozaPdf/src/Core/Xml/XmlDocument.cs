// Missing from the shipped part: written for the build from its callers. Loads an XML stream
// (through System.Xml's reader) into the small DOM, and collects the class rules of any <style>
// elements (CSS in SVG) into Css.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace Mivoza.Pdf.Core.Xml
{
    /// <summary>
    /// Root and Css hold the result of the most recent Load call. Load clears both before reading.
    /// </summary>
    internal sealed class XmlDocument
    {
        public XmlNode Root { get; private set; }

        /// <summary>Selector (".name") to its declarations; null when the document has no style sheet.</summary>
        public Dictionary<string, Dictionary<string, string>> Css { get; private set; }

        /// <summary>
        /// Builds the tree by tracking the open element in current. For example, with
        /// &lt;a&gt;&lt;b/&gt;x&lt;/a&gt;, a becomes Root and current. b is added under a but,
        /// being empty, never becomes current. The text "x" is added under a. Then &lt;/a&gt; moves
        /// current back to null.
        /// </summary>
        public void Load(Stream stream)
        {
            // DTDs are ignored and no XmlResolver is set, so no external resources are fetched.
            // Comments and processing instructions are skipped and never become nodes.
            var settings = new System.Xml.XmlReaderSettings
            {
                DtdProcessing = System.Xml.DtdProcessing.Ignore,
                XmlResolver = null,
                IgnoreComments = true,
                IgnoreProcessingInstructions = true,
            };
            var names = new XmlNameCache();
            // The reset ensures a second Load on the same instance keeps nothing from the earlier
            // stream.
            Root = null;
            Css = null;
            XmlNode current = null;
            using (var reader = System.Xml.XmlReader.Create(stream, settings))
            {
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case System.Xml.XmlNodeType.Element:
                        {
                            var node = new XmlNode(this, current, names.GetName(reader.Name), XmlNodeType.Element);
                            // Reading attributes moves the reader onto each one. MoveToElement
                            // puts it back on the element, so IsEmptyElement below describes the
                            // element. Without that step an empty element with attributes would
                            // become current and never be closed.
                            if (reader.HasAttributes)
                            {
                                while (reader.MoveToNextAttribute())
                                    node.Attributes[names.GetName(reader.Name)] = reader.Value;
                                reader.MoveToElement();
                            }
                            // The first element read has no open parent, so it becomes Root. Every
                            // later element is appended to the element that is currently open.
                            if (current == null)
                                Root = node;
                            else
                                current.ChildNodes.Add(node);
                            // An empty element such as <b/> produces no EndElement, so it must not
                            // become current or the nesting would go wrong.
                            if (!reader.IsEmptyElement)
                                current = node;
                            break;
                        }
                        case System.Xml.XmlNodeType.EndElement:
                            // A style element is handled at its end tag, after all its text
                            // children have been added, so Content sees the whole style sheet.
                            if (current != null && current.Name.LocalName == "style")
                                AddStyleSheet(current.Content);
                            // The null-conditional keeps current null rather than throwing if an
                            // end tag arrives with nothing open.
                            current = current?.ParentNode;
                            break;
                        case System.Xml.XmlNodeType.Text:
                        case System.Xml.XmlNodeType.CDATA:
                        case System.Xml.XmlNodeType.SignificantWhitespace:
                            // Only Text, CDATA and SignificantWhitespace become text nodes, so
                            // ordinary whitespace between elements is dropped. Text with no open
                            // element is ignored.
                            if (current != null)
                                current.ChildNodes.Add(new XmlNode(this, current, names.GetName("#text"), XmlNodeType.Text) { Text = reader.Value });
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Each regex match is one "selectors { declarations }" rule without nested braces. For
        /// example ".a, .b { fill: red }" gives keys ".a" and ".b", each with fill = red. A
        /// repeated selector merges into its existing entry, and later values overwrite earlier
        /// ones. Css is only created when a non-empty selector appears, so it stays null otherwise.
        /// </summary>
        private void AddStyleSheet(string css)
        {
            foreach (Match rule in Regex.Matches(css ?? string.Empty, @"([^{}]+)\{([^}]*)\}"))
            {
                Dictionary<string, string> declarations = ParseDeclarations(rule.Groups[2].Value);
                foreach (string selector in rule.Groups[1].Value.Split(','))
                {
                    string key = selector.Trim();
                    if (key.Length == 0)
                        continue;
                    Css ??= new Dictionary<string, Dictionary<string, string>>();
                    if (!Css.TryGetValue(key, out var existing))
                        Css[key] = existing = new Dictionary<string, string>();
                    foreach (var d in declarations)
                        existing[d.Key] = d.Value;
                }
            }
        }

        /// <summary>
        /// Splits the text on ';' and divides each part at its first colon, so the value keeps any
        /// further colons. Parts with no colon or an empty name are skipped, and a repeated name
        /// keeps the last value. For example "a:1; b : x:y" gives a = 1 and b = "x:y".
        /// </summary>
        internal static Dictionary<string, string> ParseDeclarations(string text)
        {
            var result = new Dictionary<string, string>();
            foreach (string part in (text ?? string.Empty).Split(';'))
            {
                int colon = part.IndexOf(':');
                if (colon <= 0)
                    continue;
                string key = part.Substring(0, colon).Trim();
                if (key.Length > 0)
                    result[key] = part.Substring(colon + 1).Trim();
            }
            return result;
        }
    }
}
