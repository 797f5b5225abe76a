/*
 * Standard dialog images chosen through DialogImageInfo; None is 0, the default value.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public enum DialogImageKind
    {
        None,
        Error,
        Hand,
        Stop,
        Question,
        Exclamation,
        Warning,
        Information,
        Asterisk,
        Success
    }
}
