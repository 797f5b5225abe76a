/*
 * Dialog outcomes. OK is an alias of Ok, both 4, so Show is 5.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public enum DialogResult
    {
        None,
        Yes,
        No,
        Cancel,
        Ok,
        OK = Ok,
        Show
    }
}
