// Stand-in for HTMLConverter.HtmlToXamlConverter (outside code that no registry serves): turns the
// simple HTML of feed items and notices into flow-document XAML. Written from its two callers; it
// knows paragraphs and headings, line breaks, bold/italic/underline, links and lists; other tags
// are dropped and their text kept.
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace HTMLConverter
{
    public static class HtmlToXamlConverter
    {
        private const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        private static readonly Regex Token = new Regex(@"<(/?)([a-zA-Z][a-zA-Z0-9]*)([^>]*)>|<!--.*?-->|[^<]+|<", RegexOptions.Singleline);
        private static readonly Regex Href = new Regex(@"href\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+))", RegexOptions.IgnoreCase);
        private static readonly HashSet<string> InlineElements = new HashSet<string> { "Bold", "Italic", "Underline", "Hyperlink" };

        /// <summary>
        /// Die XAML des HTML-Textes: mit asFlowDocument ein FlowDocument, sonst eine Section.
        /// </summary>
        public static string ConvertHtmlToXaml(string htmlString, bool asFlowDocument)
        {
            var xaml = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(xaml, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement(asFlowDocument ? "FlowDocument" : "Section", XamlNamespace);
                var open = new Stack<KeyValuePair<string, string>>();
                foreach (Match token in Token.Matches(htmlString ?? string.Empty))
                {
                    if (!token.Groups[2].Success)
                    {
                        WriteText(writer, open, token.Value);
                        continue;
                    }

                    string tag = token.Groups[2].Value.ToLowerInvariant();
                    if (token.Groups[1].Value == "/")
                    {
                        Close(writer, open, tag);
                        continue;
                    }

                    // Only the tags below produce elements, and a link's href is the only
                    // attribute read. The WPF sample converter this imitates also maps inline CSS
                    // styles and tables, and here those are lost.
                    switch (tag)
                    {
                        case "p":
                        case "div":
                        case "h1":
                        case "h2":
                        case "h3":
                        case "h4":
                        case "h5":
                        case "h6":
                            CloseParagraph(writer, open);
                            Open(writer, open, tag, "Paragraph");
                            if (tag[0] == 'h')
                            {
                                writer.WriteAttributeString("FontWeight", "Bold");
                            }
                            break;
                        case "ul":
                        case "ol":
                            CloseParagraph(writer, open);
                            Open(writer, open, tag, "List");
                            writer.WriteAttributeString("MarkerStyle", tag == "ol" ? "Decimal" : "Disc");
                            break;
                        case "li":
                            CloseParagraph(writer, open);
                            if (open.Count > 0 && open.Peek().Value == "ListItem")
                            {
                                open.Pop();
                                writer.WriteEndElement();
                            }
                            if (open.Count == 0 || open.Peek().Value != "List")
                            {
                                Open(writer, open, string.Empty, "List");
                            }
                            Open(writer, open, tag, "ListItem");
                            break;
                        case "br":
                            EnsureParagraph(writer, open);
                            writer.WriteElementString("LineBreak", XamlNamespace, string.Empty);
                            break;
                        case "b":
                        case "strong":
                            EnsureParagraph(writer, open);
                            Open(writer, open, tag, "Bold");
                            break;
                        case "i":
                        case "em":
                            EnsureParagraph(writer, open);
                            Open(writer, open, tag, "Italic");
                            break;
                        case "u":
                            EnsureParagraph(writer, open);
                            Open(writer, open, tag, "Underline");
                            break;
                        case "a":
                            EnsureParagraph(writer, open);
                            Open(writer, open, tag, "Hyperlink");
                            Match href = Href.Match(token.Groups[3].Value);
                            if (href.Success)
                            {
                                writer.WriteAttributeString("NavigateUri", WebUtility.HtmlDecode(href.Groups[1].Value + href.Groups[2].Value + href.Groups[3].Value));
                            }
                            break;
                    }
                }

                while (open.Count > 0)
                {
                    open.Pop();
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }

            return xaml.ToString();
        }

        private static void WriteText(XmlWriter writer, Stack<KeyValuePair<string, string>> open, string html)
        {
            string text = Regex.Replace(WebUtility.HtmlDecode(html), @"\s+", " ");
            if (html.StartsWith("<!--") || (text.Trim().Length == 0 && !InParagraph(open)))
            {
                return;
            }

            EnsureParagraph(writer, open);
            writer.WriteElementString("Run", XamlNamespace, text);
        }

        private static void Open(XmlWriter writer, Stack<KeyValuePair<string, string>> open, string tag, string element)
        {
            writer.WriteStartElement(element, XamlNamespace);
            open.Push(new KeyValuePair<string, string>(tag, element));
        }

        private static void Close(XmlWriter writer, Stack<KeyValuePair<string, string>> open, string tag)
        {
            bool isOpen = false;
            foreach (var element in open)
            {
                isOpen |= element.Key == tag;
            }

            while (isOpen)
            {
                isOpen = open.Pop().Key != tag;
                writer.WriteEndElement();
            }
        }

        private static bool InParagraph(Stack<KeyValuePair<string, string>> open)
        {
            return open.Count > 0 && (open.Peek().Value == "Paragraph" || InlineElements.Contains(open.Peek().Value));
        }

        private static void EnsureParagraph(XmlWriter writer, Stack<KeyValuePair<string, string>> open)
        {
            if (!InParagraph(open))
            {
                if (open.Count > 0 && open.Peek().Value == "List")
                {
                    Open(writer, open, string.Empty, "ListItem");
                }
                Open(writer, open, string.Empty, "Paragraph");
            }
        }

        private static void CloseParagraph(XmlWriter writer, Stack<KeyValuePair<string, string>> open)
        {
            while (InParagraph(open))
            {
                open.Pop();
                writer.WriteEndElement();
            }
        }
    }
}
