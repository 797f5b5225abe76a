namespace Daltetec.Framework.Shared.Core.SharedFunctions
{
    public interface IWindow
    {
    }
}
