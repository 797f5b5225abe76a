/*
 * Converts RTF markup to plain text by loading it into a temporary Windows Forms RichTextBox and
 * reading back its Text, then disposing the control.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    using System;
    using System.Windows.Forms;

    public static class RtfHelper
    {
        /// <summary>
        /// Converts RTF to Text.
        /// </summary>
        public static string ToText(string rtfText)
        {
            using (var rtBox = new RichTextBox())
            {
                rtBox.Rtf = rtfText;
                string convertedString = rtBox.Text;

                // Prevent Memory Leaks...
                rtBox.Rtf = null;

                return convertedString;
            }
        }
    }
}
