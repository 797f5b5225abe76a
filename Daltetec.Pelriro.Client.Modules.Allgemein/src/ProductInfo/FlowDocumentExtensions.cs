/*
 * Adds styled paragraphs to FlowDocument and Section blocks. Both AddParagraph overloads skip
 * null, empty or whitespace-only content; otherwise they append a StyledParagraph built by
 * CreateParagraph. Callers can therefore pass optional texts without checking them first.
 */
using System.ServiceModel.Syndication;
using System.Windows.Documents;
using Daltetec.Framework.Client.Core.UIControls;
using System.Windows;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Pelriro.Client.Modules.Allgemein.Help;

namespace Daltetec.Pelriro.Client.Modules.Allgemein.ProductInfo
{
    /// <summary>
    /// Extensions für <see cref="FlowDocument"/>.
    /// </summary>
    internal static class FlowDocumentExtensions
    {
        #region Methods

        /// <summary>
        /// Fügt ein <see cref="Paragraph"/> hinzu.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="content"></param>
        /// <param name="styleName"></param>
        public static void AddParagraph(this Section parent, string content, string styleName)
        {
            // A text of only spaces, such as "  ", adds nothing, so no empty styled paragraph
            // appears.
            if (string.IsNullOrWhiteSpace(content))
            {
                return;
            }

            parent.Blocks.Add(CreateParagraph(content, styleName));
        }

        /// <summary>
        /// Fügt ein <see cref="Paragraph"/> hinzu.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="content"></param>
        /// <param name="styleName"></param>
        public static void AddParagraph(this FlowDocument parent, string content, string styleName)
        {
            if (string.IsNullOrWhiteSpace(content))
            {
                return;
            }

            parent.Blocks.Add(CreateParagraph(content, styleName));
        }

        /// <summary>
        /// Wraps the whole text in a single Run inside a StyledParagraph and sets its StyleName;
        /// the text is not split into lines or separate inlines.
        /// </summary>
        private static Paragraph CreateParagraph(string content, string styleName)
        {
            StyledParagraph paragraph = new StyledParagraph(new Run(content))
            {
                StyleName = styleName
            };

            return paragraph;
        }

        #endregion
    }
}
