/*
 * The kind of request a CancelableCommandParameter carries on close or save.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public enum CancelableCommandKind
    {
        None,
        AskIfSave,
        ForceSave,
        CanClose,
        CanCancel
    }
}
