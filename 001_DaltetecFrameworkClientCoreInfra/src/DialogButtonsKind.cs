namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public enum DialogButtonsKind
    {
        None,
        OK,
        OKCancel,
        YesNoCancel,
        YesNo,
        OKCancelApply
    }
}
