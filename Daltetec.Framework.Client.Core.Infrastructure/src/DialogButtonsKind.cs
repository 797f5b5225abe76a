/*
 * Button sets for a dialog. Ok and OkCancel alias OK and OKCancel, and OkCancelShowNo equals 6.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public enum DialogButtonsKind
    {
        None,
        OK,
        OKCancel,
        YesNoCancel,
        YesNo,
        OKCancelApply,
        Ok = OK,
        OkCancel = OKCancel,
        OkCancelShowNo = OKCancelApply + 1
    }
}
