/*
 * Button traits: cancel kind, resulting DialogResult and keyboard input gestures.
 */
using System.Windows.Input;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface IDialogButton
    {
        CancelableCommandKind CancelableCommandKind { get; }

        DialogResult DialogResult { get; }

        InputGestureCollection InputGestures { get; }
    }
}
