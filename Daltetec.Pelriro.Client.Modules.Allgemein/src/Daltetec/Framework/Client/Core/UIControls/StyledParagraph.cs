/*
 * A paragraph whose style is the style resource named by StyleName (looked up in the resources
 * of the element's tree, so a view's style dictionary applies).
 */
using System.Windows;
using System.Windows.Documents;

namespace Daltetec.Framework.Client.Core.UIControls
{
    public class StyledParagraph : Paragraph
    {
        private string _StyleName;

        public StyledParagraph()
        {
        }

        public StyledParagraph(Inline inline)
            : base(inline)
        {
        }

        public string StyleName
        {
            get { return _StyleName; }
            set
            {
                _StyleName = value;
                SetResourceReference(FrameworkContentElement.StyleProperty, value);
            }
        }
    }
}
