/*
 * The image of a dialog: one of the standard images or an image of its own.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public class DialogImageInfo
    {
        public DialogImageInfo(DialogImageKind imageKind)
        {
            ImageKind = imageKind;
        }

        public DialogImageInfo(object image)
        {
            Image = image;
        }

        public DialogImageKind ImageKind { get; private set; }

        /// <summary>Ein eigenes Bild an Stelle von ImageKind (null: keines).</summary>
        public object Image { get; private set; }
    }
}
