// Stand-in for Aspose.HTML (paid, not served for use here), with only the members the indexing app's
// (056) e-mail content extractor and filter builder call: an HTML document is parsed from a stream and its elements found by
// tag name, with their text, and a file name's media type is found. The parsing is handed to AngleSharp, the media types to MimeKit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AngleSharp.Html.Parser;

namespace Aspose.Html
{
    public class HTMLDocument : IDisposable
    {
        private readonly AngleSharp.Html.Dom.IHtmlDocument _document;

        public HTMLDocument(Stream stream, string baseUri)
        {
            _document = new HtmlParser().ParseDocument(stream);
        }

        public HTMLCollection GetElementsByTagName(string name) =>
            new HTMLCollection(_document.GetElementsByTagName(name));

        public void Dispose() => _document.Dispose();
    }

    public class Element
    {
        private readonly AngleSharp.Dom.IElement _element;

        internal Element(AngleSharp.Dom.IElement element) => _element = element;

        public string TextContent => _element.TextContent;

        public HTMLCollection GetElementsByTagName(string name) =>
            new HTMLCollection(_element.GetElementsByTagName(name));
    }

    public class HTMLCollection : IEnumerable<Element>
    {
        private readonly List<Element> _elements;

        internal HTMLCollection(IEnumerable<AngleSharp.Dom.IElement> elements) =>
            _elements = elements.Select(e => new Element(e)).ToList();

        public int Length => _elements.Count;

        public IEnumerator<Element> GetEnumerator() => _elements.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Aspose.Html
{
    /// <summary>A media type, found from a file name's extension by MimeKit's table.</summary>
    public readonly struct MimeType
    {
        private readonly string _value;

        private MimeType(string value) => _value = value;

        public static MimeType FromFileExtension(string fileName) => new MimeType(MimeKit.MimeTypes.GetMimeType(fileName));

        public override string ToString() => _value;
    }
}
