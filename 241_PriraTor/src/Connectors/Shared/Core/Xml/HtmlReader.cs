/*
 * Builds an HtmlTag tree from HTML or XML-like text in a single character-by-character pass.
 * FromText keeps a stack of open tags plus containing_tag, the current parent. ParseTag and
 * ParseBangTag read opening tags, comments and conditional markers, CloseTag pops the stack on a
 * closing tag, and ParseValue turns the text between tags into text children. The helpers share
 * one StringBuilder and advance the caller's index by ref, leaving it on the last character they
 * consumed so that the loop increment moves past it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Shared.Core.Xml;

internal class HtmlReader
{
    private readonly ILogger _logger;

    public HtmlReader(ILogger logger)
    {
        _logger = logger;
    }
    
    public HtmlDocument FromTextReader(TextReader reader, bool strict = true)
    {
        return FromText(reader.ReadToEnd(), strict);
    }

    /// <summary>
    /// Wraps the trimmed text in a synthetic root element, so a fragment with several top-level
    /// tags or bare text still yields a single Root. Lenient mode is the default here.
    /// </summary>
    public HtmlDocument FromTextSnippet(string text, string root_tag = "root", bool strict = false)
    {
        text = $"<{root_tag}>{text.Trim()}</{root_tag}>";
        
        return FromText(text, strict);
    }

    public HtmlDocument FromText(string text, bool strict = true)
    {
        HtmlTag containing_tag = null;
        StringBuilder buffer = new StringBuilder();
        Stack<HtmlTag> tag_stack = new Stack<HtmlTag>();

        HtmlDocument document = new HtmlDocument(_logger);
        
        for (int i = 0; i < text.Length; i+=1)
        {
            if (text[i] == '<')
            {
                i += 1; // Skip the starting tag

                if (text[i] == '/')
                {
                    i += 1;
                    // After a closing tag, the parent becomes whatever CloseTag leaves on top of
                    // the stack, or null when the stack is empty.
                    containing_tag = CloseTag(text, ref i, buffer, tag_stack, strict);
                }
                else
                {
                    HtmlTag tag;

                    if (text[i] == '!')
                    {
                        i += 1;
                        tag = ParseBangTag(text, ref i, buffer);
                    }
                    else
                    {
                        tag = ParseTag(text, ref i, buffer);
                    }

                    // Ends a conditional block. "![endif]--" closes a "<!--[if ...]>" opener, and
                    // a plain "![endif]" closes a "<![if ...]>" opener.
                    if (tag.Value.StartsWith("![endif]"))
                    {
                        // Note: these node types are only important for parsing the structure.
                        //       We don't need them.
                        // the conditional node finishes when the first conditional open tag is encountered:
                        //    tag.Value.StartsWith("[if")
                        string open_tag = tag.Value.StartsWith("![endif]--") ? "!--[if" : "![if";
                        
                        // Pops unclosed tags opened inside the block, moving their children to the
                        // tag below, until the Condition tag is on top. The Condition tag stays in
                        // its parent's Tags with the block's content, which HtmlDocument later
                        // skips.
                        while (tag_stack.Peek().TagType != HtmlTagTypes.Condition && !tag_stack.Peek().Value.StartsWith(open_tag))
                        {
                            HtmlTag child_tag = tag_stack.Pop();

                            if (child_tag.Tags.Count > 0)
                            {
                                tag_stack.Peek().Tags.AddRange(child_tag.Tags);
                                child_tag.Tags.Clear();
                            }
                        }
                        
                        tag_stack.Peek().Close();

                        // Remove the conditional node from the stack
                        tag_stack.Pop();
                        containing_tag = tag_stack.Count > 0 ? tag_stack.Peek() : null;
                    }
                    else if (containing_tag != null || !tag.Value.StartsWith("!"))
                    {
                        if (containing_tag != null)
                        {
                            containing_tag.Tags.Add(tag);
                        }
                        else
                        {
                            document.Root = tag;
                        }
                    
                        // Treat unclosed tags as containing tags
                        if (!tag.IsClosed && (tag.TagType == HtmlTagTypes.Node || tag.TagType == HtmlTagTypes.Condition))
                        {
                            // Self-closed tags and comments are added as leaves and never pushed,
                            // so later content does not nest under them.
                            containing_tag = tag;
                            tag_stack.Push(tag);
                        }
                    }
                }
            }
            else
            {
                // Text is recorded only while some tag is open. Characters before the first tag or
                // after the root closes are skipped one at a time.
                if (tag_stack.Count > 0)
                {
                    ParseValue(containing_tag, text, ref i, buffer);
                }
            }
        }

        return document;
    }

    /// <summary>
    /// Entered just past "&lt;!". "&lt;!--" followed by ordinary text is read as a comment up to
    /// "--&gt;", and the index is left on the final '&gt;'. "&lt;!--[" is read as a conditional
    /// opener. Anything else, such as "&lt;!DOCTYPE html&gt;" or "&lt;![endif]&gt;", is parsed as
    /// an ordinary tag with a leading '!', and only values that start with "![if" become Condition
    /// tags.
    /// </summary>
    private static HtmlTag ParseBangTag(string text, ref int char_index, StringBuilder buffer)
    {
        HtmlTag tag;
        
        if (text[char_index] == '-' && text[char_index + 1] == '-')
        {
            char_index += 2;
            
            buffer.Append("!--");

            if (text[char_index] != '[')
            {
                // - read until
                while (text[char_index] != '-' || text[char_index + 1] != '-' || text[char_index + 2] != '>')
                {
                    buffer.Append(text[char_index]);
                    char_index += 1;
                }

                // close it
                buffer.Append("--");
                char_index += 2; 
                
                tag = new HtmlTag(HtmlTagTypes.Comment, buffer.ToString());
                buffer.Clear();
            }
            else
            {
                tag = ParseTag(text, ref char_index, buffer);
                tag.TagType = HtmlTagTypes.Condition;
            }
        }
        else
        {
            buffer.Append("!");
            
            tag = ParseTag(text, ref char_index, buffer);
            
            if (tag.Value.StartsWith("![if"))
            {
                tag.TagType = HtmlTagTypes.Condition;
            }
        }
        
        return tag;
    }
    
    /// <summary>
    /// Reads the name up to '&gt;', '/' or whitespace, then the rest of the tag up to '&gt;' as
    /// attribute text, leaving the index on '&gt;'. A leading '[' section is copied whole, spaces
    /// included, so "&lt;!--[if IE]&gt;" gets the value "!--[if IE]".
    /// </summary>
    private static HtmlTag ParseTag(string text, ref int char_index, StringBuilder buffer)
    {
        if (text[char_index] == '[')
        {
            // scan until the closing ']'
            while (text[char_index] != ']')
            {
                buffer.Append(text[char_index]);
                char_index += 1;
            }
        }
        
        while (text[char_index] != '>' && text[char_index] != '/' && !char.IsWhiteSpace(text[char_index]))
        {
            buffer.Append(text[char_index]);
            char_index += 1;
        }
        
        HtmlTag tag =  new HtmlTag(HtmlTagTypes.Node, buffer.ToString());
        buffer.Clear();

        // read the remainder of the tag
        while (text[char_index] != '>')
        {
            buffer.Append(text[char_index]);
            char_index += 1;
        }

        if (buffer.Length > 0)
        {
            // Tag is closed so the containing tag will change
            if (buffer[^1] == '/')
            {
                // For "<br/>", the name loop stops at '/' and the remainder is "/". The tag is
                // therefore closed, and an empty attribute string is left.
                tag.Close();
                buffer.Length -= 1;
            }
            
            // attributes
            string inner = buffer.ToString();
            buffer.Clear();
            ParseAttributes(tag, inner, buffer);
        }

        return tag;
    }

    /// <summary>
    /// Accepts name, name=value, name="value" and name='value' forms, and a name with no '=' gets
    /// an empty value. For a="1 2" b c=3 it adds a="1 2", b="" and c="3". A quoted value leaves the
    /// index on its closing quote, which the loop increment skips. Values are HTML-decoded, so
    /// "&amp;amp;" becomes "&amp;".
    /// </summary>
    private static void ParseAttributes(HtmlTag tag, string text, StringBuilder buffer)
    {
        for (int i = 0; i < text.Length; i+=1)
        {
            if (!char.IsWhiteSpace(text[i]))
            {
                while (i < text.Length && text[i] != '=' && !char.IsWhiteSpace(text[i]))
                {
                    buffer.Append(text[i]);
                    i += 1;
                }

                // att name
                string name = buffer.ToString();
                buffer.Clear();

                // Html supports empty (value-less) tag attributes
                if (i < text.Length && !char.IsWhiteSpace(text[i]))
                {
                    i += 1;

                    // att value
                    if (text[i] == '"' || text[i] == '\'')
                    {
                        char end_with = text[i];
                        i += 1;
                        while (text[i] != end_with)
                        {
                            buffer.Append(text[i]);
                            i += 1;
                        }
                    }
                    else
                    {
                        while (i < text.Length && !char.IsWhiteSpace(text[i]))
                        {
                            buffer.Append(text[i]);
                            i += 1;
                        }
                    }
                }

                string attribute_value = WebUtility.HtmlDecode(buffer.ToString());
                buffer.Clear();

                HtmlAttribute new_att = new HtmlAttribute { Name = name, Value = attribute_value, };
                tag.Attributes.Add(new_att);
            }
        }
    }

    /// <summary>
    /// Entered just past "&lt;/". Reads the name up to '&gt;'. In lenient mode, a name that is open
    /// nowhere on the stack is logged and ignored. Otherwise, unclosed tags above the match are
    /// popped and their children appended to the tag below, so "&lt;p&gt;&lt;b&gt;x&lt;/p&gt;"
    /// gives p the children b and "x".
    /// </summary>
    private HtmlTag CloseTag(string text, ref int char_index, StringBuilder buffer, Stack<HtmlTag> stack, bool strict)
    {
        char ch = text[char_index];

        while (ch != '>')
        {
            buffer.Append(ch);
            char_index += 1;
            ch = text[char_index];
        }

        string name = buffer.ToString();
        buffer.Clear();
        
        if (strict || stack.FirstOrDefault(t => t.Value == name) != null)
        {
            // resync the tags if it does not match the current one
            while (stack.Peek().Value != name)
            {
                // Currently unclosed tags get shoved into their parent

                HtmlTag child_tag = stack.Pop();

                if (child_tag.Tags.Count > 0)
                {
                    stack.Peek().Tags.AddRange(child_tag.Tags);
                    child_tag.Tags.Clear();
                }
            }

            // close the tag & remove it from the pile
            stack.Peek().Close();
            stack.Pop();
        }
        else
        {
            _logger.LogWarning($"Dropping invalid close tag </{name}> at char index {char_index}");
        }

        if (stack.Count > 0)
        {
            return stack.Peek();
        }

        return null;
    }
    
    /// <summary>
    /// Collects characters up to the next '&lt;' or the end of the text into one HTML-decoded text
    /// child. Whitespace between tags also becomes a text child.
    /// </summary>
    private static void ParseValue(HtmlTag tag, string text, ref int char_index, StringBuilder buffer)
    {
        char ch = text[char_index];
        
        while (ch != '<' && char_index < text.Length)
        {
            buffer.Append(ch);
            char_index += 1;
            
            if (char_index < text.Length)
            {
                ch = text[char_index];
            }
        }

        HtmlTag short_tag = new HtmlTag(HtmlTagTypes.Text, WebUtility.HtmlDecode(buffer.ToString()));
        tag.Tags.Add(short_tag);
        buffer.Clear();
        
        // back up a character so that we may look for the next tag start '<'
        char_index -= 1;
    }
}

internal enum HtmlTagTypes
{
    Node,
    Text,
    Condition,
    Comment
}

/// <summary>
/// Value holds the element name for nodes, the decoded text for text items, and the marker text
/// with its leading '!' for comments and conditions. Tags holds the children in document order.
/// </summary>
internal class HtmlTag
{
    /// <summary>
    /// Set by Close when the tag self-closes or its closing tag is matched. FromText pushes a node
    /// or condition tag only while this flag is false.
    /// </summary>
    private bool _isClosed;

    public HtmlTag(HtmlTagTypes tag_type, string value = "")
    {
        Value = value;
        TagType = tag_type;
        
        Attributes = new List<HtmlAttribute>(5);
        Tags = new List<HtmlTag>(5);
    }
    
    public List<HtmlAttribute> Attributes { get; set; }
    
    public List<HtmlTag> Tags { get; set; }

    public string Value { get; set; }
    
    public HtmlTagTypes TagType { get; set; }

    public bool IsClosed => _isClosed;

    public void Close()
    {
        _isClosed = true;
    }
}

internal class HtmlAttribute
{
    public required string Name { get; set; }

    public required string Value { get; set; }
}
