/*
 * Message box content: a title from ITitledItem, plus text and image info.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface IMessageBoxDefaultContent : ITitledItem
    {
        string Text { get; set; }

        DialogImageInfo Image { get; set; }
    }
}
