/*
 * Builds WPF FlowDocuments from a XAML file on disk and from a SyndicationFeed. The file path
 * tries the Xaml format, then XamlPackage, and finally falls back to a localized error document.
 * Every Hyperlink in the result is then wired to link_RequestNavigate, which opens help topics or
 * starts web and mailto links. The feed path turns each item into a styled section, converts its
 * HTML content to blocks and marks items newer than a given date.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Navigation;

using Daltetec.Pelriro.Client.Modules.Allgemein.Help;
using Microsoft.Practices.ServiceLocation;

using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Client.Core.UIControls;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using System.ServiceModel.Syndication;

namespace Daltetec.Pelriro.Client.Modules.Allgemein.ProductInfo
{
    /// <summary>
    /// Erzeugt aus einem RSS-Feed eine FlowDocument
    /// </summary>
    public class RssFeedFlowDocumentProvider
    {
        #region Fields

        private IServiceLocator _ServiceLocator;
        #endregion

        #region Constructors

        public RssFeedFlowDocumentProvider(IServiceLocator serviceLocator)
        {
            _ServiceLocator = serviceLocator;
        }

        #endregion

        #region Produktinfo - Methods

        /// <summary>
        /// Both load attempts run inside InvokeOnUi and assign the captured productinfo there; the
        /// value is read after each call returns. A missing file is not an error: the document
        /// simply stays empty.
        /// </summary>
        public FlowDocument GetFlowDocumentPerProductInfo(string filePath)
        {
            FlowDocument productinfo = null;

            try
            {
                _ServiceLocator.InvokeOnUi(() =>
                {
                    productinfo = new FlowDocument();
                    if (File.Exists(filePath))
                    {
                        using (var fs = File.OpenRead(filePath))
                        {
                            TextRange range = new TextRange(productinfo.ContentStart, productinfo.ContentEnd);
                            range.Load(fs, DataFormats.Xaml);
                        }
                    }
                });
            }
            catch
            {
                // Any failure of the Xaml load leads to a second attempt, on a fresh document,
                // with DataFormats.XamlPackage.
                try
                {
                    _ServiceLocator.InvokeOnUi(() =>
                    {
                        productinfo = new FlowDocument();
                        if (File.Exists(filePath))
                        {
                            using (var fs = File.OpenRead(filePath))
                            {
                                TextRange range = new TextRange(productinfo.ContentStart, productinfo.ContentEnd);
                                range.Load(fs, DataFormats.XamlPackage);
                            }
                        }
                    });
                }
                catch (Exception ex)
                {
                    // When both formats fail, the exception is logged and the localized error
                    // document becomes the result.
                    if (ex != null)
                    {
                        LoggingHelper.Write(TraceEventType.Error, ex);
                        productinfo = ErrorLoadProduktinfo();
                    }
                }
            }

            if (productinfo != null)
            {
                SubscribeToAllHyperlinks(productinfo);
            }

            return productinfo;
        }

        /// <summary>
        /// Holds three localized texts: a title, a bold message and a body. AddParagraph skips any
        /// text that resolves to whitespace.
        /// </summary>
        private FlowDocument ErrorLoadProduktinfo()
        {
            FlowDocument productinfo = new FlowDocument();

            productinfo.AddParagraph(_ServiceLocator.GetInstance<ILocalizedResourceProvider>().GetString("FlowDocumentType_Produktinformation_Text", typeof(ProductInfoResources).FullName), "ItemTitle");
            productinfo.AddParagraph(_ServiceLocator.GetInstance<ILocalizedResourceProvider>().GetString("Error_LoadProductInfo_01", typeof(ProductInfoResources).FullName), "ItemContentBold");
            productinfo.AddParagraph(_ServiceLocator.GetInstance<ILocalizedResourceProvider>().GetString("Error_LoadProductInfo_02", typeof(ProductInfoResources).FullName), "ItemContent");

            return productinfo;
        }

        /// <summary>
        /// Sucht alle Links im Flowdocument und abonniert sich auf die Hyperlink request navigate Events.
        /// </summary>
        /// <param name="flowDocument"></param>
        private void SubscribeToAllHyperlinks(FlowDocument flowDocument)
        {
            // GetVisuals walks the whole logical tree, so hyperlinks nested deep inside
            // paragraphs, lists or tables are found as well.
            IEnumerable<Hyperlink> links = GetVisuals(flowDocument).OfType<Hyperlink>();

            foreach (var link in links)
            {
                link.RequestNavigate += new RequestNavigateEventHandler(link_RequestNavigate);
            }
        }

        /// <summary>
        /// Lazy, depth-first, pre-order enumeration of logical descendants. For a document holding
        /// Paragraph P with Run R and Hyperlink H, it yields P, R, H. Children that are not
        /// DependencyObjects, such as plain strings, are skipped.
        /// </summary>
        public static IEnumerable<DependencyObject> GetVisuals(DependencyObject root)
        {
            foreach (var child in LogicalTreeHelper.GetChildren(root).OfType<DependencyObject>())
            {
                yield return child;
                foreach (var descendants in GetVisuals(child))
                {
                    yield return descendants;
                }
            }
        }

        /// <summary>
        /// A scheme containing HELP in any letter case opens a help topic, but only when
        /// CheckHelpFileExists reports Item1 as true. http, https and mailto links are started with
        /// Process.Start, and any other link is ignored. e.Handled is set in every case, including
        /// ignored links.
        /// </summary>
        private void link_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            if (e.Uri.Scheme.ToUpper().Contains("HELP"))
            {
                var helpLink = GetHelpLink(e.Uri);
                var helpViewModel = _ServiceLocator.GetInstance<HelpViewModel>();
                var helpType = helpViewModel.CheckHelpFileExists(helpLink[0]);

                if (helpType.Item1)
                {
                    var helpProvider = _ServiceLocator.GetInstance<IHelpProvider>();
                    helpProvider.ShowHelp(helpLink[0], helpLink[1]);
                }
            }
            else if (IsWebLink(e.Uri))
            {
                Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            }

            e.Handled = true;
        }

        private static bool IsWebLink(Uri uri)
        {
            return uri.IsAbsoluteUri
                && (uri.Scheme == Uri.UriSchemeHttp
                    || uri.Scheme == Uri.UriSchemeHttps
                    || uri.Scheme == Uri.UriSchemeMailto);
        }

        private string[] GetHelpLink(Uri originalUri)
        {
            string[] helpItems = new string[2];
            string hrefValue = originalUri.AbsoluteUri.ToUpper();
            string hrefScheme = originalUri.Scheme.ToUpper();
            string[] splitHrefValue;
            int i = 0;

            string tmpHrefValue = hrefValue.Substring(hrefScheme.Length);
            splitHrefValue = tmpHrefValue.Split(' ', '/', ':');
            foreach (var split in splitHrefValue)
            {
                if (split.Trim() != "")
                {
                    helpItems[i] = helpItems[i] == null ? split : helpItems[i] + "/" + split;
                    // After the first non-empty segment, i stays 1, so every later segment is
                    // appended to helpItems[1].
                    i = 1;
                }
            }
            return helpItems;
        }

        #endregion

        #region RssFeed - Methods

        /// <summary>
        /// Returns null when feed is null. Otherwise the document starts with a localized heading
        /// and the feed description, followed by one StyledSection per item in feed order.
        /// </summary>
        public FlowDocument GetFlowDocumentPerRssFeed(SyndicationFeed feed, DateTimeOffset maxDateUserSettings)
        {
            FlowDocument fd = null;

            _ServiceLocator.InvokeOnUi(() =>
            {
                if (feed != null)
                {
                    fd = new FlowDocument();

                    string title = _ServiceLocator.GetInstance<ILocalizedResourceProvider>().GetString("RssFeed_Ueberschrift", typeof(ProductInfoResources).FullName);
                    fd.AddParagraph(title, "FeedTitle");
                    fd.AddParagraph(feed.Description.Text, "FeedDescription");

                    foreach (SyndicationItem item in feed.Items)
                    {
                        #region Artikel
                        // An item published after maxDateUserSettings gets FeedItemSectionUnread.
                        // For example, with the setting at 10:00, an item from 10:05 is
                        // highlighted, while one from exactly 10:00 is not.
                        bool isBold = SetHighlight(maxDateUserSettings, item.PublishDate);

                        StyledSection section = new StyledSection();

                        string styleName = "FeedItemSection";
                        if (isBold == true)
                        {
                            styleName = "FeedItemSectionUnread";
                            isBold = false;
                        }

                        section.StyleName = styleName;

                        //ggf. Titel hinzufügen
                        section.AddParagraph(item.Title.Text, "ItemTitle");

                        //ggf. Summary hinzufügen
                        if (item.Summary != null)
                        {
                            section.AddParagraph(item.Summary.Text, "ItemDescription");
                        }

                        // The item's encoded HTML is converted into a Section, and its blocks are
                        // then moved into the item section one at a time.
                        string encodedItemHtml = GetEncodedContent(item);

                        //ggf. Content hinzufügen
                        Section content = ConvertHtmlToSection(encodedItemHtml);
                        // The loop ends because adding a block to section.Blocks removes it from
                        // content.Blocks, since a WPF element has only one parent.
                        while (content.Blocks.Count > 0)
                        {
                            var block = content.Blocks.First();
                            // Uses a dynamic resource reference, so the block's style follows the
                            // ItemContent resource of wherever the document is hosted.
                            block.SetResourceReference(Block.StyleProperty, "ItemContent");

                            section.Blocks.Add(block);
                        }

                        fd.Blocks.Add(section);
                        #endregion
                    }
                }
            });

            return fd;
        }

        /// <summary>
        /// True only when the publish date is strictly later than the user setting.
        /// </summary>
        private bool SetHighlight(DateTimeOffset usersettings, DateTimeOffset rssFeed)
        {
            if (usersettings >= rssFeed)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The HTML is converted to XAML text and parsed; "as" yields null if the parsed root is
        /// not a Section.
        /// </summary>
        private Section ConvertHtmlToSection(string html)
        {
            string htmlStr = HTMLConverter.HtmlToXamlConverter.ConvertHtmlToXaml(html, false);

            Section section = XamlReader.Parse(htmlStr) as Section;
            return section;
        }

        /// <summary>
        /// Reads all content:encoded extensions of the item and concatenates them. Each one not
        /// beginning with "&lt;p&gt;" is wrapped in a paragraph, so "Hallo" becomes
        /// "&lt;p&gt;Hallo&lt;/p&gt;", while "&lt;p&gt;Hallo&lt;/p&gt;" is kept as is. An item
        /// without extensions gives an empty string.
        /// </summary>
        private string GetEncodedContent(SyndicationItem item)
        {
            Collection<string> dublinCoreExtensions = item.ElementExtensions.ReadElementExtensions<string>("encoded", "http://purl.org/rss/1.0/modules/content/");
            StringBuilder encodedContent = new StringBuilder();

            foreach (string dc in dublinCoreExtensions)
            {
                if (!dc.StartsWith("<p>"))
                {
                    encodedContent.Append("<p>").Append(dc).Append("</p>");
                }
                else
                {
                    encodedContent.Append(dc);
                }
            }

            return encodedContent.ToString();
        }

        #endregion
    }
}
